/*
 * Exposes the clock over HTTP under the clock route. Callers can read and change the shared
 * settings object, ask for the next alarm time and trigger a test alarm. All work goes to the
 * injected Clock and ClockSettings.
 */
using ClockLib;
using ClockLib.Logger;

using ClockServer.Models;

using Microsoft.AspNetCore.Mvc;

namespace ClockServer.Controllers;

[ApiController]
[Route("clock")]
public class ClockController : ControllerBase
{
    private ILogger? logger;
    private ClockSettings settings;
    private Clock clock;

    public ClockController(Clock clock, ClockSettings settings, ILogger? logger = null)
    {
        this.logger = logger;
        this.settings = settings;
        this.clock = clock;
    }

    [HttpGet("settings")]
    public ActionResult GetSettings()
    {
        return Ok(new ClockSettingsDto(settings));
    }

    [HttpPost("settings")]
    public ActionResult UpdateSettings([FromBody] ClockSettingsDto settings)
    {
        // Update parses and checks every value before writing any of them into the shared
        // settings. A bad value throws, so nothing is changed or saved and the exception goes to
        // the global handler.
        var isSucceeded = settings.Update(this.settings);
        if (isSucceeded)
        {
            // Saved to the same file Program loads at startup, so changes survive a restart.
            this.settings.Save("clock_settings.json");
        }

        return Ok(new ClockSettingsDto(this.settings));
    }

    [HttpGet("next")]
    public ActionResult GetNextAlarmTime()
    {
        var result = clock.GetNextAlarmTime();
        return Ok(result);
    }

    [HttpGet("test")]
    public ActionResult TestAlarm(int hour, int minute, bool force)
    {
        clock.TestAlarm(hour, minute, force);
        return Ok();
    }
}

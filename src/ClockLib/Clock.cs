using ClockLib.Logger;

namespace ClockLib;

public class Clock
{
    private ClockSettings settings;
    private ILogger logger;

    public Clock(ClockSettings settings, ILogger logger)
    {
        this.settings = settings;
        this.logger = logger;
    }

    /// <summary>
    /// The next whole minute after now that is an alarm time, or null when none comes within 24 hours.
    /// </summary>
    public DateTime? GetNextAlarmTime()
    {
        var now = DateTime.Now;
        var time = now.Date.AddHours(now.Hour).AddMinutes(now.Minute);
        for (var i = 1; i <= 24 * 60; i++)
        {
            var next = time.AddMinutes(i);
            if (IsAlarmTime(next.Hour, next.Minute))
            {
                return next;
            }
        }

        return null;
    }

    public void TestAlarm(int hour, int minute, bool force)
    {
        if (force || IsAlarmTime(hour, minute))
        {
            logger.Info($"Alarm at {hour:00}:{minute:00}");
            if (settings.EnableBellRing)
            {
                Speaker.Ring(settings.BellRepeatTime);
            }

            if (settings.EnableTimeReport)
            {
                Speaker.Say(string.Format(settings.ReportTemplate, hour, minute));
            }
        }
    }

    /// <summary>
    /// Looks at the time every CheckPeriod milliseconds and plays the alarm on each new minute that
    /// is an alarm time. Never returns.
    /// </summary>
    public async Task RunAsync()
    {
        var minute = DateTime.Now.Minute;
        while (true)
        {
            await Task.Delay(settings.CheckPeriod);
            var now = DateTime.Now;
            if (now.Minute != minute)
            {
                minute = now.Minute;
                TestAlarm(now.Hour, now.Minute, false);
            }
        }
    }

    private bool IsAlarmTime(int hour, int minute)
    {
        return settings.ReportMinutes.Contains(minute) && !settings.SilentHours.Contains(hour);
    }
}

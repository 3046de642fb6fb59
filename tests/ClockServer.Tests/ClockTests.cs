/*
 * Integration tests that host the clock server in memory and call its clock endpoints over HTTP.
 * Settings travel as a DTO whose minute and hour lists are space-separated text, while the saved
 * JSON file keeps integer arrays. The fixture shares one server across the class, and settings
 * persist in one file, so most tests post their own settings first. Capture reads the console to
 * see what the bell and speaker print.
 */
using System.Net;
using System.Net.Http.Json;

using ClockLib;

using ClockServer.Controllers;
using ClockServer.Models;

using Microsoft.AspNetCore.Mvc.Testing;

using Xunit;

namespace ClockServer.Tests;

public class ClockTests : IClassFixture<WebApplicationFactory<ClockController>>
{
    private HttpClient client;

    public ClockTests(WebApplicationFactory<ClockController> factory)
    {
        this.client = factory.CreateClient();
    }

    [Fact]
    public async Task GetSettingsAnswersListsAsText()
    {
        var settings = await client.GetFromJsonAsync<ClockSettingsDto>("clock/settings");

        // The server should answer what the file holds, with each array joined by single spaces.
        var saved = ClockSettings.Load("clock_settings.json");
        Assert.Equal(string.Join(' ', saved.ReportMinutes), settings!.ReportMinutes);
        Assert.Equal(string.Join(' ', saved.SilentHours), settings.SilentHours);
    }

    [Fact]
    public async Task PostSettingsStoresAndSavesThemAndBadInputReachesTheErrorHandler()
    {
        // Unsorted, duplicated input: it reads back sorted with the duplicate removed, so "30 0
        // 30" becomes "0 30" and "2 1" becomes "1 2".
        await Post("30 0 30", "2 1", 700);

        var settings = await client.GetFromJsonAsync<ClockSettingsDto>("clock/settings");
        // BellRepeatTime 2 comes from the Settings helper, not from Post's arguments.
        Assert.Equal(("0 30", "1 2", 700, 2), (settings!.ReportMinutes, settings.SilentHours, settings.CheckPeriod, settings.BellRepeatTime));
        var saved = ClockSettings.Load("clock_settings.json");
        Assert.Equal([0, 30], saved.ReportMinutes);
        Assert.Equal([1, 2], saved.SilentHours);
        Assert.Equal(700, saved.CheckPeriod);

        // Takes a snapshot of the existing error logs, so the single new log from the failing post
        // can be picked out.
        var logs = Directory.GetFiles(".", "*.error.log");
        // A comma-separated hour list is bad input; it must give 500 and leave the stored minutes
        // unchanged.
        var response = await client.PostAsJsonAsync("clock/settings", Settings("5", "1,2", 700));
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Equal("0 30", (await client.GetFromJsonAsync<ClockSettingsDto>("clock/settings"))!.ReportMinutes);
        var log = Assert.Single(Directory.GetFiles(".", "*.error.log").Except(logs));
        // The new log's file name is expected to begin with the local date and hour, in yyyy-MM-dd
        // HH form.
        Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd HH"), Path.GetFileName(log));

        // A template that can't format the time is refused, not met later by the running clock.
        var badTemplate = Settings("5", "1", 700);
        // Named holes like {hour} are not valid in a format string, which needs numeric indices
        // such as {0} and {1}.
        badTemplate.ReportTemplate = "It is {hour}:{minute}";
        Assert.Equal(HttpStatusCode.InternalServerError, (await client.PostAsJsonAsync("clock/settings", badTemplate)).StatusCode);
        Assert.Equal("0 30", (await client.GetFromJsonAsync<ClockSettingsDto>("clock/settings"))!.ReportMinutes);

        // An empty list, as GET shows it, can be posted back.
        await Post("0 30", "", 700);
        Assert.Equal("", (await client.GetFromJsonAsync<ClockSettingsDto>("clock/settings"))!.SilentHours);
    }

    [Fact]
    public async Task GetNextAnswersTheNextAlarmTime()
    {
        var now = DateTime.Now;
        // At 13:40 this gives 15:15. Every other hour is then made silent, so 13:15 and 14:15 are
        // skipped.
        var expected = now.Date.AddHours(now.Hour + 2).AddMinutes(15);
        var silentHours = Enumerable.Range(0, 24).Where(hour => hour != expected.Hour);
        await Post("15", string.Join(' ', silentHours), 1000);

        Assert.Equal(expected, await client.GetFromJsonAsync<DateTime>("clock/next"));

        // Every hour silent: no alarm time comes, and the answer is empty.
        await Post("15", string.Join(' ', Enumerable.Range(0, 24)), 1000);
        // NoContent stands for "no next alarm" rather than an error.
        Assert.Equal(HttpStatusCode.NoContent, (await client.GetAsync("clock/next")).StatusCode);
    }

    [Fact]
    public async Task TestPlaysTheAlarmAtAlarmTimesOrWhenForced()
    {
        // A minute far from now, so that the running clock stays quiet.
        var minute = (DateTime.Now.Minute + 30) % 60;
        // Hour 3 is silent, and hour 10 is not.
        await Post($"{minute}", "3", 1000);

        // Outside silent hours the bell rings BellRepeatTime (2) times and the template is spoken.
        var alarm = await Capture(() => client.GetAsync($"clock/test?hour=10&minute={minute}&force=false"));
        Assert.Contains("Bell rings 2 times", alarm);
        Assert.Contains($"Says: It is 10:{minute:00}", alarm);
        // In a silent hour without force, nothing reaches the speaker.
        Assert.DoesNotContain("[Speaker]", await Capture(() => client.GetAsync($"clock/test?hour=3&minute={minute}&force=false")));
        // Force plays the alarm even in a silent hour.
        Assert.Contains($"Says: It is 3:{minute:00}", await Capture(() => client.GetAsync($"clock/test?hour=3&minute={minute}&force=true")));
    }

    [Fact]
    public async Task RunningClockPlaysTheAlarmWhenTheMinuteTurns()
    {
        // Every minute reports, no hour is silent, and the clock checks every 100 ms.
        await Post(string.Join(' ', Enumerable.Range(0, 60)), "", 100);

        // Listens until one second after the next minute turn.
        var output = await Capture(() => Task.Delay(TimeSpan.FromSeconds(61 - DateTime.Now.Second)));
        Assert.Contains("Bell rings 2 times", output);
        Assert.Contains("Says: It is", output);
    }

    /// <summary>
    /// Builds a DTO with bell and report on and two bell rings, varying only the lists and the
    /// check period.
    /// </summary>
    private static ClockSettingsDto Settings(string reportMinutes, string silentHours, int checkPeriod)
    {
        return new ClockSettingsDto
        {
            ReportMinutes = reportMinutes,
            SilentHours = silentHours,
            EnableBellRing = true,
            BellRepeatTime = 2,
            EnableTimeReport = true,
            CheckPeriod = checkPeriod,
            ReportTemplate = "It is {0}:{1:00}",
        };
    }

    private async Task Post(string reportMinutes, string silentHours, int checkPeriod)
    {
        var response = await client.PostAsJsonAsync("clock/settings", Settings(reportMinutes, silentHours, checkPeriod));
        // Throws on a non-success status, so a rejected post fails the calling test.
        response.EnsureSuccessStatusCode();
    }

    private static async Task<string> Capture(Func<Task> action)
    {
        // Console.Out is process-wide, so anything written while it is swapped, including by the
        // running clock, lands in the capture.
        var console = Console.Out;
        var output = new StringWriter();
        // The synchronized wrapper lets writers on several threads share the StringWriter.
        Console.SetOut(TextWriter.Synchronized(output));
        try
        {
            await action();
        }
        finally
        {
            // Restored in finally so a failing action doesn't leave the console redirected for
            // later tests.
            Console.SetOut(console);
        }

        return output.ToString();
    }
}

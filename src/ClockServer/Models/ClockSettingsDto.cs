using ClockLib;

namespace ClockServer.Models;

public class ClockSettingsDto
{
    public string ReportMinutes { get; set; }
    public string SilentHours { get; set; }
    public bool EnableBellRing { get; set; }
    public int BellRepeatTime { get; set; }
    public bool EnableTimeReport { get; set; }
    public int CheckPeriod { get; set; }
    public string ReportTemplate { get; set; }

    public ClockSettingsDto()
    {
    }

    public ClockSettingsDto(ClockSettings settings)
    {
        // Lists become space-separated text, e.g. [0, 30] gives "0 30". Update parses the same
        // format.
        ReportMinutes = string.Join(' ', settings.ReportMinutes);
        SilentHours = string.Join(' ', settings.SilentHours);
        EnableBellRing = settings.EnableBellRing;
        EnableTimeReport = settings.EnableTimeReport;
        BellRepeatTime = settings.BellRepeatTime;
        ReportTemplate = settings.ReportTemplate;
        CheckPeriod = settings.CheckPeriod;
    }

    public bool Update(ClockSettings settings)
    {
        try
        {
            // Splits on single spaces. An empty string is an empty list; a double space makes
            // int.Parse throw.
            // Values are sorted and duplicates dropped, e.g. "30 0 30" gives 0 and 30.
            var reportMinutes = (ReportMinutes == "" ? [] : ReportMinutes.Split(' ')).Select(ch => int.Parse(ch)).OrderBy(n => n).ToHashSet().ToArray();
            var silentHours = (SilentHours == "" ? [] : SilentHours.Split(' ')).Select(ch => int.Parse(ch)).OrderBy(n => n).ToHashSet().ToArray();
            // A template that can't format an hour and a minute throws here, not later in the
            // running clock.
            string.Format(ReportTemplate, 0, 0);
            settings.ReportMinutes = reportMinutes;
            settings.SilentHours = silentHours;

            settings.CheckPeriod = CheckPeriod;
            settings.EnableTimeReport = EnableTimeReport;
            settings.BellRepeatTime = BellRepeatTime;
            settings.EnableBellRing = EnableBellRing;
            settings.ReportTemplate = ReportTemplate;

            return true;
        }
        catch (Exception)
        {
            // Update never returns false. Failures reach the caller as exceptions.
            throw;
        }
    }
}

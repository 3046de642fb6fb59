/*
 * Holds the clock's settings with their defaults and moves them to and from a JSON file. Load
 * returns a default instance when the file is missing, and Save overwrites the whole file.
 */
using System.Text.Json;

namespace ClockLib;

public class ClockSettings
{
    public int[] ReportMinutes { get; set; } = [0, 30];
    public int[] SilentHours { get; set; } = [0, 1, 2, 3, 4, 5, 6];
    public bool EnableBellRing { get; set; } = true;
    public int BellRepeatTime { get; set; } = 1;
    public bool EnableTimeReport { get; set; } = true;
    public int CheckPeriod { get; set; } = 1000;
    public string ReportTemplate { get; set; } = "It is {0}:{1:00}.";

    public static ClockSettings Load(string path)
    {
        // A missing file is not an error: every property keeps the default written above.
        return File.Exists(path) ? JsonSerializer.Deserialize<ClockSettings>(File.ReadAllText(path))! : new ClockSettings();
    }

    public void Save(string path)
    {
        File.WriteAllText(path, JsonSerializer.Serialize(this));
    }
}

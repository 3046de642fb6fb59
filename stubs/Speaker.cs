// Stand-in for the sound device, which these machines lack: it prints what it would play.
namespace ClockLib;

public static class Speaker
{
    public static void Ring(int times)
    {
        Console.WriteLine($"[Speaker] Bell rings {times} times");
    }

    public static void Say(string text)
    {
        Console.WriteLine($"[Speaker] Says: {text}");
    }
}

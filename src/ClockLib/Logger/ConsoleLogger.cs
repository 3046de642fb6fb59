/*
 * Prints log messages to the console with their level, skipping those below the construction-time
 * level.
 */
namespace ClockLib.Logger;

public class ConsoleLogger : ILogger
{
    private LogLevel level;

    public ConsoleLogger(LogLevel level)
    {
        this.level = level;
    }

    public void Debug(string message)
    {
        Write(LogLevel.Debug, message);
    }

    public void Info(string message)
    {
        Write(LogLevel.Info, message);
    }

    private void Write(LogLevel level, string message)
    {
        // Compares enum order, so an Info logger drops Debug messages.
        if (level >= this.level)
        {
            Console.WriteLine($"[{level}] {message}");
        }
    }
}

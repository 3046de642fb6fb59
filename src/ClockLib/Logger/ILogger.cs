/*
 * Declares one logging call per level, implemented by ConsoleLogger.
 */
namespace ClockLib.Logger;

public interface ILogger
{
    void Debug(string message);

    void Info(string message);
}

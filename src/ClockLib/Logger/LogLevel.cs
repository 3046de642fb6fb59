/*
 * Levels in rising order; ConsoleLogger filters by comparing their order.
 */
namespace ClockLib.Logger;

public enum LogLevel
{
    Debug,
    Info,
}

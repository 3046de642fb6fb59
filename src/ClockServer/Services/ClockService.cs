/*
 * Hosts the shared Clock as a background service. ExecuteAsync awaits the clock's RunAsync for the
 * life of the host, while start and stop only log and hand on to the base class.
 */
using ClockLib;
using ClockLib.Logger;

using Microsoft.Extensions.Hosting;

namespace ClockServer.Services;

public class ClockService : BackgroundService
{
    private Clock clock;
    private ILogger? logger;

    public ClockService(Clock clock)
    {
        this.clock = clock;
    }

    /// <summary>
    /// Dependency injection uses the constructor it can fill most fully, so this one runs because
    /// Program registers a logger.
    /// </summary>
    public ClockService(Clock clock, ILogger? logger) : this(clock)
    {
        this.logger = logger;
    }

    public override Task StartAsync(CancellationToken cancellationToken)
    {
        logger?.Debug($"Clock service start...");

        // The base implementation is what starts ExecuteAsync.
        return base.StartAsync(cancellationToken);
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        logger?.Debug($"Clock is running...");
        await clock.RunAsync();
    }

    public override Task StopAsync(CancellationToken cancellationToken)
    {
        logger?.Debug($"Clock stopped.");

        return base.StopAsync(cancellationToken);
    }
}

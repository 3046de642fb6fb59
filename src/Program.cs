/*
 * Builds and runs the web host. It registers controllers, Swagger, one console logger, settings
 * loaded from clock_settings.json, a single Clock and the hosted service that runs it. It then
 * serves static files and the clock API on loopback port 8000.
 */
using ClockLib;
using ClockLib.Logger;

using ClockServer.Extensions;
using ClockServer.Services;

internal class Program
{
    private static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        // Add services to the container.

        builder.Services.AddControllers();
        // Learn more about configuring Swagger/OpenAPI at https://aka.ms/aspnetcore/swashbuckle
        builder.Services.AddEndpointsApiExplorer();
        builder.Services.AddSwaggerGen();

        builder.Services.AddSingleton<ILogger>(new ConsoleLogger(LogLevel.Info));

        // Loaded once; the controller updates this same instance and saves it back to the file.
        builder.Services.AddSingleton(ClockSettings.Load("clock_settings.json"));

        builder.Services.AddSingleton<Clock>();
        builder.Services.AddHostedService<ClockService>();

        var app = builder.Build();

        // Added before the other middleware so it catches exceptions thrown further down.
        app.UseGlobalExceptionHandler();

        app.UseDefaultFiles();
        app.UseStaticFiles();

        // Configure the HTTP request pipeline.
        app.MapControllers();

        app.Run("http://127.0.0.1:8000");
    }
}

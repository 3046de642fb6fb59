/*
 * Installs an error branch for unhandled request exceptions. It sets a JSON content type and
 * appends the exception's full text to a log file named after the current local time.
 */
using ClockLib;

using Microsoft.AspNetCore.Diagnostics;

namespace ClockServer.Extensions;

public static class ExceptionExtension
{
    public static void UseGlobalExceptionHandler(this WebApplication app)
    {
        app.UseExceptionHandler(appError =>
        {
            appError.Run(async context =>
            {
                context.Response.ContentType = "application/json";
                var exceptionObject = context.Features.Get<IExceptionHandlerFeature>();
                if (exceptionObject != null)
                {
                    // Nothing is written to the response body; the exception text goes only to the
                    // file.
                    var value = exceptionObject.Error.ToString();
                    // The name has one-second resolution. Errors in the same second are appended
                    // to one file.
                    File.AppendAllText($"{DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")}.error.log", value + Environment.NewLine);
                }
            });
        });
    }
}

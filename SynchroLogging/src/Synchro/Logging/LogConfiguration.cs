/*
 * Creates one shared Serilog logger, with a Debug minimum unless app settings override it.
 */
namespace Synchro.Logging
{
    using Serilog;
    public static class LogConfiguration
    {
        public static readonly ILogger _log = new LoggerConfiguration().MinimumLevel.Debug().ReadFrom.AppSettings().CreateLogger();
    }
}

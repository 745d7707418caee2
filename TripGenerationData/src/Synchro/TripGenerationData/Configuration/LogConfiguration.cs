/*
 * Builds one shared Serilog logger that sends Debug and higher events to the .NET trace output.
 */
using System.Configuration;

using Serilog;

namespace Synchro.TripGenerationData.Configuration
{
    public static class LogConfiguration
    {
        public static readonly ILogger _log;

        /// <summary>
        /// Runs once, before _log is first read, so every caller shares one logger.
        /// </summary>
        static LogConfiguration()
        {
            _log = new LoggerConfiguration()
                            .MinimumLevel.Debug()
                            .WriteTo.Trace()
                            .CreateLogger();
        }
    }
}

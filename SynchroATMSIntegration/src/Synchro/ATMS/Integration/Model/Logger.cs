/*
 * Thin static front over one log4net logger named after this class; each method passes its message
 * and optional exception to the matching log4net level, so what is written, and where, depends
 * wholly on the loaded log4net configuration.
 */
using System;
using log4net;

namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// The integration API's log, written through log4net as configured by <see cref="API.Common.InitConfigFromFilepath"/>.
    /// </summary>
    public static class Logger
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Logger));

        public static void LogDebug(string message, Exception exception = null)
        {
            log.Debug(message, exception);
        }

        public static void LogInfo(string message, Exception exception = null)
        {
            log.Info(message, exception);
        }

        public static void LogError(string message, Exception exception = null)
        {
            log.Error(message, exception);
        }
    }
}

using System;
using System.Reflection;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Reports an error caught in the model to the session (the program's form of SynchroStudio's CommonExceptionsUnitUnit,
    /// which hands the packed exception to the main window). Its callers catch, report and go on with their
    /// default result; the report goes to the log and to the session's error log.
    /// </summary>
    public static class CommonExceptions
    {
        /// <summary>
        /// One logger named after this class serves all calls.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public static bool ExceptionThrown { get; set; } = false;

        public static void PrepareAndRaiseException(this SynchroProjectModel synchroProjectModel, string aExceptionMessage, string ObjectMethodName,
            TExceptionLevel aExceptionLevel = TExceptionLevel.elCritical, string aModule = "Main")
        {
            // The flag is static and rewritten on every call, so it reflects only the latest
            // report from any model. A later elLogOnly call clears it.
            ExceptionThrown = aExceptionLevel != TExceptionLevel.elLogOnly;
            string message = $"{aModule}: {ObjectMethodName}: {aExceptionMessage}";
            // Log-only reports go to the log at Info level and never reach the session's error
            // log.
            if (aExceptionLevel == TExceptionLevel.elLogOnly)
            {
                _log.Info(message);
                return;
            }
            _log.Error($"{aExceptionLevel}: {message}");
            // With a null model or no error log, the report reaches only the log.
            synchroProjectModel?.ErrorLog?.AddError(aModule, $"{ObjectMethodName}: {aExceptionMessage}");
        }

        /// <summary>An exception that nothing caught (the main window's unhandled-exception handler): reported as critical.</summary>
        public static void MainAppExceptionHandler(this SynchroProjectModel synchroProjectModel, object sender, Exception exception)
        {
            _log.Error("Unhandled exception from " + (sender?.GetType().Name ?? "unknown"), exception);
            // A null model still gets here, because an extension call does not dereference its
            // target. TargetSite is null for an exception that was never thrown.
            synchroProjectModel.PrepareAndRaiseException(exception.Message, exception.TargetSite?.Name ?? "Unhandled", TExceptionLevel.elCritical, "Main");
        }
    }
}

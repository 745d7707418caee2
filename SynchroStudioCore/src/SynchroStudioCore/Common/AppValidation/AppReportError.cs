/*
 * Severity levels that an app validation result can carry: warning, error or information.
 */
namespace SynchroStudioCore.Common.AppValidation
{
    public enum AppErrorType
    {
        Warning,
        Error,
        Information
    }
}

using System.Runtime.CompilerServices;

// The result codes of the two-way-stop support's calls (HCM7th_TWSCSupport.CallTwoWayStopDLL answers 0 when the
// engine ran, 1 when it refused the node and left its message) and the name of the calling method for the
// exception log.
namespace SynchroStudioCore.Common.SupportClasses
{
    public enum ResultKind
    {
        ResultOK = 0,
        ResultError = 1
    }

    public static class Utility
    {
        /// <summary>
        /// CallerMemberName is filled in at compile time, so a call with no argument returns the
        /// name of the calling method.
        /// </summary>
        public static string GetMethodName([CallerMemberName] string methodName = "") => methodName;
    }
}

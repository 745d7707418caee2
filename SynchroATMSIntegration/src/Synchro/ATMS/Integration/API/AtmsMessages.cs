namespace Synchro.ATMS.Integration.API
{
    /// <summary>
    /// The messages of the integration API that the COM wrapper reports.
    /// </summary>
    public static class AtmsMessages
    {
        /// <summary>
        /// This is the same text as Common's message, copied when AtmsMessages is first used, so
        /// callers can compare against either.
        /// </summary>
        public static readonly string ExceptionMessageRegistryPermissionsDenied = Common.ExceptionMessageRegistryPermissionsDenied;
    }
}

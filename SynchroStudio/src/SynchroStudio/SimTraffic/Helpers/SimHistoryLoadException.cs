/*
 * Exception for failures while loading simulation history. It can carry the file mode section
 * where the failure arose, with or without an inner exception.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudio.SimTraffic.Helpers
{
    public class SimHistoryLoadException : Exception
    {
        /// <summary>
        /// Null when the caller gives no section.
        /// </summary>
        public SIM_FileMode? FileModeCodeSection { get; }

        public SimHistoryLoadException(string message,
            SIM_FileMode? fileModeCodeSection = null) : base(message)
        {
            FileModeCodeSection = fileModeCodeSection;
        }

        public SimHistoryLoadException(string message, Exception innerException,
            SIM_FileMode? fileModeCodeSection = null) : base(message, innerException)
        {
            FileModeCodeSection = fileModeCodeSection;
        }
    }
}

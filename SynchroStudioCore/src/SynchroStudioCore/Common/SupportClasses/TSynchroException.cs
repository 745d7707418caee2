using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Container structure for reporting Synchro exceptions. 
    /// </summary>
    public struct TSynchroException
    {
        /// <summary>Date of exception.</summary>
        public DateTime dtExceptionDateTime;
        /// <summary>Message of the exception.</summary>
        public string sExceptionMessage;
        /// <summary>Object where the exception occured.</summary>
        public string sObjectMethod;
        /// <summary>License information when the exception occured.</summary>
        public string sLicenseInfo;
        /// <summary>Host machine information.</summary>
        public string sHostname;

        /// <summary>
        /// Convert the Synchro exception to a string value
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The message is followed by a newline, so the result spans two lines, with license
            // and host on the second. Null fields print as empty text, and the date uses the
            // current culture's format.
            return string.Format("[{0}] - Exception in: {1} Message: {2}{3} License: {4} Host: {5}",
                dtExceptionDateTime, sObjectMethod, sExceptionMessage, Environment.NewLine,
                sLicenseInfo, sHostname);
        }
    }
}

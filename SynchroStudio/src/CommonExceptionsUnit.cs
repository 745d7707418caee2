/*
 * Declares four exception severity levels and a record of an exception's time, message,
 * originating method, license details and host.
 */
using System;

namespace CommonExceptionsUnit
{
    public enum TExceptionLevel
    {

        elTerminate = 0,

        elCritical = 1,

        elError = 2,

        elLogOnly = 3,

    }

    public struct TSynchroException
    {
        public System.DateTime dtExceptionDateTime;

        public string sExceptionMessage;

        public string sObjectMethod;

        public string sLicenseInfo;

        public string sHostname;
    }
}

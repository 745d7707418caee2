/*
 * Declares a callback that takes an int and a string, plus a result record that pairs a message
 * with its error, warning or detail kind.
 */
using System;

namespace modelATMSIntegration
{
    public delegate void TCallback(int intParam, String strParam);
    public enum TIntegrationResultMessageType
    {
        irmError,
        irmWarning,
        irmDetail
    }
    public struct TIntegrationResult
    {
        public String sMessage;
        public TIntegrationResultMessageType MessageType;
    }
}

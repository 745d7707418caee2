/*
 * Bit flags for report row display rules; each value is a distinct bit, so several can be set at
 * once.
 */
using System;

namespace SynchroStudioCore.Models.Reports.Enums
{
    [Flags]
    public enum ReportRowDisplayFlags
    {
        None = 0,
        ShowForUnsignalizedOnly = 1 << 0,
        ShowForSignalizedOnly = 1 << 1,
        ConvertToLaneImages = 1 << 2
    }
}

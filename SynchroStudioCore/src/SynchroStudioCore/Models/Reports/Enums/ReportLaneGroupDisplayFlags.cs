/*
 * Bit flags for conditions on showing lane-group data; each value is a distinct bit, so they can
 * be combined.
 */
using System;

namespace SynchroStudioCore.Models.Reports.Enums
{
    [Flags]
    public enum ReportLaneGroupDisplayFlags
    {
        None = 0,
        ShowForPrimeDirectionOnly = 1 << 0,
        ShowForPhaseableDirectionOnly = 1 << 1,
        ShowIfPositiveTotalVolume = 1 << 2
    }
}

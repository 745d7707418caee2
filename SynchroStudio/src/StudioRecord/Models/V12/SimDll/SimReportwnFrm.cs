/*
 * Declares report sections numbered 0 to 5, sctApp through sctTotal, and a Flags-marked
 * enumeration of twenty-eight report options numbered in declaration order.
 */
using System;

namespace SimReportwnFrm
{
    public enum eReportSection { sctApp = 0, sctMove, sctLane, sctRun, sctAppRun, sctTotal };

    [Flags]
    public enum sReportOptionsEnum
    {
        rptOverall, rptMOE, rptQueue, rptActuated, rptByInterval, rptShowBend, rptArterial,
        rptTotDelay, rptDelayVeh, rptStopDelay, rptStopDelayVeh, rptStops, rptStopsVeh,
        rptDist, rptTime, rptSpeed, rptFuel, rptFuelEcon, rptEmm, rptVehEntered,
        rptVehsExited, rptWaitingBefore, rptWaitingAfter, rptToll, rptMultiple, rptArterialRuns,
        rptDensity, rptOccupancy
    };
}

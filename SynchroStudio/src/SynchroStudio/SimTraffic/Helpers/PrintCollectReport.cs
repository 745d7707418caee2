/*
 * Builds SimTraffic's reports from the statistics that the global net manager and scheduler hold
 * per node, link, lane and direction. DoReport opens either a print context or a file context,
 * then writes each selected section in a fixed order: simulation summary, performance (MOE),
 * arterial level of service, queuing and blocking, and actuated splits. Every section fills the
 * one shared report image `sa`. A Setup*Rows call (or an inline list of labels) lays down the
 * label rows, each Add* call appends one data column whose rows must follow that label order, and
 * Render sends the grid to `pc`. For multi-run reports, call DoLoadMultiRunStats before DoReport
 * so that `nRuns` and `runNums` are filled and runs are averaged, and call DoDoneMultiRunStats
 * afterwards to reopen the history file.
 */
namespace SynchroStudio.SimTraffic.Helpers;

using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.Synchro;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic.Helpers;
using Constants = SynchroStudioCore.Common.Constants;

/// <summary>
/// One writer produces one report at a time. The options in SimTReportInfo decide which sections
/// DoReport emits, and every table reuses the single grid in `sa`, which is cleared before each
/// table is built, so tables cannot be built in parallel.
/// </summary>
public class SimTReportWriter : IDisposable
{
    /// <summary>
    /// Holds the history file that was open when DoLoadMultiRunStats closed it to read the run
    /// files, so that DoDoneMultiRunStats can open the same file again.
    /// </summary>
    private string _currentHistoryFileName;

    /// <summary>
    /// Set after the first Dispose(bool) call so that later calls return at once.
    /// </summary>
    private bool disposedValue;

    /// <summary>
    /// DoReport copies this into the print context, so set it (through DoSetPreview) before calling
    /// DoReport.
    /// </summary>
    internal bool IsPreview;

    /// <summary>
    /// Number of run files that loaded with statistics. DoLoadMultiRunStats sets it, and it stays
    /// zero when the multiple-run option is off. Every per-run loop runs from 1 to this value.
    /// </summary>
    internal int nRuns;

    /// <summary>
    /// Page number handed to the print context as its current preview page. DoReport copies it, so
    /// it must be set first.
    /// </summary>
    internal int PreviewPage;

    /// <summary>
    /// Output target. DoReport replaces it on every call with a screen/print context or a file
    /// context.
    /// </summary>
    public TPrintContext pc = new TPrintContext();

    /// <summary>
    /// Run labels indexed from 1, matching the `runStats[r]` indexing. DoLoadMultiRunStats fills
    /// slots 1..nRuns, and the shown loops never read slot 0.
    /// </summary>
    internal string[] runNums = new string[StatsInterval.MAX_MULTI_RUN_INDEX + 1];
    /// <summary>
    /// Shared table grid: Setup*Rows and the Add* helpers write into it, and Render flushes it to
    /// `pc`.
    /// </summary>
    internal TReportImage sa = new TReportImage();

    /// <summary>
    /// Report settings read throughout: options set, network (units, distance formatting), zone
    /// filter, intersection selection, section choice, arterial names and run file names.
    /// </summary>
    internal SynchroStudioCore.SimTraffic.SimTReportInfo SimTReportInfo =
        new SynchroStudioCore.SimTraffic.SimTReportInfo();
    public SimTReportWriter()
    {
    }

    /// <summary>
    /// Takes the caller's report settings and builds the grid against the given network. It leaves
    /// `pc` null until DoReport creates a context, so DoCurOutputPage can only be used after
    /// DoReport when this constructor is chosen.
    /// </summary>
    public SimTReportWriter(ref SynchroStudioCore.SimTraffic.SimTReportInfo aSimTReportInfo,
                            SynchroStudioCore.Models.V12.Core.CoreNetwork net)
    {
        SimTReportInfo = aSimTReportInfo;
        pc = null;
        sa = new TReportImage(net);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Appends one lane column to the queuing table; its eleven rows line up with the labels from
    /// SetupQRows. It returns the lane's upstream plus storage queuing penalty, and the caller sums
    /// this into the per-interval network total even where the printed penalty cells are blank.
    /// </summary>
    private double AddQData(string lbl, TLink lnk, int l, TIntvlStatInfo si)
    {
        double mean, sqrt;
        var sLane = string.Empty;

        // Opens a fresh column. AddCol ties it to this node, approach and lane index.
        sa.AddTabs6();
        sa.SetCurFirstRow();
        sa.AddRowString(lbl);
        sa.AddCol(lnk.mLinkNodeId, lnk.mLinkApproachId, DirectionEnum.LN_NONE, l);
        // Builds the "Directions Served" cell by appending one lane code for each turning
        // direction this lane allows, in enum order from U-turn to the second right turn.
        for (var d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
        {
            if (lnk.mLanes[l].Geometry.LaneDirectionsSet.Contains(d))
            {
                sLane += Constants.SimConstants.LaneCodes[(int)(d - 1)];
            }
        }

        sa.AddRowString(sLane);
        // Every distance in this table is divided by ten and rounded half-to-even before
        // FormatDist formats it in the network's units.
        sa.AddRowString(SimTReportInfo.net.FormatDist((int)Math.Round(si.maxQueue / 10d, MidpointRounding.ToEven)));
        // Mean and 95th-percentile queue come from the running sum, sum of squares and sample
        // count. With no samples, both cells read "NA" instead of dividing by zero.
        if (si.numQueue120 > 0)
        {
            mean = (double)si.sumQueue120 / si.numQueue120;
            // Variance as mean of squares minus square of mean. Floating-point error can make this
            // slightly negative when the queue barely varies, and the next branch clamps that case
            // to a zero deviation.
            var d = si.sumQueueSq120 / si.numQueue120 - 1 * mean * mean;
            if (d < 0f)
            {
                sqrt = 0;
            }
            else
            {
                sqrt = Math.Sqrt(d);
            }

            sa.AddRowString(SimTReportInfo.net.FormatDist((int)Math.Round(mean / 10, MidpointRounding.ToEven)));
            // 95th percentile is taken as mean + 1.65 standard deviations. Example: count 4, sum
            // 400, sum of squares 50000 gives mean 100 and variance 2500, so deviation 50; 100 +
            // 82.5 = 182.5, divided by 10 is 18.25, which rounds to 18.
            sa.AddRowString(SimTReportInfo.net.FormatDist((int)Math.Round((mean + sqrt * 1.65) / 10, MidpointRounding.ToEven)));
        }
        else
        {
            sa.AddRowString("NA");
            sa.AddRowString("NA");
        }

        // Link distance is shown only for lanes that had upstream volume; otherwise the cell is
        // left blank.
        if (si.upstreamVol > 0)
        {
            sa.AddRowString(SimTReportInfo.net.FormatDist((int)Math.Round(si.linkDist / 10d, MidpointRounding.ToEven)));
        }
        else
        {
            sa.AddRowString(string.Empty);
        }

        if (si.upBlock > 0)
        {
            // Percent of counted time that the upstream end was blocked, computed with MulDiv.
            // Example: 30 blocked over 600 counted gives 5.
            sa.AddRowInteger(DelphiFunctions.MulDiv(si.upBlock, 100, si.mIntvlStatInfoTimeCounted), 0);
        }
        else
        {
            sa.AddRowString(string.Empty);
        }

        if (si.upBlock > 0)
        {
            sa.AddRowFloat(si.upPenalty, 1);
        }
        else
        {
            sa.AddRowString(string.Empty);
        }

        // Computed before the blank-cell checks, so the returned penalty always includes both
        // parts, whichever cells were printed.
        var pen = si.upPenalty + si.storePenalty;
        // Storage bay length is shown only when the lane has a bay, using the same divide-by-ten
        // scaling.
        if (lnk.mLanes[l].Geometry.LaneStorageLength > 0)
        {
            sa.AddRowString(SimTReportInfo.net.FormatDist((int)Math.Round(lnk.mLanes[l].Geometry.LaneStorageLength / 10D, MidpointRounding.ToEven)));
        }
        else
        {
            sa.AddRowString(string.Empty);
        }

        if (si.storeBlock > 0)
        {
            sa.AddRowInteger(DelphiFunctions.MulDiv(si.storeBlock, 100, si.mIntvlStatInfoTimeCounted), 0);
        }
        else
        {
            sa.AddRowString(string.Empty);
        }

        // Both paths return the same total; they differ only in whether the last penalty cell is
        // filled or blank.
        if (si.storeBlock > 0)
        {
            sa.AddRowFloat(si.storePenalty, 1);
            return pen;
        }

        sa.AddRowString(string.Empty);
        return pen;
    }

    /// <summary>
    /// True only when more than one scheduled interval is marked for recording. The by-interval
    /// layouts use it, so a single recorded interval is reported just once as the whole run.
    /// </summary>
    private bool IsMultiIntvls()
    {
        var n = 0;

        for (var i = 0; i <= SimSchedulerModel.gScheduler.mIntervalsNumber - 1; i++)
        {
            if (SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIsRecordIntvl)
            {
                n++;
            }
        }

        return n > 1;
    }

    /// <summary>
    /// Appends one column to the performance table. Every option checked here must emit exactly the
    /// rows that SetupRows labelled for the same option, in the same order, or the grid's cells
    /// shift. A blank string fills cells that have no meaningful value.
    /// </summary>
    private void AddData(string lbl, TIntvlStatInfo si, SetOf<DirectionEnum> mLaneDirectionsSet, bool bByLane = false)
    {
        sa.AddTabs6();
        sa.SetCurFirstRow();
        sa.AddRowString(lbl);
        // The performance columns carry no node, approach or lane tie, unlike the queuing columns.
        sa.AddCol(0, 0, DirectionEnum.LN_NONE, 0);
        // Only the by-lane layout has a "Movements Served" row, so only it gets the lane-code
        // cell.
        if (bByLane)
        {
            var sLane = string.Empty;
            for (var d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
            {
                if (mLaneDirectionsSet.Contains(d))
                {
                    sLane += Constants.SimConstants.LaneCodes[(int)(d - 1)];
                }
            }

            sa.AddRowString(sLane);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptTotDelay))
        {
            // In the by-lane table, denied-entry delay is printed only on the ALL column;
            // individual lane columns get a blank cell so the row still lines up.
            if (bByLane && lbl != Constants.SimConstants.SIM_DATA_LABLE__ALL)
            {
                sa.AddRowString(string.Empty);
            }
            else
            {
                sa.AddRowInteger((int)Math.Round(si.mIntvlWaitToEnterDelay / 3600d, MidpointRounding.ToEven), 1);
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptDelayVeh))
        {
            if (bByLane && lbl != Constants.SimConstants.SIM_DATA_LABLE__ALL)
            {
                sa.AddRowString(string.Empty);
            }
            else if (si.mEnteredVehsNumber + si.mWaitingToEnterVehsNumber == 0)
            {
                sa.AddRowString(string.Empty);
            }
            else
            {
                sa.AddRowInteger((int)Math.Round(si.mIntvlWaitToEnterDelay / (si.mEnteredVehsNumber + si.mWaitingToEnterVehsNumber), MidpointRounding.ToEven), 1);
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptTotDelay))
        {
            // Total delay uses the maximum-speed delay sum, scaled by 3600 with the same rounding
            // as the denied delay row above.
            sa.AddRowInteger((int)Math.Round(si.mIntvlMaxSpeedDelay / 3600d, MidpointRounding.ToEven), 1);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptDelayVeh))
        {
            // The per-vehicle rows for total delay, stop delay and stops all divide by served
            // vehicles and go blank when none were served.
            if (si.mServedVehsNumber == 0)
            {
                sa.AddRowString(string.Empty);
            }
            else
            {
                sa.AddRowInteger((int)Math.Round(si.mIntvlMaxSpeedDelay / si.mServedVehsNumber, MidpointRounding.ToEven), 1);
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptStopDelay))
        {
            sa.AddRowInteger((int)Math.Round(si.mIntvlStopDelay / 3600d, MidpointRounding.ToEven), 1);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptStopDelayVeh))
        {
            if (si.mServedVehsNumber == 0)
            {
                sa.AddRowString(string.Empty);
            }
            else
            {
                sa.AddRowInteger((int)Math.Round(si.mIntvlStopDelay / si.mServedVehsNumber, MidpointRounding.ToEven), 1);
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptStops))
        {
            sa.AddRowInteger((int)Math.Round(Convert.ToDouble(si.stops), MidpointRounding.ToEven), 0);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptStopsVeh))
        {
            if (si.mServedVehsNumber == 0)
            {
                sa.AddRowString(string.Empty);
            }
            else
            {
                // Stops per vehicle is multiplied by 100 before rounding and passed with 2.
                // Example: 45 stops over 30 served vehicles gives 150.
                sa.AddRowInteger((int)Math.Round(si.stops * 100d / si.mServedVehsNumber, MidpointRounding.ToEven), 2);
            }
        }

        // Travel distance uses a different divisor for metric and imperial networks; the header
        // from SetupRows names the unit.
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptDist))
        {
            if (SimTReportInfo.net.mIsMetric)
            {
                sa.AddRowInteger((int)Math.Round(si.mIntvlDist / 10000d, MidpointRounding.ToEven), 1);
            }
            else
            {
                sa.AddRowInteger((int)Math.Round(si.mIntvlDist / 5280d, MidpointRounding.ToEven), 1);
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptTime))
        {
            sa.AddRowInteger((int)Math.Round(si.mIntvlTime / 3600d, MidpointRounding.ToEven), 1);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptSpeed))
        {
            // Average speed divides distance by travel time minus denied-entry delay, so time
            // spent waiting to enter does not lower the speed. If the two times are equal, the
            // cell stays blank rather than dividing by zero.
            if (si.mIntvlTime - si.mIntvlWaitToEnterDelay == 0)
            {
                sa.AddRowString(string.Empty);
            }
            else if (SimTReportInfo.net.mIsMetric)
            {
                sa.AddRowInteger((int)Math.Round(si.mIntvlDist / (si.mIntvlTime - si.mIntvlWaitToEnterDelay) * 36000 / 100000D, MidpointRounding.ToEven), 0);
            }
            else
            {
                sa.AddRowInteger((int)Math.Round(si.mIntvlDist / (si.mIntvlTime - si.mIntvlWaitToEnterDelay) * 36000 / 52800D, MidpointRounding.ToEven), 0);
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptFuel))
        {
            if (SimTReportInfo.net.mIsMetric)
            {
                // Metric fuel is scaled by 3.78, the litres-per-gallon factor, before the same
                // division used for gallons.
                sa.AddRowInteger((int)Math.Round(si.fuel * 3.78 / 1000000, MidpointRounding.ToEven), 1);
            }
            else
            {
                sa.AddRowInteger((int)Math.Round(si.fuel / 1000000, MidpointRounding.ToEven), 1);
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptFuelEcon))
        {
            // Fuel efficiency divides distance by fuel, so zero fuel leaves the cell blank.
            if (si.fuel == 0)
            {
                sa.AddRowString(string.Empty);
            }
            else if (SimTReportInfo.net.mIsMetric)
            {
                sa.AddRowInteger((int)Math.Round(Convert.ToDouble(si.mIntvlDist * 1000000d / (3780D * si.fuel)), MidpointRounding.ToEven), 1);
            }
            else
            {
                sa.AddRowInteger((int)Math.Round(Convert.ToDouble(si.mIntvlDist * 1000000d / (528D * si.fuel)), MidpointRounding.ToEven), 1);
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptEmm))
        {
            // Three emission rows (HC, CO, NOx) are written whenever the emissions option is on,
            // matching the three headers in SetupRows.
            sa.AddRowInteger((int)Math.Round(si.HC / 10000d, MidpointRounding.ToEven), 0);
            sa.AddRowInteger((int)Math.Round(si.CO / 10000d, MidpointRounding.ToEven), 0);
            sa.AddRowInteger((int)Math.Round(si.NOx / 10000d, MidpointRounding.ToEven), 0);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptVehEntered))
        {
            sa.AddRowInteger(si.mEnteredVehsNumber);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptVehsExited))
        {
            sa.AddRowInteger(si.mExitedVehsNumber);
            if (si.mIntvlStatInfoTimeCounted > 0)
            {
                // Hourly exit rate scales exits by 36000 over counted time, so counted time is in
                // tenths of a second. Example: 50 exits over 18000 gives 100 per hour.
                sa.AddRowInteger(DelphiFunctions.MulDiv(si.mExitedVehsNumber, 36000, si.mIntvlStatInfoTimeCounted));
            }
            else
            {
                sa.AddRowString(string.Empty);
            }

            // Input volume and percent of volume are omitted in the by-lane layout, and SetupRows
            // likewise omits their labels when bByLane is set.
            if (!bByLane)
            {
                sa.AddRowInteger((int)Math.Round(si.inputVol, MidpointRounding.ToEven));
                if (si.inputVol * si.mIntvlStatInfoTimeCounted > 0)
                {
                    // Percent of volume is the hourly exit rate over input volume times 100,
                    // folded into one expression. Example: 50 exits, volume 200, counted time
                    // 18000 gives 50 × 3600000 / 3600000 = 50.
                    sa.AddRowInteger((int)Math.Round(si.mExitedVehsNumber * 3600000d / (si.inputVol * si.mIntvlStatInfoTimeCounted), MidpointRounding.ToEven));
                }
                else
                {
                    sa.AddRowString(string.Empty);
                }
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingBefore))
        {
            sa.AddRowInteger(si.mInitWaitingToEnterVehsNumber);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingAfter))
        {
            sa.AddRowInteger(si.mWaitingToEnterVehsNumber);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptDensity))
        {
            // Density is printed only when the average occupancy (on-link time over counted time)
            // is at least 0.5. The value is the link length term divided by that occupancy, giving
            // distance per vehicle.
            if (si.linkDistPlus > 0 && si.mIntvlStatInfoTimeCounted > 0 && (si.mIntvlOnLinkTime / si.mIntvlStatInfoTimeCounted >= 0.5))
            {
                if (SimTReportInfo.net.mIsMetric)
                {
                    // Metric divides the length term by 100 and imperial by 10. Example
                    // (imperial): length 5000 with occupancy 2 gives 500 × 0.5 = 250.
                    sa.AddRowFloat(si.linkDistPlus / 100.0 * (si.mIntvlStatInfoTimeCounted / si.mIntvlOnLinkTime), 1);
                }
                else
                {
                    sa.AddRowFloat(si.linkDistPlus / 10.0 * (si.mIntvlStatInfoTimeCounted / si.mIntvlOnLinkTime), 1);
                }
            }
            else
            {
                sa.AddRowString(string.Empty);
            }
        }

        // Occupancy is the last row, so the method can return early when that option is off.
        if (!SimTReportInfo.Options.Contains(sReportOptionsEnum.rptOccupancy))
        {
            return;
        }

        if (si.mIntvlStatInfoTimeCounted > 0)
        {
            // Average vehicles on the link: on-link time over counted time, blank when nothing was
            // counted.
            sa.AddRowFloat(si.mIntvlOnLinkTime / si.mIntvlStatInfoTimeCounted, 1);
        }
        else
        {
            sa.AddRowString(string.Empty);
        }
    }

    /// <summary>
    /// Appends one run column (or the average column) to the "Summary of All Intervals" table. Its
    /// rows must match, one for one, the labels that DooverallOutput adds just before calling it.
    /// </summary>
    private void AddOverAll(int run, string str, TStatInfo netStat)
    {
        var nRecordIntvls = 0;
        int recTime = 0;

        sa.AddTabs6();
        // Moves to the section's top row and starts the column there.
        sa.ToSectionTopRow();
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
        {
            // The run-number row exists only in multiple-run reports, so its cell is only added
            // then.
            sa.AddRowString(str);
        }

        sa.AddCol(0, 0, DirectionEnum.LN_NONE, 0);

        // The run spans from the first scheduled interval's start to the last interval's start
        // plus its duration.
        var start = SimSchedulerModel.gScheduler.mScheduledIntervals[0].mIntervalStartTime;
        sa.AddRowString(GrapHelpUnitUnit.FormatTime(string.Empty, start));

        var end = SimSchedulerModel.gScheduler.mScheduledIntervals[SimSchedulerModel.gScheduler.mIntervalsNumber - 1].mIntervalStartTime + SimSchedulerModel.gScheduler.mScheduledIntervals[SimSchedulerModel.gScheduler.mIntervalsNumber - 1].mIntvlDuration;
        sa.AddRowString(GrapHelpUnitUnit.FormatTime(string.Empty, end));

        // Times are in tenths of a second, so dividing by 600 gives minutes. Example: 36000 gives
        // 60.
        sa.AddRowInteger((end - start) / 600);

        // Recorded time and recorded-interval count include only intervals flagged for recording.
        for (var i = 0; i <= SimSchedulerModel.gScheduler.mIntervalsNumber - 1; i++)
        {
            if (SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIsRecordIntvl)
            {
                recTime += SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIntvlDuration;
                nRecordIntvls++;
            }
        }

        sa.AddRowString(GrapHelpUnitUnit.dStr(recTime / 600));
        sa.AddRowInteger(SimSchedulerModel.gScheduler.mIntervalsNumber);
        sa.AddRowInteger(nRecordIntvls);

        // Leaves two cells empty for the volume-file and volume-date rows, which carry only labels
        // and appear only when volume data is in use.
        if (SimSchedulerModel.gScheduler.bVolData)
        {
            sa.SkipRows(2);
        }

        sa.AddRowString(GrapHelpUnitUnit.dStr(netStat.mStatInfoSum.mEnteredVehsNumber));
        sa.AddRowString(GrapHelpUnitUnit.dStr(netStat.mStatInfoSum.mExitedVehsNumber));
        sa.AddRowString(GrapHelpUnitUnit.dStr(netStat.mStatInfoSum.mInitVehsNumber));
        sa.AddRowString(GrapHelpUnitUnit.dStr(netStat.mStatInfoSum.mCurVehsNumber));
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingBefore))
        {
            sa.AddRowString(GrapHelpUnitUnit.dStr(netStat.mStatInfoSum.mInitWaitingToEnterVehsNumber));
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingAfter))
        {
            sa.AddRowString(GrapHelpUnitUnit.dStr(netStat.mStatInfoSum.mWaitingToEnterVehsNumber));
        }

        if (SimTReportInfo.net.mIsMetric)
        {
            // Network distance uses larger divisors than the per-intersection table (100000
            // metric, 52800 imperial) and is printed as a whole number.
            sa.AddRowString(GrapHelpUnitUnit.dStr((int)Math.Round(netStat.mStatInfoSum.mIntvlDist / 100000d, MidpointRounding.ToEven)));
        }
        else
        {
            sa.AddRowString(GrapHelpUnitUnit.dStr((int)Math.Round(netStat.mStatInfoSum.mIntvlDist / 52800d, MidpointRounding.ToEven)));
        }

        // Travel time and delay are in tenths of a second, so 36000 gives hours. Total delay here
        // adds denied-entry delay to the maximum-speed delay.
        sa.AddRowFloat(netStat.mStatInfoSum.mIntvlTime / 36000d, 1);
        sa.AddRowFloat((netStat.mStatInfoSum.mIntvlMaxSpeedDelay +
                        netStat.mStatInfoSum.mIntvlWaitToEnterDelay) /
                       36000d, 1);
        sa.AddRowInteger(netStat.mStatInfoSum.stops);
        if (SimTReportInfo.net.mIsMetric)
        {
            // Fuel uses the same metric factor of 3.78 as the performance table, with a divisor of
            // 10000000 and one decimal.
            sa.AddRowFloat(netStat.mStatInfoSum.fuel * 3.78 / 10000000, 1);
        }
        else
        {
            sa.AddRowFloat(netStat.mStatInfoSum.fuel / 10000000d, 1);
        }
    }

    /// <summary>
    /// Same as AddOverAll, but reads one interval's entry from mIntvlStatInfoArray and prints every
    /// value with AddRowInteger or AddRowFloat. Its rows must match the per-interval labels in
    /// DooverallOutput.
    /// </summary>
    private void AddOverAllIntvl(int run, int iv, string str, TStatInfo netStat)
    {
        sa.AddTabs6();
        sa.ToSectionTopRow();
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
        {
            sa.AddRowString(str);
        }

        sa.AddCol(0, 0, DirectionEnum.LN_NONE, 0);
        sa.AddRowInteger(netStat.mIntvlStatInfoArray[iv].mEnteredVehsNumber);
        sa.AddRowInteger(netStat.mIntvlStatInfoArray[iv].mExitedVehsNumber);
        sa.AddRowInteger(netStat.mIntvlStatInfoArray[iv].mInitVehsNumber);
        sa.AddRowInteger(netStat.mIntvlStatInfoArray[iv].mCurVehsNumber);
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingBefore))
        {
            sa.AddRowInteger(netStat.mIntvlStatInfoArray[iv].mInitWaitingToEnterVehsNumber);
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingAfter))
        {
            sa.AddRowInteger(netStat.mIntvlStatInfoArray[iv].mWaitingToEnterVehsNumber);
        }

        if (SimTReportInfo.net.mIsMetric)
        {
            sa.AddRowFloat(netStat.mIntvlStatInfoArray[iv].mIntvlDist / 100000d, 1);
        }
        else
        {
            sa.AddRowFloat(netStat.mIntvlStatInfoArray[iv].mIntvlDist / 52800d, 1);
        }

        sa.AddRowFloat(netStat.mIntvlStatInfoArray[iv].mIntvlTime / 36000d, 1);
        sa.AddRowFloat((netStat.mIntvlStatInfoArray[iv].mIntvlMaxSpeedDelay +
                        netStat.mIntvlStatInfoArray[iv].mIntvlWaitToEnterDelay) /
                       36000d, 1);
        sa.AddRowInteger(netStat.mIntvlStatInfoArray[iv].stops);
        if (SimTReportInfo.net.mIsMetric)
        {
            sa.AddRowFloat(netStat.mIntvlStatInfoArray[iv].fuel * 3.78 / 10000000, 1);
        }
        else
        {
            sa.AddRowFloat(netStat.mIntvlStatInfoArray[iv].fuel / 10000000d, 1);
        }
    }

    /// <summary>
    /// Appends one phase column to the actuated-splits table. Its eleven rows match SetupTRows.
    /// Index `p` is zero-based, while the displayed phase number and the PhaseStr lookup use p + 1.
    /// </summary>
    private void AddTData(SynchroStudioCore.Models.V12.Core.CoreTimePlan tp, int p, SIM_ActStatisticsIntvl si)
    {
        var lbl = 0;
        sa.AddTabs6();
        sa.SetCurFirstRow();
        sa.AddCol(0, 0, DirectionEnum.LN_NONE, p + 1);
        sa.AddRowString(GrapHelpUnitUnit.dStr(p + 1));
        sa.AddRowString(tp.PhaseStr(p + 1, ref lbl));
        // A negative maximum or minimum green marks values that changed during the period, and
        // these print as "Varies".
        if (si.phaseStats[p].maxGreen < 0)
        {
            sa.AddRowString("Varies");
        }
        else
        {
            sa.AddRowInteger(si.phaseStats[p].maxGreen, 1);
        }

        if (si.phaseStats[p].minGreen < 0)
        {
            sa.AddRowString("Varies");
        }
        else
        {
            sa.AddRowInteger(si.phaseStats[p].minGreen, 1);
        }

        if (si.phaseStats[p].recall == SIM_RecallTypeEnum.VERIED_RECALL)
        {
            sa.AddRowString("Varies");
        }
        else
        {
            // Otherwise the recall type indexes the RecallStrings table directly, so the enum
            // values must stay aligned with that table.
            sa.AddRowString(PhaseUnitUnit.RecallStrings[(int)si.phaseStats[p].recall]);
        }

        sa.AddRowInteger(si.phaseStats[p].avgGreen, 1);
        if (si.totCycles * si.phaseStats[p].numGreens + si.phaseStats[p].numSkipped > 0)
        {
            // g/C ratio as total green × 100 × numCycles over totCycles × (greens + skips). The
            // guard prints "NA" when its product is zero.
            sa.AddRowInteger(DelphiFunctions.MulDiv(si.phaseStats[p].totGreen, 100 * si.numCycles, si.totCycles * (si.phaseStats[p].numGreens + si.phaseStats[p].numSkipped)), 2);
        }
        else
        {
            sa.AddRowString("NA");
        }

        // Each percentage below uses the number of cycles in which the phase was served or
        // skipped. Example: 3 skipped out of 27 greens plus 3 skips gives 10.
        var skippedOrGreen = si.phaseStats[p].numGreens + si.phaseStats[p].numSkipped;
        if (skippedOrGreen > 0)
        {
            sa.AddRowInteger(DelphiFunctions.MulDiv(si.phaseStats[p].numSkipped, 100, skippedOrGreen), 0);
            sa.AddRowInteger(DelphiFunctions.MulDiv(si.phaseStats[p].numMined, 100, skippedOrGreen), 0);
            sa.AddRowInteger(DelphiFunctions.MulDiv(si.phaseStats[p].numMaxed, 100, skippedOrGreen), 0);
            sa.AddRowInteger(DelphiFunctions.MulDiv(si.phaseStats[p].numPeded, 100, skippedOrGreen), 0);
        }
        else
        {
            sa.AddRowString("NA");
            sa.AddRowString("NA");
            sa.AddRowString("NA");
            sa.AddRowString("NA");
        }
    }

    /// <summary>
    /// Writes arterial level-of-service tables for each named arterial in the report settings. For
    /// each one it finds a starting approach in the current zone, builds the chain of nodes along
    /// the arterial, and prints up to two directional tables through DoArterial.
    /// </summary>
    private void DoArterialOutput()
    {
        var bFirst = false;
        var foundIn = new SynchroStudioCore.Synchro.TArtList(SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet());
        var k = 0;
        // The arterial list ends at the first empty name.
        for (var j = 0; j <= Constants.SimConstants.maxArt; j++)
        {
            var arterial = SimTReportInfo.arts[j];
            if (arterial == string.Empty)
            {
                break;
            }

            var arterialNodeId = 0;
            var appr = 0;
            // Scans all intersections in scope. The inner break only leaves the approach loop, so
            // the highest-numbered matching node wins, together with its first matching approach
            // (1..9) that has a neighbour.
            for (var i = 1; i <= SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().mMaxNodeId; i++)
            {
                var node = SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().NetNode(i);
                if (node != null && node.IsIntersection() && SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().IsIntInScope(i, SimTReportInfo.curZone, 0))
                {
                    k = 1;
                    while (k <= 9)
                    {
                        if (node.GetAdjacentNodeId(k) != 0 &&
                            GrapHelpUnitUnit.NameIsArterial(node.GetApproachName(k), arterial))
                        {
                            arterialNodeId = i;
                            appr = k;

                            break;
                        }

                        k++;
                    }
                }
            }

            var startFilter = SimTReportInfo.curZone;
            if (arterialNodeId != 0)
            {
                // BuildArterialList fills `foundIn` with the ordered chain of nodes from this
                // start. The chain is rebuilt for each arterial.
                foundIn.BuildArterialList(arterialNodeId, appr, arterial, startFilter);
                // Indexed 1..9 by approach id; slot 0 is unused. It totals input link distances
                // per approach id for one direction.
                var exitVol = new int[10];
                var numApproachesWithExitVol = new[] { 0, 0 };
                var approach_id = new[] { 0, 0 };

                // Direction 0 walks the chain forward using forward approach ids; direction 1
                // walks it backwards using backward ids.
                for (var dir = 0; dir <= 1; dir++)
                {
                    numApproachesWithExitVol[dir] = 0;
                    for (var app = 1; app <= 9; app++)
                    {
                        exitVol[app] = 0;
                    }

                    for (var arterialIndex = 0; arterialIndex <= foundIn.Count - 1; arterialIndex++)
                    {
                        int arterialAppId;
                        SynchroStudioCore.Models.V12.Core.CoreNode arterialNode;
                        if (dir == 0)
                        {
                            arterialNode = foundIn.GetArterialNode(arterialIndex);
                            arterialAppId = foundIn.GetNodeArterialForwardAppId(arterialIndex);
                        }
                        else
                        {
                            arterialNode = foundIn.GetArterialNode(foundIn.Count - 1 - arterialIndex);
                            arterialAppId = foundIn.GetNodeArterialBackwardAppId(foundIn.Count - 1 - arterialIndex);
                        }

                        if (arterialAppId != 0)
                        {
                            var adjApproachLinkDistance = arterialNode.mApproachs[arterialAppId].InputApproachLinkDistance();
                            exitVol[arterialAppId] = exitVol[arterialAppId] + adjApproachLinkDistance;
                            // Counts approaches in this direction that carry exit volume; a
                            // direction with none is not printed.
                            if (arterialNode.mApproachs[arterialAppId].ApproachExitVolume(true) > 0)
                            {
                                numApproachesWithExitVol[dir]++;
                            }
                        }
                    }

                    // Picks the approach id with the largest total distance to name the direction
                    // in the title. Ties keep the lower id because the comparison is strict.
                    approach_id[dir] = 1;
                    for (var app = 2; app <= 9; app++)
                    {
                        if (exitVol[app] > exitVol[approach_id[dir]])
                        {
                            approach_id[dir] = app;
                        }
                    }
                }

                // The page and title are set up only for the first arterial that yields a chain,
                // so later arterials continue on the same report page flow.
                if (!bFirst)
                {
                    pc.StartNewPage();
                    pc.reportTitle = "Arterial Level of Service";
                    pc.reportTitle2 = string.Empty;
                    bFirst = true;
                }

                pc.WideTabs();
                // The printing order depends on the forward heading id. Ids 1..4 print forward
                // first; higher ids print reverse first.
                if (approach_id[0] <= 4)
                {
                    if (numApproachesWithExitVol[0] > 0)
                    {
                        DoArterial(arterial, foundIn, false, approach_id[0]);
                    }

                    if (numApproachesWithExitVol[1] > 0)
                    {
                        DoArterial(arterial, foundIn, true, approach_id[1]);
                    }
                }
                else
                {
                    if (numApproachesWithExitVol[1] > 0)
                    {
                        DoArterial(arterial, foundIn, true, approach_id[1]);
                    }

                    if (numApproachesWithExitVol[0] > 0)
                    {
                        DoArterial(arterial, foundIn, false, approach_id[0]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the performance (MOE) tables. For each node it sums per-direction statistics into
    /// per-approach totals (`sl`) and a node total. These feed the network total (`nNet`) and the
    /// zone total (`zNet`). It then prints the node's table in the chosen layout and, at the end,
    /// the network or zone summary.
    /// </summary>
    private void DoMOEOutput()
    {
        SynchroStudioCore.Models.V12.Core.CoreNode node;
        int j;
        var II = string.Empty;
        // Indexed 1..9 by approach id; slot 0 is never created or used.
        var sl = new TStatInfo[10];
        var nAllIntvls = new TStatInfo();
        var nNet = new TStatInfo();
        var zAllIntvls = new TStatInfo();
        var zNet = new TStatInfo();
        var dBlank = DirectionEnum.LN_NONE;
        SynchroStudioCore.Common.SupportClasses.eReportSection toPrint;

        pc.StartNewPage();
        pc.reportTitle = "SimTraffic Performance Report";
        pc.StdTabs();
        for (j = 1; j <= 9; j++)
        {
            sl[j] = new TStatInfo();
        }

        // Interval indexes run up to mIntervalsNumber, and the extra last index stands for the
        // entire run. Without by-interval output (or with only one recorded interval), the start
        // is moved to that last index, so only the whole-run table prints.
        var intvlPrintStart = 0;
        var intvlPrintEnd = SimSchedulerModel.gScheduler.mIntervalsNumber;
        if (!(SimTReportInfo.Options.Contains(sReportOptionsEnum.rptByInterval) && IsMultiIntvls()))
        {
            intvlPrintStart = intvlPrintEnd;
        }

        // When nonzero, this tells AddStatInfo how many runs to carry along. It is set only for
        // the run-based sections of multiple-run reports.
        var totalStatInfo = 0;
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
        {
            switch (SimTReportInfo.section)
            {
                case SynchroStudioCore.Common.SupportClasses.eReportSection.sctRun or SynchroStudioCore.Common.SupportClasses.eReportSection.sctAppRun or SynchroStudioCore.Common.SupportClasses.eReportSection.sctTotal:
                    totalStatInfo = nRuns;
                    break;
            }
        }

        for (var nodeID = 1; nodeID <= SimTReportInfo.net.mMaxNodeId; nodeID++)
        {
            node = SimTReportInfo.net.NetNode(nodeID);
            if (node == null)
            {
                continue;
            }

            // Clears the node total and each approach total before accumulating, because the same
            // objects are reused for every node.
            nAllIntvls.Clear(true);
            for (j = 1; j <= 9; j++)
            {
                sl[j].Clear(true);
                if (node.GetAdjacentNodeId(j) == 0)
                {
                    continue;
                }

                // Approach totals are the sum of every non-null per-direction statistic on that
                // link.
                for (var d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                {
                    if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeID].mNodeLinks[j].mDirectionsStatInfo[(int)d] != null)
                    {
                        sl[j].AddStatInfo(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeID].mNodeLinks[j].mDirectionsStatInfo[(int)d], true, totalStatInfo);
                    }
                }

                // The link length term used for density comes from the sum of its exit lanes'
                // values. It is set after the direction sums, so it is not double-counted by the
                // direction adds.
                var linkDistPlus = 0.0;
                for (var y = 0; y <= SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeID].mNodeLinks[j].Geometry.LinkLanesNumberAtExit - 1; y++)
                {
                    linkDistPlus += SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeID].mNodeLinks[j].mLanesStatInfo[y].mStatInfoSum.linkDistPlus;
                }

                sl[j].SetLinkDistPlus(linkDistPlus);
                nAllIntvls.AddStatInfo(sl[j], true, totalStatInfo);
            }

            // Every node adds to the network total, and in-scope nodes add to the zone total. This
            // happens before the display filters below, so non-printed nodes still count in the
            // totals.
            nNet.AddStatInfo(nAllIntvls, false, totalStatInfo);
            if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().IsIntInScope(nodeID, SimTReportInfo.curZone, SimTReportInfo.IntSel))
            {
                zNet.AddStatInfo(nAllIntvls, false, totalStatInfo);
            }

            toPrint = SimTReportInfo.section;

            // Without multiple runs, any section from sctRun onward (by enum order) falls back to
            // the approach layout.
            if (!SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple) && toPrint >= SynchroStudioCore.Common.SupportClasses.eReportSection.sctRun)
            {
                toPrint = SynchroStudioCore.Common.SupportClasses.eReportSection.sctApp;
            }

            // Non-intersections are skipped unless bends are requested. Bends then lose the
            // movement layout, and other nodes lose the run-by-approach and movement layouts.
            if (!node.IsIntersection() && !SimTReportInfo.Options.Contains(sReportOptionsEnum.rptShowBend))
            {
                continue;
            }

            if (node.IsBend() && toPrint == SynchroStudioCore.Common.SupportClasses.eReportSection.sctMove)
            {
                toPrint = SynchroStudioCore.Common.SupportClasses.eReportSection.sctApp;
            }

            if (!node.IsIntersectionOrBend())
            {
                if (toPrint == SynchroStudioCore.Common.SupportClasses.eReportSection.sctAppRun)
                {
                    toPrint = SynchroStudioCore.Common.SupportClasses.eReportSection.sctRun;
                }

                if (toPrint == SynchroStudioCore.Common.SupportClasses.eReportSection.sctMove)
                {
                    toPrint = SynchroStudioCore.Common.SupportClasses.eReportSection.sctApp;
                }
            }

            // The total-only section prints no per-node tables, and nodes outside the zone or
            // selection are skipped only here, after their totals were added.
            if (toPrint == SynchroStudioCore.Common.SupportClasses.eReportSection.sctTotal || !SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().IsIntInScope(nodeID, SimTReportInfo.curZone, SimTReportInfo.IntSel))
            {
                continue;
            }

            for (var intvl = intvlPrintStart; intvl <= intvlPrintEnd; intvl++)
            {
                // Intervals that were not recorded are skipped, but the final whole-run index is
                // always attempted.
                if (intvl < intvlPrintEnd && !SimSchedulerModel.gScheduler.mScheduledIntervals[intvl].mIsRecordIntvl)
                {
                    continue;
                }

                var II2 = string.Empty;
                if (intvlPrintStart < intvlPrintEnd)
                {
                    if (intvl == intvlPrintEnd)
                    {
                        II2 = "Entire Run";
                    }
                    else
                    {
                        II2 = "Interval #" + GrapHelpUnitUnit.dStr(intvl) + " " +
                              GrapHelpUnitUnit.FormatTime(string.Empty,
                                  SimSchedulerModel.gScheduler
                                      .mScheduledIntervals[intvl]
                                      .mIntervalStartTime);
                    }
                }

                // Nodes with no travel time in this interval get no table.
                if (nAllIntvls.GetInterval(intvl).mIntvlTime == 0)
                {
                    continue;
                }

                switch (toPrint)
                {
                    case SynchroStudioCore.Common.SupportClasses.eReportSection.sctApp:
                        SetupRows(false,
                            $"{node.GetIntNameEx(true)} Performance by approach",
                            II2, "Approach", false);
                        for (j = 1; j <= 9; j++)
                        {
                            var jj  = GrapHelpUnitUnit.ReportColumnApproachId(j);
                            if (node.GetAdjacentNodeId(jj) == 0)
                            {
                                continue;
                            }

                            // `zAllIntvls` is just a working reference to whichever statistics
                            // object feeds the next column; approaches with no time in this
                            // interval are left out.
                            zAllIntvls = sl[jj];
                            if (zAllIntvls.GetInterval(intvl).mIntvlTime == 0)
                            {
                                continue;
                            }

                            AddData(Convert.ToString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[jj - 1]), zAllIntvls.GetInterval(intvl), dBlank);
                        }

                        zAllIntvls = nAllIntvls;
                        // Each table ends with an ALL column from the node total, then Render
                        // prints it and frees the grid for the next table.
                        AddData(Constants.SimConstants.SIM_DATA_LABLE__ALL,
                            zAllIntvls.GetInterval(intvl), dBlank);
                        sa.Render(pc, SimTReportInfo);

                        break;
                    case SynchroStudioCore.Common.SupportClasses.eReportSection.sctMove:
                        SetupRows(false,
                            $"{node.GetIntNameEx(true)} Performance by movement",
                            II2, "Movement", false);
                        for (j = 1; j <= 9; j++)
                        {
                            var jj  = GrapHelpUnitUnit.ReportColumnApproachId(j);
                            if (node.GetAdjacentNodeId(jj) == 0)
                            {
                                continue;
                            }

                            // `dBlank` doubles as the direction loop variable here, so each
                            // movement column is labelled by approach and direction.
                            for (dBlank = DirectionEnum.LN_U_TURN;
                                 dBlank <= DirectionEnum.LN_RIGHT_TURN_2;
                                 dBlank++)
                            {
                                zAllIntvls = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeID].mNodeLinks[jj].mDirectionsStatInfo[(int)dBlank];
                                if (zAllIntvls == null ||
                                    zAllIntvls.GetInterval(intvl).mIntvlTime == 0)
                                {
                                    continue;
                                }

                                AddData(GrapHelpUnitUnit.MovementStr(jj, dBlank),
                                    zAllIntvls.GetInterval(intvl), dBlank);
                            }
                        }

                        zAllIntvls = nAllIntvls;
                        AddData(Constants.SimConstants.SIM_DATA_LABLE__ALL, zAllIntvls.GetInterval(intvl), dBlank);
                        sa.Render(pc, SimTReportInfo);

                        break;
                    case SynchroStudioCore.Common.SupportClasses.eReportSection.sctLane:
                        SetupRows(false,
                            $"{node.GetIntNameEx(true)} Performance by lane",
                            II2, "Lane", true);
                        for (j = 1; j <= 9; j++)
                        {
                            var jj  = GrapHelpUnitUnit.ReportColumnApproachId(j);
                            if (node.GetAdjacentNodeId(jj) == 0)
                            {
                                continue;
                            }

                            var lnk = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeID].mNodeLinks[jj];
                            // One column per exit lane that has statistics for this interval. The
                            // lane's allowed directions fill its "Movements Served" cell.
                            for (var y = 0; y <= lnk.Geometry.LinkLanesNumberAtExit - 1; y++)
                            {
                                zAllIntvls = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeID].mNodeLinks[jj].mLanesStatInfo[y];
                                if (zAllIntvls == null ||
                                    zAllIntvls.GetInterval(intvl).mIntvlTime == 0)
                                {
                                    continue;
                                }

                                AddData(Convert.ToString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[jj - 1]),
                                    zAllIntvls.GetInterval(intvl),
                                    SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeID].mNodeLinks[jj].mLanes[y].Geometry.LaneDirectionsSet, true);
                            }
                        }

                        zAllIntvls = nAllIntvls;
                        AddData(Constants.SimConstants.SIM_DATA_LABLE__ALL,
                            zAllIntvls.GetInterval(intvl), dBlank,
                            true);
                        sa.Render(pc, SimTReportInfo);

                        break;
                    case SynchroStudioCore.Common.SupportClasses.eReportSection.sctRun:
                        SetupRows(false,
                            $"{node.GetIntNameEx(true)} Performance by run number",
                            II2, "Run Number", false);
                        // One column per loaded run plus an "Avg" column from the combined node
                        // total.
                        for (var r = 1; r <= nRuns; r++)
                        {
                            zAllIntvls = nAllIntvls.runStats[r];
                            AddData(runNums[r], zAllIntvls.GetInterval(intvl), dBlank);
                        }

                        zAllIntvls = nAllIntvls;
                        AddData("Avg", zAllIntvls.GetInterval(intvl), dBlank);
                        sa.Render(pc, SimTReportInfo);

                        break;
                    case SynchroStudioCore.Common.SupportClasses.eReportSection.sctAppRun:
                        // Builds a separate run table for each approach with data, so SetupRows is
                        // called inside the loop and each table renders on its own.
                        for (j = 1; j <= 9; j++)
                        {
                            var jj  = GrapHelpUnitUnit.ReportColumnApproachId(j);
                            if (node.GetAdjacentNodeId(jj) == 0)
                            {
                                continue;
                            }

                            zAllIntvls = sl[jj];
                            if (zAllIntvls.GetInterval(intvl).mIntvlTime == 0)
                            {
                                continue;
                            }

                            SetupRows(false, $"{node.GetIntNameEx(true)} {GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[jj - 1]}, Performance by run number", II2, "Run Number", false);
                            for (var r = 1; r <= nRuns; r++)
                            {
                                zAllIntvls = sl[jj].runStats[r];
                                AddData(runNums[r], zAllIntvls.GetInterval(intvl), dBlank);
                            }

                            zAllIntvls = sl[jj];
                            AddData("Avg", zAllIntvls.GetInterval(intvl), dBlank);
                            sa.Render(pc, SimTReportInfo);
                        }

                        break;
                }
            }
        }

        // The network summary prints only when no intersection subset and no zone are selected.
        // With a zone, the zone total prints instead; with an intersection selection and no zone,
        // no summary prints.
        if (SimTReportInfo.IntSel == 0 && SimTReportInfo.curZone == "%any%")
        {
            // MakeNet prepares the accumulated network total for reporting before its intervals
            // are read.
            nNet.MakeNet();
            zAllIntvls = nNet;
            // With both by-interval output and multiple runs, each interval gets its own table
            // with run columns and an average.
            if (intvlPrintStart < intvlPrintEnd && totalStatInfo > 0)
            {
                for (var intvl = intvlPrintStart; intvl <= intvlPrintEnd; intvl++)
                {
                    if (intvl < intvlPrintEnd && !SimSchedulerModel.gScheduler.mScheduledIntervals[intvl].mIsRecordIntvl)
                    {
                        continue;
                    }

                    var II2 = string.Empty;
                    if (intvlPrintStart < intvlPrintEnd)
                    {
                        if (intvl == intvlPrintEnd)
                        {
                            II2 = "Entire Run";
                        }
                        else
                        {
                            II2 = "Interval #" + GrapHelpUnitUnit.dStr(intvl) + " " +
                                  GrapHelpUnitUnit.FormatTime(string.Empty, SimSchedulerModel.gScheduler.mScheduledIntervals[intvl].mIntervalStartTime);
                        }
                    }

                    SetupRows(true, "Total Network Performance", II2, "Run Number", false);
                    for (var r = 1; r <= totalStatInfo; r++)
                    {
                        AddData(runNums[r], zAllIntvls.runStats[r].GetInterval(intvl), dBlank);
                    }

                    AddData("Avg", zAllIntvls.GetInterval(intvl), dBlank);
                    sa.Render(pc, SimTReportInfo);
                }
            }
            else
            {
                // With intervals but no runs, one table has a column per recorded interval plus an
                // ALL column from the whole-run sum.
                if (intvlPrintStart < intvlPrintEnd)
                {
                    SetupRows(true,
                        $"{II}Total Network Performance", "By Interval",
                        "Interval Start", false);
                    for (j = intvlPrintStart; j <= intvlPrintEnd - 1; j++)
                    {
                        if (SimSchedulerModel.gScheduler.mScheduledIntervals[j].mIsRecordIntvl)
                        {
                            AddData(GrapHelpUnitUnit.FormatTime(string.Empty,
                                    SimSchedulerModel.gScheduler.mScheduledIntervals[j]
                                        .mIntervalStartTime),
                                zAllIntvls.mIntvlStatInfoArray[j], dBlank);
                        }
                    }

                    AddData(Constants.SimConstants.SIM_DATA_LABLE__ALL,
                        zAllIntvls.mStatInfoSum, dBlank);
                }
                else if (totalStatInfo > 0)
                {
                    SetupRows(true,
                        "Total Network Performance", "By Run", "Run Number",
                        false);
                    for (var r = 1; r <= nRuns; r++)
                    {
                        AddData(runNums[r], zAllIntvls.runStats[r].mStatInfoSum, dBlank);
                    }

                    AddData("Avg", zAllIntvls.mStatInfoSum, dBlank);
                }
                else
                {
                    SetupRows(true,
                        "Total Network Performance", string.Empty, string.Empty, false);
                    // A single run with a single period gives one unlabelled column.
                    AddData(string.Empty, zAllIntvls.mStatInfoSum, dBlank);
                }

                sa.Render(pc, SimTReportInfo);
            }
        }
        else if (SimTReportInfo.curZone != "%any%")
        {
            // Same set of layouts as the network summary, but built from the zone total and titled
            // for the zone.
            zNet.MakeNet();
            zAllIntvls = zNet;
            if (intvlPrintStart < intvlPrintEnd && totalStatInfo > 0)
            {
                for (var intvl = intvlPrintStart; intvl <= intvlPrintEnd; intvl++)
                {
                    if (intvl < intvlPrintEnd && !SimSchedulerModel.gScheduler.mScheduledIntervals[intvl].mIsRecordIntvl)
                    {
                        continue;
                    }

                    var II2 = string.Empty;
                    if (intvlPrintStart < intvlPrintEnd)
                    {
                        if (intvl == intvlPrintEnd)
                        {
                            II2 = "Entire Run";
                        }
                        else
                        {
                            II2 = "Interval #" + GrapHelpUnitUnit.dStr(intvl) + " " +
                                  GrapHelpUnitUnit.FormatTime(string.Empty,
                                      SimSchedulerModel.gScheduler
                                          .mScheduledIntervals[intvl]
                                          .mIntervalStartTime);
                        }
                    }

                    SetupRows(true, "Total Zone Performance", II2, "Run Number",
                        false);
                    for (var r = 1; r <= totalStatInfo; r++)
                    {
                        AddData(runNums[r], zAllIntvls.runStats[r].GetInterval(intvl),
                            dBlank);
                    }

                    AddData("Avg",
                        zAllIntvls.GetInterval(intvl), dBlank);
                    sa.Render(pc, SimTReportInfo);
                }
            }
            else
            {
                if (intvlPrintStart < intvlPrintEnd)
                {
                    SetupRows(true,
                        $"{II}Total Zone Performance", "By Interval",
                        "Interval Start", false);
                    for (j = intvlPrintStart; j <= intvlPrintEnd - 1; j++)
                    {
                        if (SimSchedulerModel.gScheduler.mScheduledIntervals[j].mIsRecordIntvl)
                        {
                            AddData(GrapHelpUnitUnit.FormatTime(string.Empty,
                                    SimSchedulerModel.gScheduler
                                        .mScheduledIntervals[j].mIntervalStartTime),
                                zAllIntvls.mIntvlStatInfoArray[j], dBlank);
                        }
                    }

                    AddData(Constants.SimConstants.SIM_DATA_LABLE__ALL, zAllIntvls.mStatInfoSum, dBlank);
                }
                else if (totalStatInfo > 0)
                {
                    SetupRows(true, "Total Zone Performance", "By Run",
                        "Run Number", false);
                    for (var r = 1; r <= nRuns; r++)
                    {
                        AddData(runNums[r], zAllIntvls.runStats[r].mStatInfoSum, dBlank);
                    }

                    AddData("Avg", zAllIntvls.mStatInfoSum, dBlank);
                }
                else
                {
                    SetupRows(true, "Total Zone Performance", string.Empty, string.Empty,
                        false);
                    AddData(string.Empty, zAllIntvls.mStatInfoSum, dBlank);
                }

                sa.Render(pc, SimTReportInfo);
            }
        }

        // Releases the temporary totals; they are created per call, so nothing outlives this
        // method.
        DelphiFunctions.FreeAndNil(ref nNet);
        DelphiFunctions.FreeAndNil(ref zNet);
        for (j = 1; j <= 9; j++)
        {
            DelphiFunctions.FreeAndNil(ref sl[j]);
        }

        DelphiFunctions.FreeAndNil(ref nAllIntvls);
    }

    /// <summary>
    /// Writes the simulation summary. It builds a network total per run plus a combined one at
    /// index 0, prints an all-intervals table, then prints an information block for each scheduled
    /// interval with a per-interval table when that interval was recorded.
    /// </summary>
    private void DooverallOutput()
    {
        // Index 0 holds the combined statistics and indexes 1..nRuns hold each run.
        var nStat = new TStatInfo[StatsInterval.MAX_MULTI_RUN_INDEX + 1];
        pc.StartNewPage();
        pc.reportTitle = "SimTraffic Simulation Summary";
        pc.reportTitle2 = string.Empty;
        pc.WideTabs();
        SynchroStudioCore.Models.V12.Core.CoreNode node;

        int start, end;
        string l;
        for (var r = 0; r <= nRuns; r++)
        {
            nStat[r] = new TStatInfo();
            // Sums every non-null direction statistic in the network; there is no zone filter
            // here.
            for (var i = 1; i <= SimTReportInfo.net.mMaxNodeId; i++)
            {
                node = SimTReportInfo.net.NetNode(i);
                if (node == null)
                {
                    continue;
                }

                for (var j = 1; j <= 9; j++)
                {
                    if (node.GetAdjacentNodeId(j) == 0)
                    {
                        continue;
                    }

                    for (var d = DirectionEnum.LN_U_TURN;
                         d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                    {
                        if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[i].mNodeLinks[j].mDirectionsStatInfo[(int)d] == null)
                        {
                            continue;
                        }

                        // Run columns read that run's `runStats` slot, while index 0 reads the
                        // direction object itself.
                        if (r > 0)
                        {
                            nStat[r].AddStatInfo(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[i].mNodeLinks[j].mDirectionsStatInfo[(int)d].runStats[r], true, 0);
                        }
                        else
                        {
                            nStat[r].AddStatInfo(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[i].mNodeLinks[j].mDirectionsStatInfo[(int)d], true, 0);
                        }
                    }
                }
            }

            nStat[r].MakeNet();
        }

        // The labels go in first as the leftmost column. AddOverAll must then write its rows in
        // exactly this order, including the optional rows.
        sa.clear();
        sa.NoColumnHeader();
        sa.title = "Summary of All Intervals";
        sa.StartNewSection();
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
        {
            sa.AddCurRowFormat(TLineFormat.lfNewSection2);
            sa.AddRowString("Run Number");
        }

        sa.AddRowString("Start Time");
        sa.AddRowString("End Time");
        sa.AddRowString("Total Time (min)");
        sa.AddRowString("Time Recorded (min)");
        sa.AddRowString("# of Intervals");
        sa.AddRowString("# of Recorded Intervals");
        // These two volume-file rows carry only labels; AddOverAll skips two cells to keep them
        // aligned.
        if (SimSchedulerModel.gScheduler.bVolData)
        {
            sa.AddRowString(
                $"Volume counts from \"{SimSchedulerModel.gScheduler.dataFile}\" data file(s)");
            // dataDate is an OLE Automation date number, converted and printed as month/day/year
            // regardless of culture.
            sa.AddRowString("Volume date = " +
                            DateTime.FromOADate(SimSchedulerModel.gScheduler.dataDate).Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
        }

        sa.AddRowString("Vehs Entered");
        sa.AddRowString("Vehs Exited");
        sa.AddRowString("Starting Vehs");
        sa.AddRowString("Ending Vehs");
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingBefore))
        {
            sa.AddRowString("Denied Entry Before");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingAfter))
        {
            sa.AddRowString("Denied Entry After");
        }

        if (SimTReportInfo.net.mIsMetric)
        {
            sa.AddRowString("Travel Distance (km)");
        }
        else
        {
            sa.AddRowString("Travel Distance (mi)");
        }

        sa.AddRowString("Travel Time (hr)");
        sa.AddRowString("Total Delay (hr)");
        sa.AddRowString("Total Stops");
        if (SimTReportInfo.net.mIsMetric)
        {
            sa.AddRowString("Fuel Used (l)");
        }
        else
        {
            sa.AddRowString("Fuel Used (gal)");
        }

        sa.SetSectionBottom();
        sa.AddTabs6();
        // Multiple-run reports get one column per run followed by "Avg"; otherwise there is a
        // single unlabelled column.
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
        {
            for (var r = 1; r <= nRuns; r++)
            {
                AddOverAll(r, runNums[r], nStat[r]);
            }

            AddOverAll(0, "Avg", nStat[0]);
        }
        else
        {
            AddOverAll(0, string.Empty, nStat[0]);
        }

        sa.Render(pc, SimTReportInfo);

        for (var i = 0; i <= SimSchedulerModel.gScheduler.mIntervalsNumber - 1; i++)
        {
            sa.clear();
            sa.NoColumnHeader();
            sa.title = $"Interval #{GrapHelpUnitUnit.dStr(i)} Information  {SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIntvlComment}";
            start = SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIntervalStartTime;
            // These information rows carry label and value together in one row string, so they
            // need no data column.
            sa.AddRowString($"Start Time\u0006{GrapHelpUnitUnit.FormatTime(string.Empty, start)}");
            end = SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIntervalStartTime + SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIntvlDuration;
            sa.AddRowString($"End Time\u0006{GrapHelpUnitUnit.FormatTime(string.Empty, end)}");
            sa.AddRowString($"Total Time (min)\u0006{GrapHelpUnitUnit.dStr((end - start) / 600)}");
            {
                // Intersects the interval's adjustments with the four that are reported, so the
                // line appears only when at least one of them applies.
                var withExpr = SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIntervalVolAdjusts;
                var withExpr2 = new SetOf<sVolAdjustsEnum>();
                withExpr2.Add(sVolAdjustsEnum.vaPHF);
                withExpr2.Add(sVolAdjustsEnum.vaGrowth);
                withExpr2.Add(sVolAdjustsEnum.vaAntiPHF);
                withExpr2.Add(sVolAdjustsEnum.vaPercentile);
                if (withExpr * withExpr2 != new SetOf<sVolAdjustsEnum>())
                {
                    l = "Volumes adjusted by";
                    if (SimSchedulerModel.gScheduler.mScheduledIntervals[i]
                          .mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaPHF))
                    {
                        l += " PHF,";
                    }

                    if (SimSchedulerModel.gScheduler.mScheduledIntervals[i]
                          .mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaGrowth))
                    {
                        l += " Growth Factors,";
                    }

                    if (SimSchedulerModel.gScheduler.mScheduledIntervals[i]
                          .mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaAntiPHF))
                    {
                        l += " Anti PHF,";
                    }

                    if (SimSchedulerModel.gScheduler.mScheduledIntervals[i]
                          .mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaPercentile))
                    {
                        l +=
                            $"{GrapHelpUnitUnit.dStr(SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIntervalPercentile)}%ile Adjustment,";
                    }

                    // Swaps the trailing comma for a period. Example: "Volumes adjusted by PHF,
                    // Growth Factors," becomes "Volumes adjusted by PHF, Growth Factors."
                    l = l.Remove(l.Length - 1, 1).Insert(l.Length - 1, ".");
                    sa.AddRowString(l);
                }
            }

            if (SimSchedulerModel.gScheduler.bTimeData)
            {
                // Uses the interval's own plan id when it has one, otherwise the scheduler's
                // default.
                l = SimSchedulerModel.gScheduler.defPlanID;
                if (SimSchedulerModel.gScheduler.mScheduledIntervals[i].PlanID != string.Empty)
                {
                    l = SimSchedulerModel.gScheduler.mScheduledIntervals[i].PlanID;
                }

                sa.AddRowString(
                    $"Timing data from \"{SimSchedulerModel.gScheduler.dataTimeFile}\" data file, timing plan = \"{l}\".");
            }

            if (!SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIsRecordIntvl)
            {
                sa.AddRowString("No data recorded this interval.");
            }
            else
            {
                // Recorded intervals repeat the summary labels minus the time rows.
                // AddOverAllIntvl fills matching columns from the same run totals.
                sa.StartNewSection();
                if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
                {
                    sa.AddRowString("Run Number");
                }

                sa.AddRowString("Vehs Entered");
                sa.AddRowString("Vehs Exited");
                sa.AddRowString("Starting Vehs");
                sa.AddRowString("Ending Vehs");
                if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingBefore))
                {
                    sa.AddRowString("Denied Entry Before");
                }

                if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingAfter))
                {
                    sa.AddRowString("Denied Entry After");
                }

                if (SimTReportInfo.net.mIsMetric)
                {
                    sa.AddRowString("Travel Distance (km)");
                }
                else
                {
                    sa.AddRowString("Travel Distance (mi)");
                }

                sa.AddRowString("Travel Time (hr)");
                sa.AddRowString("Total Delay (hr)");
                sa.AddRowString("Total Stops");
                if (SimTReportInfo.net.mIsMetric)
                {
                    sa.AddRowString("Fuel Used (l)");
                }
                else
                {
                    sa.AddRowString("Fuel Used (gal)");
                }

                sa.SetSectionBottom();
                sa.AddTabs6();
                if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
                {
                    for (var r = 1; r <= nRuns; r++)
                    {
                        AddOverAllIntvl(r, i, runNums[r], nStat[r]);
                    }

                    AddOverAllIntvl(0, i, "Avg", nStat[0]);
                }
                else
                {
                    AddOverAllIntvl(0, i, string.Empty, nStat[0]);
                }
            }

            sa.Render(pc, SimTReportInfo);
        }

        for (var r = 0; r <= nRuns; r++)
        {
            DelphiFunctions.FreeAndNil(ref nStat[r]);
        }
    }

    /// <summary>
    /// Writes the queuing and blocking report. For each intersection, or each bend that qualifies,
    /// it prints one lane column per queued lane on each approach. It then follows chains of bends
    /// upstream to add their lanes. Along the way it sums queuing penalties per interval for the
    /// closing network or zone summary.
    /// </summary>
    private void DoqueueOutput()
    {
        string lbl;
        int bend_id = 0;
        var keep_going = false;
        // Penalty totals indexed by interval, with index mIntervalsNumber holding the whole run.
        // Only the range actually printed is reset.
        var qPenByInterval = new double[StatsInterval.MAX_INTERVAL_ID + 1];
        SynchroStudioCore.Models.V12.Core.CoreNode node;
        int diFR;
        var qi = new TIntvlStatInfo();
        pc.StartNewPage();
        pc.reportTitle = "Queuing and Blocking Report";
        pc.StdTabs();
        TLink lp;
        int i, ij;
        // By default only the whole-run index is reported. By-interval output with several
        // recorded intervals starts at the index nSeedIntvls returns.
        int startIntvl = SimSchedulerModel.gScheduler.mIntervalsNumber;
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptByInterval) && IsMultiIntvls())
        {
            startIntvl = SimSchedulerModel.gScheduler.nSeedIntvls();
        }

        for (var q = startIntvl; q <= SimSchedulerModel.gScheduler.mIntervalsNumber; q++)
        {
            qPenByInterval[q] = 0;
        }

        for (var nodeId = 1; nodeId <= SimTReportInfo.net.mMaxNodeId; nodeId++)
        {
            node = SimTReportInfo.net.NetNode(nodeId);
            if (node == null)
            {
                continue;
            }

            // A bend is reported only if one of its approaches does not lead on to an intersection
            // and a lane on the matching through link recorded a queue. Other non-intersection
            // nodes are skipped.
            if (node is SynchroStudioCore.Models.V12.Core.CoreBend)
            {
                keep_going = false;
                for (var j = 1; j <= 9; j++)
                {
                    if (node.GetAdjacentNodeId(j) == 0)
                    {
                        continue;
                    }

                    if (node.FindNextIntersection(j, ref bend_id, true) != 0)
                    {
                        continue;
                    }

                    var bi = node.FindClassicThruApproachId(j);
                    for (ij = 0; ij <= SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeId].mNodeLinks[bi].Geometry.LinkLanesNumberAtExit - 1; ij++)
                    {
                        qi = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeId].mNodeLinks[bi].mLanesStatInfo[ij].mStatInfoSum;
                        if (qi.maxQueue > 0)
                        {
                            keep_going = true;
                        }
                    }
                }

                if (!keep_going)
                {
                    continue;
                }
            }
            else if (!node.IsIntersection())
            {
                continue;
            }

            if (!SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().IsIntInScope(nodeId, SimTReportInfo.curZone, SimTReportInfo.IntSel))
            {
                continue;
            }

            for (var intvl = startIntvl; intvl <= SimSchedulerModel.gScheduler.mIntervalsNumber; intvl++)
            {
                lbl = $"Intersection: {node.GetIntNameEx(true)}";
                // `diFR` is the index passed to GetInterval: the interval itself, or -1 for the
                // whole-run pass.
                diFR = intvl;
                if (intvl < SimSchedulerModel.gScheduler.mIntervalsNumber)
                {
                    if (!SimSchedulerModel.gScheduler.mScheduledIntervals[intvl].mIsRecordIntvl)
                    {
                        continue;
                    }

                    lbl = $"{lbl}, Interval #{GrapHelpUnitUnit.dStr(intvl)}";
                }
                else
                {
                    diFR = -1;
                    // The "All Intervals" suffix is added only when interval tables were also
                    // printed.
                    if (startIntvl < intvl)
                    {
                        lbl += ", All Intervals";
                    }
                }

                sa.clear();
                SetupQRows(lbl);

                for (i = 1; i <= 9; i++)
                {
                    int ii = GrapHelpUnitUnit.ReportColumnApproachId(i);
                    if (node.GetAdjacentNodeId(ii) == 0)
                    {
                        continue;
                    }

                    // On a bend, approaches that lead through to an intersection are skipped here.
                    if (node is SynchroStudioCore.Models.V12.Core.CoreBend)
                    {
                        bend_id = node.FindClassicThruApproachId(ii);
                        if (node.FindNextIntersection(bend_id, ref bend_id, true) > 0)
                        {
                            continue;
                        }
                    }

                    lp = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeId].mNodeLinks[ii];
                    for (ij = 0; ij <= lp.Geometry.LinkLanesNumberAtExit - 1; ij++)
                    {
                        qi = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeId].mNodeLinks[ii].mLanesStatInfo[ij].GetInterval(diFR);
                        // Lanes with no recorded queue get no column and add no penalty.
                        if (qi.maxQueue > 0)
                        {
                            qPenByInterval[intvl] +=
                                AddQData(Convert.ToString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ii - 1]), lp, ij, qi);
                        }
                    }

                    // Walks upstream from this approach through consecutive bends. Each bend's
                    // through link continues the chain, so queues that spill past bends appear in
                    // the same table under a "B" plus node id label.
                    int backward = ii;
                    var curDefNode = node;
                    var faults = 0;
                    int defNodeId = curDefNode.GetAdjacentNodeId(backward);

                    while (SimTReportInfo.net.NetNode(defNodeId).IsBend())
                    {
                        var reverse = curDefNode.GetReverseApproachId(backward);
                        curDefNode = SimTReportInfo.net.NetNode(defNodeId);
                        backward = curDefNode.FindClassicThruApproachId(reverse);
                        // A zero through approach means the chain cannot continue past this bend.
                        if (backward == 0)
                        {
                            break;
                        }

                        lp = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[defNodeId].mNodeLinks[backward];
                        for (ij = 0; ij <= lp.Geometry.LinkLanesNumberAtExit - 1; ij++)
                        {
                            qi = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[defNodeId].mNodeLinks[backward].mLanesStatInfo[ij].GetInterval(diFR);
                            if (qi.maxQueue > 0)
                            {
                                qPenByInterval[intvl] +=
                                    AddQData(
                                        $"B{GrapHelpUnitUnit.dStr(curDefNode.mNodeId)}",
                                        lp, ij, qi);
                            }
                        }

                        faults++;
                        // The walk stops after six bends, which also bounds it if the bends form a
                        // loop.
                        if (faults > 5)
                        {
                            break;
                        }

                        defNodeId = curDefNode.GetAdjacentNodeId(backward);
                    }
                }

                sa.Render(pc, SimTReportInfo);
            }
        }

        sa.clear();
        sa.NoColumnHeader();
        lbl = "Network";
        if (SimTReportInfo.curZone != "%any%")
        {
            lbl = "Zone";
        }

        // The penalty summary prints only without an intersection selection. The title says Zone
        // when a zone is set and Network otherwise.
        if (SimTReportInfo.IntSel == 0)
        {
            sa.title = $"{lbl} Summary";
            for (var k = startIntvl; k <= SimSchedulerModel.gScheduler.mIntervalsNumber; k++)
            {
                string l = string.Empty;
                if (k < SimSchedulerModel.gScheduler.mIntervalsNumber)
                {
                    if (!SimSchedulerModel.gScheduler.mScheduledIntervals[k].mIsRecordIntvl)
                    {
                        continue;
                    }

                    l = $", Interval #{GrapHelpUnitUnit.dStr(k)}";
                }
                else if (startIntvl < k)
                {
                    l = ", All Intervals";
                }

                // One line per reported interval plus the whole-run line, each with the summed
                // penalty from AddQData.
                sa.AddRowString(
                    $"{lbl} wide Queuing Penalty{l}: {GrapHelpUnitUnit.FormatFloatE(qPenByInterval[k], 1)}");
            }

            sa.Render(pc, SimTReportInfo);
        }
    }

    /// <summary>
    /// Writes observed splits for actuated signals. It handles in-scope signal nodes whose time
    /// plan has a nonzero control type, reads the controller's per-interval statistics, and prints
    /// a phase table with a controller summary footer for each reported interval.
    /// </summary>
    private void DotimingsOutput()
    {
        SynchroStudioCore.Models.V12.Core.CoreNode node;
        var intvl = 0;
        var i = 0;
        var err_dist = new SIM_ActStatisticsIntvl();
        var keep_going = 0;
        SynchroStudio.Common.SupportClasses.TActuatedController cont;
        var tc = new string[6];
        var l = string.Empty;
        var startIntvl = 0;
        bool bFirst;

        pc.StartNewPage();
        pc.reportTitle = "Actuated Signals, Observed Splits";
        bFirst = false;
        pc.StdTabs();
        startIntvl = SimSchedulerModel.gScheduler.mIntervalsNumber;
        // Unlike the queue report, by-interval output here starts at interval 0.
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptByInterval) && IsMultiIntvls())
        {
            startIntvl = 0;
        }

        for (var nodeId = 1; nodeId <= SimTReportInfo.net.mMaxNodeId; nodeId++)
        {
            node = SimTReportInfo.net.NetNode(nodeId);
            if (node == null || !(node is SynchroStudioCore.Models.V12.Core.CoreSignal) ||
                !SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().IsIntInScope(nodeId, SimTReportInfo.curZone, SimTReportInfo.IntSel))
            {
                continue;
            }

            if (node.GetTimePlan().timePlanScenario.mTimePlanControlType == 0)
            {
                continue;
            }

            // A time plan shared by several nodes is reported once, under the first node id in its
            // list.
            if (node.GetTimePlan().FNodeIDs[0] != nodeId)
            {
                continue;
            }

            if (!bFirst)
            {
                pc.StartNewPage();
                bFirst = true;
            }

            // The cast assumes every signal node that reaches this point in the net manager
            // carries an actuated controller.
            cont = (SynchroStudio.Common.SupportClasses.TActuatedController)((TSignalized)SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[nodeId]).mSignalController;
            for (intvl = startIntvl; intvl <= SimSchedulerModel.gScheduler.mIntervalsNumber; intvl++)
            {
                l = $"Intersection: {node.GetIntNameEx(true)}";
                if (intvl < SimSchedulerModel.gScheduler.mIntervalsNumber)
                {
                    err_dist = cont.stats.GetInterval(intvl);
                    if (!SimSchedulerModel.gScheduler.mScheduledIntervals[intvl].mIsRecordIntvl)
                    {
                        continue;
                    }

                    l = $"{l}, Interval #{GrapHelpUnitUnit.dStr(intvl)}";
                }
                else
                {
                    // -1 selects the controller's whole-run statistics, matching the final loop
                    // pass.
                    err_dist = cont.stats.GetInterval(-1);
                    if (startIntvl < intvl)
                    {
                        l += ", All Intervals";
                    }
                }

                tc[0] = "Average Cycle Length (s): ";
                // The average cycle length is printed only when at least one complete cycle was
                // seen.
                if (err_dist.numCycles > 0)
                {
                    tc[0] += GrapHelpUnitUnit.formatDecL(err_dist.avgCycles, 1);
                }
                else
                {
                    tc[0] += "NA";
                }

                tc[1] = "Number of Complete Cycles : " + GrapHelpUnitUnit.dStr(err_dist.numCycles);
                // Counts how many footer lines of `tc` to pass: two always, four when all-red
                // dwell occurred. Example: 10 cycles with 3 dwells gives "30" for the dwell
                // percentage.
                keep_going = 2;
                if (err_dist.numRedDwell > 0)
                {
                    keep_going = 4;
                    tc[2] = "Average All-Red Dwell (s): " + GrapHelpUnitUnit.formatDecL(err_dist.avgRedDwell, 1);
                    tc[3] = "Cycles with All-Red Dwell (%): " + GrapHelpUnitUnit.formatDecL(
                        DelphiFunctions.MulDiv(err_dist.numRedDwell, 100, err_dist.numCycles), 0);
                }

                SetupTRows(l, tc.Take(keep_going).ToArray());
                // Up to 32 phases are scanned, and only active ones get a column.
                for (i = 0; i < 32; i++)
                {
                    if (err_dist.phaseStats[i].bActive)
                    {
                        AddTData(node.GetTimePlan(), i, err_dist);
                    }
                }

                sa.Render(pc, SimTReportInfo);

                // An empty line separates consecutive intersection tables.
                pc.PrintLine(string.Empty, eRptAlign.left,
                    0);
            }
        }
    }

    /// <summary>
    /// Lays down the eleven label rows of a queuing table, with units chosen by the network's
    /// metric flag. AddQData fills its columns in the same order.
    /// </summary>
    private void SetupQRows(string lbl)
    {
        pc.StdTabs();
        sa.clear();
        sa.AddCurRowFormat(TLineFormat.lfNewSection2);
        sa.AddRowString("Movement");
        sa.AddRowString("Directions Served");
        if (SimTReportInfo.net.mIsMetric)
        {
            sa.AddRowString("Maximum Queue (m)");
            sa.AddRowString("Average Queue (m)");
            sa.AddRowString("95th Queue (m)");
            sa.AddRowString("Link Distance (m)");
        }
        else
        {
            sa.AddRowString("Maximum Queue (ft)");
            sa.AddRowString("Average Queue (ft)");
            sa.AddRowString("95th Queue (ft)");
            sa.AddRowString("Link Distance (ft)");
        }

        sa.AddRowString("Upstream Blk Time (%)");
        sa.AddRowString("Queuing Penalty (veh)");
        if (SimTReportInfo.net.mIsMetric)
        {
            sa.AddRowString("Storage Bay Dist (m)");
        }
        else
        {
            sa.AddRowString("Storage Bay Dist (ft)");
        }

        sa.AddRowString("Storage Blk Time (%)");
        sa.AddRowString("Queuing Penalty (veh)");
        sa.SetSectionBottom();
        sa.AddTabs6();
        sa.title = lbl;
    }

    /// <summary>
    /// Clears the grid and writes the performance table's label column, gated by the same options,
    /// in the same order, as AddData. `bWide` picks the wide tab layout used by the network and
    /// zone summaries.
    /// </summary>
    private void SetupRows(bool bWide, string lbl1, string lbl2, string colLbl,
                           bool bByLane)
    {
        if (bWide)
        {
            pc.WideTabs();
        }
        else
        {
            pc.StdTabs();
        }

        sa.clear();
        sa.AddCurRowFormat(TLineFormat.lfNewSection2);
        sa.AddRowString(colLbl);
        // The by-lane layout adds "Movements Served" and drops "Input Volume" and "% of Volume",
        // matching AddData's `bByLane` branches.
        if (bByLane)
        {
            sa.AddRowString("Movements Served");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptTotDelay))
        {
            sa.AddRowString("Denied Delay (hr)");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptDelayVeh))
        {
            sa.AddRowString("Denied Del/Veh (s)");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptTotDelay))
        {
            sa.AddRowString("Total Delay (hr)");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptDelayVeh))
        {
            sa.AddRowString("Total Del/Veh (s)");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptStopDelay))
        {
            sa.AddRowString("Stop Delay (hr)");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptStopDelayVeh))
        {
            sa.AddRowString("Stop Del/Veh (s)");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptStops))
        {
            sa.AddRowString("Total Stops");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptStopsVeh))
        {
            sa.AddRowString("Stop/Veh");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptDist))
        {
            if (SimTReportInfo.net.mIsMetric)
            {
                sa.AddRowString("Travel Dist (km)");
            }
            else
            {
                sa.AddRowString("Travel Dist (mi)");
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptTime))
        {
            sa.AddRowString("Travel Time (hr)");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptSpeed))
        {
            if (SimTReportInfo.net.mIsMetric)
            {
                sa.AddRowString("Avg Speed (kph)");
            }
            else
            {
                sa.AddRowString("Avg Speed (mph)");
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptFuel))
        {
            if (SimTReportInfo.net.mIsMetric)
            {
                sa.AddRowString("Fuel Used (l)");
            }
            else
            {
                sa.AddRowString("Fuel Used (gal)");
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptFuelEcon))
        {
            if (SimTReportInfo.net.mIsMetric)
            {
                sa.AddRowString("Fuel Eff. (kpl)");
            }
            else
            {
                sa.AddRowString("Fuel Eff. (mpg)");
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptEmm))
        {
            sa.AddRowString("HC Emissions (g)");
            sa.AddRowString("CO Emissions (g)");
            sa.AddRowString("NOx Emissions (g)");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptVehEntered))
        {
            sa.AddRowString("Vehicles Entered");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptVehsExited))
        {
            sa.AddRowString("Vehicles Exited");
            sa.AddRowString("Hourly Exit Rate");
            if (!bByLane)
            {
                sa.AddRowString("Input Volume");
                sa.AddRowString("% of Volume");
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingBefore))
        {
            sa.AddRowString("Denied Entry Before");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptWaitingAfter))
        {
            sa.AddRowString("Denied Entry After");
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptDensity))
        {
            if (SimTReportInfo.net.mIsMetric)
            {
                sa.AddRowString("Density (m/veh)");
            }
            else
            {
                sa.AddRowString("Density (ft/veh)");
            }
        }

        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptOccupancy))
        {
            sa.AddRowString("Occupancy (veh)");
        }

        sa.SetSectionBottom();
        sa.AddTabs6();
        // The title joins the main label with the interval or layout label, for example a node
        // name phrase followed by "Entire Run".
        sa.title = $"{lbl1} {lbl2}";
    }

    /// <summary>
    /// Writes the eleven phase label rows that AddTData fills, then an optional "Controller
    /// Summary" block listing each footer string.
    /// </summary>
    private void SetupTRows(string lbl, string[] ftr)
    {
        pc.StdTabs();
        sa.clear();
        sa.AddCurRowFormat(TLineFormat.lfNewSection2);
        sa.AddRowString("Phase");
        sa.AddRowString("Movement(s) Served");
        sa.AddRowString("Maximum Green (s)");
        sa.AddRowString("Minimum Green (s)");
        sa.AddRowString("Recall");
        sa.AddRowString("Avg. Green (s)");
        sa.AddRowString("g/C Ratio");
        sa.AddRowString("Cycles Skipped (%)");
        sa.AddRowString("Cycles @ Minimum (%)");
        sa.AddRowString("Cycles Maxed Out (%)");
        sa.AddRowString("Cycles with Peds (%)");
        sa.SetSectionBottom();
        sa.AddTabs6();
        // True whenever `ftr` has at least one element, so an empty array skips the footer
        // heading.
        if (ftr.GetLowerBound(0) <= ftr.GetUpperBound(0))
        {
            sa.AddCurRowFormat(TLineFormat.lfNewSection2);
            sa.AddRowString("Controller Summary");
            for (var r = ftr.GetLowerBound(0); r <= ftr.GetUpperBound(0); r++)
            {
                sa.AddRowString(ftr[r]);
            }
        }

        sa.title = lbl;
    }

    /// <summary>
    /// Drops the references to the print context and grid; no other resources are released here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposedValue)
        {
            return;
        }

        if (disposing)
        {
            pc = null;
            sa = null;
        }

        disposedValue = true;
    }

    /// <summary>
    /// Reports the print context's current output page, so `pc` must already be set.
    /// </summary>
    public int DoCurOutputPage()
    {
        return pc.mCurOutputPage;
    }

    /// <summary>
    /// Prints one directional arterial table per reported interval. It walks `arterial_list`
    /// forward or in reverse, sets each node's row from the chosen approach, and keeps a running
    /// total that prints as the last row.
    /// </summary>
    public void DoArterial(string arterial_name, SynchroStudioCore.Synchro.TArtList arterial_list,
                           bool bReverse,
                           int approach_id)
    {
        var startIntvl = 0;
        var keep_going = false;
        var sCrStr = string.Empty;
        string sAsArt, sAll;
        int appr;
        SynchroStudioCore.Models.V12.Core.CoreNode node;

        SynchroStudioCore.Models.V12.Core.CoreNode pNode;
        int pAppPrev;
        var ArtLOS = new SimTArtLOSInfo();
        var zArtLOS = new SimTArtLOSInfo();
        startIntvl = 0;
        var endIntvl = SimSchedulerModel.gScheduler.mIntervalsNumber;
        // Interval tables are used only with by-interval output and several recorded intervals;
        // otherwise the loop makes a single whole-run pass.
        if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptByInterval))
        {
            keep_going = IsMultiIntvls();
        }

        if (!keep_going)
        {
            startIntvl = endIntvl;
        }

        for (var intvl = startIntvl; intvl <= endIntvl; intvl++)
        {
            sCrStr = string.Empty;
            if (startIntvl < endIntvl)
            {
                if (intvl == endIntvl)
                {
                    sCrStr = ", Entire Run";
                }
                else
                {
                    sCrStr = ", Interval #" + GrapHelpUnitUnit.dStr(intvl) + " " +
                             GrapHelpUnitUnit.FormatTime(string.Empty,
                                 SimSchedulerModel.gScheduler
                                     .mScheduledIntervals[intvl].mIntervalStartTime);
                }
            }

            pc.NewPageForLines(10);
            sa.clear();
            sa.title =
                $"Arterial Level of Service: {GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approach_id - 1]} {arterial_name}{sCrStr}";
            sa.NoColumnHeader();
            sa.AddCurRowFormat(TLineFormat.lfNewSection);
            sAsArt = "\t\u0006\u0006Delay\u0006Travel\u0006Dist\u0006Arterial";
            // The two header lines are built as single strings; each extra run adds one speed and
            // one delay column.
            sAll = SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().mIsMetric ? "Cross Street\t\u0006Node\u0006(s/veh)\u0006time (s)\u0006(km)\u0006Speed" :
                                               "Cross Street\t\u0006Node\u0006(s/veh)\u0006time (s)\u0006(mi)\u0006Speed";
            var runs = 0;
            // Per-run columns appear only when both multiple runs and arterial runs are requested.
            if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple) &&
                SimTReportInfo.Options.Contains(sReportOptionsEnum
                                                    .rptArterialRuns))
            {
                runs = nRuns;
                for (var r = 1; r <= runs; r++)
                {
                    sAsArt = $"{sAsArt}\u0006Run {runNums[r]}\u0006Run {runNums[r]}";
                    sAll += "\u0006Speed\u0006Delay";
                }
            }

            // Four fixed columns plus two per run. Example: 3 runs gives 10.
            sa.mReportImageColNum = 4 + 2 * runs;

            sa.StartNewSection();
            sa.AddCurRowFormat(TLineFormat.lfNewSection);
            sa.AddRowString(sAsArt);
            sa.AddCurRowFormat(TLineFormat.lfNewSection2);
            sa.AddRowString(sAll);
            // Both the per-node line and the totals are reset for each interval with the network's
            // units.
            ArtLOS.clear(SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().mIsMetric);
            zArtLOS.clear(SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().mIsMetric);
            // `pNode` and `pAppPrev` give the previous node in travel order and its approach
            // toward this node. That previous node's arterial direction sets `dp` below.
            for (var nodeIndex = 0; nodeIndex <= arterial_list.Count - 1; nodeIndex++)
            {
                pAppPrev = 0;
                if (!bReverse)
                {
                    node = arterial_list.GetArterialNode(nodeIndex);
                    appr = arterial_list.GetNodeArterialForwardAppId(nodeIndex);
                    if (nodeIndex > 0)
                    {
                        pNode = arterial_list.GetArterialNode(nodeIndex - 1);
                        pAppPrev = arterial_list.GetNodeArterialBackwardAppId(nodeIndex - 1);
                    }
                    else
                    {
                        pNode = null;
                    }
                }
                else
                {
                    node = arterial_list.GetArterialNode(arterial_list.Count - 1 - nodeIndex);
                    appr = arterial_list.GetNodeArterialBackwardAppId(arterial_list.Count - 1 - nodeIndex);
                    if (nodeIndex > 0)
                    {
                        // In reverse the previous node is the next higher index. Example: Count 5,
                        // nodeIndex 1 visits index 3 and takes its predecessor from index 4.
                        pNode = arterial_list.GetArterialNode(arterial_list.Count - nodeIndex);
                        pAppPrev = arterial_list.GetNodeArterialForwardAppId(arterial_list.Count - nodeIndex);
                    }
                    else
                    {
                        pNode = null;
                    }
                }

                // Nodes with no approach in this direction are left out.
                if (appr == 0)
                {
                    continue;
                }

                DirectionEnum da, dp;
                if (node is SynchroStudioCore.Models.V12.Core.CoreBend)
                {
                    // Bends count as through movement, but only if their link has volume.
                    if (node.mApproachs[appr].LinkVol() == 0)
                    {
                        continue;
                    }

                    da = DirectionEnum.LN_THRU;
                }
                else if (node is SynchroStudioCore.Models.V12.Core.CoreIntersection)
                {
                    // At intersections, the arterial direction carrying volume is used; nodes with
                    // none are skipped, as are other node kinds.
                    da = node.GetArterialDirectionWithVolume(appr, arterial_name);
                    if (da == 0)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                dp = DirectionEnum.LN_NONE;
                if (pNode != null)
                {
                    dp = pNode.GetArterialDirection(pAppPrev, arterial_name);
                }

                // When there is no previous node or no direction from it, through is assumed.
                if (dp == 0)
                {
                    dp = DirectionEnum.LN_THRU;
                }

                // Sets this node's row data for the interval and run count, prints it, and adds it
                // to the running total.
                ArtLOS.ArtLOSInfoSetData(SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().mIsMetric, node,
                    SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNodes[node.mNodeId].mNodeLinks[appr], appr, da,
                    dp, intvl, runs);
                ArtLOS.outputLine(sa, runs);
                zArtLOS.Add(ArtLOS);
            }

            // The total row follows a rule line, then Render prints the finished table.
            sa.AddCurRowFormat(TLineFormat.lfLine);
            zArtLOS.outputLine(sa, runs);
            sa.SetSectionBottom();
            sa.Render(pc, SimTReportInfo);
        }
    }

    /// <summary>
    /// Reopens the history file that DoLoadMultiRunStats closed. If loading throws
    /// SimHistoryLoadException, the scheduler closes the history file instead.
    /// </summary>
    public void DoDoneMultiRunStats()
    {
        if (!SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
        {
            return;
        }

        try
        {
            SimSchedulerModel.gScheduler.mHistoryManager.OpenHistoryFile(SIM_FileMode.SIM_READ_FILE,
                _currentHistoryFileName);
        }
        catch (SimHistoryLoadException)
        {
            SimSchedulerModel.gScheduler.CloseHistoryFile(false);
        }
    }

    /// <summary>
    /// Loads every listed run file, averages their statistics in the net manager, and sets `nRuns`
    /// and `runNums`. It closes the current history file first and stores its name for
    /// DoDoneMultiRunStats. Without the multiple-run option, it only zeroes `nRuns`.
    /// </summary>
    public void DoLoadMultiRunStats()
    {
        var j = 0;
        nRuns = 0;
        if (!SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMultiple))
        {
            return;
        }

        _currentHistoryFileName = SimSchedulerModel.gScheduler.mHistoryManager.HistoryFileName();
        SimSchedulerModel.gScheduler.mHistoryManager.CloseHistoryFile();
        SimSchedulerModel.gScheduler.CloseTrajectoryRecording();
        // The file list ends at the first empty name.
        for (var i = 0; i <= Constants.SimConstants.maxFiles; i++)
        {
            if (SimTReportInfo.fileNames[i] == string.Empty)
            {
                break;
            }

            j++;
            // Each file is opened into run slot `j`. If it yields no statistics, `j` is stepped
            // back so the next file reuses that slot and its label.
            runNums[j] = SimSchedulerModel.gScheduler.mHistoryManager.GetRunNumber(SimTReportInfo.fileNames[i]);
            SimSchedulerModel.gScheduler.mHistoryManager.OpenHistoryFile(SIM_FileMode.SIM_READ_FILE, SimTReportInfo.fileNames[i], j);
            if (!SimSchedulerModel.gScheduler.mHistoryManager.mHistoryManagerState.Contains(sHistStateEnum.HIST_STATS))
            {
                j--;
            }

            SimSchedulerModel.gScheduler.mHistoryManager.CloseHistoryFile();
            SimSchedulerModel.gScheduler.CloseTrajectoryRecording();
        }

        // Averages the `j` loaded runs before `nRuns` is set, so the report sections see the
        // averaged combined statistics.
        SynchroStudio.Graphics.NetManagerHelper.gNetManager.averageRuns(j);
        nRuns = j;
    }

    /// <summary>
    /// Runs one report. An empty `txtFile` targets the print or preview context, and anything else
    /// targets a text file; if the file cannot be created, an error is logged and nothing is
    /// written.
    /// </summary>
    public void DoReport(string txtFile, DrawingContext canv, bool bIsTWSC = false)
    {
        pc = null;
        if (txtFile == string.Empty)
        {
            pc = new TPrintContext();
        }
        else
        {
            try
            {
                pc = new TFileContext(txtFile);
            }
            catch (Exception)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Report", $"Cant create report file \"{txtFile}\"!");
                return;
            }
        }

        // Copies the eight header lines from the report settings into the context.
        for (var i = 0; i <= 7; i++)
        {
            pc.headers[i] = SimTReportInfo.header[i];
        }

        pc.SetHeaderVars(SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet(),
                         SimTReportInfo.page1,
                         true); // the header's top lines shown, as Synchro's report writer (no graph option names them)
        pc.bNoPic = false;
        pc.mIsPreview = IsPreview;
        pc.mCurPreviewPage = PreviewPage;
        // A null canvas leaves the context's default output canvas in place.
        if (canv != null)
        {
            pc.mOutputCanvas = canv;
        }

        // Sections are written in a fixed order: summary, performance, arterial, queue, actuated.
        // Each one is present only if its option is set.
        pc.StartReport();

        try
        {
            if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptOverall))
            {
                DooverallOutput();
            }

            if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptMOE))
            {
                DoMOEOutput();
            }

            if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptArterial))
            {
                DoArterialOutput();
            }

            if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptQueue))
            {
                DoqueueOutput();
            }

            if (SimTReportInfo.Options.Contains(sReportOptionsEnum.rptActuated))
            {
                DotimingsOutput();
            }
        }
        catch (Exception ex)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message,
                "SimTReportWriter.DoReport",
                TExceptionLevel.elError, "Main");
        }

        // Closes the report on the context once the section writing ends.
        pc.FinishReport();
    }

    /// <summary>
    /// Stored only; it takes effect on the next DoReport.
    /// </summary>
    public void DoSetPreview(bool bPrev)
    {
        IsPreview = bPrev;
    }

    /// <summary>
    /// Stored only; DoReport copies it into the print context.
    /// </summary>
    public void DoSetPreviewPage(int page)
    {
        PreviewPage = page;
    }
}

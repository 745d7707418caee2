/*
 * Renders the HCM 6th signalized intersection capacity report for one signal node into the shared
 * FReportImage, using FPrintContext for titles and FReportInfo for which rows to include. It first
 * runs HCMSignalizedComputation on the node; if that returns a message, only the message is
 * rendered. Otherwise it builds two column tables. The first has a label column plus one column
 * per movement lane group. The second has a label column plus one column per timer phase 1 to 8.
 * It then appends an intersection summary and conditional notes and renders. Label and value rows
 * are added under matching row-inclusion checks, so in most rows label and value line up.
 */
#nullable disable
namespace SynchroStudio.Synchro;

using System;
using System.Linq;
using DevExpress.Printing.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.DocumentViewer;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Models;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Models.HCM;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Utility;
using SynchroStudioCore.Models.App;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

public partial class SynReportWriter : ISynReportWriter
{
    /// <summary>
    /// Takes the node as CoreIntersection but reports only when it is a SynSignal. The whole report
    /// is built in FReportImage by successive AddRow calls whose order decides row position. It is
    /// rendered once at the end, or once early on the error path.
    /// </summary>
    private void DoReportHCM6th_signalize_comp_report(CoreIntersection node)
    {
        // These locals are declared up front and reused across sections. nolanes later counts
        // movement groups, lane groups, phases and approaches. lng first holds the queue
        // percentile and then a group index. str1 holds the platoon ratio and later the
        // back-of-queue value.
        var iv = default(int);
        var nema = default(int);
        var direc = default(DirectionEnum);
        var endir = default(DirectionEnum);
        var outs = string.Empty;
        SynApproach sys;
        SynLaneGroup pLGrjt;
        var dir = default(DirectionEnum);
        var i = default(int);
        // j is the node cast to SynSignal, null when the node is not a signal. Every value in the
        // report is read from j or its mHCM6th data.
        var j = node as SynSignal;
        var a = default(DirectionEnum);
        var nolanes = default(int);
        // accum holds the lane group control delay read per timer column before it is written.
        var accum = 0.0;
        // initq holds the approach delay for the current column, so delay and LOS come from the
        // same number.
        var initq = 0f;
        var a1 = default(int);
        var a4 = default(int);
        var str = string.Empty;
        // str1 is a double despite its name; it carries numeric results, not text.
        var str1 = default(double);
        var lng = default(int);
        var tmpLng = default(long);
        var tmpStr = string.Empty;
        var tmpStr2 = string.Empty;
        #region WriteHCM6th_Signalization_Header

        // The image is cleared before the type check, so a non-signal node leaves an empty image
        // and nothing is rendered.
        FReportImage.clear();
        // Non-signal nodes produce no report at all; the early return skips titles and rendering.
        if (node is not SynSignal)
        {
            return;
        }

        // Title
        FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
        #endregion WriteHCM6th_Signalization_Header
        #region WriteHCM6th_Signalization_ErrorPart
        // Error Part
        j = (SynSignal)node;
        // Runs the HCM 6th computation on the signal and returns an error message, or an empty
        // string on success. j is passed by ref, so j afterwards refers to whatever the
        // computation leaves in it.
        str = HCMSignalizedComputation.PerformHCM6thComputation(ref j, true);

        // A non-empty message means the computation could not produce results. The report then
        // becomes a single text row and none of the tables below are built.
        if (str != string.Empty)
        {
            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 6th Signalized Intersection Capacity Analysis");
            // The error report has no column header, since the only content is the message row.
            FReportImage.NoColumnHeader();

            FReportImage.AddRowString(str);

            // The error report is rendered and the method returns at once, so CalcHCMDelay and
            // every table step are skipped.
            FReportImage.Render(FPrintContext, FReportInfo);
            return;
        }
        #endregion WriteHCM6th_Signalization_ErrorPart

        // Called only after a successful computation and before any delay or LOS value is read
        // from j below.
        j.CalcHCMDelay();

        #region WriteCommon HCM_Signalization
        // A single space title is used on the success path, unlike the empty title on the error
        // path.
        FReportImage.title = " ";
        FPrintContext.SetTitle("HCM 6th Signalized Intersection Capacity Analysis");
        // The first label row names the movement header, matched in each value column by the
        // movement string written first.
        FReportImage.AddRowString("Movement");
        // Turns on column pictures and stores the row count reached so far in laneConfigRow.
        // Together they are state the image uses when rendering the lane configuration row that
        // follows.
        FReportImage.bDoColumnPic = true;
        FReportImage.laneConfigRow = FReportImage.UsedRows();

        // Each label row is added only when its row type is in the included rows for this
        // sub-report. Every value column must later add a value or blank under the same check and
        // in the same order, or the rows shift out of line.
        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE))
        {
            FReportImage.AddRowString("Lane Configurations");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_VOLUME))
        {
            FReportImage.AddRowString("Traffic Volume (veh/h)");
        }

        // The Future Volume label is tied to the RT_HCM_6TH_COMBINE_RTOR_WITH_TOTAL row type, and
        // the value columns use the same row type for GetFutureVolume.
        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_COMBINE_RTOR_WITH_TOTAL))
        {
            FReportImage.AddRowString("Future Volume (veh/h)");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_NUMBER))
        {
            FReportImage.AddRowString("Number");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_INITIAL_Q))
        {
            FReportImage.AddRowString("Initial Q, veh");
        }

        // The A_pbT row is blank for NEMA numbers 2, 4, 6 and 8 in the value columns; see the
        // switch below.
        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PED_BIKE_ADJ_AXBT))
        {
            FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PARKING_ADJ))
        {
            FReportImage.AddRowString("Parking Bus Adj");
        }

        // The work zone rows are filled only for the approach's prime lane group column and left
        // blank in the other columns of that approach.
        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_WORK_ZONE_ON_APPROACH))
        {
            FReportImage.AddRowString("Work Zone On Approach");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_LANES_OPEN_WORK_ZONE))
        {
            FReportImage.AddRowString("Lanes Open During Work Zone");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ADJ_SAT_FLOW))
        {
            FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ADJ_FLOW_RATE))
        {
            FReportImage.AddRowString("Adj Flow Rate, veh/h");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PEAK_HOUR_FACTOR))
        {
            FReportImage.AddRowString("Peak Hour Factor");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PCT_HEAVY_VEH))
        {
            FReportImage.AddRowString("Percent Heavy Veh, %");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_OPPOSING_RT_INFLUENCE))
        {
            FReportImage.AddRowString("Opposing Right Turn Influence");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CAPACITY))
        {
            FReportImage.AddRowString("Cap, veh/h");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PLATOON_RATIO))
        {
            FReportImage.AddRowString("HCM Platoon Ratio");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROP_ARRIVING_ON_GREEN))
        {
            FReportImage.AddRowString("Prop Arrive On Green");
        }

        // Unsignalized movement delay has its own row, separate from the lane group delay row that
        // may also carry unsignalized delay.
        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_UNSIG_MVMT_DELAY))
        {
            FReportImage.AddRowString("Unsig. Movement Delay");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_DELAY))
        {
            FReportImage.AddRowString("Ln Grp Delay, s/veh");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_LOS))
        {
            FReportImage.AddRowString("Ln Grp LOS");
        }

        // The three approach rows are filled in only one column per approach, the one whose NEMA
        // number matches that of the approach's prime direction.
        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_VOLUME))
        {
            FReportImage.AddRowString("Approach Vol, veh/h");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_DELAY))
        {
            FReportImage.AddRowString("Approach Delay, s/veh");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_LOS))
        {
            FReportImage.AddRowString("Approach LOS");
        }

        // Closes the label column; the value columns that follow start back at its first row
        // through SetCurFirstRow.
        FReportImage.SetSectionBottom();
        FReportImage.FinishFirstColumn();

        // Lays out the movement columns for this signal. The loop below reads the column count and
        // each column's approach id and direction from FReportImage after this call.
        DoReportSetupColumns(SubReportType.SR_HCM_CAP_SIGNAL_COMP, new SetOf<TReportOptionsEnum>(TReportOptionsEnum.RO_OPTION_INCLUDE_ANY_NODE), j);
        // One pass per report column; each column describes a single approach movement.
        for (i = 0; i <= FReportImage.mReportImageColNum - 1; i++)
        {
            // Each column starts a new column and resets to the first row, so its values line up
            // with the labels written above.
            FReportImage.StartColumn();
            FReportImage.SetCurFirstRow();
            iv = FReportImage.mReportColumnAppId[i];
            dir = FReportImage.mReportColumnDir[i];
            // Looks up the lane group for the column's approach id and direction. The result is
            // cast to SynLaneGroup, which the report needs for its scenario and HCM fields.
            pLGrjt = (SynLaneGroup)j.GetLG(iv, dir);
            // When no lane group exists for the column, nothing is written, so the column stays
            // empty under every label.
            if (pLGrjt != null)
            {
                // The movement name is written first to match the Movement label row.
                FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(iv, dir));
                sys = pLGrjt.SLaneGroupSApproach();

                // Builds the lane configuration text from the lane count. "<" is prefixed when the
                // lane group at direction endir is flagged shared by settings, and ">" is appended
                // for direc. For example, 1 lane shared on both sides gives "<1>".
                outs = GrapHelpUnitUnit.dStr((int)pLGrjt.mLaneGroupLanesNumber); sys.GetShareDirections(dir, ref direc, ref endir); if (endir != DirectionEnum.NoTurn && sys.lngrps[(byte)endir].mIsSharedBySettings)
                {
                    outs = "<" + outs;
                }

                // The two shared checks are independent, so both, either or neither marker can
                // appear.
                if (direc != DirectionEnum.NoTurn && sys.lngrps[(byte)direc].mIsSharedBySettings)
                {
                    outs += ">";
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE))
                {
                    FReportImage.AddRowString(outs);
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_VOLUME))
                {
                    // The lane group volume is cast to int, so any fraction is truncated rather
                    // than rounded.
                    FReportImage.AddRowInteger((int)pLGrjt.laneGroupScenario.mLaneGroupVolume, 0);
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_COMBINE_RTOR_WITH_TOTAL))
                {
                    // Future volume comes from GetFutureVolume on the lane group and is written as
                    // an integer.
                    FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(pLGrjt), 0);
                }

                // Maps the column's approach and direction to a NEMA number. All per-movement HCM
                // arrays below are indexed by this number, and 0 means no mapping.
                nema = j.mHCM6th.ApproachMovementToNema(iv, dir);
                // Without a NEMA number there is nothing to index, so the column gets blanks in
                // the movement rows.
                if (nema == 0)
                {
                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_NUMBER))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_INITIAL_Q))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PED_BIKE_ADJ_AXBT))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PARKING_ADJ))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ADJ_SAT_FLOW))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ADJ_FLOW_RATE))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_QUEUE_MANEUVER_AFFECTING_LANE))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PEAK_HOUR_FACTOR))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PCT_HEAVY_VEH))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_OPPOSING_RT_INFLUENCE))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CAPACITY))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PLATOON_RATIO))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROP_ARRIVING_ON_GREEN))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_DELAY))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_LOS))
                    {
                        FReportImage.AddRowString(string.Empty);
                    }
                }
                else
                {
                    // a is the approach's prime direction. a1 is its NEMA number, and a4 is the
                    // NEMA number of the approach's through movement. a1 picks the column that
                    // shows approach totals, and a4 indexes the approach arrays.
                    a = sys.FindPrimeDirection();
                    a1 = j.mHCM6th.ApproachMovementToNema(iv, a);
                    a4 = j.mHCM6th.ApproachMovementToNema(iv, DirectionEnum.Through);
                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_NUMBER))
                    {
                        FReportImage.AddRowInteger(nema, 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_INITIAL_Q))
                    {
                        // Initial queue is rounded half away from zero to a whole vehicle, so 2.5
                        // shows as 3 and 2.4 as 2.
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(j.mHCM6th.IntInitialQueN[1, nema]), MidpointRounding.AwayFromZero), 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PED_BIKE_ADJ_AXBT))
                    {
                        // The pedestrian-bicycle adjustment is left blank for NEMA 2, 4, 6 and 8.
                        // Every other number shows the stored factor to two decimals.
                        switch (nema)
                        {
                            case 2:
                            case 4:
                            case 6:
                            case 8: FReportImage.AddRowString(string.Empty); break;
                            default: FReportImage.AddRowFloat(j.mHCM6th.IntPedBikeSatFlowAdjN[1, nema], 2); break;
                        }
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PARKING_ADJ))
                    {
                        // The parking and bus adjustment is written for every mapped movement,
                        // with two decimals.
                        FReportImage.AddRowFloat(j.mHCM6th.IntParkBusSatFlowAdjN[1, nema], 2);
                    }

                    // Work zone presence is reported only in the column whose lane group direction
                    // is the approach's prime direction. Other lane groups of the same approach
                    // get a blank so the row stays aligned.
                    if (pLGrjt.LaneGroupApproach().FindPrimeDirection() == pLGrjt.mLaneGroupDirection)
                    {
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_WORK_ZONE_ON_APPROACH))
                        {
                            // Yes or No reflects the approach scenario flag. It is shared by all
                            // lane groups of the approach, but is shown only once per approach.
                            if (pLGrjt.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
                            {
                                FReportImage.AddRowString("Yes");
                            }
                            else
                            {
                                FReportImage.AddRowString("No");
                            }
                        }
                    }
                    else
                    {
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_WORK_ZONE_ON_APPROACH))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_LANES_OPEN_WORK_ZONE))
                    {
                        // Lanes open during the work zone is blank for left and through-left
                        // groups, when the approach has no work zone, or when the group has zero
                        // lanes. Otherwise the overridable lane count is shown as an integer.
                        if (new[]
                        {
    DirectionEnum.LeftTurn, DirectionEnum.ThroughLeft
}.Contains(pLGrjt.mLaneGroupDirection) || !pLGrjt.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach  ||  pLGrjt.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach  &&  pLGrjt.mLaneGroupLanesNumber == 0)
                        {
                            FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(pLGrjt.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone), 0);
                        }
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ADJ_SAT_FLOW))
                    {
                        // Adjusted saturation flow is rounded half away from zero, so 1799.5 shows
                        // as 1800.
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(j.mHCM6th.IntSatFlowN[1, nema]), MidpointRounding.AwayFromZero), 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ADJ_FLOW_RATE))
                    {
                        // Adjusted flow rate is written with zero decimals through AddRowFloat
                        // rather than rounded here.
                        FReportImage.AddRowFloat(j.mHCM6th.IntVolumeN[1, nema], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PEAK_HOUR_FACTOR))
                    {
                        // The peak hour factor is kept as a value in hundredths, so a stored 92 is
                        // shown as 0.92.
                        FReportImage.AddRowFloat(pLGrjt.laneGroupScenario.mPeakHourFactor / 100d, 2);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PCT_HEAVY_VEH))
                    {
                        // Percent heavy vehicles is shown with zero decimals.
                        FReportImage.AddRowFloat(j.mHCM6th.IntPctHeavyVehN[1, nema], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_OPPOSING_RT_INFLUENCE))
                    {
                        // Opposing right turn influence applies only to NEMA 1, 3, 5 and 7. Other
                        // numbers get a blank.
                        switch (nema)
                        {
                            case 1:
                            case 3:
                            case 5:
                            case 7:
                                // Compares against the exact string "Yes". Any other stored text,
                                // including a different case, is shown as No.
                                if (j.mHCM6th.IntRightLaneInfluenceN[1, nema] == "Yes")
                                {
                                    FReportImage.AddRowString("Yes");
                                }
                                else
                                {
                                    FReportImage.AddRowString("No");
                                }

                                break;
                            default: FReportImage.AddRowString(string.Empty); break;
                        }
                    }

                    // Capacity is rounded half away from zero and then capped at
                    // HCM6th_MAX_CAPACITY. For example, 1234.5 becomes 1235 unless that exceeds
                    // the cap.
                    tmpLng = (int)Math.Round(Convert.ToDouble(j.mHCM6th.IntCapacityN[1, nema]), MidpointRounding.AwayFromZero);

                    if (tmpLng > CommonConstants.HCM6th_MAX_CAPACITY)
                    {
                        tmpLng = CommonConstants.HCM6th_MAX_CAPACITY;
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CAPACITY))
                    {
                        // Capacity is left blank for left and through-left lane groups whose
                        // unsignalized volume applies. All others show the capped value.
                        if (new[]
                        {
    DirectionEnum.LeftTurn, DirectionEnum.ThroughLeft
}.Contains(pLGrjt.mLaneGroupDirection) && pLGrjt.IsUnsigVolumeApplicable())
                        {
                            FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            FReportImage.AddRowInteger((int)tmpLng, 0);
                        }
                    }

                    // The platoon ratio is fetched by the movement's local index within the
                    // project's HCM 6th signal node data, not by the NEMA number.
                    str1 = j.mHCM6th.GetMovementPlatoonRatio(SignalHCM6thSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, j, pLGrjt));
                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PLATOON_RATIO))
                    {
                        // Rounds to two decimals with halves going up: 1.234 becomes floor(123.4 +
                        // 0.5) / 100 = 1.23, and 1.236 becomes 1.24.
                        FReportImage.AddRowFloat(Math.Floor(0.5 + (str1 * 100)) / 100, 2);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROP_ARRIVING_ON_GREEN))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.IntPortionOnGreenN[1, nema], 2);
                    }

                    // Unsignalized movement delay is shown only when the lane group's unsignalized
                    // volume applies and the user chose to include it. Otherwise it is blank.
                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_UNSIG_MVMT_DELAY))
                    {
                        if (pLGrjt.IsUnsigVolumeApplicable() && pLGrjt.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.IntUnsigDelayN[1, nema], 2);
                        }
                        else
                        {
                            FReportImage.AddRowString(string.Empty);
                        }
                    }

                    // The lane group delay and LOS come from one of three sources. Included
                    // unsignalized delay is used first, then a zero when unsignalized delay
                    // applies but is excluded, then the signalized movement control delay.
                    if (pLGrjt.IsUnsigVolumeApplicable())
                    {
                        if (pLGrjt.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                        {
                            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_DELAY))
                            {
                                // The stored unsignalized delay is in hundredths of a second, so
                                // 1250 is shown as 12.5 s/veh.
                                FReportImage.AddRowFloat(pLGrjt.laneGroupScenario.mHCM6thIntUnsigDelayN / 100d, 1);
                            }

                            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_LOS))
                            {
                                // LOS is derived from the same hundredths value divided by 100, so
                                // it matches the delay row.
                                FReportImage.AddRowString(j.mHCM6th.LOSByDelay(pLGrjt.laneGroupScenario.mHCM6thIntUnsigDelayN / 100f));
                            }
                        }
                        else
                        {
                            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_DELAY))
                            {
                                // Excluded unsignalized delay shows as 0.0 with a blank LOS,
                                // rather than a computed value.
                                FReportImage.AddRowFloat(0, 1);
                            }

                            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_LOS))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }
                        }
                    }
                    else
                    {
                        // For ordinary signalized movements, delay and LOS come from the
                        // movement's approach id and direction, not the NEMA index.
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_DELAY))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.MovementControlDelay(iv, dir), 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_LANE_LOS))
                        {
                            FReportImage.AddRowString(j.mHCM6th.MovementLOS(iv, dir));
                        }
                    }

                    // Approach totals appear only in the column whose NEMA number equals that of
                    // the approach's prime direction. The other columns of the approach get
                    // blanks, so each approach shows its totals once.
                    if (nema == a1)
                    {
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_VOLUME))
                        {
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(j.mHCM6th.IntApproachVolume[1, a4]),
                                MidpointRounding.AwayFromZero), 0);
                        }

                        // Approach delay is indexed by the through movement's NEMA number a4, even
                        // when the column showing it is a different movement.
                        initq = j.mHCM6th.IntApproachDelay[1, a4];
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_DELAY))
                        {
                            FReportImage.AddRowFloat(initq, 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_LOS))
                        {
                            // An approach with zero volume shows no LOS, though its delay row is
                            // still written.
                            if (j.mHCM6th.IntApproachVolume[1, a4] == 0)
                            {
                                FReportImage.AddRowString(string.Empty);
                            }
                            else
                            {
                                FReportImage.AddRowString(j.mHCM6th.LOSByDelay(initq));
                            }
                        }
                    }
                    else
                    {
                        // Columns that are not the approach's prime movement keep the approach
                        // rows blank to stay aligned.
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_VOLUME))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_DELAY))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_5TH_INTERSEC_LOS))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }
                    }
                }
            }
        }

        // Ends the movement table and opens a new section for the timer table, which has its own
        // label column.
        FReportImage.ToSectionBottomRow();
        FReportImage.StartNewSection();
        // The header cell of the timer label column, matched in each timer column by the phase
        // number.
        FReportImage.AddRowString("   Timer:");
        // Phase-level rows are checked against ReportRows, while the movement and lane group rows
        // below are checked per group through ReportRowsByGroup.
        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ASSIGNED_PHASE))
        {
            FReportImage.AddRowString("Assigned Phs");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CASE_NO))
        {
            FReportImage.AddRowString("Case No");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PHASE_DURATION))
        {
            FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CHANGE_PERIOD))
        {
            FReportImage.AddRowString("Change Period (Y+Rc), s");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_MAX_GREEN))
        {
            FReportImage.AddRowString("Max Green (Gmax), s");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_MAX_ALLOW_HEADWAY))
        {
            FReportImage.AddRowString("Max Allow Headway (MAH), s");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_QUEUE_CLEAR_TIME))
        {
            FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_GREEN_EXTENSION_TIME))
        {
            FReportImage.AddRowString("Green Ext Time (g_e), s");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROB_OF_CALL))
        {
            FReportImage.AddRowString("Prob of Phs Call (p_c)");
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROB_OF_MAX_OUT))
        {
            FReportImage.AddRowString("Prob of Max Out (p_x)");
        }

        // Three movement groups follow, in order left turn, through and right turn. Each has a
        // grayed heading row and rows chosen by HCM6thRowGroupByMovementIndex at index nolanes -
        // 1.
        for (nolanes = 1; nolanes <= 3; nolanes++)
        {
            // The grayed format applies to the heading row that follows. Timer columns skip one
            // row for each heading to stay aligned.
            FReportImage.AddCurRowFormat(TLineFormat.Grayed);
            switch (nolanes)
            {
                case 1: FReportImage.AddRowString("Left-Turn Movement Data"); break;
                case 2: FReportImage.AddRowString("Through Movement Data"); break;
                case 3: FReportImage.AddRowString("Right-Turn Movement Data"); break;
            }

            // Each movement group has its own included-row set, so a row can be shown for one
            // group and hidden for another.
            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByMovementIndex[nolanes - 1]].Contains(ReportRowType.RT_HCM_6TH_ASSIGNED_MVMT))
            {
                FReportImage.AddRowString("Assigned Mvmt");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByMovementIndex[nolanes - 1]].Contains(ReportRowType.RT_HCM_6TH_MVMT_SAT_FLOW))
            {
                FReportImage.AddRowString("Mvmt Sat Flow, veh/h");
            }
        }

        // Three lane group blocks follow, left, middle and right. HCM6thRowGroupByLaneGroupIndex
        // gives each block three row sets: [0] for common rows, [1] for side-specific rows and [2]
        // for capacity, delay and queue rows.
        for (nolanes = 1; nolanes <= 3; nolanes++)
        {
            FReportImage.AddCurRowFormat(TLineFormat.Grayed);
            switch (nolanes)
            {
                case 1: FReportImage.AddRowString("Left Lane Group Data"); break;
                case 2: FReportImage.AddRowString("Middle Lane Group Data"); break;
                case 3: FReportImage.AddRowString("Right Lane Group Data"); break;
            }

            // Set [0] holds the rows common to every lane group block.
            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][0]].Contains(ReportRowType.RT_HCM_6TH_ASSIGNED_MVMT))
            {
                FReportImage.AddRowString("Assigned Mvmt");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][0]].Contains(ReportRowType.RT_HCM_6TH_LANE_ASSIGNMENT))
            {
                FReportImage.AddRowString("Lane Assignment");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][0]].Contains(ReportRowType.RT_HCM_6TH_LANES_IN_GRP))
            {
                FReportImage.AddRowString("Lanes in Grp");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][0]].Contains(ReportRowType.RT_HCM_6TH_FLOW_RATE))
            {
                FReportImage.AddRowString("Grp Vol (v), veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][0]].Contains(ReportRowType.RT_HCM_6TH_GROUP_SAT_FLOW))
            {
                FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][0]].Contains(ReportRowType.RT_HCM_6TH_Q_SERVE_TIME))
            {
                FReportImage.AddRowString("Q Serve Time (g_s), s");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][0]].Contains(ReportRowType.RT_HCM_6TH_CYCLE_Q_CLEAR_TIME))
            {
                FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");
            }

            // Only the left block gets the permissive left-turn rows from set [1]. The format
            // resets to Normal before and after them.
            if (nolanes == 1)
            {
                FReportImage.AddCurRowFormat(TLineFormat.Normal);
                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PERM_LT_SAT_FLOW))
                {
                    FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_SHARED_LT_SAT_FLOW))
                {
                    FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PERM_LT_EFF_GREEN))
                {
                    FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PERM_LT_SERVE_TIME))
                {
                    FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PERM_LT_Q_SERVE_TIME))
                {
                    FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_TIME_TO_FIRST_BLK))
                {
                    FReportImage.AddRowString("Time to First Blk (g_f), s");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_Q_SERVE_TIME_PREBLK))
                {
                    FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PROP_ARRIVING_ON_INSIDE_LANE))
                {
                    FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
                }

                FReportImage.AddCurRowFormat(TLineFormat.Normal);
            }
            else if (nolanes == 3)
            {
                FReportImage.AddCurRowFormat(TLineFormat.Normal);
                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PROT_RT_SAT_FLOW))
                {
                    FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PROT_RT_EFF_GREEN))
                {
                    FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
                }

                if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PROP_ARRIVING_ON_OUTSIDE_LANE))
                {
                    FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
                }

                FReportImage.AddCurRowFormat(TLineFormat.Normal);
            }

            // Set [2] holds capacity, delay and queue rows, shown for all three blocks.
            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_LANE_GRP_CAPACITY))
            {
                FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_V_TO_C_RATIO))
            {
                FReportImage.AddRowString("V/C Ratio (X)");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_AVAIL_CAP))
            {
                FReportImage.AddRowString("Avail Cap (c_a), veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_UPSTREAM_FILTER))
            {
                FReportImage.AddRowString("Upstream Filter (I)");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_UNIFORM_DELAY))
            {
                FReportImage.AddRowString("Uniform Delay (d1), s/veh");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INC_DELAY))
            {
                FReportImage.AddRowString("Incr Delay (d2), s/veh");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_QUEUE_DELAY))
            {
                FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_CONTROL_DELAY))
            {
                FReportImage.AddRowString("Control Delay (d), s/veh");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_QUEUE_1))
            {
                FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_QUEUE_2))
            {
                FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_QUEUE_3))
            {
                FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");
            }

            // Reads the network's queue length percentile so it can appear in the back-of-queue
            // label. For example, 95 gives "%ile Back of Q (95%), veh/ln".
            lng = ((SynNetwork)j.GetNodeNet()).GetQueueLengthPercentile();

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_QUEUE_FACTOR))
            {
                FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_BACK_OF_QUEUE))
            {
                // The percentile text is built with Convert.ToString, so it shows as a whole
                // number.
                FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(lng) + "%), veh/ln");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_STORAGE_RATIO))
            {
                FReportImage.AddRowString("%ile Storage Ratio (RQ%)");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_Q_B))
            {
                FReportImage.AddRowString("Initial Q (Qb), veh");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_FINAL_Q_E))
            {
                FReportImage.AddRowString("Final (Residual) Q (Qe), veh");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_SATURATED_DELAY))
            {
                FReportImage.AddRowString("Sat Delay (ds), s/veh");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_SATURATED_QUEUE))
            {
                FReportImage.AddRowString("Sat Q (Qs), veh");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_SATURATED_CAPACITY))
            {
                FReportImage.AddRowString("Sat Cap (cs), veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[nolanes - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_Q_CLEAR_TIME))
            {
                FReportImage.AddRowString("Initial Q Clear Time (tc), h");
            }
        }

        // Closes the timer label column before the phase columns are written.
        FReportImage.SetSectionBottom();
        FReportImage.FinishFirstColumn();
        // Sets the tab layout for the timer columns before they are laid out.
        FReportImage.AddTabs6();

        // Called again with the same arguments to set up columns for the timer section.
        DoReportSetupColumns(SubReportType.SR_HCM_CAP_SIGNAL_COMP, new SetOf<TReportOptionsEnum>(TReportOptionsEnum.RO_OPTION_INCLUDE_ANY_NODE), j);

        // Resets the footnote set and the project-wide overridden-value flag before the timer
        // values are written.
        FFootNotes = new SetOf<TFootNotesEnum>();
        SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
        #endregion WriteCommon HCM_Signalization

        #region WriteTimingPlan_table
        // One column per phase 1 through 8. The timer arrays are read with the phase number, i +
        // 1, held in nolanes.
        for (i = 0; i <= 7; i++)
        {
            // Each phase column starts at the section's top row so it aligns with the timer label
            // column.
            FReportImage.ToSectionTopRow();
            nolanes = i + 1;
            if (i < 8)
            {
                FReportImage.StartColumn();
                // The phase number fills the "Timer:" header row.
                FReportImage.AddRowInteger(nolanes, 0);

                // A zero in TimerPhaseAssign at index 0 means the phase is not assigned. Its
                // phase-level rows are then skipped, not written.
                if (j.mHCM6th.TimerPhaseAssign[1, nolanes, 0] != 0)
                {
                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ASSIGNED_PHASE))
                    {
                        FReportImage.AddRowInteger(j.mHCM6th.TimerPhaseAssign[1, nolanes, 0], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CASE_NO))
                    {
                        // The case number is written as a float with one decimal, not as an
                        // integer.
                        FReportImage.AddRowFloat(j.mHCM6th.caseNo[1, nolanes], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PHASE_DURATION))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerDuration[1, nolanes], 1);
                    }

                    // When the helper reports that the phase intergreen equals its red plus yellow
                    // time, the change period and max green are shown as plain numbers.
                    if (SynConstants.DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(nolanes, j.mHCM6th))
                    {
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CHANGE_PERIOD))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerIntergreen[1, nolanes], 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_MAX_GREEN))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerMaxGreen[1, nolanes], 1);
                        }
                    }
                    else
                    {
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CHANGE_PERIOD))
                        {
                            // Otherwise both values are written as text prefixed with an asterisk
                            // and one decimal, for example "* 5.0".
                            FReportImage.AddRowString("* " + j.mHCM6th.TimerIntergreen[1, nolanes].ToString("F1"));
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_MAX_GREEN))
                        {
                            FReportImage.AddRowString("* " + j.mHCM6th.TimerMaxGreen[1, nolanes].ToString("F1"));
                        }
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_MAX_ALLOW_HEADWAY))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerMaxAllowHdwy[1, nolanes], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_QUEUE_CLEAR_TIME))
                    {
                        // The max queue clear row reads TimerQueClearTime at index 0. The lane
                        // group blocks read the same array at indexes 1 to 3 for their cycle queue
                        // clear time.
                        FReportImage.AddRowFloat(j.mHCM6th.TimerQueClearTime[1, nolanes, 0], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_GREEN_EXTENSION_TIME))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGreenExtension[1, nolanes], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROB_OF_CALL))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerProbOfPhaseCall[1, nolanes], 2);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROB_OF_MAX_OUT))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerProbMaxOut[1, nolanes], 2);
                    }
                }
                else
                {
                    // An unassigned phase skips exactly one row per included phase-level label,
                    // keeping the movement and lane group rows below in line.
                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_ASSIGNED_PHASE))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CASE_NO))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PHASE_DURATION))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_CHANGE_PERIOD))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_MAX_GREEN))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_MAX_ALLOW_HEADWAY))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_QUEUE_CLEAR_TIME))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_GREEN_EXTENSION_TIME))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROB_OF_CALL))
                    {
                        FReportImage.SkipRows(1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_PROB_OF_MAX_OUT))
                    {
                        FReportImage.SkipRows(1);
                    }
                }

                // Movement groups 1 to 3 follow the same left, through, right order as the labels.
                for (lng = 1; lng <= 3; lng++)
                {
                    // Skips the grayed heading row of the group before writing its values.
                    FReportImage.SkipRows(1);
                    // A movement with no assignment at index lng gets skipped rows under the same
                    // checks, so alignment holds.
                    if (j.mHCM6th.TimerPhaseAssign[1, nolanes, lng] != 0)
                    {
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByMovementIndex[lng - 1]].Contains(ReportRowType.RT_HCM_6TH_ASSIGNED_MVMT))
                        {
                            FReportImage.AddRowInteger(j.mHCM6th.TimerPhaseAssign[1, nolanes, lng], 0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByMovementIndex[lng - 1]].Contains(ReportRowType.RT_HCM_6TH_MVMT_SAT_FLOW))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerMvmtSatFlow[1, nolanes, lng], 0);
                        }
                    }
                    else
                    {
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByMovementIndex[lng - 1]].Contains(ReportRowType.RT_HCM_6TH_ASSIGNED_MVMT))
                        {
                            FReportImage.SkipRows(1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByMovementIndex[lng - 1]].Contains(ReportRowType.RT_HCM_6TH_MVMT_SAT_FLOW))
                        {
                            FReportImage.SkipRows(1);
                        }
                    }
                }

                // The lane group blocks are written for every phase and block, without checking
                // the assignment, so unassigned groups show whatever values the arrays hold.
                for (lng = 1; lng <= 3; lng++)
                {
                    // Skips the grayed lane group heading row, matching the label column.
                    FReportImage.SkipRows(1);
                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][0]].Contains(ReportRowType.RT_HCM_6TH_ASSIGNED_MVMT))
                    {
                        FReportImage.AddRowInteger(j.mHCM6th.TimerPhaseAssign[1, nolanes, lng], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][0]].Contains(ReportRowType.RT_HCM_6TH_LANE_ASSIGNMENT))
                    {
                        FReportImage.AddRowString(j.mHCM6th.TimerGroupAssignedLanes[1, nolanes, lng]);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][0]].Contains(ReportRowType.RT_HCM_6TH_LANES_IN_GRP))
                    {
                        FReportImage.AddRowInteger(j.mHCM6th.TimerGroupLanes[1, nolanes, lng], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][0]].Contains(ReportRowType.RT_HCM_6TH_FLOW_RATE))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupVolume[1, nolanes, lng], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][0]].Contains(ReportRowType.RT_HCM_6TH_GROUP_SAT_FLOW))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupSatFlow[1, nolanes, lng], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][0]].Contains(ReportRowType.RT_HCM_6TH_Q_SERVE_TIME))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerQueServeTime[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][0]].Contains(ReportRowType.RT_HCM_6TH_CYCLE_Q_CLEAR_TIME))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerQueClearTime[1, nolanes, lng], 1);
                    }

                    // The left block adds the permissive left-turn values. These arrays are
                    // indexed by phase only, not by lane group.
                    if (lng == 1)
                    {
                        FReportImage.AddCurRowFormat(TLineFormat.Normal);
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PERM_LT_SAT_FLOW))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerPermSatFlow[1, nolanes], 0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_SHARED_LT_SAT_FLOW))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerGdiffSatFlow[1, nolanes], 0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PERM_LT_EFF_GREEN))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerPermEffGreen[1, nolanes], 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PERM_LT_SERVE_TIME))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerPermServeTime[1, nolanes], 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PERM_LT_Q_SERVE_TIME))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerPermQueServeTime[1, nolanes], 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_TIME_TO_FIRST_BLK))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerTimeToFirstBlk[1, nolanes], 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_Q_SERVE_TIME_PREBLK))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerQueServeTimeBeforeBlk[1, nolanes], 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PROP_ARRIVING_ON_INSIDE_LANE))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerPortionLeftsInsideLane[1, nolanes], 2);
                        }

                        FReportImage.AddCurRowFormat(TLineFormat.Normal);
                    }
                    else if (lng == 3)
                    {
                        FReportImage.AddCurRowFormat(TLineFormat.Normal);
                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PROT_RT_SAT_FLOW))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerProtRTSatFlow[1, nolanes], 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PROT_RT_EFF_GREEN))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerProtRTEffGreen[1, nolanes], 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][1]].Contains(ReportRowType.RT_HCM_6TH_PROP_ARRIVING_ON_OUTSIDE_LANE))
                        {
                            FReportImage.AddRowFloat(j.mHCM6th.TimerPortionRightsOutsideLane[1, nolanes], 2);
                        }

                        FReportImage.AddCurRowFormat(TLineFormat.Normal);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_LANE_GRP_CAPACITY))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupCapacity[1, nolanes, lng], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_V_TO_C_RATIO))
                    {
                        // The volume-to-capacity ratio comes from TimerVolumeToCapacity rather
                        // than a stored array.
                        FReportImage.AddRowFloat(j.mHCM6th.TimerVolumeToCapacity(nolanes, lng), 2);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_AVAIL_CAP))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupAvailCapacity[1, nolanes, lng], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_UPSTREAM_FILTER))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupFilterFactor[1, nolanes, lng], 2);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_UNIFORM_DELAY))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupUniformDelay[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INC_DELAY))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupIncDelay[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_QUEUE_DELAY))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupD3Delay[1, nolanes, lng], 1);
                    }

                    // Control delay is read from TimerControlDelay for this phase and group before
                    // its row is written.
                    accum = j.mHCM6th.TimerControlDelay(nolanes, lng);
                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_CONTROL_DELAY))
                    {
                        FReportImage.AddRowFloat(accum, 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_QUEUE_1))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupUniformQueue[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_QUEUE_2))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupIncQueue[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_QUEUE_3))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupQ3Queue[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_QUEUE_FACTOR))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupQueFactor[1, nolanes, lng], 2);
                    }

                    // Back of queue is (Q1 + Q2) times the percentile factor plus Q3. For example,
                    // Q1 = 4, Q2 = 1, factor 1.5 and Q3 = 0.5 give 5 × 1.5 + 0.5 = 8.0 veh/ln.
                    str1 = ((j.mHCM6th.TimerGroupUniformQueue[1, nolanes, lng] + j.mHCM6th.TimerGroupIncQueue[1, nolanes, lng]) * j.mHCM6th.TimerGroupQueFactor[1, nolanes, lng]) + j.mHCM6th.TimerGroupQ3Queue[1, nolanes, lng];

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_BACK_OF_QUEUE))
                    {
                        FReportImage.AddRowFloat(str1, 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_STORAGE_RATIO))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupStorageRatio[1, nolanes, lng], 2);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_Q_B))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupInitialQue[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_FINAL_Q_E))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupFinalQue[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_SATURATED_DELAY))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupSaturatedDelay[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_SATURATED_QUEUE))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupSaturatedQueue[1, nolanes, lng], 1);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_SATURATED_CAPACITY))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupSaturatedCapacity[1, nolanes, lng], 0);
                    }

                    if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRowsByGroup[HCM6thRowGroupByLaneGroupIndex[lng - 1][2]].Contains(ReportRowType.RT_HCM_6TH_INITIAL_Q_CLEAR_TIME))
                    {
                        FReportImage.AddRowFloat(j.mHCM6th.TimerGroupQueClearTime[1, nolanes, lng], 1);
                    }
                }
            }
        }

        // Moves past the last timer row so the summary starts below the whole table.
        FReportImage.ToSectionBottomRow();

        #endregion WriteTimingPlan_table

        // The grayed format applies to the summary heading that follows.
        FReportImage.AddCurRowFormat(TLineFormat.Grayed);
        FReportImage.AddRowString("Intersection Summary");

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_NODE_CONTROL_DELAY))
        {
            // Intersection delay from NodeDelay is appended to the label with one decimal after
            // the separator characters in the string.
            FReportImage.AddRowString("HCM 6th Ctrl Delay, s/veh\t\t\t\u0006" + j.mHCM6th.NodeDelay().ToString("F1"));
        }

        if (FReportInfo.IncludedReports[ReportType.REPORT_TYPE_HCM_6TH_CAPACITY][SubReportType.SR_HCM_CAP_SIGNAL_COMP].ReportRows.Contains(ReportRowType.RT_HCM_6TH_NODE_LOS))
        {
            // The intersection LOS is derived from the same NodeDelay value as the delay row.
            FReportImage.AddRowString("HCM 6th LOS\t\t\t\u0006" + j.mHCM6th.LOSByDelay(j.mHCM6th.NodeDelay()));
        }

        // tmpStr collects right-turn movements whose unsignalized delay is included, and tmpStr2
        // those whose unsignalized delay is excluded. Both are comma-separated lists used in the
        // notes.
        tmpStr2 = string.Empty;
        tmpStr = string.Empty;
        // Approach slots 1 to 9 are scanned, and empty slots are skipped.
        for (nolanes = 1; nolanes <= 9; nolanes++)
        {
            if (j.mApproachs[nolanes] != null)
            {
                // Takes the lane group of the approach's rightmost direction.
                pLGrjt = (SynLaneGroup)j.mApproachs[nolanes].lngrps[(byte)j.mApproachs[nolanes].FindRightestDirection()];
                // Only a right-channel lane group whose channel type is not RT_CHANNELIZED_SIGNAL
                // is listed.
                if (j.mApproachs[nolanes].LaneGroupIsRightChannel(j.mApproachs[nolanes].FindRightestDirection()) && j.mApproachs[nolanes].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                {
                    // The include choice decides which list gets the movement. With two listed
                    // movements, a list reads as "A, B".
                    if (pLGrjt.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                    {
                        if (tmpStr != string.Empty)
                        {
                            tmpStr += ", ";
                        }

                        tmpStr += GrapHelpUnitUnit.MovementStr(j.mApproachs[nolanes].mApproachId, pLGrjt.mLaneGroupDirection);
                    }
                    else
                    {
                        if (tmpStr2 != string.Empty)
                        {
                            tmpStr2 += ", ";
                        }

                        tmpStr2 += GrapHelpUnitUnit.MovementStr(j.mApproachs[nolanes].mApproachId, pLGrjt.mLaneGroupDirection);
                    }
                }
            }
        }

        // The Notes heading and its lines appear only when a note applies or either unsignalized
        // list is non-empty.
        if (this.DoAreAnyNotesApplicableToSignalHCM6thReport(j) || tmpStr != string.Empty || tmpStr2 != string.Empty)
        {
            FReportImage.AddCurRowFormat(TLineFormat.Grayed);
            FReportImage.AddRowString("Notes");
            // Each note below is independent; any combination of them can appear.
            if (j.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
            {
                FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
            }

            if (j.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
            {
                FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
            }

            if (j.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
            {
                FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
            }

            // The U-turn note needs both a U-turn on the signal and the user's approval to ignore
            // it.
            if (HCMSignalizedCommon.VerifyIfUTurnExists(j) && j.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
            {
                FReportImage.AddRowString("User approved ignoring U-Turning movement.");
            }

            // The clearance note is driven by DoHCM6thIsClearanceTimesChanged, a separate check
            // from the one that adds asterisks to timer values.
            if (SynConstants.DoHCM6thIsClearanceTimesChanged(j.mHCM6th))
            {
                FReportImage.AddRowString("* HCM 6th Edition computational engine requires equal clearance times for the phases crossing the barrier.");
            }

            if (j.nodeScenario.mHCM6thUserApprovedOverlapModification)
            {
                FReportImage.AddRowString("User approved changes to right turn type.");
            }

            // This note is added once for each approach whose flag is set, so it can repeat.
            for (nolanes = 1; nolanes <= 9; nolanes++)
            {
                if (j.mApproachs[nolanes] != null)
                {
                    if (j.mApproachs[nolanes].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
                    {
                        FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Contoso's interpretation of HCM 6th to continue analysis.");
                    }
                }
            }

            // The included list is written inside brackets as one sentence.
            if (tmpStr != string.Empty)
            {
                FReportImage.AddRowString("Unsignalized Delay for [" + tmpStr + "] is included in calculations of the approach delay and intersection delay.");
            }

            if (tmpStr2 != string.Empty)
            {
                FReportImage.AddRowString("Unsignalized Delay for [" + tmpStr2 + "] is excluded from calculations of the approach delay and intersection delay.");
            }
        }

        // Resets the print context to standard tabs before the final render.
        FPrintContext.StdTabs(false);

        // Do Columns
        FReportImage.bDoColumnPic = true;
        // Attaches the signal and its time plan to the image. Proportional sizing is used when the
        // report display is RD_PROPORTIONALSIZED.
        FReportImage.SetReportImageNode(j, (SynTimePlan)j.GetTimePlan(), FReportInfo.Display == eReportDisplay.RD_PROPORTIONALSIZED);
        // Renders everything built above; this is the only render on the success path.
        FReportImage.Render(FPrintContext, FReportInfo);
    }
}

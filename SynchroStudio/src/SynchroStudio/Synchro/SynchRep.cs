/*
 * Builds the HCM capacity analysis report for a stop-controlled or roundabout intersection. It
 * first runs the unsignalized calculation on the node, then fills the writer's shared report image
 * using one of several layouts, chosen by the node's unsignalized type. Each table layout writes a
 * label column first, holding only the rows the user included. It then lets DoReportSetupColumns
 * define one column per movement and fills every column in the same row order, so each value sits
 * under its label. The two-way and all-way layouts add a per-lane section and a summary that uses
 * ICU values from PerformICUCalc, while the roundabout layout keeps the largest v/c values across
 * approaches for its summary. Invalid configurations print only a message, and every path that
 * reaches the layout switch ends with notes, flag-driven footnotes and the render.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Synchro.Models;
using System;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        private sealed partial class IntersectionReportBuilder
        {
            /// <summary>
            /// Produces output only when the intersection is a CoreUnsig. All output goes through
            /// the enclosing writer's FReportImage, FPrintContext, FFootNotes and FReportInfo, so
            /// the writer must already be set up for the current report. The image is cleared and
            /// then rendered within this one call, which means a caller sees either no change or a
            /// complete rendered report.
            /// </summary>
            internal void WriteUnsignalizedReport(SynchroStudioCore.Models.V12.Core.CoreIntersection intersection)
            {
                // Set to true only in the roundabout layout, when an included crossing-volume cell
                // shows a value above 1200. After the summary it adds the '#' footnote line, so a
                // crossing volume above 1200 that is not printed never triggers that footnote.
                bool crossingExceeded = false;
                // Running maxima of the high-side and low-side v/c values over the roundabout's
                // prime-direction columns. Both start at 0.0, so a roundabout with no
                // prime-direction lane group reports 0 for both in its summary.
                double maxVcHigh = 0.0;
                double maxVcLow = 0.0;
                CoreUnsig coreIntersection;
                // Both share directions are passed by ref to GetShareDirections, and the language
                // requires them to be definitely assigned before that call. The lane-cell checks
                // treat 0 as having no neighbouring lane group to test, so lngrps is indexed only
                // with non-zero values.
                DirectionEnum shareRight = (DirectionEnum)0;
                DirectionEnum shareLeft = (DirectionEnum)0;
                string cellText = string.Empty;
                string summaryText;
                SetOf<TReportOptionsEnum> reportOptions;
                SynApproach synApproach;
                SynLaneGroup synLaneGroup;
                DirectionEnum dir;
                int approachId = 0;
                int approachIndex = 0;
                int column = 0;
                // Any other intersection kind falls straight through: the image is neither cleared
                // nor rendered, and the titles stay as they were.
                if (intersection is CoreUnsig)
                {
                    coreIntersection = (CoreUnsig)intersection;
                    // The HCM calculation runs before the inclusion checks below, so the node's
                    // lane-group and approach results are refreshed even when the report then
                    // returns early without writing anything.
                    SynUnsignalCalcHelper.PerformHCMCalc(coreIntersection);
                    // Each layout is gated by its own sub-report key in the included intersection
                    // reports, and a missing key ends the method before the titles or the image
                    // are touched. For example, an all-way node passes the roundabout check, then
                    // returns at the all-way check when only the two-way sub-report was chosen.
                    if (coreIntersection.UNS_IntType == eUnsigType.eUnsigRoundabout && !writer.FReportInfo.IncludedReports[ReportType.intersection].ContainsKey(SubReportType.unsigtwowayintersection_roundabout))
                    {
                        return;
                    }
                    if (coreIntersection.UNS_IntType == eUnsigType.eUnsigAllway && !writer.FReportInfo.IncludedReports[ReportType.intersection].ContainsKey(SubReportType.unsigallwayintersection))
                    {
                        return;
                    }
                    // Undefined and plain unsignalized nodes share the two-way sub-report key. The
                    // three error types (too many lanes, too many legs, impossible sign
                    // configuration) have no gate here, so they reach the message output whenever
                    // they are passed in.
                    if (coreIntersection.UNS_IntType == eUnsigType.undefined || coreIntersection.UNS_IntType == eUnsigType.unsignalized)
                    {
                        if (!writer.FReportInfo.IncludedReports[ReportType.intersection].ContainsKey(SubReportType.unsigtwowayintersection))
                        {
                            return;
                        }
                    }
                    // The titles are set and the image is cleared only after the gates pass, so a
                    // skipped node never wipes an image built for an earlier intersection.
                    writer.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                    writer.FReportImage.clear();
                    writer.FPrintContext.SetTitle("HCM Unsignalized Intersection Capacity Analysis");
                    writer.FReportImage.title = " ";
                    // The project-wide override flag is reset before any cell is written. It is
                    // read again after the layout switch to decide whether the 'User Entered
                    // Value' footnote is added, so only values set while this report is being
                    // built count.
                    SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                    // The switch on the unsignalized type picks the layout. A type that is not
                    // listed writes no body, but it still gets the notes, footnotes and render
                    // that follow the switch.
                    switch (coreIntersection.UNS_IntType)
                    {
                        case eUnsigType.eUnsigTooManyLanesRRTWO:
                            // All three error layouts set the first entry of mSectionTopRows to -1
                            // and write only explanatory text rows. No label column, movement
                            // columns or summary are built for these types.
                            writer.FReportImage.mSectionTopRows[0] = -1;
                            writer.FReportImage.AddRowString("Intersection has too many lanes per leg.");
                            writer.FReportImage.AddRowString("HCM All-Way analysis is limited to two lanes per leg.");
                            writer.FReportImage.AddRowString("Channelized right turn lanes are not counted.");
                            break;
                        case eUnsigType.eUnsigTooManyLegs:
                            writer.FReportImage.mSectionTopRows[0] = -1;
                            writer.FReportImage.AddRowString("Intersection has too many legs for HCM analysis.");
                            break;
                        case eUnsigType.eUnsigImpossible:
                            writer.FReportImage.mSectionTopRows[0] = -1;
                            writer.FReportImage.AddRowString("Intersection Sign configuration not allowed in HCM analysis.");
                            break;
                        case eUnsigType.undefined:
                        case eUnsigType.unsignalized:
                            // The two-way layout writes its label column first. Each label is
                            // added only when its row type is in the two-way sub-report's
                            // ReportRows, and the per-movement loop below tests the same row types
                            // in the same order. Adding, removing or reordering a label here
                            // without the matching change in the loop shifts every later value
                            // under the wrong label.
                            writer.FReportImage.AddRowString("Movement");
                            writer.FReportImage.bDoColumnPic = true;
                            // laneConfigRow is taken from UsedRows() right after the 'Movement'
                            // label and before any optional label. This fixes its position
                            // whatever rows are included below.
                            writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.lanes))
                            {
                                writer.FReportImage.AddRowString("Lanes");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.volume))
                            {
                                writer.FReportImage.AddRowString("Traffic Volume (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmFutureVol))
                            {
                                writer.FReportImage.AddRowString("Future Volume (Veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.sign_control))
                            {
                                writer.FReportImage.AddRowString("Sign Control");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmGrade))
                            {
                                writer.FReportImage.AddRowString("Grade");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.peak_hour_factor))
                            {
                                writer.FReportImage.AddRowString("Peak Hour Factor");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_analysis_flowrate))
                            {
                                writer.FReportImage.AddRowString("Hourly flow rate (vph)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_rate))
                            {
                                writer.FReportImage.AddRowString("Pedestrians");
                            }
                            // Only the label text depends on the metric flag. The width and speed
                            // values written in the column loop are the same in both unit systems.
                            if (writer.FReportWriterNet.mIsMetric)
                            {
                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_width))
                                {
                                    writer.FReportImage.AddRowString("Lane Width (m)");
                                }
                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_speed))
                                {
                                    writer.FReportImage.AddRowString("Walking Speed (m/s)");
                                }
                            }
                            else
                            {
                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_width))
                                {
                                    writer.FReportImage.AddRowString("Lane Width (ft)");
                                }
                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_speed))
                                {
                                    writer.FReportImage.AddRowString("Walking Speed (ft/s)");
                                }
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_blockage))
                            {
                                writer.FReportImage.AddRowString("Percent Blockage");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.flared_right))
                            {
                                writer.FReportImage.AddRowString("Right turn flare (veh)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_type))
                            {
                                writer.FReportImage.AddRowString("Median type");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_storage))
                            {
                                writer.FReportImage.AddRowString("Median storage (veh)");
                            }
                            // As with the pedestrian labels, the upstream-signal row type is
                            // tested once for each unit system, so at most one of the two labels
                            // is added.
                            if (writer.FReportWriterNet.mIsMetric)
                            {
                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmClosedToSignal))
                                {
                                    writer.FReportImage.AddRowString("Upstream signal (m)");
                                }
                            }
                            else if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmClosedToSignal))
                            {
                                writer.FReportImage.AddRowString("Upstream signal (ft)");
                            }
                            // These gap-acceptance labels are matched in the column loop by a
                            // switch on the movement number. Skipped movements still advance one
                            // row for each label that is present here.
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmUnblockedpX))
                            {
                                writer.FReportImage.AddRowString("pX, platoon unblocked");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConflictingVol))
                            {
                                writer.FReportImage.AddRowString("vC, conflicting volume");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConfVolStage1))
                            {
                                writer.FReportImage.AddRowString("vC1, stage 1 conf vol");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConfVolStage2))
                            {
                                writer.FReportImage.AddRowString("vC2, stage 2 conf vol");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmUnblockedVol))
                            {
                                writer.FReportImage.AddRowString("vCu, unblocked vol");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapFollow))
                            {
                                writer.FReportImage.AddRowString("tC, single (s)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapFollow2Stage))
                            {
                                writer.FReportImage.AddRowString("tC, 2 stage (s)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmFollowUp))
                            {
                                writer.FReportImage.AddRowString("tF (s)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmQueueFreeP0))
                            {
                                writer.FReportImage.AddRowString("p0 queue free %");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapacity))
                            {
                                writer.FReportImage.AddRowString("cM capacity (veh/h)");
                            }
                            // The label section is closed and the first column finished before the
                            // column setup runs. This way, value columns start after the completed
                            // label column.
                            writer.FReportImage.SetSectionBottom();
                            writer.FReportImage.FinishFirstColumn();
                            // A default SetOf starts empty, and approach is the only option added.
                            // After DoReportSetupColumns runs with this option, the sub-report key
                            // and the node, the loop below reads mReportImageColNum,
                            // mReportColumnAppId and mReportColumnDir.
                            reportOptions = default(SetOf<TReportOptionsEnum>);
                            reportOptions.Add(TReportOptionsEnum.approach);
                            writer.DoReportSetupColumns(SubReportType.unsigtwowayintersection, reportOptions, coreIntersection);
                            // One pass per movement column, from 0 to mReportImageColNum - 1. Each
                            // column restarts at the first row and writes the movement name. If
                            // the node has a lane group for that approach and direction, it then
                            // writes one cell per included row in label order. When GetLG returns
                            // null, only the movement name is written for that column.
                            for (column = 0; column <= writer.FReportImage.mReportImageColNum - 1; column++)
                            {
                                writer.FReportImage.StartColumn();
                                writer.FReportImage.SetCurFirstRow();
                                approachId = writer.FReportImage.mReportColumnAppId[column];
                                dir = writer.FReportImage.mReportColumnDir[column];
                                synLaneGroup = (SynLaneGroup)coreIntersection.GetLG(approachId, dir);
                                writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, dir));
                                if (synLaneGroup != null)
                                {
                                    synApproach = synLaneGroup.SLaneGroupSApproach();
                                    // The lanes cell is the lane-group lane count, with '<' added
                                    // in front when the left share direction's lane group is
                                    // marked shared by settings and '>' added at the end when the
                                    // right one is. Example: a single lane whose left and right
                                    // neighbours are both shared shows '<1>'; with only the left
                                    // one shared it shows '<1'.
                                    cellText = GrapHelpUnitUnit.dStr(synLaneGroup.mLaneGroupLanesNumber);
                                    // GetShareDirections writes both share directions through its
                                    // ref parameters. Their integer values are then used as
                                    // indexes into the approach's lngrps array.
                                    synLaneGroup.SLaneGroupSApproach().GetShareDirections(dir, ref shareRight, ref shareLeft);
                                    if (shareLeft != 0 && synApproach.lngrps[(int)shareLeft].mIsSharedBySettings)
                                    {
                                        cellText = "<" + cellText;
                                    }
                                    if (shareRight != 0 && synApproach.lngrps[(int)shareRight].mIsSharedBySettings)
                                    {
                                        cellText += ">";
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.lanes))
                                    {
                                        writer.FReportImage.AddRowString(cellText);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.volume))
                                    {
                                        // Volume goes through a plain int cast, which drops any
                                        // fraction instead of rounding. Flow rate, a few rows
                                        // down, is rounded away from zero instead.
                                        writer.FReportImage.AddRowInteger((int)synLaneGroup.laneGroupScenario.mLaneGroupVolume);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmFutureVol))
                                    {
                                        writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup));
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.sign_control))
                                    {
                                        // Approach-level rows are filled only in the column whose
                                        // direction equals the approach's FindPrimeDirection.
                                        // Other columns of the same approach get an empty string
                                        // here, so every column still advances one row.
                                        if (dir == synApproach.FindPrimeDirection())
                                        {
                                            // The sign-control text is looked up in
                                            // UNSIGNAL_TYPE_STRINGS using the approach's
                                            // unsignalized type as an integer index. That array
                                            // needs an entry for every type value that can occur.
                                            writer.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)synApproach.approachScenario.mApproachUnsigType]);
                                        }
                                        else
                                        {
                                            writer.FReportImage.AddRowString(string.Empty);
                                        }
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmGrade))
                                    {
                                        if (synApproach.FindPrimeDirection() == dir)
                                        {
                                            writer.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(synApproach.mGrade) + "%");
                                        }
                                        else
                                        {
                                            writer.FReportImage.AddRowString(string.Empty);
                                        }
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.peak_hour_factor))
                                    {
                                        writer.FReportImage.AddRowInteger(synLaneGroup.GetPeakHourFactor(), 2);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_analysis_flowrate))
                                    {
                                        // Hourly flow is rounded with
                                        // MidpointRounding.AwayFromZero rather than the default
                                        // banker's rounding. For example, 12.5 becomes 13 here,
                                        // while Math.Round's default would give 12.
                                        writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.UNSHourlyFlowRate), MidpointRounding.AwayFromZero));
                                    }
                                    // Pedestrian rows are filled only for the prime column of an
                                    // approach with a positive pedestrian rate. A zero rate, or
                                    // any non-prime column, takes the else branch, which skips
                                    // every included pedestrian row.
                                    if (synApproach.FindPrimeDirection() == dir && synApproach.UNSPedRate > 0)
                                    {
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_rate))
                                        {
                                            writer.FReportImage.AddRowInteger(synApproach.UNSPedRate);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_width))
                                        {
                                            // The width is multiplied by ten, rounded away from
                                            // zero and passed with a second argument of 1. For
                                            // example, 3.65 becomes 36.5, which rounds to 37.
                                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synApproach.UNSPedWidth * 10.0), MidpointRounding.AwayFromZero), 1);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_speed))
                                        {
                                            // Walking speed comes from the network scenario rather
                                            // than the approach, so every approach that shows
                                            // pedestrian data prints the same speed.
                                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(writer.FReportWriterNet.networkScenario.mPedSpeed * 10.0), MidpointRounding.AwayFromZero), 1);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_blockage))
                                        {
                                            // Blockage is multiplied by 100 and rounded to a whole
                                            // number. For example, 0.034 becomes 3.4, which prints
                                            // as 3.
                                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synApproach.UNSPedBlockage * 100.0), MidpointRounding.AwayFromZero));
                                        }
                                    }
                                    else
                                    {
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_rate))
                                        {
                                            // SkipRows is called once for each included row that
                                            // has no value. This keeps later cells under their
                                            // labels; leaving one out would move every following
                                            // value up by a row.
                                            writer.FReportImage.SkipRows();
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_width))
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_speed))
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.ped_blockage))
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.flared_right))
                                    {
                                        // A flare is written only when the direction's integer
                                        // value is 5 or more and the approach's flare count is
                                        // positive; otherwise the row is skipped. For example, a
                                        // direction value of 6 with a flare of 1 prints 1.
                                        if ((int)dir >= 5 && synApproach.UNSFlaredRight > 0)
                                        {
                                            writer.FReportImage.AddRowInteger(synApproach.UNSFlaredRight);
                                        }
                                        else
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                    }
                                    // Median rows are filled only for the prime column of an
                                    // approach whose unsignalized type value is 0. A positive
                                    // TWLTL takes priority over the median-width test, so such an
                                    // approach always shows 'TWLTL' with a fixed storage of '2'.
                                    if ((int)synApproach.approachScenario.mApproachUnsigType == 0 && synApproach.FindPrimeDirection() == dir)
                                    {
                                        if (synApproach.TWLTL > 0)
                                        {
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_type))
                                            {
                                                writer.FReportImage.AddRowString("TWLTL");
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_storage))
                                            {
                                                writer.FReportImage.AddRowString("2");
                                            }
                                        }
                                        else if (GrapHelpUnitUnit.OverridableToInt(synApproach.FMedianWidth) >= writer.FReportWriterNet.mVehLength)
                                        {
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_type))
                                            {
                                                writer.FReportImage.AddRowString("Raised");
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_storage))
                                            {
                                                // Storage is the median width divided by the vehicle
                                                // length using integer division. For example, a
                                                // width of 40 with a vehicle length of 19 gives 2,
                                                // because the remainder is dropped.
                                                writer.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(synApproach.FMedianWidth) / writer.FReportWriterNet.mVehLength);
                                            }
                                        }
                                        else
                                        {
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_type))
                                            {
                                                writer.FReportImage.AddRowString("None");
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_storage))
                                            {
                                                writer.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_type))
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.median_storage))
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmClosedToSignal))
                                    {
                                        // The upstream-signal distance has the same type-0 and
                                        // prime-column conditions as the median. It also needs a
                                        // positive UNS_Dist; a zero distance leaves the cell
                                        // blank.
                                        if ((int)synApproach.approachScenario.mApproachUnsigType == 0 && synApproach.FindPrimeDirection() == dir && synApproach.UNS_Dist > 0f)
                                        {
                                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synApproach.UNS_Dist), MidpointRounding.AwayFromZero));
                                        }
                                        else
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmUnblockedpX))
                                    {
                                        // The first pX value is printed only when it is below 1.0.
                                        // A value of 1.0 or more is skipped, so 0.95 appears but
                                        // 1.00 leaves the cell empty.
                                        if (synLaneGroup.UNS_px[0] < 1.0)
                                        {
                                            writer.FReportImage.AddRowFloat(synLaneGroup.UNS_px[0], 2);
                                        }
                                        else
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                    }
                                    // Movement numbers 2, 3, 5 and 6 get no gap-acceptance values,
                                    // and each included row from conflicting volume to capacity is
                                    // skipped for them. Every other movement number, including
                                    // ones not listed, takes the default branch and prints its
                                    // computed values.
                                    switch (synLaneGroup.UNSMovementNumber)
                                    {
                                        case 2:
                                        case 3:
                                        case 5:
                                        case 6:
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConflictingVol))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConfVolStage1))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConfVolStage2))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmUnblockedVol))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapFollow))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapFollow2Stage))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmFollowUp))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmQueueFreeP0))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapacity))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            break;
                                        default:
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConflictingVol))
                                            {
                                                // UNS_Vc slot 0 holds the single-stage conflicting
                                                // volume. Slots 1 and 2 are read only for two-stage
                                                // lane groups, for the stage 1 and stage 2 rows.
                                                writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.UNS_Vc[0]), MidpointRounding.AwayFromZero));
                                            }
                                            // The stage rows are skipped when the lane group is
                                            // not two-stage, so a one-stage movement shows the
                                            // total conflicting volume with blank stage cells
                                            // below it.
                                            if (synLaneGroup.UNSTwoStage)
                                            {
                                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConfVolStage1))
                                                {
                                                    writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.UNS_Vc[1]), MidpointRounding.AwayFromZero));
                                                }
                                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConfVolStage2))
                                                {
                                                    writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.UNS_Vc[2]), MidpointRounding.AwayFromZero));
                                                }
                                            }
                                            else
                                            {
                                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConfVolStage1))
                                                {
                                                    writer.FReportImage.SkipRows();
                                                }
                                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmConfVolStage2))
                                                {
                                                    writer.FReportImage.SkipRows();
                                                }
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmUnblockedVol))
                                            {
                                                writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.UNS_Vcu[0]), MidpointRounding.AwayFromZero));
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapFollow))
                                            {
                                                // The critical headway and, further down, the
                                                // follow-up headway are written through
                                                // OverridableToString with the project model. This
                                                // keeps these two cells separate from the plain
                                                // number formatting used for the other rows.
                                                writer.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, synLaneGroup.laneGroupScenario.FTC, 1));
                                            }
                                            if (synLaneGroup.UNSTwoStage)
                                            {
                                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapFollow2Stage))
                                                {
                                                    // The two-stage critical headway comes from UNS_tC
                                                    // slot 1, multiplied by ten and rounded away from
                                                    // zero. For example, 5.45 becomes 54.5, which rounds
                                                    // to 55.
                                                    writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.UNS_tC[1] * 10.0), MidpointRounding.AwayFromZero), 1);
                                                }
                                            }
                                            else if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapFollow2Stage))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmFollowUp))
                                            {
                                                writer.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, synLaneGroup.laneGroupScenario.FTF, 1));
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmQueueFreeP0))
                                            {
                                                // p0 is stored as a fraction and shown as a
                                                // percentage, so 0.873 is passed as 87.3. The Err
                                                // variant of AddRowFloat is used for this value and
                                                // for capacity.
                                                writer.FReportImage.AddRowFloatErr(synLaneGroup.UNS_p0 * 100.0);
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmCapacity))
                                            {
                                                writer.FReportImage.AddRowFloatErr(synLaneGroup.UNS_cM);
                                            }
                                            break;
                                    }
                                }
                            }
                            // After all movement columns are filled, the image moves to the bottom
                            // row of the movement section. The lane section then starts with its
                            // own label column, following the same label-then-values pattern.
                            writer.FReportImage.ToSectionBottomRow();
                            writer.FReportImage.StartNewSection();
                            writer.FReportImage.AddRowString("Direction, Lane #");
                            // These lane labels use row types that differ from the all-way lane
                            // section (for example unsig_total_lane_volume rather than
                            // unsig_lane_volume). The two sub-reports therefore switch these rows
                            // on and off independently.
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_total_lane_volume))
                            {
                                writer.FReportImage.AddRowString("Volume Total");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_lane_vol_left))
                            {
                                writer.FReportImage.AddRowString("Volume Left");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_lane_vol_right))
                            {
                                writer.FReportImage.AddRowString("Volume Right");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.lane_capacity))
                            {
                                writer.FReportImage.AddRowString("cSH");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.lane_vc))
                            {
                                writer.FReportImage.AddRowString("Volume to Capacity");
                            }
                            if (writer.FReportWriterNet.mIsMetric)
                            {
                                if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmQueueLength))
                                {
                                    writer.FReportImage.AddRowString("Queue Length 95th (m)");
                                }
                            }
                            else if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmQueueLength))
                            {
                                writer.FReportImage.AddRowString("Queue Length 95th (ft)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmLaneControlDelay))
                            {
                                writer.FReportImage.AddRowString("Control Delay (s/veh)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmLane_LOS))
                            {
                                writer.FReportImage.AddRowString("Lane LOS");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmApproachdelay))
                            {
                                writer.FReportImage.AddRowString("Approach Delay (s/veh)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmApproachLOS))
                            {
                                writer.FReportImage.AddRowString("Approach LOS");
                            }
                            writer.FReportImage.SetSectionBottom();
                            writer.FReportImage.FinishFirstColumn();
                            // Approach columns are found by mapping indexes 1 through 9 through
                            // ReportColumnApproachId. The do-while runs the body for index 1 first
                            // and stops after 9. An approach is listed only if GetApproach returns
                            // it and it has a non-zero lane count.
                            approachIndex = 1;
                            do
                            {
                                approachId = GrapHelpUnitUnit.ReportColumnApproachId(approachIndex);
                                synApproach = (SynApproach)coreIntersection.GetApproach(approachId);
                                if (synApproach != null && synApproach.ApproachLanesNumber() != 0)
                                {
                                    int lane = 0;
                                    // One column per lane, from 0 to UNS_totLanes - 1. Each is
                                    // labelled with the approach label from
                                    // APPROACH_WORLD_POINT_LABELS (indexed by approachId - 1) and
                                    // the one-based lane number, so lane index 1 shows the label
                                    // followed by ' 2'.
                                    while (lane <= synApproach.UNS_totLanes - 1)
                                    {
                                        writer.FReportImage.StartColumn();
                                        // Lane columns start at this section's top row, while the
                                        // movement columns above start with SetCurFirstRow. This
                                        // places lane values under the lane labels rather than
                                        // under the movement labels.
                                        writer.FReportImage.ToSectionTopRow();
                                        cellText = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1] + " " + GrapHelpUnitUnit.dStr(lane + 1);
                                        writer.FReportImage.AddRowString(cellText);
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_total_lane_volume))
                                        {
                                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synApproach.mUnsigLaneVolume[lane]), MidpointRounding.AwayFromZero));
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_lane_vol_left))
                                        {
                                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synApproach.UNSLaneVolumeLeft[lane]), MidpointRounding.AwayFromZero));
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_lane_vol_right))
                                        {
                                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synApproach.UNSLaneVolumeRight[lane]), MidpointRounding.AwayFromZero));
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.lane_capacity))
                                        {
                                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synApproach.UNS_cSH[lane]), MidpointRounding.AwayFromZero));
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.lane_vc))
                                        {
                                            // A v/c strictly between 0 and 0.01 prints '0.00*' and
                                            // records the footnote that later adds 'Value less
                                            // than 0.01.' For example, 0.004 shows as '0.00*',
                                            // while exactly 0 goes through AddRowFloatErr without
                                            // a marker.
                                            if (synApproach.UNS_Vc[lane] > 0.0 && synApproach.UNS_Vc[lane] < 0.01)
                                            {
                                                writer.FReportImage.AddRowString("0.00*");
                                                writer.FFootNotes.Include(TFootNotesEnum.LaneVCLessZeroOne);
                                            }
                                            else
                                            {
                                                writer.FReportImage.AddRowFloatErr(synApproach.UNS_Vc[lane], 2);
                                            }
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmQueueLength))
                                        {
                                            // The queue cell depends on the lane's v/c: above 3.0
                                            // it prints 'Err' instead of a length. For example,
                                            // 3.2 prints Err, while 3.0 still prints a queue.
                                            if (synApproach.UNS_Vc[lane] > 3.0)
                                            {
                                                writer.FReportImage.AddRowString("Err");
                                            }
                                            else if (writer.FReportWriterNet.mIsMetric)
                                            {
                                                // In metric mode the queue is multiplied by the
                                                // vehicle length, divided by 10 and passed with a
                                                // second argument of 1. For example, 0.8 with a
                                                // length of 75 gives 6.0. In the other branch 0.8
                                                // with a length of 25 gives 20.
                                                writer.FReportImage.AddRowFloatErr(synApproach.UNS_Queue[lane] * writer.FReportWriterNet.mVehLength / 10.0, 1);
                                            }
                                            else
                                            {
                                                writer.FReportImage.AddRowFloatErr(synApproach.UNS_Queue[lane] * writer.FReportWriterNet.mVehLength);
                                            }
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmLaneControlDelay))
                                        {
                                            writer.FReportImage.AddRowFloatErr(synApproach.mUnsigLaneDelay[lane], 1);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmLane_LOS))
                                        {
                                            // Lane LOS is blank only when the approach type value
                                            // is 0 and the lane has no left-turn volume. Any other
                                            // type, or any positive left volume, gets a letter
                                            // from DoHCMUnsLos applied to the lane delay.
                                            if ((int)synApproach.approachScenario.mApproachUnsigType != 0 || synApproach.UNSLaneVolumeLeft[lane] > 0f)
                                            {
                                                writer.FReportImage.AddRowString(SynConstants.DoHCMUnsLos(synApproach.mUnsigLaneDelay[lane]));
                                            }
                                            else
                                            {
                                                writer.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                        // Approach delay and LOS are written only in the first
                                        // lane's column. Later lanes skip these rows, so each
                                        // approach shows one approach-level value under its first
                                        // lane.
                                        if (lane == 0)
                                        {
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmApproachdelay))
                                            {
                                                writer.FReportImage.AddRowFloatErr(synApproach.mUnsigApproachDelay, 1);
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmApproachLOS))
                                            {
                                                // Approach LOS follows the opposite rule to the
                                                // median rows: it is blank for type value 0 and a
                                                // letter for any other type. The approach delay
                                                // above is printed for both.
                                                if ((int)synApproach.approachScenario.mApproachUnsigType != 0)
                                                {
                                                    writer.FReportImage.AddRowString(SynConstants.DoHCMUnsLos(synApproach.mUnsigApproachDelay));
                                                }
                                                else
                                                {
                                                    writer.FReportImage.AddRowString(string.Empty);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmApproachdelay))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmApproachLOS))
                                            {
                                                writer.FReportImage.SkipRows();
                                            }
                                        }
                                        lane++;
                                    }
                                }
                                approachIndex++;
                            }
                            while (approachIndex <= 9);
                            // The summary rows are written as whole strings after the lane
                            // columns, and the text row format is set first.
                            writer.FReportImage.AddCurRowFormat(TLineFormat.lfNoFormat);
                            writer.FReportImage.AddRowString("Intersection Summary");
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.hcmIntersectionAverageDelay))
                            {
                                // The average delay shown is the node's mNodeDelay, which is read
                                // after the HCM calculation at the top of this method.
                                writer.FReportImage.AddRowString($"Average Delay \t\u0006\u0006\u0006{GrapHelpUnitUnit.FormatFloatE(coreIntersection.mNodeDelay, 1)}");
                            }
                            // PerformICUCalc runs before ICUTotal is read for the two ICU rows.
                            // Moving the reads above this call would print the node's earlier ICU
                            // result.
                            SynNodeSModel.PerformICUCalc(coreIntersection);
                            // The ICU percentage and the ICU LOS share one row. When both are
                            // included, the LOS text is added after a tab. When only the LOS is
                            // included, the row starts with that tab. When neither is included,
                            // summaryText stays empty and no row is added.
                            summaryText = string.Empty;
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.icu_proj_total))
                            {
                                // ICUTotal is stored as a fraction and multiplied by 100 for
                                // display, so 0.684 is shown as 68.4 followed by '%'.
                                summaryText = $"Intersection Capacity Utilization \t\u0006\u0006\u0006{GrapHelpUnitUnit.FormatFloatE(coreIntersection.ICUTotal * 100.0, 1)}%";
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.icu_total_los))
                            {
                                summaryText = $"{summaryText}\tICU Level of Service \u0006\u0006\u0006\u0006\u0006{SynNodeSModel.ICULos(coreIntersection.ICUTotal)}";
                            }
                            if (summaryText != string.Empty)
                            {
                                writer.FReportImage.AddRowString(summaryText);
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection].ReportRows.Contains(ReportRowType.unsig_analysis_period))
                            {
                                // The analysis period comes from the network scenario, so every
                                // intersection report shows the same value.
                                writer.FReportImage.AddRowString($"Analysis Period (min)\t\t\t\u0006{GrapHelpUnitUnit.dStr(writer.FReportWriterNet.networkScenario.mAnalysisPeriodMins)}");
                            }
                            break;
                        // The all-way layout follows the same label-then-values pattern, keyed on
                        // the all-way sub-report. Sign control comes before volume here, unlike in
                        // the two-way layout, and the column loop below keeps that order.
                        case eUnsigType.eUnsigAllway:
                            writer.FReportImage.AddRowString("Movement");
                            writer.FReportImage.bDoColumnPic = true;
                            writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.lanes))
                            {
                                writer.FReportImage.AddRowString("Lanes");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.sign_control))
                            {
                                writer.FReportImage.AddRowString("Sign Control");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.volume))
                            {
                                writer.FReportImage.AddRowString("Traffic Volume (vph)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmFutureVol))
                            {
                                writer.FReportImage.AddRowString("Future Volume (vph)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.peak_hour_factor))
                            {
                                writer.FReportImage.AddRowString("Peak Hour Factor");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_analysis_flowrate))
                            {
                                writer.FReportImage.AddRowString("Hourly flow rate (vph)");
                            }
                            writer.FReportImage.SetSectionBottom();
                            writer.FReportImage.FinishFirstColumn();
                            reportOptions = default(SetOf<TReportOptionsEnum>);
                            reportOptions.Add(TReportOptionsEnum.approach);
                            // Column setup uses the all-way key, so movement columns are defined
                            // for this sub-report. The loop below reads the same column arrays as
                            // the two-way loop.
                            writer.DoReportSetupColumns(SubReportType.unsigallwayintersection, reportOptions, coreIntersection);
                            for (column = 0; column <= writer.FReportImage.mReportImageColNum - 1; column++)
                            {
                                writer.FReportImage.StartColumn();
                                writer.FReportImage.SetCurFirstRow();
                                approachId = writer.FReportImage.mReportColumnAppId[column];
                                dir = writer.FReportImage.mReportColumnDir[column];
                                synLaneGroup = (SynLaneGroup)coreIntersection.GetLG(approachId, dir);
                                writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, dir));
                                // A missing lane group writes only the movement name. The all-way
                                // column has no approach-level rows other than sign control, so no
                                // skips are needed beyond that cell.
                                if (synLaneGroup != null)
                                {
                                    synApproach = synLaneGroup.SLaneGroupSApproach();
                                    cellText = GrapHelpUnitUnit.dStr(synLaneGroup.mLaneGroupLanesNumber);
                                    synLaneGroup.SLaneGroupSApproach().GetShareDirections(dir, ref shareRight, ref shareLeft);
                                    if (shareLeft != 0 && synApproach.lngrps[(int)shareLeft].mIsSharedBySettings)
                                    {
                                        cellText = "<" + cellText;
                                    }
                                    if (shareRight != 0 && synApproach.lngrps[(int)shareRight].mIsSharedBySettings)
                                    {
                                        cellText += ">";
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.lanes))
                                    {
                                        writer.FReportImage.AddRowString(cellText);
                                    }
                                    // Sign control again appears only in the prime column of each
                                    // approach. Other columns get an empty string so the column
                                    // still advances by one row.
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.sign_control))
                                    {
                                        if (dir == synApproach.FindPrimeDirection())
                                        {
                                            writer.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)synApproach.approachScenario.mApproachUnsigType]);
                                        }
                                        else
                                        {
                                            writer.FReportImage.AddRowString(string.Empty);
                                        }
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.volume))
                                    {
                                        writer.FReportImage.AddRowInteger((int)synLaneGroup.laneGroupScenario.mLaneGroupVolume);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmFutureVol))
                                    {
                                        writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup));
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.peak_hour_factor))
                                    {
                                        writer.FReportImage.AddRowInteger(synLaneGroup.GetPeakHourFactor(), 2);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_analysis_flowrate))
                                    {
                                        // The all-way layout also rounds flow rate away from zero,
                                        // while the volume row above uses a plain int cast.
                                        writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.UNSHourlyFlowRate), MidpointRounding.AwayFromZero));
                                    }
                                }
                            }
                            writer.FReportImage.ToSectionBottomRow();
                            writer.FReportImage.StartNewSection();
                            // The all-way lane section uses its own label set, which includes
                            // headway, utilization and capacity rows that the two-way section
                            // lacks.
                            writer.FReportImage.AddRowString("Direction, Lane #");
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_lane_volume))
                            {
                                writer.FReportImage.AddRowString("Volume Total (vph)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_lane_volume_left))
                            {
                                writer.FReportImage.AddRowString("Volume Left (vph)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_lane_volume_right))
                            {
                                writer.FReportImage.AddRowString("Volume Right (vph)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmHadj))
                            {
                                writer.FReportImage.AddRowString("Hadj (s)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmHdep))
                            {
                                writer.FReportImage.AddRowString("Departure Headway (s)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_degree_util_x))
                            {
                                writer.FReportImage.AddRowString("Degree Utilization, x");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_capacity))
                            {
                                writer.FReportImage.AddRowString("Capacity (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmLaneControlDelay))
                            {
                                writer.FReportImage.AddRowString("Control Delay (s/veh)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmApproachdelay))
                            {
                                writer.FReportImage.AddRowString("Approach Delay (s/veh)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmApproachLOS))
                            {
                                writer.FReportImage.AddRowString("Approach LOS");
                            }
                            writer.FReportImage.SetSectionBottom();
                            writer.FReportImage.FinishFirstColumn();
                            // Approaches come from indexes 1 through 9, as in the two-way layout.
                            // Missing approaches, or approaches with no lanes, are skipped with
                            // continue instead of being wrapped in a block.
                            for (approachIndex = 1; approachIndex <= 9; approachIndex++)
                            {
                                approachId = GrapHelpUnitUnit.ReportColumnApproachId(approachIndex);
                                synApproach = (SynApproach)coreIntersection.GetApproach(approachId);
                                if (synApproach == null || synApproach.ApproachLanesNumber() == 0)
                                {
                                    continue;
                                }
                                // The lane columns are capped at four (indexes 0 to 3) and stop
                                // early at the approach's lane count. For example, two lanes give
                                // indexes 0 and 1, and six lanes still give only four columns.
                                for (int lane = 0; lane <= 3; lane++)
                                {
                                    if (lane >= synApproach.ApproachLanesNumber())
                                    {
                                        break;
                                    }
                                    writer.FReportImage.StartColumn();
                                    writer.FReportImage.ToSectionTopRow();
                                    cellText = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1] + " " + GrapHelpUnitUnit.dStr(lane + 1);
                                    writer.FReportImage.AddRowString(cellText);
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_lane_volume))
                                    {
                                        // In this layout, lane volumes are written with
                                        // AddRowFloat, not rounded to integers, so fractional
                                        // volumes keep their formatting here.
                                        writer.FReportImage.AddRowFloat(synApproach.mUnsigLaneVolume[lane]);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_lane_volume_left))
                                    {
                                        writer.FReportImage.AddRowFloat(synApproach.UNSLaneVolumeLeft[lane]);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_lane_volume_right))
                                    {
                                        writer.FReportImage.AddRowFloat(synApproach.UNSLaneVolumeRight[lane]);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmHadj))
                                    {
                                        writer.FReportImage.AddRowFloat(synApproach.UNS_hAdj[lane], 2);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmHdep))
                                    {
                                        writer.FReportImage.AddRowFloat(synApproach.UNS_hDFinal[lane], 1);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_degree_util_x))
                                    {
                                        // The lane's UNS_Vc value fills the 'Degree Utilization,
                                        // x' row in this layout, while the two-way lane section
                                        // uses the same array for 'Volume to Capacity'.
                                        writer.FReportImage.AddRowFloat(synApproach.UNS_Vc[lane], 2);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_capacity))
                                    {
                                        writer.FReportImage.AddRowFloat(synApproach.UNS_Capacity[lane]);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmLaneControlDelay))
                                    {
                                        writer.FReportImage.AddRowFloatErr(synApproach.mUnsigLaneDelay[lane], 1);
                                    }
                                    // As in the two-way layout, approach delay and LOS are written
                                    // only under the first lane. Here the LOS is always a
                                    // DoHCMUnsLos letter, with no test on the approach type.
                                    if (lane == 0)
                                    {
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmApproachdelay))
                                        {
                                            writer.FReportImage.AddRowFloatErr(synApproach.mUnsigApproachDelay, 1);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmApproachLOS))
                                        {
                                            writer.FReportImage.AddRowString(SynConstants.DoHCMUnsLos(synApproach.mUnsigApproachDelay));
                                        }
                                    }
                                    else
                                    {
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmApproachdelay))
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmApproachLOS))
                                        {
                                            writer.FReportImage.SkipRows();
                                        }
                                    }
                                }
                            }
                            writer.FReportImage.AddCurRowFormat(TLineFormat.lfNoFormat);
                            writer.FReportImage.AddRowString("Intersection Summary");
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcmIntersectionDelay))
                            {
                                writer.FReportImage.AddRowString("" + GrapHelpUnitUnit.FormatFloatE(coreIntersection.mNodeDelay, 1));
                            }
                            // The intersection LOS is derived from the node delay through the same
                            // DoHCMUnsLos mapping used for lanes and approaches.
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.hcm_los))
                            {
                                writer.FReportImage.AddRowString($"Level of Service\t\u0006\u0006\u0006{SynConstants.DoHCMUnsLos(coreIntersection.mNodeDelay)}");
                            }
                            // ICU is computed here for the all-way summary, just before ICUTotal
                            // is read, and the row is built the same way as in the two-way layout.
                            SynNodeSModel.PerformICUCalc(coreIntersection);
                            summaryText = string.Empty;
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.icu_proj_total))
                            {
                                summaryText = $"Intersection Capacity Utilization \t\u0006\u0006\u0006{GrapHelpUnitUnit.FormatFloatE(coreIntersection.ICUTotal * 100.0, 1)}%";
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.icu_total_los))
                            {
                                summaryText = $"{summaryText}\tICU Level of Service \u0006\u0006\u0006\u0006\u0006{SynNodeSModel.ICULos(coreIntersection.ICUTotal)}";
                            }
                            if (summaryText != string.Empty)
                            {
                                writer.FReportImage.AddRowString(summaryText);
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigallwayintersection].ReportRows.Contains(ReportRowType.unsig_analysis_period))
                            {
                                writer.FReportImage.AddRowString($"Analysis Period (min)\t\t\t\u0006{GrapHelpUnitUnit.dStr(writer.FReportWriterNet.networkScenario.mAnalysisPeriodMins)}");
                            }
                            break;
                        // The roundabout layout has a single movement section and no per-lane
                        // section. It does not set laneConfigRow, and its summary follows the
                        // movement columns directly.
                        case eUnsigType.eUnsigRoundabout:
                            writer.FReportImage.AddRowString("Movement");
                            writer.FReportImage.bDoColumnPic = true;
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsig_right_turn_channelized))
                            {
                                writer.FReportImage.AddRowString("Right Turn Channelized");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.volume))
                            {
                                writer.FReportImage.AddRowString("Traffic Volume (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmFutureVol))
                            {
                                writer.FReportImage.AddRowString("Future Volume (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.peak_hour_factor))
                            {
                                writer.FReportImage.AddRowString("Peak Hour Factor");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsig_analysis_flowrate))
                            {
                                writer.FReportImage.AddRowString("Hourly flow rate (vph)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmApproachVolume))
                            {
                                writer.FReportImage.AddRowString("Approach Volume (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmCrossingVolume))
                            {
                                writer.FReportImage.AddRowString("Crossing Volume (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmRMCapHighGap))
                            {
                                writer.FReportImage.AddRowString("High Capacity (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmRMvcHighGap))
                            {
                                writer.FReportImage.AddRowString("High v/c (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsigtwowayintersection_roundabout_capacity_low))
                            {
                                writer.FReportImage.AddRowString("Low Capacity (veh/h)");
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsigtwowayintersection_roundabout_vc_low))
                            {
                                writer.FReportImage.AddRowString("Low v/c (veh/h)");
                            }
                            writer.FReportImage.SetSectionBottom();
                            writer.FReportImage.FinishFirstColumn();
                            reportOptions = default(SetOf<TReportOptionsEnum>);
                            reportOptions.Add(TReportOptionsEnum.approach);
                            writer.DoReportSetupColumns(SubReportType.unsigtwowayintersection_roundabout, reportOptions, coreIntersection);
                            // The maxima and the crossing flag are reset before the column loop,
                            // so the summary reflects only this roundabout's approaches.
                            maxVcHigh = 0.0;
                            maxVcLow = 0.0;
                            crossingExceeded = false;
                            for (column = 0; column <= writer.FReportImage.mReportImageColNum - 1; column++)
                            {
                                writer.FReportImage.StartColumn();
                                writer.FReportImage.SetCurFirstRow();
                                approachId = writer.FReportImage.mReportColumnAppId[column];
                                dir = writer.FReportImage.mReportColumnDir[column];
                                synLaneGroup = (SynLaneGroup)coreIntersection.GetLG(approachId, dir);
                                writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, dir));
                                if (synLaneGroup != null)
                                {
                                    synApproach = synLaneGroup.SLaneGroupSApproach();
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsig_right_turn_channelized))
                                    {
                                        // A right-turn-channelized lane group writes the fixed
                                        // marker text 'MOYes'; any other lane group writes an
                                        // empty cell.
                                        if (synApproach.LaneGroupIsRightChannel(dir))
                                        {
                                            writer.FReportImage.AddRowString("MOYes");
                                        }
                                        else
                                        {
                                            writer.FReportImage.AddRowString(string.Empty);
                                        }
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.volume))
                                    {
                                        writer.FReportImage.AddRowInteger((int)synLaneGroup.laneGroupScenario.mLaneGroupVolume);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmFutureVol))
                                    {
                                        writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup));
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.peak_hour_factor))
                                    {
                                        writer.FReportImage.AddRowInteger(synLaneGroup.GetPeakHourFactor(), 2);
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsig_analysis_flowrate))
                                    {
                                        // Hourly flow rate is written as a float here, while the
                                        // two other layouts round it to an integer.
                                        writer.FReportImage.AddRowFloat(synLaneGroup.UNSHourlyFlowRate);
                                    }
                                    // Approach-level values are written only in the prime column
                                    // of each approach. Capacity and v/c use slot 0 of UNS_cSH and
                                    // UNS_Vc for the high rows and slot 1 for the low rows.
                                    if (dir == synApproach.FindPrimeDirection())
                                    {
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmApproachVolume))
                                        {
                                            writer.FReportImage.AddRowFloat(synApproach.UNS_VolTotal);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmCrossingVolume))
                                        {
                                            // A crossing volume above 1200 is printed with '#'
                                            // added at the end and sets crossingExceeded. For
                                            // example, 1350 shows as '1350#', while exactly 1200
                                            // prints plainly.
                                            if (synApproach.UNS_VolCrossing > 1200f)
                                            {
                                                writer.FReportImage.AddRowString(GrapHelpUnitUnit.FormatFloatE(synApproach.UNS_VolCrossing, 0) + "#");
                                                crossingExceeded = true;
                                            }
                                            else
                                            {
                                                writer.FReportImage.AddRowFloat(synApproach.UNS_VolCrossing);
                                            }
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmRMCapHighGap))
                                        {
                                            writer.FReportImage.AddRowFloat(synApproach.UNS_cSH[0]);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmRMvcHighGap))
                                        {
                                            writer.FReportImage.AddRowFloatErr(synApproach.UNS_Vc[0], 2);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsigtwowayintersection_roundabout_capacity_low))
                                        {
                                            writer.FReportImage.AddRowFloat(synApproach.UNS_cSH[1]);
                                        }
                                        if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsigtwowayintersection_roundabout_vc_low))
                                        {
                                            writer.FReportImage.AddRowFloatErr(synApproach.UNS_Vc[1], 2);
                                        }
                                        // The maxima are updated for every prime column, whether
                                        // or not the v/c rows are included, so the summary maxima
                                        // stay correct when those rows are hidden. For example,
                                        // prime v/c highs of 0.42 and 0.61 leave maxVcHigh at
                                        // 0.61.
                                        maxVcHigh = Math.Max(maxVcHigh, synApproach.UNS_Vc[0]);
                                        maxVcLow = Math.Max(maxVcLow, synApproach.UNS_Vc[1]);
                                        // continue skips the skip-row block below. That block is
                                        // for non-prime columns, which leave all six
                                        // approach-level rows empty.
                                        continue;
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmApproachVolume))
                                    {
                                        writer.FReportImage.SkipRows();
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmCrossingVolume))
                                    {
                                        writer.FReportImage.SkipRows();
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmRMCapHighGap))
                                    {
                                        writer.FReportImage.SkipRows();
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmRMvcHighGap))
                                    {
                                        writer.FReportImage.SkipRows();
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsigtwowayintersection_roundabout_capacity_low))
                                    {
                                        writer.FReportImage.SkipRows();
                                    }
                                    if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.unsigtwowayintersection_roundabout_vc_low))
                                    {
                                        writer.FReportImage.SkipRows();
                                    }
                                }
                            }
                            // The summary starts from the bottom row of the movement section. No
                            // lane section sits in between, unlike the two other layouts.
                            writer.FReportImage.ToSectionBottomRow();
                            writer.FReportImage.AddCurRowFormat(TLineFormat.lfNoFormat);
                            writer.FReportImage.AddRowString("Intersection Summary");
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmMaxVCHigh))
                            {
                                writer.FReportImage.AddRowString("Maximum v/c High\t\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(maxVcHigh, 2));
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.hcmMaxVC))
                            {
                                writer.FReportImage.AddRowString($"Maximum v/c Low\t\u0006\u0006\u0006{GrapHelpUnitUnit.FormatFloatE(maxVcLow, 2)}");
                            }
                            // ICU is computed here for the roundabout summary, just before
                            // ICUTotal is read. The row strings differ from the other layouts only
                            // in spacing before the tabs.
                            SynNodeSModel.PerformICUCalc(coreIntersection);
                            summaryText = string.Empty;
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.icu_proj_total))
                            {
                                summaryText = $"Intersection Capacity Utilization\t\u0006\u0006\u0006{GrapHelpUnitUnit.FormatFloatE(coreIntersection.ICUTotal * 100.0, 1)}%";
                            }
                            if (writer.FReportInfo.IncludedReports[ReportType.intersection][SubReportType.unsigtwowayintersection_roundabout].ReportRows.Contains(ReportRowType.icu_total_los))
                            {
                                summaryText = $"{summaryText}\tICU Level of Service\u0006\u0006\u0006\u0006\u0006{SynNodeSModel.ICULos(coreIntersection.ICUTotal)}";
                            }
                            if (summaryText != string.Empty)
                            {
                                writer.FReportImage.AddRowString(summaryText);
                            }
                            // The note is added only when a crossing volume above 1200 was
                            // actually printed, because the flag is set only inside the included
                            // crossing-volume row.
                            if (crossingExceeded)
                            {
                                writer.FReportImage.AddRowString("#   Crossing flow exceeds 1200, method is not applicable");
                            }
                            break;
                    }
                    // The closing steps run for every layout, including the error layouts and any
                    // unlisted type. Notes are added, followed by a blank row, and then standard
                    // tabs are applied.
                    writer.DoAddNotes(coreIntersection);
                    writer.FReportImage.AddRowString(string.Empty);
                    writer.FPrintContext.StdTabs(false);
                    // This flag was reset at the start of the layout, so the 'User Entered Value'
                    // line appears only when it was set again while this report was being built.
                    if (SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden)
                    {
                        writer.FReportImage.AddRowString("*    User Entered Value");
                    }
                    // Only the two-way lane v/c cell records this footnote, so it appears for the
                    // other layouts only if FFootNotes already held it from elsewhere.
                    if (writer.FFootNotes.Contains(TFootNotesEnum.LaneVCLessZeroOne))
                    {
                        writer.FReportImage.AddRowString("*    Value less than 0.01.");
                    }
                    // The node is attached to the image with a flag that is true when the report
                    // display is text only. Render then draws the finished image into the print
                    // context.
                    writer.FReportImage.SetReportImageNode(coreIntersection, null, writer.FReportInfo.Display == eReportDisplay.TextOnly);
                    writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
                }
            }
        }
    }
}

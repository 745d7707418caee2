/*
 * Builds the HCM 7th TWSC report for one intersection node in the shared report image. A
 * compliance check runs first and also fills the computed TWSC record. If the check returns a
 * message, that message becomes the only row. Otherwise one column is written per movement, with
 * lane configuration, volumes, geometry and factors, each row gated by the report rows included
 * for the TWSC subreport, and the column's approach data is handed to a per-movement writer. A
 * second section lists capacity, v/c, delay, LOS and queue rows per approach, a notes legend
 * follows only when a writer flagged one, and the image is rendered.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        private sealed partial class ak
        {
            internal void WriteHCM7thTwscReport(CoreIntersection node)
            {
                string errorMessage = string.Empty;
                string approachLabel = string.Empty;
                string laneDirection = string.Empty;
                int columnCount = 0;
                int index = 0;
                int appId = 0;
                DirectionEnum columnDirection = default(DirectionEnum);
                DirectionEnum movementDirection = default(DirectionEnum);
                HCM7th_InStructPtrTWSC twscData = null;
                SynLaneGroup laneGroup;
                SynApproach approach;
                // One flag per approach role, passed by reference to the approach writer; all four
                // are reset again just before the column loop.
                bool major1Occurred = false;
                bool major2Occurred = false;
                bool minor1Occurred = false;
                bool minor2Occurred = false;
                // Set only through the ref parameters of the approach and lane writers; if true
                // after both sections, the notes legend is appended.
                bool anyNotesApplicable = false;
                // Filled by GetShareDirections with the movements on the right and left of the
                // current one; a zero value means there is no such neighbor.
                DirectionEnum sharedRight = default(DirectionEnum);
                DirectionEnum sharedLeft = default(DirectionEnum);
                string laneConfig = string.Empty;
                DoRunReport_DoWriteCurrentHCM7thApproachDataToReport writeApproachData = null;
                // Each delegate below is built on first use and kept in a cache field, so later
                // reports reuse the same instance instead of allocating a new one.
                writeApproachData = yt ?? (yt = new DoRunReport_DoWriteCurrentHCM7thApproachDataToReport(WriteCurrentHCM7thApproachDataToReport));
                DoRunReport_DoWriteHCM7thLaneDataToReport writeLaneData = null;
                writeLaneData = yu ?? (yu = new DoRunReport_DoWriteHCM7thLaneDataToReport(aaz));
                DoRunReport_DoPrintColumnTitles printColumnTitles = null;
                printColumnTitles = yv ?? (yv = new DoRunReport_DoPrintColumnTitles(aba));
                // Same caching as the others, written as an explicit null test; this check both
                // validates the node and fills twscData through its ref parameter.
                DoRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant isTwoWayCompliant = aj.vl;
                if (isTwoWayCompliant == null)
                    isTwoWayCompliant = aj.vl = new DoRunReport_DoHCM7thIsCurrentNodeTwoWayCompliant(aj.ue.xl);
                DoRunReport_DoHCM7thGetIntersectionDelay getIntersectionDelay = null;
                getIntersectionDelay = aj.vo ?? (aj.vo = new DoRunReport_DoHCM7thGetIntersectionDelay(aj.ue.xm));
                DoRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage getMedianVehiclesInStorage = null;
                getMedianVehiclesInStorage = aj.vq ?? (aj.vq = new DoRunReport_DoHCM7thGetMedianNumberOfVehiclesInStorage(aj.ue.xn));
                DoRunReport_DoGetRightChannelization getRightChannelization = null;
                getRightChannelization = aj.vr ?? (aj.vr = new DoRunReport_DoGetRightChannelization(aj.ue.xp));
                DoRunReport_DoGetStorageLength getStorageLength = null;
                getStorageLength = yw ?? (yw = new DoRunReport_DoGetStorageLength(abb));
                DoRunReport_DoGetMovementFlowRate getMovementFlowRate = null;
                getMovementFlowRate = aj.vu ?? (aj.vu = new DoRunReport_DoGetMovementFlowRate(aj.ue.xq));
                DoRunReport_DoGetGrade getGrade = null;
                getGrade = aj.vv ?? (aj.vv = new DoRunReport_DoGetGrade(aj.ue.xr));
                DoRunReport_GetHeavyVehiclesFactor getHeavyVehiclesFactor = null;
                getHeavyVehiclesFactor = aj.vw ?? (aj.vw = new DoRunReport_GetHeavyVehiclesFactor(aj.ue.xs));
                DoRunReport_GetPeakHourFactor getPeakHourFactor = null;
                getPeakHourFactor = aj.vx ?? (aj.vx = new DoRunReport_GetPeakHourFactor(aj.ue.xt));
                // Starts from a cleared image with an empty title and standard tabs on;
                // StdTabs(false) is called after rendering at the end of the method.
                ya.FReportImage.clear();
                ya.FReportImage.title = string.Empty;
                ya.FPrintContext.StdTabs(true);
                ya.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                ya.FPrintContext.SetTitle("HCM 7th TWSC");
                // An empty string means the node passed and twscData now holds the computed
                // record; any other text is shown as the sole row, with no column header, and the
                // method returns without calling Render.
                errorMessage = isTwoWayCompliant(node, ref twscData);
                if (errorMessage != string.Empty)
                {
                    ya.FReportImage.NoColumnHeader();
                    ya.FReportImage.AddRowString(errorMessage);
                    return;
                }
                major1Occurred = false;
                major2Occurred = false;
                minor1Occurred = false;
                minor2Occurred = false;
                // Writes the column headings and returns how many movement columns there are; with
                // zero, the loop below does nothing.
                columnCount = printColumnTitles(ref ya.FReportImage, node);
                index = 0;
                for (; index <= columnCount - 1; index++)
                {
                    // Each column restarts at the first row so that its rows begin level with the
                    // other columns.
                    ya.FReportImage.StartColumn();
                    ya.FReportImage.SetCurFirstRow();
                    appId = ya.FReportImage.mReportColumnAppId[index];
                    // Both direction variables read the same entry; movementDirection feeds the
                    // movement-specific lookups and columnDirection the lane-group lookup.
                    movementDirection = ya.FReportImage.mReportColumnDir[index];
                    columnDirection = ya.FReportImage.mReportColumnDir[index];
                    // This blank first row is written for every column, even one with no lane
                    // group, so the rows that follow stay in step.
                    ya.FReportImage.AddRowString(string.Empty);
                    // Intersection delay is looked up by column index in the computed record.
                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM7th_Intersection_Delay))
                    {
                        ya.FReportImage.AddRowString(getIntersectionDelay(index, ref twscData));
                    }
                    // GetLG may return null for an approach and direction with no lane group; that
                    // column then holds only the blank row and, if included, the delay row.
                    laneGroup = (SynLaneGroup)node.GetLG(appId, columnDirection);
                    if (laneGroup != null)
                    {
                        // A lane group with no direction, zero lanes and zero volume is treated as
                        // empty and gets no movement rows.
                        if (laneGroup.mLaneGroupDirection != DirectionEnum.nothing || laneGroup.mLaneGroupLanesNumber != 0 || laneGroup.laneGroupScenario.mLaneGroupVolume != 0)
                        {
                            approach = laneGroup.SLaneGroupSApproach();
                            ya.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(appId, columnDirection));
                            // Lane count as text, with shared-neighbor marks added next. Example:
                            // one lane whose left neighbor is shared by settings becomes "<1"; if
                            // the right neighbor is also shared it becomes "<1>"; with neither it
                            // stays "1".
                            laneConfig = GrapHelpUnitUnit.dStr((int)laneGroup.mLaneGroupLanesNumber);
                            laneGroup.SLaneGroupSApproach().GetShareDirections(movementDirection, ref sharedRight, ref sharedLeft);
                            // The byte cast tests for the zero direction, which means no neighbor,
                            // before the direction is used as an index into the approach's lane
                            // groups.
                            if ((byte)sharedLeft != 0 && approach.lngrps[(int)sharedLeft].mIsSharedBySettings)
                            {
                                laneConfig = "<" + laneConfig;
                            }
                            if ((byte)sharedRight != 0 && approach.lngrps[(int)sharedRight].mIsSharedBySettings)
                            {
                                laneConfig += ">";
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_30_Flow_Rate))
                            {
                                ya.FReportImage.AddRowString(laneConfig);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_30_1_Volume_vph))
                            {
                                // Current-scenario volume is written as an integer.
                                ya.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.TIA_Future_Vol))
                            {
                                // Future volume comes from the TIA integration for this lane
                                // group.
                                ya.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_30_3_Peds_CnflctngPeds_no_hr))
                            {
                                if (movementDirection != DirectionEnum.east)
                                {
                                    ya.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
                                }
                                else
                                {
                                    ya.FReportImage.AddRowString("0");
                                }
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.Refer_to_HCM2000_4))
                            {
                                // The approach's unsignalized control type is cast to byte and
                                // then int to index the fixed label table.
                                ya.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)(byte)approach.approachScenario.mApproachUnsigType]);
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_Right_Channelization))
                            {
                                // Right channelization needs the node, approach, lane group,
                                // approach id and movement direction.
                                ya.FReportImage.AddRowString(getRightChannelization(node, approach, laneGroup, appId, movementDirection));
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_Storage_Length))
                            {
                                // Storage length also receives the report writer's net settings.
                                ya.FReportImage.AddRowString(getStorageLength(movementDirection, approach, ya.FReportWriterNet));
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_30_4_Storage_Blocked))
                            {
                                // Median vehicles in storage are read from the computed record for
                                // this movement and approach.
                                ya.FReportImage.AddRowString(getMedianVehiclesInStorage(movementDirection, approach, ref twscData));
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_Grade))
                            {
                                ya.FReportImage.AddRowString(getGrade(movementDirection, approach));
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_Peak_Hour_Factor))
                            {
                                ya.FReportImage.AddRowString(getPeakHourFactor(laneGroup));
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_Heavy_Vehicles_))
                            {
                                ya.FReportImage.AddRowString(getHeavyVehiclesFactor(laneGroup));
                            }
                            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM7th_Movement_Flowrate))
                            {
                                ya.FReportImage.AddRowString(getMovementFlowRate(laneGroup));
                            }
                            // Blank separator row closes the movement rows of every non-empty lane
                            // group.
                            ya.FReportImage.AddRowString(string.Empty);
                            // appId is used as one-based, so approach 1 reads label 0. The
                            // movement direction is likewise shifted down by one to pick its short
                            // string, which the approach writer matches against U, L, T and R.
                            approachLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1];
                            laneDirection = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)movementDirection - 1];
                            // The computed record names two major and two minor approaches. The
                            // column's approach label is compared with each name, and every match
                            // writes that approach's data for this movement under its role name.
                            if (approachLabel == DelphiFunctions.SbyteArrayToString(twscData.Value.IntersectionInformation.majorApproach1.recordName))
                            {
                                writeApproachData(twscData.Value.IntersectionInformation.majorApproach1, ref ya.FReportImage, laneDirection, approachLabel, "Major1", ref major1Occurred, ref anyNotesApplicable);
                            }
                            if (approachLabel == DelphiFunctions.SbyteArrayToString(twscData.Value.IntersectionInformation.majorApproach2.recordName))
                            {
                                writeApproachData(twscData.Value.IntersectionInformation.majorApproach2, ref ya.FReportImage, laneDirection, approachLabel, "Major2", ref major2Occurred, ref anyNotesApplicable);
                            }
                            if (approachLabel == DelphiFunctions.SbyteArrayToString(twscData.Value.IntersectionInformation.minorApproach1.recordName))
                            {
                                writeApproachData(twscData.Value.IntersectionInformation.minorApproach1, ref ya.FReportImage, laneDirection, approachLabel, "Minor1", ref minor1Occurred, ref anyNotesApplicable);
                            }
                            if (approachLabel == DelphiFunctions.SbyteArrayToString(twscData.Value.IntersectionInformation.minorApproach2.recordName))
                            {
                                writeApproachData(twscData.Value.IntersectionInformation.minorApproach2, ref ya.FReportImage, laneDirection, approachLabel, "Minor2", ref minor2Occurred, ref anyNotesApplicable);
                            }
                        }
                    }
                }
                // Moves below the deepest movement row and opens a new section whose first column
                // holds the labels for the lane result rows.
                ya.FReportImage.ToSectionBottomRow();
                ya.FReportImage.StartNewSection();
                ya.FReportImage.AddCurRowFormat(TLineFormat.TotalsRow);
                // The heading row uses totals formatting. Each label below is added only when its
                // row type is included, so the label list shrinks with the report options.
                ya.FReportImage.AddRowString("Minor Lane/Major Mvmt");
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM7th_CapacityRatios_Capacity))
                {
                    ya.FReportImage.AddRowString("Capacity (veh/h)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_30_1_Vc_Ratio))
                {
                    ya.FReportImage.AddRowString("HCM Lane V/C Ratio");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_30_Control_Delay_1))
                {
                    ya.FReportImage.AddRowString("HCM Ctrl Dly (s/v)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_30_LOS))
                {
                    ya.FReportImage.AddRowString("HCM Lane LOS");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010_30_1_Queue_95__))
                {
                    ya.FReportImage.AddRowString("HCM 95th %tile Q(veh)");
                }
                // Closes the label section before the tab layout is set for the lane columns.
                ya.FReportImage.SetSectionBottom();
                ya.FReportImage.FinishFirstColumn();
                ya.FReportImage.AddTabs6();
                // Footnotes and the project's overridden-value flag are both cleared after the
                // movement columns and before the lane data is written.
                ya.FFootNotes = default(SetOf<TFootNotesEnum>);
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                index = 0;
                // Walks the computed record's approaches in stored order up to its approach count,
                // passing each approach name and the whole intersection record to the lane writer.
                for (; index <= twscData.Value.IntersectionInformation.numberOfApproaches - 1; index++)
                {
                    approachLabel = DelphiFunctions.SbyteArrayToString(twscData.Value.IntersectionInformation.approachesAtIntersection[index].recordName);
                    writeLaneData(approachLabel, ref ya.FReportImage, twscData.Value.IntersectionInformation, ref anyNotesApplicable);
                }
                ya.FReportImage.ToSectionBottomRow();
                // Appended only if a movement or lane writer set the flag; the two lines explain
                // the four symbols ~, $, + and *.
                if (anyNotesApplicable)
                {
                    ya.FReportImage.AddCurRowFormat(TLineFormat.TotalsRow);
                    ya.FReportImage.AddRowString("Notes");
                    ya.FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s");
                    ya.FReportImage.AddRowString("+: Computation Not Defined       *: All major volume in platoon");
                }
                // Lays the filled image out into the print context using the report settings, then
                // standard tabs are switched off again.
                ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);
                ya.FPrintContext.StdTabs(false);
            }

            /// <summary>
            /// Routes one approach's computed data to the movement writer for a single movement
            /// chosen by its direction letter. Only the exact strings "U", "L", "T" and "R" match,
            /// and any other value writes nothing. The role name, approach label and both flags
            /// pass through unchanged, so the movement writer can update the flags by reference.
            /// </summary>
            internal void WriteCurrentHCM7thApproachDataToReport(HCM7th_ApproachInformationT currentApproach, ref TSReportImage mReportImage, string laneDirStr, string appDirStr, string approachName, ref bool hasAnyMovementOccured, ref bool DoWriteCurrentApproachDataToReport_bAnyNotesApplicable)
            {
                DoRunReport_DoWriteCurrentHCM7thMovementDataToReport writeMovementData = null;
                // Movement writer delegate, built on first use and cached for later calls.
                writeMovementData = ys ?? (ys = new DoRunReport_DoWriteCurrentHCM7thMovementDataToReport(aay));
                if (laneDirStr == "U")
                {
                    // Each branch returns after writing, so a single call writes at most one
                    // movement.
                    writeMovementData(currentApproach.movementU, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                    return;
                }
                if (laneDirStr == "L")
                {
                    writeMovementData(currentApproach.movementLeft, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                    return;
                }
                if (laneDirStr == "T")
                {
                    writeMovementData(currentApproach.movementThru, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                    return;
                }
                if (laneDirStr == "R")
                {
                    writeMovementData(currentApproach.movementRight, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                }
            }
        }
    }
}

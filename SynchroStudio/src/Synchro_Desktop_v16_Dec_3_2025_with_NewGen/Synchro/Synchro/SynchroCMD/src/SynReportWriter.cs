/*
 * Builds HCM 2010 two-way-stop-control report content in a TSReportImage row/column grid, reading
 * the report configuration, print context and report image from the shared writer `ya`.
 * WriteIntersectionRowTitles fills the first column of row titles for the intersection report,
 * adding each optional title only when that row type is selected for the sub-report, and then
 * hands over to DoReportSetupColumns. GetStorageLengthText turns an approach's storage settings
 * into a single cell string. WritePedestrianReport runs the node's pedestrian analysis, clears the
 * shared image and, for each qualifying approach, calls WriteApproachData and the crosswalk writer
 * to append sections before rendering. Delegates for those two writers are created once and kept
 * in `yg` and `yh`.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter: ISynReportWriter
    {
        private sealed partial class HCM2010TWSCReportContext
        {
            /// <summary>
            /// Writes the title column in three groups headed "Movement", "Major/Minor" and
            /// "Approach", each closed by a blank row. It closes the column with SetSectionBottom
            /// and FinishFirstColumn, then calls DoReportSetupColumns with an empty option set and
            /// the given node, and returns the image's column number as it stands after that call.
            /// </summary>
            internal int WriteIntersectionRowTitles(
              ref TSReportImage mReportImage,
              CoreIntersection DoPrintColumnTitles_node)
            {
                mReportImage.AddRowString("Intersection");
                // Every optional title below is guarded by the same lookup: the ReportRows set of
                // the HCM2010TWSC_Intersection sub-report. A title is added only when its row type
                // is in that set, so the column's length follows the configuration.
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSC_IntersectionDelay))
                    mReportImage.AddRowString("Int Delay, s/veh");
                // The same three-flag format is applied here and before the "Major/Minor" and
                // "Approach" headings, so the three groups share one heading style.
                mReportImage.AddCurRowFormat(TLineFormat._3rd_Below_Title_Left | TLineFormat._4th_Description_Left | TLineFormat._1st_Hierarchy_Left);
                mReportImage.AddRowString("Movement");
                // The used-row count is read before the Lane Configurations title is added. It is
                // stored in laneConfigRow on the writer's shared image, and this step runs whether
                // or not that row is selected.
                this.ya.FReportImage.laneConfigRow = this.ya.FReportImage.UsedRows();
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.LaneConfig))
                    this.ya.FReportImage.AddRowString("Lane Configurations");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010BaseVolume))
                    mReportImage.AddRowString("Traffic Vol, veh/h");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCFutureVolume))
                    mReportImage.AddRowString("Future Vol, veh/h");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCConflictingPedVolume))
                    mReportImage.AddRowString("Conflicting Peds, #/hr");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.SignControl))
                    mReportImage.AddRowString("Sign Control ");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010AuxApproachDirectRightTurnyayes))
                    mReportImage.AddRowString("RT Channelized");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.Storage))
                    mReportImage.AddRowString("Storage Length");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCMedianStorageVeh))
                    mReportImage.AddRowString("Veh in Median Storage, #");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.Grade))
                    mReportImage.AddRowString("Grade, %");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.PeakHourFactor))
                    mReportImage.AddRowString("Peak Hour Factor");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.Heavy))
                    mReportImage.AddRowString("Heavy Vehicles, %");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010MvmtFlow))
                    mReportImage.AddRowString("Mvmt Flow");
                // A blank row ends the movement group before the next heading's format is applied.
                mReportImage.AddRowString(" ");
                mReportImage.AddCurRowFormat(TLineFormat._3rd_Below_Title_Left | TLineFormat._4th_Description_Left | TLineFormat._1st_Hierarchy_Left);
                mReportImage.AddRowString("Major/Minor");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCConflictingflowAll))
                    mReportImage.AddRowString("Conflicting Flow All");
                // The indented "Stage 1"/"Stage 2" labels sit under the title added just before
                // them when that row is present. The same label text appears in three groups, each
                // tied to a different row type.
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCConflictingflowstage1))
                    mReportImage.AddRowString("          Stage 1");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCConflictingflowstage2))
                    mReportImage.AddRowString("          Stage 2");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCCriticalGapAll))
                    mReportImage.AddRowString("Critical Hdwy");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCCriticalGapstage1))
                    mReportImage.AddRowString("Critical Hdwy Stg 1");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCCriticalGapstage2))
                    mReportImage.AddRowString("Critical Hdwy Stg 2");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCFollowupGap))
                    mReportImage.AddRowString("Follow-up Hdwy");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCPotentialCapacity))
                    mReportImage.AddRowString("Pot Cap-1 Maneuver");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCPotentialCapacitystage1))
                    mReportImage.AddRowString("          Stage 1");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCPotentialCapacitystage2))
                    mReportImage.AddRowString("          Stage 2");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCPercentBlocked))
                    mReportImage.AddRowString("Platoon blocked, %");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCMovementCapacity))
                    mReportImage.AddRowString("Mov Cap-1 Maneuver");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCMovementCapacity2))
                    mReportImage.AddRowString("Mov Cap-2 Maneuver");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCMovementCapacitystage1))
                    mReportImage.AddRowString("          Stage 1");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCMovementCapacitystage2))
                    mReportImage.AddRowString("          Stage 2");
                // A blank row ends the capacity group, matching the spacer after the movement
                // group.
                mReportImage.AddRowString(" ");
                mReportImage.AddCurRowFormat(TLineFormat._3rd_Below_Title_Left | TLineFormat._4th_Description_Left | TLineFormat._1st_Hierarchy_Left);
                mReportImage.AddRowString("Approach");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCControlDelay))
                    mReportImage.AddRowString("HCM Ctrl Dly, s/v");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection].ReportRows.Contains(ReportRowType.HCM2010TWSCLevelofService))
                    mReportImage.AddRowString("HCM LOS");
                mReportImage.AddRowString(" ");
                // The section bottom must be set and the first column finished before
                // DoReportSetupColumns adds the data columns to the right.
                mReportImage.SetSectionBottom();
                mReportImage.FinishFirstColumn();
                this.ya.DoReportSetupColumns(SubReportType.HCM2010TWSC_Intersection, default(SetOf<TReportOptionsEnum>), DoPrintColumnTitles_node);
                return mReportImage.mReportImageColNum;
            }

            /// <summary>
            /// Returns "-" unless the approach's storage type for this direction is storage in its
            /// ST or DT lane. With ST-lane storage the left-turn storage slot is used; with DT-lane
            /// storage the right-turn slot is used. "-" is also returned when that slot's storage
            /// lane count converts to less than 1.
            /// </summary>
            internal string GetStorageLengthText(DirectionEnum dir, SynApproach currentApproach, SynNetwork currentNetwork)
            {
                string str = "-";
                SIM_StorageType simStorageType = ((CoreApproach)currentApproach).StorageType(dir);
                if (simStorageType == SIM_StorageType.StorageInSTLaneOfApproach || simStorageType == SIM_StorageType.StorageInDTLaneOfApproach)
                {
                    // The ternary chooses the storage slot; both the lane count and the length are
                    // indexed by this enum value.
                    SIM_LeftRightTypeEnum simLeftRightTypeEnum = simStorageType != SIM_StorageType.StorageInSTLaneOfApproach ? SIM_LeftRightTypeEnum.RightTurnStorage : SIM_LeftRightTypeEnum.LeftTurnStorage;
                    if (GrapHelpUnitUnit.OverridableToInt(((CoreApproach)currentApproach).mFStorageLanes[(int)simLeftRightTypeEnum]) < 1)
                        return str;
                    // The metric flag comes from the writer's own network, ya.FReportWriterNet. In
                    // metric mode the stored length is divided by 10.0, so a stored 1500 gives
                    // "150" and 155 gives "15.5". Otherwise the stored value is converted
                    // unchanged. Convert.ToString on a double uses the current culture's decimal
                    // separator.
                    if (((CoreNetwork)ya.FReportWriterNet).mIsMetric)
                        str = Convert.ToString(((CoreApproach)currentApproach).mStorageLength[(int)simLeftRightTypeEnum] / 10.0);
                    else
                        str = Convert.ToString(((CoreApproach)currentApproach).mStorageLength[(int)simLeftRightTypeEnum]);
                }
                return str;
            }

            /// <summary>
            /// The pedestrian analysis is run on the node before anything is written, so the
            /// per-approach delay and LOS values read later come from that run. The shared report
            /// image is cleared first, so this report starts from an empty grid.
            /// </summary>
            internal void WritePedestrianReport(CoreIntersection node)
            {
                // The two delegates are built on first use and cached in `yg` and `yh` through
                // null-coalescing assignment, so later calls reuse the same instances.
                DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData writeApproachData = yg ?? (yg = new DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData(WriteApproachData));
                DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData writeCrosswalkData = yh ?? (yh = new DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData(zm));
                ((CoreNode)node).PerformHCM2010_TWSC_PedestrianAnalysis();
                ya.FReportImage.clear();
                bool flag = false;
                // Approach ids 1 through 9 are scanned in order. Only non-null approaches whose
                // scenario has mApproachUnsigType equal to 0 are written, each as its own approach
                // section followed by its crosswalk data.
                for (int mApproachId = 1; mApproachId <= 9; ++mApproachId)
                {
                    if (((CoreNode)node).mApproachs[mApproachId] != null && ((CoreApproach)((CoreNode)node).mApproachs[mApproachId]).approachScenario.mApproachUnsigType == 0)
                    {
                        // Both titles are set again for every qualifying approach with the same
                        // values, so the result is the same as setting them once.
                        ya.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                        ya.FPrintContext.SetTitle("HCM 2010 TWSC-Pedestrians");
                        flag = true;
                        writeApproachData.Invoke(((CoreNode)node).mApproachs[mApproachId], ref ya.FReportImage);
                        writeCrosswalkData.Invoke(((CoreNode)node).mApproachs[mApproachId], ref ya.FReportImage);
                    }
                }
                // The flag records whether any approach qualified. If none did, nothing is
                // rendered and the image is left cleared.
                if (!flag)
                    return;
                ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);
            }

            /// <summary>
            /// Appends one approach section in three columns: row titles, a spacer column and a
            /// data column. The titles come from the HCM2010TWSC_Intersection_4 sub-report's
            /// ReportRows, and the data column is written under the same four checks, so each value
            /// lines up with its title.
            /// </summary>
            internal void WriteApproachData(CoreApproach aAppr, ref TSReportImage mReportImage)
            {
                // The local function `func` below supplies the direction label that is written in
                // the data column.
                DoRunReport_DoCreateReportHCM2010TWSC_GetApproachTitle mCa = new DoRunReport_DoCreateReportHCM2010TWSC_GetApproachTitle(func);

                mReportImage.AddRowString("Approach");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection_4].ReportRows.Contains(ReportRowType.HCM2010TWSCAppinfoApproachDirection))
                    mReportImage.AddRowString("Approach Direction ");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection_4].ReportRows.Contains(ReportRowType.HCM2010TWSCAppinfoMedianRefuge))
                    mReportImage.AddRowString("Median Refuge? ");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection_4].ReportRows.Contains(ReportRowType.HCM2010TWSCAppinfoApproachDelay))
                    mReportImage.AddRowString("Approach Delay(s)");
                if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection_4].ReportRows.Contains(ReportRowType.HCM2010TWSCAppinfoLevelofService))
                    mReportImage.AddRowString("Level of Service");
                // The title column is closed before the spacer and data columns are started.
                mReportImage.SetSectionBottom();
                mReportImage.FinishFirstColumn();
                try
                {
                    // Each new column returns to the section's top row and skips one row, so its
                    // first cell lines up with the first title under the "Approach" heading.
                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();
                    mReportImage.SkipRows(1);
                    // The spacer column always gets four empty cells, whatever number of titles
                    // was added.
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();
                    mReportImage.SkipRows(1);
                    if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection_4].ReportRows.Contains(ReportRowType.HCM2010TWSCAppinfoApproachDirection))
                        mReportImage.AddRowString(mCa.Invoke(aAppr.mApproachId));
                    if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection_4].ReportRows.Contains(ReportRowType.HCM2010TWSCAppinfoMedianRefuge))
                    {
                        if (aAppr.GetHCM2010TWSCMedianPresent())
                            mReportImage.AddRowString("Yes");
                        else
                            mReportImage.AddRowString("No");
                    }
                    // The delay is printed with one decimal place, for example 12.345 becomes
                    // "12.3".
                    if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection_4].ReportRows.Contains(ReportRowType.HCM2010TWSCAppinfoApproachDelay))
                        mReportImage.AddRowString(string.Format("{0:0.0}", (object)aAppr.approachScenario.dHCM2010TWSCPedApproachDelay));
                    if (this.ya.FReportInfo.IncludedReports[ReportType.Intersection][SubReportType.HCM2010TWSC_Intersection_4].ReportRows.Contains(ReportRowType.HCM2010TWSCAppinfoLevelofService))
                        mReportImage.AddRowString(aAppr.approachScenario.strHCM2010TWSCPedApproachLOS);
                }
                catch (Exception ex)
                {
                    // Any exception raised while writing the columns is passed to
                    // PrepareAndRaiseException at critical level with the exception message. If
                    // that call returns, execution continues with the section-closing steps below.
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSC_WriteApproach", TExceptionLevel.eCritical, "Main");
                }
                // Moving to the section's bottom row before StartNewSection makes the next
                // approach's section begin below this one. The heading format is then applied for
                // that next section.
                mReportImage.ToSectionBottomRow();
                mReportImage.StartNewSection();
                mReportImage.AddCurRowFormat(TLineFormat._3rd_Below_Title_Left | TLineFormat._4th_Description_Left | TLineFormat._1st_Hierarchy_Left);

                // Maps approach ids to compass labels: 1 NE, 2 NB, 3 NW, 4 EB, 6 WB, 7 SE, 8 SB
                // and 9 SW. Id 5 and any other value fall to the default and give an empty string.
                static string func(int aApprIndex)
                {
                    string str;
                    switch (aApprIndex)
                    {
                        case 1:
                            str = "NE";
                            break;
                        case 2:
                            str = "NB";
                            break;
                        case 3:
                            str = "NW";
                            break;
                        case 4:
                            str = "EB";
                            break;
                        case 6:
                            str = "WB";
                            break;
                        case 7:
                            str = "SE";
                            break;
                        case 8:
                            str = "SB";
                            break;
                        case 9:
                            str = "SW";
                            break;
                        default:
                            str = string.Empty;
                            break;
                    }
                    return str;
                }
            }
        }
    }
}

/*
 * Builds the HCM 2010 two-way stop-controlled report for one intersection node and renders it
 * through the shared report image and print context. A compliance check runs first and also fills
 * an HCM 2010 TWSC input pointer by ref; a non-empty message from it is rendered alone. Otherwise
 * one report column is built per lane group, with each optional row written only when the
 * configured TWSC report includes that row type. Each column then receives movement results from
 * whichever major or minor approach record has a matching name. A second section lists result row
 * labels and per-approach results. A notes legend follows only if any writer set the shared notes
 * flag.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        private sealed partial class ak
        {
            /// <summary>
            /// Builds and renders the whole report for one node; it works on the shared
            /// ya.FReportImage and ya.FPrintContext, so it clears the image first and must not run
            /// alongside another report build.
            /// </summary>
            internal void DoRunReport_DoCreateReportHCM2010TWSC(CoreIntersection node)
            {
                // Assigned only inside the printed lane group branch and used only there.
                SynApproach sApproach;

                // Starts null and is filled by ref in the compliance check; the else branch
                // dereferences .Value throughout, so it depends on the check setting it whenever
                // it returns an empty string.
                HCM2010_InStructPtrTWSC tWSC_Ptr = null;

                DoRunReport_DoHCM2010IsCurrentNodeTwoWayCompliant isCurrentNodeTwoWayCompliant = aj.ue.wk;
                DoRunReport_DoHCM2010GetIntersectionDelay delayToAssignedColumn = aj.ue.wl;
                DoRunReport_DoHCM2010GetMedianNumberOfVehiclesInStorage storageLengthAvailable = aj.ue.wm;
                DoRunReport_DoCreateReportHCM2010TWSC_DoGetRightChannelization rightChannalization = aj.ue.wo;
                DoRunReport_DoCreateReportHCM2010TWSC_DoGetStorageLength storageLength = zj;
                DoRunReport_DoCreateReportHCM2010TWSC_DoGetMovementFlowRate flowRate = aj.ue.wp;
                DoRunReport_DoCreateReportHCM2010TWSC_DoGetGrade mvmtGrade = aj.ue.wq;
                DoRunReport_DoCreateReportHCM2010TWSC_GetHeavyVehiclesFactor hFactor = aj.ue.wr;
                DoRunReport_DoCreateReportHCM2010TWSC_GetPeakHourFactor peakHrFactor = aj.ue.ws;

                // Clears anything left from a previous report so columns and rows start from an
                // empty image.
                ya.FReportImage.clear();
                ya.FReportImage.title = string.Empty;

                // Standard tabs are switched on here and switched off again at the end of both
                // branches, so any added early return must also call StdTabs(false).
                ya.FPrintContext.StdTabs(true);
                ya.FPrintContext.SetTitle("HCM 2010 TWSC");
                ya.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

                // An empty string means the node can be reported as TWSC; any other text is the
                // reason it cannot, shown in place of the table.
                var isIntTwoWayCompliantStr = isCurrentNodeTwoWayCompliant(node, ref tWSC_Ptr);

                if (isIntTwoWayCompliantStr != string.Empty)
                {
                    // The message is rendered as a single row with no column header, and none of
                    // the lane group columns are built.
                    ya.FReportImage.NoColumnHeader();
                    ya.FReportImage.AddRowString(isIntTwoWayCompliantStr);

                    ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);

                    ya.FPrintContext.StdTabs(false);
                }
                else
                {
                    // Each flag is passed by ref to exactly one approach writer: Major1 gets the
                    // first, Major2 the second, Minor1 the third and Minor2 the fourth; none of
                    // them is read again in this method.
                    var anyProject19StarMovementHasOccurred = false;
                    var anyMinor1ProtectedMovement = false;
                    var anyMinor2ProtectedMovement = false;
                    var anyMinor2MovementHasOccurred = false;

                    // Shared by every first-section and second-section writer call, so one flagged
                    // value anywhere is enough to print the notes legend.
                    var DoWriteCurrentApproachDataToReport_bAnyNotesApplicable = false;

                    // Receives the image by ref and the node; its return value sets how many
                    // columns the loop below builds, and a count of zero or less builds none.
                    var laneGroupCount = zi(ref ya.FReportImage, node);

                    for (int i = 0, loopTo = laneGroupCount - 1; i <= loopTo; i++)
                    {
                        ya.FReportImage.StartColumn();
                        ya.FReportImage.SetCurFirstRow();

                        // Column metadata arrays are indexed by loop position, so they must hold
                        // at least laneGroupCount entries; for example a count of 3 reads indexes
                        // 0, 1 and 2.
                        var appId = ya.FReportImage.mReportColumnAppId[i];
                        var dir = ya.FReportImage.mReportColumnDir[i];
                        var simDir = ya.FReportImage.mReportColumnDir[i];

                        // A blank first row precedes the optional rows below.
                        ya.FReportImage.AddRowString(string.Empty);

                        // Each optional row is added only when included in the configured report,
                        // so a disabled row moves every later row in the column up by one.
                        if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_HCMTWSC_FLOW_RATE))
                        {
                            ya.FReportImage.AddRowString(delayToAssignedColumn(i, tWSC_Ptr));
                        }

                        // The lane group is looked up by approach id and direction; a null result
                        // leaves the column with only the blank row and any optional first row.
                        var currentLaneGroup = (SynLaneGroup)((CoreNode)node).GetLG(appId, dir);

                        if (currentLaneGroup != null)
                        {
                            // A lane group is printed if any one of direction, lane count or
                            // volume is set; one with no direction, zero lanes and zero volume
                            // gets no data rows.
                            if (currentLaneGroup.mLaneGroupDirection != DirectionEnum.DIR_NONE || currentLaneGroup.mLaneGroupLanesNumber != 0 || currentLaneGroup.laneGroupScenario.mLaneGroupVolume != 0)
                            {
                                sApproach = currentLaneGroup.SLaneGroupSApproach();

                                ya.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(appId, dir));

                                // The lane count text is decorated below with share markers.
                                var sharedGroupStr = GrapHelpUnitUnit.dStr((int)currentLaneGroup.mLaneGroupLanesNumber);

                                DirectionEnum withDir = default(DirectionEnum);
                                DirectionEnum leftDir = default(DirectionEnum);

                                // Fills the neighbouring direction on each side by ref; a value of
                                // zero means no neighbour on that side, so no marker is added for
                                // it.
                                currentLaneGroup.SLaneGroupSApproach().GetShareDirections(simDir, ref withDir, ref leftDir);

                                // A shared left neighbour prefixes "<" and a shared neighbour on
                                // the other side appends ">"; for example one lane shared on both
                                // sides prints "<1>".
                                if ((byte)leftDir != 0)
                                {
                                    if (sApproach.lngrps[(int)leftDir].mIsSharedBySettings)
                                    {
                                        sharedGroupStr = "<" + sharedGroupStr;
                                    }
                                }

                                if ((byte)withDir != 0)
                                {
                                    if (sApproach.lngrps[(int)withDir].mIsSharedBySettings)
                                    {
                                        sharedGroupStr += ">";
                                    }
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_LANES))
                                {
                                    ya.FReportImage.AddRowString(sharedGroupStr);
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_UNSIMULATED_VOLUME))
                                {
                                    ya.FReportImage.AddRowInteger((int)currentLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_ADJ_VOL))
                                {
                                    ya.FReportImage.AddRowInteger(SynchroStudioCore.Synchro.DataModels.TIA.SynTIAIntegrationDMUnit.GetFutureVolume(currentLaneGroup), 0);
                                }


                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_PARKPED))
                                {
                                    // The In direction prints a literal "0" for conflicting
                                    // pedestrians; every other direction prints the lane group's
                                    // stored count.
                                    if (simDir != DirectionEnum.In)
                                    {
                                        ya.FReportImage.AddRowInteger((int)currentLaneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
                                    }
                                    else
                                    {
                                        ya.FReportImage.AddRowString("0");
                                    }
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_SIGNALTYPE))
                                {
                                    // The approach's unsignalized control type is used as an index
                                    // into the fixed label array.
                                    ya.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)sApproach.approachScenario.mApproachUnsigType]);
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_CHANNELIZED))
                                {
                                    ya.FReportImage.AddRowString(rightChannalization(node, sApproach, currentLaneGroup, appId, simDir));
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_TURNBAY))
                                {
                                    ya.FReportImage.AddRowString(storageLength(simDir, sApproach, ya.FReportWriterNet));
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_QUANTUM))
                                {
                                    ya.FReportImage.AddRowString(storageLengthAvailable(simDir, sApproach, tWSC_Ptr));
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_GRADE))
                                {
                                    ya.FReportImage.AddRowString(mvmtGrade(simDir, sApproach));
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_DENSITY))
                                {
                                    ya.FReportImage.AddRowString(peakHrFactor(currentLaneGroup));
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_THERMPLASTIC))
                                {
                                    ya.FReportImage.AddRowString(hFactor(currentLaneGroup));
                                }

                                if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_CROSS_MEDIAN))
                                {
                                    ya.FReportImage.AddRowString(flowRate(currentLaneGroup));
                                }

                                // A blank spacer row separates the input rows from the movement
                                // results written next.
                                ya.FReportImage.AddRowString(string.Empty);

                                // Both lookups subtract one, so appId and dir must be 1 or more
                                // here; a zero value would index -1 and throw.
                                var approachWorldPoint = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[(int)appId - 1];
                                var currentApproachDirStr = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)dir - 1];

                                // The four name checks are independent rather than else-if, so an
                                // approach record is chosen only by name, and two records with the
                                // same name would each write a block into this column.
                                if (approachWorldPoint == DelphiFunctions.SbyteArrayToString(tWSC_Ptr.Value.IntersectionInformation.majorApproach1.recordName))
                                {
                                    // The direction label picks which movement of the matched
                                    // approach record is written.
                                    DoWriteCurrentApproachDataToReport(tWSC_Ptr.Value.IntersectionInformation.majorApproach1, ref ya.FReportImage, currentApproachDirStr, approachWorldPoint, "Major1", ref anyProject19StarMovementHasOccurred, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                                }

                                if (approachWorldPoint == DelphiFunctions.SbyteArrayToString(tWSC_Ptr.Value.IntersectionInformation.majorApproach2.recordName))
                                {
                                    DoWriteCurrentApproachDataToReport(tWSC_Ptr.Value.IntersectionInformation.majorApproach2, ref ya.FReportImage, currentApproachDirStr, approachWorldPoint, "Major2", ref anyMinor1ProtectedMovement, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                                }

                                if (approachWorldPoint == DelphiFunctions.SbyteArrayToString(tWSC_Ptr.Value.IntersectionInformation.minorApproach1.recordName))
                                {
                                    DoWriteCurrentApproachDataToReport(tWSC_Ptr.Value.IntersectionInformation.minorApproach1, ref ya.FReportImage, currentApproachDirStr, approachWorldPoint, "Minor1", ref anyMinor2ProtectedMovement, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                                }

                                if (approachWorldPoint == DelphiFunctions.SbyteArrayToString(tWSC_Ptr.Value.IntersectionInformation.minorApproach2.recordName))
                                {
                                    DoWriteCurrentApproachDataToReport(tWSC_Ptr.Value.IntersectionInformation.minorApproach2, ref ya.FReportImage, currentApproachDirStr, approachWorldPoint, "Minor2", ref anyMinor2MovementHasOccurred, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                                }
                            }
                        }
                    }

                    // Moves to the bottom of the first section and starts a bold header row for
                    // the second section.
                    ya.FReportImage.ToSectionBottomRow();
                    ya.FReportImage.StartNewSection();
                    ya.FReportImage.AddCurRowFormat(TLineFormat.RowFormatBold);

                    // Each result label below is gated by its own row type, so the label column
                    // shows only the result rows the report is configured for.
                    ya.FReportImage.AddRowString("Minor Lane/Major Mvmt");

                    if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_HCMTWSC_CAPACITY))
                    {
                        ya.FReportImage.AddRowString("Capacity (veh/h)");
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_HCMTWSC_VCRATIO))
                    {
                        ya.FReportImage.AddRowString("HCM Lane V/C Ratio");
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_HCMTWSC_CONTROLDELAY))
                    {
                        ya.FReportImage.AddRowString("HCM Ctrl Dly (s/v)");
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_HCMTWSC_LOS))
                    {
                        ya.FReportImage.AddRowString("HCM Lane LOS");
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.Hcm_2010_TWSC][SubReportType.Default_SubReport].ReportRows.Contains(ReportRowType.RRT_HCMTWSC_95THPCTQUEUE))
                    {
                        ya.FReportImage.AddRowString("HCM 95th %tile Q(veh)");
                    }

                    // Closes the label section and first column, then sets the tab layout for the
                    // result columns.
                    ya.FReportImage.SetSectionBottom();
                    ya.FReportImage.FinishFirstColumn();
                    ya.FReportImage.AddTabs6();

                    // Footnotes are reset before the per-approach result writes, so none are
                    // carried over from a previous report.
                    ya.FFootNotes = new SetOf<TFootNotesEnum>();

                    // This session-wide project flag is cleared before the approach results are
                    // written, so any true value after this point comes from this report build.
                    SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

                    // Walks the approach list held in the TWSC input record; a count of zero
                    // writes no result columns.
                    for (var w = 0; w <= tWSC_Ptr.Value.IntersectionInformation.numberOfApproaches - 1; w++)
                    {
                        var approachWorldPoint = DelphiFunctions.SbyteArrayToString(tWSC_Ptr.Value.IntersectionInformation.approachesAtIntersection[w].recordName);

                        zh(approachWorldPoint, ref ya.FReportImage, tWSC_Ptr.Value.IntersectionInformation, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                    }

                    ya.FReportImage.ToSectionBottomRow();

                    // Set by any writer call in either section; when false, the legend rows are
                    // omitted entirely.
                    if (DoWriteCurrentApproachDataToReport_bAnyNotesApplicable)
                    {
                        ya.FReportImage.AddCurRowFormat(TLineFormat.RowFormatBold);

                        ya.FReportImage.AddRowString("Notes");
                        ya.FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s");
                        ya.FReportImage.AddRowString("+: Computation Not Defined       *: All major volume in platoon");
                    }

                    // Rendering happens only after both sections and any notes have been added to
                    // the image.
                    ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);

                    ya.FPrintContext.StdTabs(false);
                }
            }

            /// <summary>
            /// Writes one movement of the given approach into the column by matching the
            /// single-letter direction label; the match is exact and case-sensitive, so any label
            /// other than "U", "L", "T" or "R" writes nothing. The approach record itself is also
            /// passed through so the movement writer can read approach-level data alongside the
            /// movement, and both ref flags are forwarded unchanged so the caller sees any flag the
            /// writer sets.
            /// </summary>
            internal void DoWriteCurrentApproachDataToReport(HCM2010_ApproachInformationT currentApproach, ref TSReportImage mReportImage, string laneDirStr, string appDirStr, string approachName, ref bool hasAnyMovementOccured, ref bool DoWriteCurrentApproachDataToReport_bAnyNotesApplicable)
            {
                // Bound to a local delegate so all four direction branches call the same writer
                // with the same argument order.
                DoRunReport_DoCreateReportHCM2010TWSC_DoWriteCurrentMovementDataToReport writeCurrentMovement = zg;

                // The checks are separate ifs, but a single label can equal only one of the four
                // letters, so at most one movement is written per call.
                if (laneDirStr == "U")
                {
                    writeCurrentMovement(currentApproach.movementU, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                }

                if (laneDirStr == "L")
                {
                    writeCurrentMovement(currentApproach.movementLeft, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                }

                if (laneDirStr == "T")
                {
                    writeCurrentMovement(currentApproach.movementThru, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                }

                if (laneDirStr == "R")
                {
                    writeCurrentMovement(currentApproach.movementRight, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                }
            }
        }
    }
}

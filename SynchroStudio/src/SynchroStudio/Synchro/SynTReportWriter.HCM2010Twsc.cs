/*
 * Builds a two-way stop-controlled intersection report titled "HCM 2010 TWSC" in the shared
 * FReportImage and renders it through FPrintContext and FReportInfo. A companion method builds a
 * separate pedestrian report. The main method asks DoRunReport_GetNotesStringForCapacity for
 * computed results: either an error text comes back or the struct pointer is filled. On success,
 * DoRunReport_DoCreateReportHCM2010TWSC_PrintColumnTitles writes the first column of row labels
 * and sets up the data columns. Each column then receives lane-group inputs and, matched by
 * approach name, one computed major or minor record, and a second section lists lane-level results
 * followed by an optional notes legend.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Office.Interop.Excel;
using SharpDX.Direct2D1;
using Synchro.TripGenerationData;
using SynchroStudio.Common.SupportClasses;
using System;
using System.Data.Common;
using System.Web;
using System.Windows.Controls;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter
    {
        /// <summary>
        /// Writes the rows of every data column in the same order as the labels written by
        /// PrintColumnTitles, so row N of each column lines up with label N. Control passes from
        /// title setup to data retrieval, then the column loop, the lane-result section, the
        /// footnotes and finally Render.
        /// </summary>
        private void DoRunReport_DoCreateReportHCM2010TWSC(CoreIntersection node)
        {
            string ErrorText = string.Empty;
            string AppName = string.Empty;
            int NumLanes = 0;
            int Secth = 0;
            int iGrp = 0;
            // Both direction variables take the same per-column value: movementDirection is used
            // for the lane-group lookup and mvmt for the movement-dependent choices further down.
            DirectionEnum movementDirection = new DirectionEnum();
            DirectionEnum mvmt = new DirectionEnum();
            HCM2010_InStructPtrTWSC HCM2010_InStructPtrTWSC_structPtr = null;
            SynLaneGroup currentLaneGroup;
            SynApproach currentApproach;
            // These flags live outside the column loop and are passed by ref, so state set by the
            // writer while handling one column is still visible for later columns of the same
            // approach record.
            bool IsMajor1sPrinted = false;
            bool IsMajor2sPrinted = false;
            bool IsMinor1sPrinted = false;
            bool IsMinor2sPrinted = false;
            // Set by reference in the approach and lane writers; when true at the end, the symbol
            // legend under "Notes" is appended.
            bool bIsNotesPrinted = false;
            DirectionEnum Dir = new DirectionEnum();
            DirectionEnum minDir = new DirectionEnum();
            string LnCfg = string.Empty;
            // Clearing the shared image first keeps rows from a previously built report out of
            // this one.
            FReportImage.clear();
            FReportImage.title = string.Empty;

            // Standard tabs switched on here are switched off again on both exit paths, the early
            // error return and the normal end.
            FPrintContext.StdTabs(true);
            FPrintContext.SetTitle("HCM 2010 TWSC");
            FPrintContext.SetTitle2(((CoreNode)node).GetIntNameEx(true));

            //get structPtr to data
            ErrorText = DoRunReport_GetNotesStringForCapacity(node, ref HCM2010_InStructPtrTWSC_structPtr);

            // A non-empty text means no usable results, so the report holds only that message.
            // Returning here also matters because every later step dereferences
            // HCM2010_InStructPtrTWSC_structPtr.Value.
            if (ErrorText != string.Empty)
            {
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(ErrorText);
                FReportImage.Render(FPrintContext, FReportInfo);
                FPrintContext.StdTabs(false);
                return;
            }

            //print data
            //continue with regular HCM 2010 report
            IsMajor1sPrinted = false;
            IsMajor2sPrinted = false;
            IsMinor1sPrinted = false;
            IsMinor2sPrinted = false;

            //Number of columns
            NumLanes = DoRunReport_DoCreateReportHCM2010TWSC_PrintColumnTitles(ref FReportImage, node);

            //process each column
            for (Secth = 0; Secth <= NumLanes - 1; Secth++)
            {
                // Each iteration opens a new column and rewinds to the first row so its values sit
                // beside the labels written earlier.
                FReportImage.StartColumn();
                FReportImage.SetCurFirstRow();
                // The approach id and direction for each column index were recorded while the
                // columns were set up inside PrintColumnTitles.
                iGrp = FReportImage.mReportColumnAppId[Secth];
                mvmt = FReportImage.mReportColumnDir[Secth];
                movementDirection = FReportImage.mReportColumnDir[Secth];

                // The empty row sits beside the "Intersection" heading and the next row beside
                // "Int Delay, s/veh"; both are written even when the column has no lane group.
                FReportImage.AddRowString("");

                FReportImage.AddRowString(DoRunReport_WriteSystemV2010TWSC_DoGetIntersectionDelay(Secth, HCM2010_InStructPtrTWSC_structPtr));

                // When no lane group exists for this approach and direction, the column keeps only
                // the two intersection rows above.
                currentLaneGroup = (SynLaneGroup)((CoreNode)node).GetLG(iGrp, movementDirection);
                if (currentLaneGroup != null)
                {
                    // A lane group is skipped only when it is a U-turn with zero lanes and zero
                    // volume; for example, a U-turn with 0 lanes but a volume of 5 is still
                    // printed.
                    if ((((CoreLaneGroup)currentLaneGroup).mLaneGroupDirection != DirectionEnum.LN_U_TURN) || (((CoreLaneGroup)currentLaneGroup).mLaneGroupLanesNumber != 0) || (((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mLaneGroupVolume != 0))
                    {
                        currentApproach = currentLaneGroup.SLaneGroupSApproach();

                        FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(iGrp, movementDirection));

                        // The lane count formatted by dStr gets "<" prepended when the minDir
                        // group is marked shared and ">" appended when the Dir group is; with both
                        // shared a count shown as "1" becomes "<1>". GetShareDirections fills Dir
                        // and minDir by ref, and LN_NONE means no neighbour on that side.
                        LnCfg = GrapHelpUnitUnit.dStr(((CoreLaneGroup)currentLaneGroup).mLaneGroupLanesNumber);
                        ((CoreApproach)currentLaneGroup.SLaneGroupSApproach()).GetShareDirections(mvmt, ref Dir, ref minDir);

                        if (minDir != DirectionEnum.LN_NONE && ((CoreApproach)currentApproach).lngrps[(int)minDir].mIsSharedBySettings == true)
                        {
                            LnCfg = "<" + LnCfg;
                        }
                        if (Dir != DirectionEnum.LN_NONE && ((CoreApproach)currentApproach).lngrps[(int)(byte)Dir].mIsSharedBySettings == true)
                        {
                            LnCfg = LnCfg + ">";
                        }

                        FReportImage.AddRowString(LnCfg);

                        // The traffic and future volume rows follow; future volume comes from the
                        // TIA integration helper instead of the scenario field.
                        FReportImage.AddRowInteger(((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mLaneGroupVolume, 0);
                        FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup)currentLaneGroup), 0);

                        // Through movements always show the literal "0" for conflicting
                        // pedestrians; every other movement shows the stored value.
                        if (mvmt != DirectionEnum.LN_THRU)
                        {
                            FReportImage.AddRowInteger(((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mLaneGroupConflictPeds, 0);
                        }
                        else
                        {
                            FReportImage.AddRowString("0");
                        }

                        // The approach's unsignalized type is used directly as an index into
                        // UNSIGNAL_TYPE_STRINGS for the "Sign Control" row.
                        FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)((CoreApproach)currentApproach).approachScenario.mApproachUnsigType]);

                        // These rows fill, in order: RT Channelized, Storage Length, Veh in Median
                        // Storage, Grade, Peak Hour Factor, Heavy Vehicles and Mvmt Flow.
                        FReportImage.AddRowString(DoHCM2010_GetRightChannelization(node, currentApproach, currentLaneGroup, iGrp, mvmt));
                        FReportImage.AddRowString(DoRunReport_DoCreateReportHCM2010TWSC_GetStorageLength(mvmt, currentApproach, FReportWriterNet));
                        FReportImage.AddRowString(DoRunReport_WriteSystemV2010TWSC_DoGetMedianNumberOfVehiclesInStorage(mvmt, currentApproach, HCM2010_InStructPtrTWSC_structPtr));
                        FReportImage.AddRowString(DoHCM2010_GetGrade(mvmt, currentApproach));
                        FReportImage.AddRowString(DoRunReport_WriteSignals_GetHeavyPHFText(currentLaneGroup));
                        FReportImage.AddRowString(DoRunReport_WriteSignals_GetHeavyVehiclesPercentText(currentLaneGroup));
                        FReportImage.AddRowString(DoRunReport_WriteSignals_GetFutureAdjustedFlowRateText(currentLaneGroup));

                        // The empty row matches the blank spacer label that closes the movement
                        // section.
                        FReportImage.AddRowString(string.Empty);
                        // Both iGrp and the direction enum are 1-based here, hence the "- 1"; v1
                        // is the approach label that is compared with the record names, and v2 is
                        // the movement label handed to the writer.
                        var v1 = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[iGrp - 1];
                        var v2 = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)mvmt - 1];

                        //Write Array of info based on case
                        if (v1 == DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.majorApproach1.recordName))
                        {
                            DoHCM2010TWSC_WriteCurrentApproachDataToReport(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.majorApproach1,
                                                                                                             ref FReportImage,
                                                                                                             v2,
                                                                                                             v1,
                                                                                                             "Major1",
                                                                                                             ref IsMajor1sPrinted,
                                                                                                             ref bIsNotesPrinted);
                        }
                        if (v1 == DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.majorApproach2.recordName))
                        {
                            DoHCM2010TWSC_WriteCurrentApproachDataToReport(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.majorApproach2,
                                                                                                             ref FReportImage,
                                                                                                             v2,
                                                                                                             v1,
                                                                                                             "Major2",
                                                                                                             ref IsMajor2sPrinted,
                                                                                                             ref bIsNotesPrinted);
                        }
                        if (v1 == DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.minorApproach1.recordName))
                        {
                            DoHCM2010TWSC_WriteCurrentApproachDataToReport(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.minorApproach1,
                                                                                                             ref FReportImage,
                                                                                                             v2,
                                                                                                             v1,
                                                                                                             "Minor1",
                                                                                                             ref IsMinor1sPrinted,
                                                                                                             ref bIsNotesPrinted);
                        }
                        if (v1 == DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.minorApproach2.recordName))
                        {
                            DoHCM2010TWSC_WriteCurrentApproachDataToReport(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.minorApproach2,
                                                                                                             ref FReportImage,
                                                                                                             v2,
                                                                                                             v1,
                                                                                                             "Minor2",
                                                                                                             ref IsMinor2sPrinted,
                                                                                                             ref bIsNotesPrinted);
                        }
                    }
                }
            }
            // Moving to the bottom row of the section lets the next section start below the
            // tallest column.
            FReportImage.ToSectionBottomRow();

            //Print labels again starting at the 10th row
            FReportImage.StartNewSection();
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            FReportImage.AddRowString("Minor Lane/Major Mvmt");
            FReportImage.AddRowString("Capacity (veh/h)");
            FReportImage.AddRowString("HCM Lane V/C Ratio");
            FReportImage.AddRowString("HCM Ctrl Dly (s/v)");
            FReportImage.AddRowString("HCM Lane LOS");
            FReportImage.AddRowString("HCM 95th %tile Q(veh)");

            // The label column is closed and six tab stops are added before any lane data is
            // appended.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            FReportImage.AddTabs6();

            //print footnotes
            FFootNotes = new SetOf<TFootNotesEnum>();

            // The project-wide override flag is cleared here, before the lane-data pass below.
            SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

            // Records are visited in stored order up to numberOfApproaches, and only each record's
            // name is passed along with the whole intersection information.
            for (Secth = 0; Secth <= HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.numberOfApproaches - 1; Secth++)
            {
                AppName = DelphiFunctions.SbyteArrayToString(HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation.approachesAtIntersection[Secth].recordName);
                DoRunReport_AppendLaneDataToReport(AppName, ref FReportImage, HCM2010_InStructPtrTWSC_structPtr.Value.IntersectionInformation, ref bIsNotesPrinted);
            }

            FReportImage.ToSectionBottomRow();

            // The legend is printed only when some writer set bIsNotesPrinted during the column or
            // lane passes.
            if (bIsNotesPrinted)
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                FReportImage.AddRowString("Notes");
                FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s");
                FReportImage.AddRowString("+: Computation Not Defined       *: All major volume in platoon");
            }
            // Rendering happens once, after both sections and the optional notes are complete; the
            // tabs are then reset.
            FReportImage.Render(FPrintContext, FReportInfo);
            FPrintContext.StdTabs(false);
        }

        /// <summary>
        /// Writes every label row of the first column in three lfNewSection blocks, namely
        /// intersection and movement inputs, Major/Minor capacity steps, and approach delay/LOS,
        /// each ending in a spacer row. It then sets up the data columns and returns their count,
        /// which the caller uses as the column loop bound.
        /// </summary>
        private int DoRunReport_DoCreateReportHCM2010TWSC_PrintColumnTitles(ref TSReportImage mReportImage, CoreIntersection DoPrintColumnTitles_node)
        {
            //print vehicular columns

            //print labels
            mReportImage.AddRowString("Intersection");
            mReportImage.AddRowString("Int Delay, s/veh");

            //also define some other labels - put them to the first
            //column in this section
            mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            mReportImage.AddRowString("Movement");
            // FReportImage is the object the caller passes by ref, so these writes land in the
            // same image. laneConfigRow stores the used-row count just before the label is added,
            // which is the position that label takes.
            FReportImage.laneConfigRow = FReportImage.UsedRows();
            FReportImage.AddRowString("Lane Configurations");
            mReportImage.AddRowString("Traffic Vol, veh/h");
            mReportImage.AddRowString("Future Vol, veh/h");
            mReportImage.AddRowString("Conflicting Peds, #/hr");
            mReportImage.AddRowString("Sign Control ");
            mReportImage.AddRowString("RT Channelized");
            mReportImage.AddRowString("Storage Length");
            mReportImage.AddRowString("Veh in Median Storage, #");
            mReportImage.AddRowString("Grade, %");
            mReportImage.AddRowString("Peak Hour Factor");
            mReportImage.AddRowString("Heavy Vehicles, %");
            mReportImage.AddRowString("Mvmt Flow");
            // The blank label matches the empty row each data column writes after Mvmt Flow.
            mReportImage.AddRowString(" ");

            //print another set of labels in an unique format
            mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            // The values for this block are not written by the column loop here; they come from
            // DoHCM2010TWSC_WriteCurrentApproachDataToReport for the matched major or minor
            // record.
            mReportImage.AddRowString("Major/Minor");
            mReportImage.AddRowString("Conflicting Flow All");
            mReportImage.AddRowString("          Stage 1");
            mReportImage.AddRowString("          Stage 2");
            mReportImage.AddRowString("Critical Hdwy");
            mReportImage.AddRowString("Critical Hdwy Stg 1");
            mReportImage.AddRowString("Critical Hdwy Stg 2");
            mReportImage.AddRowString("Follow-up Hdwy");
            mReportImage.AddRowString("Pot Cap-1 Maneuver");
            mReportImage.AddRowString("          Stage 1");
            mReportImage.AddRowString("          Stage 2");
            mReportImage.AddRowString("Platoon blocked, %");
            mReportImage.AddRowString("Mov Cap-1 Maneuver");
            mReportImage.AddRowString("Mov Cap-2 Maneuver");
            mReportImage.AddRowString("          Stage 1");
            mReportImage.AddRowString("          Stage 2");
            mReportImage.AddRowString(" ");

            //print another set of labels in an unique format
            mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            mReportImage.AddRowString("Approach");
            mReportImage.AddRowString("HCM Ctrl Dly, s/v");
            mReportImage.AddRowString("HCM LOS");
            mReportImage.AddRowString(" ");

            //From here we keep all stuff in first column
            mReportImage.SetSectionBottom();
            mReportImage.FinishFirstColumn();
            DoReportSetupColumns(TReportType.rptHCM2010TWSCDetail, new SetOf<TReportOptionsEnum>(), DoPrintColumnTitles_node);

            // The column count is read after setup, so it reflects the columns created for
            // rptHCM2010TWSCDetail with no options.
            return mReportImage.mReportImageColNum;
        }

        /// <summary>
        /// Returns "-" unless the approach's storage type for this direction is left or right and
        /// that side has at least one storage lane. Otherwise it returns the storage length for
        /// that side as text.
        /// </summary>
        private string DoRunReport_DoCreateReportHCM2010TWSC_GetStorageLength(DirectionEnum dir, SynApproach currentApproach, SynNetwork currentNetwork)
        {
            string storageLengthStr = string.Empty;
            SIM_StorageType storageType = new SIM_StorageType();
            SIM_LeftRightTypeEnum storageSide = new SIM_LeftRightTypeEnum();

            storageLengthStr = "-";
            storageType = ((CoreApproach)currentApproach).StorageType(dir);
            // Storage types other than left or right keep the default "-".
            if ((storageType == SIM_StorageType.STORAGE_LEFT) || (storageType == SIM_StorageType.STORAGE_RIGHT))
            {
                if (storageType == SIM_StorageType.STORAGE_LEFT)
                {
                    storageSide = SIM_LeftRightTypeEnum.SIM_LEFT;
                }
                else
                {
                    storageSide = SIM_LeftRightTypeEnum.SIM_RIGHT;
                }

                // The side enum indexes both the storage-lane and storage-length arrays, so a side
                // with zero storage lanes shows "-" even if a length is stored.
                if (((CoreApproach)currentApproach).mFStorageLanes[(int)storageSide] < 1)
                {
                    return storageLengthStr;
                }

                // The metric check reads FReportWriterNet. In metric mode the stored value is
                // divided by 10, so 455 prints as "45.5" and 450 as "45"; otherwise the raw value
                // is printed.
                if (((CoreNetwork)FReportWriterNet).mIsMetric)
                {
                    storageLengthStr = Convert.ToString(((CoreApproach)currentApproach).mStorageLength[(int)storageSide] / 10d);
                }
                else
                {
                    storageLengthStr = Convert.ToString(((CoreApproach)currentApproach).mStorageLength[(int)storageSide]);
                }
            }
            return storageLengthStr;
        }

        /// <summary>
        /// Runs the pedestrian analysis first so the approach and crosswalk writers read fresh
        /// results. It then writes one block per qualifying approach into the cleared FReportImage
        /// and renders only if at least one approach qualified.
        /// </summary>
        private void DoRunReport_DoCreateReportHCM2010TWSC_DoReportPedestrian(CoreIntersection node)
        {
            //print reporting
            int Secth = 0;
            bool bHasPeds = false;
            DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData DoCreateReportHCM2010TWSC_DoReportPedestrianApproachData;
            DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData DoCreateReportHCM2010TWSC_DoReportPedestrianCrosswalkData;

            ((CoreNode)node).PerformHCM2010_TWSC_PedestrianAnalysis();

            FReportImage.clear();

            bHasPeds = false;
            // Approach slots 1 through 9 are checked; slot 0 is not visited, and empty slots are
            // skipped.
            for (Secth = 1; Secth <= 9; Secth++)
            {
                // Only approaches whose unsignalized type has the numeric value 0 get pedestrian
                // output.
                if ((node.mApproachs[Secth] != null) && ((int)node.mApproachs[Secth].approachScenario.mApproachUnsigType == 0))
                {
                    // The titles are set again on every qualifying approach, always with the same
                    // values, before that approach is written.
                    FPrintContext.SetTitle2(((CoreNode)node).GetIntNameEx(true));
                    FPrintContext.SetTitle("HCM 2010 TWSC-Pedestrians");

                    bHasPeds = true;
                    // Each delegate wraps a writer and is invoked at once with the approach and
                    // the shared image by ref, so the approach rows come before the crosswalk
                    // rows.
                    DoCreateReportHCM2010TWSC_DoReportPedestrianApproachData = new DoRunReport_DoCreateReportHCM2010TWSC_WriteApproachData(DoRunReport_DoCreateReportHCM2010TWSC_WriteApproach);
                    DoCreateReportHCM2010TWSC_DoReportPedestrianApproachData(node.mApproachs[Secth], ref FReportImage);

                    DoCreateReportHCM2010TWSC_DoReportPedestrianCrosswalkData = new DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalkData(DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalks);
                    DoCreateReportHCM2010TWSC_DoReportPedestrianCrosswalkData(node.mApproachs[Secth], ref FReportImage);
                }
            }

            // Skipping Render when no approach qualified avoids producing a report page with no
            // content.
            if (bHasPeds == true)
            {
                FReportImage.Render(FPrintContext, FReportInfo);
            }
        }
    }
}

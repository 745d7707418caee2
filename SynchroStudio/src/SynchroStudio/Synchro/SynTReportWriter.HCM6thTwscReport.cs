/*
 * Builds the HCM 6th Edition two-way stop-controlled reports for an intersection inside the nested
 * ReportBuilder, writing rows into the writer's shared report image and rendering them through its
 * print context. The main report first runs DoHCM6thIsCurrentNodeTwoWayCompliant, which also fills
 * the TWSC pointer trw, and prints only the returned message when one comes back. Otherwise
 * DoPrintColumnTitles writes the title column and sets up the columns, each column is filled with
 * input rows and major/minor results, a second section lists lane data per approach from trw, and
 * notes are added when any writer raised the dot flag. The pedestrian report runs the node's
 * pedestrian analysis before printing, and renders only when some approach qualifies.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using System;
using SynchroStudio.Common.SupportClasses;
using SA = System.Array;
using SClass = System.Type;
using SConvert = System.Convert;
using SynchroStudioCore.Synchro.DataModels.TIA;
using System.Xaml;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : SynchroStudio.Synchro.Interfaces.ISynReportWriter, System.IDisposable
    {
        private sealed partial class ReportBuilder
        {
            #region HCM 6th Edition Version 8.10.0 Code
            /// <summary>
            /// This function prints the HCM 6th Edition TWSC results.
            /// </summary>
            /// <param name="node">The <see cref="CoreIntersection"/> object that represents the current selected node.</param>
            internal void DoPrintHCM6th_Intersection_TWSC_Report(CoreIntersection node)
            {
                string s1 = string.Empty;
                string Movement_String = string.Empty;
                string DirStr = string.Empty;

                // NumberOfLaneGroups is the column count returned by DoPrintColumnTitles after
                // column setup, not a count read from the intersection's lane groups.
                int NumberOfLaneGroups = 0, indx = 0, approachId = 0;

                DirectionEnum dir = default, currentDir = default;
                DirectionEnum highDir = default, lowDir = default;

                // Stays null until the compliance check fills it; later steps read delays, median
                // storage, major/minor records and the approach list from it, so they must all
                // come after that check.
                HCM6th_InStructPtrTWSC trw = null;

                SynLaneGroup currentLaneGroup = null;
                SynApproach currentApproach = null;

                // ---------------------------------------------------
                //      Start of executable code
                // ---------------------------------------------------

                // Initialize global internal values:
                writer.FReportImage.clear();
                writer.FReportImage.title = string.Empty;
                // StdTabs(true) is paired with StdTabs(false) on both the early return and the
                // normal end, so each exit path restores the tab setting.
                writer.FPrintContext.StdTabs(true);
                // Titles are set before the compliance check, so even the error-only output
                // carries the intersection name and report title.
                writer.FPrintContext.SetTitle2(writer.oCNode.GetIntNameEx(true));
                writer.FPrintContext.SetTitle("HCM 6th TWSC");

                // ---------------------------------------------------
                // Check to see if this intersection meets TWSC compliance:
                // ---------------------------------------------------
                s1 = DoHCM6thIsCurrentNodeTwoWayCompliant(node, ref trw);
                // Any non-empty message means the node did not pass the check; it becomes the only
                // row rendered, and the method returns before trw is used.
                if (s1 != string.Empty)
                {   // print error message and return:
                    writer.FReportImage.NoColumnHeader();
                    writer.FReportImage.AddRowString(s1);
                    writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
                    // Restores tabs on this early exit, matching the call at the end of the
                    // method.
                    writer.FPrintContext.StdTabs(false);
                    return;
                }

                // ---------------------------------------------------
                // Set output flags to false:
                // ---------------------------------------------------
                bool flagMajor1 = false, flagMajor2 = false, flagMinor1 = false, flagMinor2 = false, flagDot = false;

                // ---------------------------------------------------
                // Print the top part of the report:
                // ---------------------------------------------------
                NumberOfLaneGroups = DoPrintColumnTitles(ref writer.FReportImage, node);

                // One pass per report column, indx 0 to NumberOfLaneGroups - 1; each AddRow call
                // below must stay in the same order as the titles from DoPrintColumnTitles, or
                // values land beside the wrong labels.
                indx = 0;
                while (indx <= NumberOfLaneGroups - 1)
                {
                    // Print the approach entries:
                    writer.FReportImage.StartColumn();
                    // Rewinds to the top row so this column's cells line up with the title column
                    // written earlier.
                    writer.FReportImage.SetCurFirstRow();

                    // These parallel arrays were filled by DoReportSetupColumns, giving the
                    // approach id and direction shown in column indx.
                    approachId = writer.FReportImage.mReportColumnAppId[indx];
                    dir = writer.FReportImage.mReportColumnDir[indx];
                    currentDir = writer.FReportImage.mReportColumnDir[indx];

                    // Blank cell beside the "Intersection" title.
                    writer.FReportImage.AddRowString(string.Empty);  // Title row (column 1)

                    // Written before the lane group checks, so every column gets a delay cell even
                    // when the rest of the column stays empty.
                    writer.FReportImage.AddRowString(DoHCM6thGetIntersectionDelay(indx, ref trw));  // Intersection Approach Delay Information
                    currentLaneGroup = (SynLaneGroup)node.GetLG(approachId, dir);

                    if (currentLaneGroup != null)
                    {
                        // A U-turn lane group with no lanes and no volume is skipped; any other
                        // lane group, or a U-turn with lanes or volume, is printed, and a skipped
                        // column keeps only its two top cells.
                        if (currentLaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN || currentLaneGroup.mLaneGroupLanesNumber != 0 || currentLaneGroup.laneGroupScenario.mLaneGroupVolume != 0)
                        {
                            currentApproach = currentLaneGroup.SLaneGroupSApproach();

                            writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, dir));  // Movement

                            // LaneCong/Shared Lane Indication;
                            Movement_String = GrapHelpUnitUnit.dStr(currentLaneGroup.mLaneGroupLanesNumber);

                            // Finds the neighboring directions on either side of this one; a "<"
                            // prefix marks the lower neighbor as shared and a ">" suffix marks the
                            // higher one, so a one-lane group with both neighbors shared reads
                            // "<1>" when dStr gives "1".
                            currentLaneGroup.SLaneGroupSApproach().GetShareDirections(currentDir, ref highDir, ref lowDir);

                            // A default direction is treated as no neighbor and is never used as
                            // an index into lngrps.
                            if (lowDir != default(DirectionEnum) && currentApproach.lngrps[(int)lowDir].mIsSharedBySettings)
                            {
                                Movement_String = "<" + Movement_String;
                            }
                            if (highDir != default(DirectionEnum) && currentApproach.lngrps[(int)highDir].mIsSharedBySettings)
                            {
                                Movement_String = Movement_String + ">";
                            }
                            writer.FReportImage.AddRowString(Movement_String);

                            // Flow Rates:
                            writer.FReportImage.AddRowInteger(currentLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);  // Traffic Volume;
                            writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(currentLaneGroup), 0);  // Future Volume;

                            // Conflicting Pedestrians/Signal Type:
                            if (dir != DirectionEnum.LN_THRU)
                            {
                                // Turning and other non-through columns show the stored
                                // conflicting pedestrians; through columns print "0" instead.
                                writer.FReportImage.AddRowInteger(currentLaneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);  // Conflict Peds
                            }
                            else
                            {  // dir is DirectionEnum::VolAdj
                                writer.FReportImage.AddRowString("0");
                            }

                            // The sign control text is picked by the approach's unsignalized type
                            // used as an index into the constant string table.
                            writer.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)currentApproach.approachScenario.mApproachUnsigType]);  // Signal Type

                            writer.FReportImage.AddRowString(DoGetRightChannelization(node, currentApproach, currentLaneGroup, approachId, dir));  // Right Channelization

                            // Storage:
                            writer.FReportImage.AddRowString(DoGetStorageLength(dir, currentApproach, writer.FReportWriterNet));  // Right Channelization (Storage.)

                            // Median storage comes from trw rather than the approach, which is one
                            // reason the compliance check has to run first.
                            writer.FReportImage.AddRowString(DoHCM6thGetMedianNumberOfVehiclesInStorage(dir, currentApproach, ref trw));   // Median Storage:

                            //---------------------------------------------------
                            // Grade Information:
                            writer.FReportImage.AddRowString(DoGetGrade(dir, currentApproach));  // Grade

                            // Peak Hour Factor:
                            writer.FReportImage.AddRowString(DoGetPeakHourFactor(currentLaneGroup));

                            // Heavy Vehicles:
                            writer.FReportImage.AddRowString(DoGetHeavyVehicles(currentLaneGroup));

                            // Movement Flow Rate:
                            writer.FReportImage.AddRowString(DoGetFutureAdjustedFlowRate(currentLaneGroup));

                            // Blank cell matching the " " spacer title that ends the first block.
                            writer.FReportImage.AddRowString(string.Empty);

                            // Major/Minor and Lane Configuration related items:
                            Movement_String = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1];
                            // Both tables are indexed from 1, hence the -1; from here
                            // Movement_String holds the approach label used to find matching
                            // major/minor records, no longer the lane configuration text.
                            DirStr = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)dir - 1];

                            // ---------------------------------------------------
                            // Print the major/minor output:
                            // ---------------------------------------------------
                            // Major:
                            if (Movement_String == DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.majorApproach1.recordName))
                            {
                                // The column's approach label is compared with each of the four
                                // major/minor record names; every match writes its own block, each
                                // with its own flag, while flagDot is shared across all of them.
                                DoWriteCurrentApproachMovement(trw.Value.IntersectionInformation.majorApproach1, ref writer.FReportImage, DirStr, Movement_String, "Major1", ref flagMajor1, ref flagDot);
                            }
                            if (Movement_String == DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.majorApproach2.recordName))
                            {
                                DoWriteCurrentApproachMovement(trw.Value.IntersectionInformation.majorApproach2, ref writer.FReportImage, DirStr, Movement_String, "Major2", ref flagMajor2, ref flagDot);
                            }

                            // Minor:
                            if (Movement_String == DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.minorApproach1.recordName))
                            {
                                // Minor records use the same matching; a label matching both a
                                // major and a minor record would write both blocks.
                                DoWriteCurrentApproachMovement(trw.Value.IntersectionInformation.minorApproach1, ref writer.FReportImage, DirStr, Movement_String, "Minor1", ref flagMinor1, ref flagDot);
                            }
                            if (Movement_String == DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.minorApproach2.recordName))
                            {
                                DoWriteCurrentApproachMovement(trw.Value.IntersectionInformation.minorApproach2, ref writer.FReportImage, DirStr, Movement_String, "Minor2", ref flagMinor2, ref flagDot);
                            }

                        } // if not empty lane group
                    } // if lane group exists
                    // Advances even when the lane group was missing or skipped, so the loop always
                    // ends.
                    indx++;
                }  // while (indx < NumberOfLaneGroups)

                // Moves to the bottom of the first section so the new section starts below every
                // column.
                writer.FReportImage.ToSectionBottomRow();
                //---------------------------------------------------
                // Create Major/Minor data of report:
                writer.FReportImage.StartNewSection();
                // The titles below form the first column of the lane-data section, in the order
                // its rows are filled.
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                writer.FReportImage.AddRowString("Minor Lane/Major Mvmt");
                writer.FReportImage.AddRowString("Capacity (veh/h)");
                writer.FReportImage.AddRowString("HCM Lane V/C Ratio");
                writer.FReportImage.AddRowString("HCM Ctrl Dly (s/v)");
                writer.FReportImage.AddRowString("HCM Lane LOS");
                writer.FReportImage.AddRowString("HCM 95th %tile Q (veh)");

                // Closes the title column and sets tabs for the lane-data columns before any lane
                // data is written.
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                writer.FReportImage.AddTabs6();

                // Footnotes are cleared before the lane data is written into the report.
                writer.FFootNotes = default(SetOf<TFootNotesEnum>);

                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

                // ---------------------------------------------------
                // Print the lane data of every approach at the intersection:
                // ---------------------------------------------------
                indx = 0;
                // Iterates over the approaches listed in trw, not over the report columns; a count
                // of zero writes no lane data.
                while (indx <= trw.Value.IntersectionInformation.numberOfApproaches - 1)
                {
                    // Record names are stored as signed byte arrays and converted to a string
                    // before being handed to the lane-data writer.
                    Movement_String = DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.approachesAtIntersection[indx].recordName);

                    // flagDot goes by ref, so lane data as well as the major/minor writers can
                    // cause the notes block to appear.
                    DoWriteLaneDataToReport(Movement_String, ref writer.FReportImage, trw.Value.IntersectionInformation, ref flagDot);

                    indx++;
                }

                //---------------------------------------------------
                // Add the Notes based upon any raised flags
                writer.FReportImage.ToSectionBottomRow();
                // Only flagDot decides whether notes are printed; the four per-record flags never
                // affect this block.
                if (flagDot)
                {
                    writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    writer.FReportImage.AddRowString("Notes");
                    writer.FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s");
                    writer.FReportImage.AddRowString("+: Computation Not Defined       *: All major volume in platoon");
                }

                // Print everything out to the page:
                writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);

                // Restores the tab setting turned on at the start.
                writer.FPrintContext.StdTabs(false);
            }

            /// <summary>
            /// Prints the row titles of the HCM 6th Edition TWSC report and sets up its columns.
            /// </summary>
            /// <returns>The number of columns of the report image.</returns>
            internal int DoPrintColumnTitles(ref TSReportImage mReportImage, CoreIntersection node)
            {
                // The titles from "Intersection" through the blank after "Mvmt Flow" pair with the
                // cells the column loop writes; the Major/Minor and Approach blocks are filled
                // through the calls it makes for matching records.
                mReportImage.AddRowString("Intersection");
                mReportImage.AddRowString("Int Delay, s/veh");
                mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                mReportImage.AddRowString("Movement");
                // Recorded just before the "Lane Configurations" row is added, on the writer's
                // report image, which is the image the caller passes in.
                writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
                writer.FReportImage.AddRowString("Lane Configurations");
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
                mReportImage.AddRowString(" ");
                mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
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
                mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                mReportImage.AddRowString("Approach");
                mReportImage.AddRowString("HCM Ctrl Dly, s/v");
                mReportImage.AddRowString("HCM LOS");
                mReportImage.AddRowString(" ");
                mReportImage.SetSectionBottom();
                mReportImage.FinishFirstColumn();
                // Column setup runs with no report options, after the title column is finished; it
                // fills the column approach and direction arrays that the main loop reads.
                writer.DoReportSetupColumns(TReportType.rptHCM6thTWSCDetail, default(SetOf<TReportOptionsEnum>), node);
                // The column count is read only after setup, so it reflects the columns just
                // created.
                return mReportImage.mReportImageColNum;
            }

            /// <summary>
            /// Returns the storage length of the left or right turn bay of the given direction, or "-" when there is none.
            /// </summary>
            internal string DoGetStorageLength(DirectionEnum dir, SynApproach currentApproach, SynNetwork currentNetwork)
            {
                string storageLength = string.Empty;
                SIM_StorageType storageType = default;
                SIM_LeftRightTypeEnum side = default;

                // "-" is returned for directions without a left or right storage bay and for bays
                // with fewer than one storage lane.
                storageLength = "-";
                storageType = currentApproach.StorageType(dir);
                if (storageType == SIM_StorageType.STORAGE_LEFT || storageType == SIM_StorageType.STORAGE_RIGHT)
                {
                    // The storage type picks which side's entries in mFStorageLanes and
                    // mStorageLength are read.
                    if (storageType == SIM_StorageType.STORAGE_LEFT)
                    {
                        side = SIM_LeftRightTypeEnum.SIM_LEFT;
                    }
                    else
                    {
                        side = SIM_LeftRightTypeEnum.SIM_RIGHT;
                    }

                    // A bay with zero storage lanes reports "-", not its stored length.
                    if (currentApproach.mFStorageLanes[(int)side] < 1)
                    {
                        return storageLength;
                    }

                    // Reads the unit setting from the writer's network, not from the
                    // currentNetwork parameter.
                    if (writer.FReportWriterNet.mIsMetric)
                    {
                        // In metric mode the stored length is divided by 10, so a stored 755
                        // prints as "75.5".
                        storageLength = Convert.ToString(currentApproach.mStorageLength[(int)side] / 10d);
                    }
                    else
                    {
                        // Otherwise the stored length is printed as it is.
                        storageLength = Convert.ToString(currentApproach.mStorageLength[(int)side]);
                    }
                }
                return storageLength;
            }

            /// <summary>
            /// Performs the HCM 6th Edition TWSC pedestrian analysis and prints its output for every TWSC approach.
            /// </summary>
            internal void DoPrintHCM6th_Intersection_TWSC_Pedestrian_Report(CoreIntersection node)
            {
                int indx = 0;
                bool isDataPresent = false;

                // Perform the HCM 6th Edition pedestrian calculations and then print the output:
                node.PerformHCM6th_TWSC_PedestrianAnalysis();
                writer.FReportImage.clear();

                isDataPresent = false;
                // Approach slots 1 through 9 are checked; empty slots and approaches not marked
                // free are skipped.
                for (indx = 1; indx <= 9; indx++)
                {
                    if (node.mApproachs[indx] != null && node.mApproachs[indx].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
                    {
                        // Titles are set only when a qualifying approach is found, and are set
                        // again for each one.
                        writer.FPrintContext.SetTitle2(writer.oCNode.GetIntNameEx(true));
                        writer.FPrintContext.SetTitle("HCM 6th Edition TWSC-Pedestrians");

                        isDataPresent = true;
                        // For each qualifying approach its summary is written first, then its
                        // crosswalk details, into the same image.
                        HCM6thTWSC_WriteApproach(node.mApproachs[indx], ref writer.FReportImage);
                        writer.HCM6thTWSC_WriteCrosswalksDetails(node.mApproachs[indx], ref writer.FReportImage);
                    }
                }

                // With no qualifying approach nothing is rendered, so the report produces no page
                // output.
                if (isDataPresent)
                {
                    writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
                }
            }
            #endregion
        }
    }
}

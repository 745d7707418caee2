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

                int NumberOfLaneGroups = 0, indx = 0, approachId = 0;

                DirectionEnum dir = default, currentDir = default;
                DirectionEnum highDir = default, lowDir = default;

                HCM6th_InStructPtrTWSC trw = null;

                SynLaneGroup currentLaneGroup = null;
                SynApproach currentApproach = null;

                // ---------------------------------------------------
                //      Start of executable code
                // ---------------------------------------------------

                // Initialize global internal values:
                abo.FReportImage.clear();
                abo.FReportImage.title = string.Empty;
                abo.FPrintContext.StdTabs(true);
                abo.FPrintContext.SetTitle2(abo.oCNode.GetIntNameEx(true));
                abo.FPrintContext.SetTitle("HCM 6th TWSC");

                // ---------------------------------------------------
                // Check to see if this intersection meets TWSC compliance:
                // ---------------------------------------------------
                s1 = DoHCM6thIsCurrentNodeTwoWayCompliant(node, ref trw);
                if (s1 != string.Empty)
                {   // print error message and return:
                    abo.FReportImage.NoColumnHeader();
                    abo.FReportImage.AddRowString(s1);
                    abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
                    abo.FPrintContext.StdTabs(false);
                    return;
                }

                // ---------------------------------------------------
                // Set output flags to false:
                // ---------------------------------------------------
                bool flagMajor1 = false, flagMajor2 = false, flagMinor1 = false, flagMinor2 = false, flagDot = false;

                // ---------------------------------------------------
                // Print the top part of the report:
                // ---------------------------------------------------
                NumberOfLaneGroups = DoPrintColumnTitles(ref abo.FReportImage, node);

                indx = 0;
                while (indx <= NumberOfLaneGroups - 1)
                {
                    // Print the approach entries:
                    abo.FReportImage.StartColumn();
                    abo.FReportImage.SetCurFirstRow();

                    approachId = abo.FReportImage.mReportColumnAppId[indx];
                    dir = abo.FReportImage.mReportColumnDir[indx];
                    currentDir = abo.FReportImage.mReportColumnDir[indx];

                    abo.FReportImage.AddRowString(string.Empty);  // Title row (column 1)

                    abo.FReportImage.AddRowString(DoHCM6thGetIntersectionDelay(indx, ref trw));  // Intersection Approach Delay Information
                    currentLaneGroup = (SynLaneGroup)node.GetLG(approachId, dir);

                    if (currentLaneGroup != null)
                    {
                        if (currentLaneGroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN || currentLaneGroup.mLaneGroupLanesNumber != 0 || currentLaneGroup.laneGroupScenario.mLaneGroupVolume != 0)
                        {
                            currentApproach = currentLaneGroup.SLaneGroupSApproach();

                            abo.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, dir));  // Movement

                            // LaneCong/Shared Lane Indication;
                            Movement_String = GrapHelpUnitUnit.dStr((int)currentLaneGroup.mLaneGroupLanesNumber);

                            currentLaneGroup.SLaneGroupSApproach().GetShareDirections(currentDir, ref highDir, ref lowDir);

                            if (lowDir != default(DirectionEnum) && currentApproach.lngrps[(int)lowDir].mIsSharedBySettings)
                            {
                                Movement_String = "<" + Movement_String;
                            }
                            if (highDir != default(DirectionEnum) && currentApproach.lngrps[(int)highDir].mIsSharedBySettings)
                            {
                                Movement_String = Movement_String + ">";
                            }
                            abo.FReportImage.AddRowString(Movement_String);

                            // Flow Rates:
                            abo.FReportImage.AddRowInteger((int)currentLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);  // Traffic Volume;
                            abo.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(currentLaneGroup), 0);  // Future Volume;

                            // Conflicting Pedestrians/Signal Type:
                            if (dir != DirectionEnum.LN_THRU)
                            {
                                abo.FReportImage.AddRowInteger((int)currentLaneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);  // Conflict Peds
                            }
                            else
                            {  // dir is DirectionEnum::VolAdj
                                abo.FReportImage.AddRowString("0");
                            }

                            abo.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int)currentApproach.approachScenario.mApproachUnsigType]);  // Signal Type

                            abo.FReportImage.AddRowString(DoGetRightChannelization(node, currentApproach, currentLaneGroup, approachId, dir));  // Right Channelization

                            // Storage:
                            abo.FReportImage.AddRowString(DoGetStorageLength(dir, currentApproach, abo.FReportWriterNet));  // Right Channelization (Storage.)

                            abo.FReportImage.AddRowString(DoHCM6thGetMedianNumberOfVehiclesInStorage(dir, currentApproach, ref trw));   // Median Storage:

                            //---------------------------------------------------
                            // Grade Information:
                            abo.FReportImage.AddRowString(DoGetGrade(dir, currentApproach));  // Grade

                            // Peak Hour Factor:
                            abo.FReportImage.AddRowString(DoGetPeakHourFactor(currentLaneGroup));

                            // Heavy Vehicles:
                            abo.FReportImage.AddRowString(DoGetHeavyVehicles(currentLaneGroup));

                            // Movement Flow Rate:
                            abo.FReportImage.AddRowString(DoGetFutureAdjustedFlowRate(currentLaneGroup));

                            abo.FReportImage.AddRowString(string.Empty);

                            // Major/Minor and Lane Configuration related items:
                            Movement_String = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1];
                            DirStr = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)dir - 1];

                            // ---------------------------------------------------
                            // Print the major/minor output:
                            // ---------------------------------------------------
                            // Major:
                            if (Movement_String == DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.majorApproach1.recordName))
                            {
                                DoWriteCurrentApproachMovement(trw.Value.IntersectionInformation.majorApproach1, ref abo.FReportImage, DirStr, Movement_String, "Major1", ref flagMajor1, ref flagDot);
                            }
                            if (Movement_String == DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.majorApproach2.recordName))
                            {
                                DoWriteCurrentApproachMovement(trw.Value.IntersectionInformation.majorApproach2, ref abo.FReportImage, DirStr, Movement_String, "Major2", ref flagMajor2, ref flagDot);
                            }

                            // Minor:
                            if (Movement_String == DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.minorApproach1.recordName))
                            {
                                DoWriteCurrentApproachMovement(trw.Value.IntersectionInformation.minorApproach1, ref abo.FReportImage, DirStr, Movement_String, "Minor1", ref flagMinor1, ref flagDot);
                            }
                            if (Movement_String == DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.minorApproach2.recordName))
                            {
                                DoWriteCurrentApproachMovement(trw.Value.IntersectionInformation.minorApproach2, ref abo.FReportImage, DirStr, Movement_String, "Minor2", ref flagMinor2, ref flagDot);
                            }

                        } // if not empty lane group
                    } // if lane group exists
                    indx++;
                }  // while (indx < NumberOfLaneGroups)

                abo.FReportImage.ToSectionBottomRow();
                //---------------------------------------------------
                // Create Major/Minor data of report:
                abo.FReportImage.StartNewSection();
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                abo.FReportImage.AddRowString("Minor Lane/Major Mvmt");
                abo.FReportImage.AddRowString("Capacity (veh/h)");
                abo.FReportImage.AddRowString("HCM Lane V/C Ratio");
                abo.FReportImage.AddRowString("HCM Ctrl Dly (s/v)");
                abo.FReportImage.AddRowString("HCM Lane LOS");
                abo.FReportImage.AddRowString("HCM 95th %tile Q (veh)");

                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                abo.FReportImage.AddTabs6();

                abo.FFootNotes = default(SetOf<TFootNotesEnum>);

                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

                // ---------------------------------------------------
                // Print the lane data of every approach at the intersection:
                // ---------------------------------------------------
                indx = 0;
                while (indx <= trw.Value.IntersectionInformation.numberOfApproaches - 1)
                {
                    Movement_String = DelphiFunctions.SbyteArrayToString(trw.Value.IntersectionInformation.approachesAtIntersection[indx].recordName);

                    DoWriteLaneDataToReport(Movement_String, ref abo.FReportImage, trw.Value.IntersectionInformation, ref flagDot);

                    indx++;
                }

                //---------------------------------------------------
                // Add the Notes based upon any raised flags
                abo.FReportImage.ToSectionBottomRow();
                if (flagDot)
                {
                    abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    abo.FReportImage.AddRowString("Notes");
                    abo.FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s");
                    abo.FReportImage.AddRowString("+: Computation Not Defined       *: All major volume in platoon");
                }

                // Print everything out to the page:
                abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);

                abo.FPrintContext.StdTabs(false);
            }

            /// <summary>
            /// Prints the row titles of the HCM 6th Edition TWSC report and sets up its columns.
            /// </summary>
            /// <returns>The number of columns of the report image.</returns>
            internal int DoPrintColumnTitles(ref TSReportImage mReportImage, CoreIntersection node)
            {
                mReportImage.AddRowString("Intersection");
                mReportImage.AddRowString("Int Delay, s/veh");
                mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                mReportImage.AddRowString("Movement");
                abo.FReportImage.laneConfigRow = abo.FReportImage.UsedRows();
                abo.FReportImage.AddRowString("Lane Configurations");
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
                abo.DoReportSetupColumns(TReportType.rptHCM6thTWSCDetail, default(SetOf<TReportOptionsEnum>), node);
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

                storageLength = "-";
                storageType = currentApproach.StorageType(dir);
                if (storageType == SIM_StorageType.STORAGE_LEFT || storageType == SIM_StorageType.STORAGE_RIGHT)
                {
                    if (storageType == SIM_StorageType.STORAGE_LEFT)
                    {
                        side = SIM_LeftRightTypeEnum.SIM_LEFT;
                    }
                    else
                    {
                        side = SIM_LeftRightTypeEnum.SIM_RIGHT;
                    }

                    if (currentApproach.mFStorageLanes[(int)side] < 1)
                    {
                        return storageLength;
                    }

                    if (abo.FReportWriterNet.mIsMetric)
                    {
                        storageLength = Convert.ToString(currentApproach.mStorageLength[(int)side] / 10d);
                    }
                    else
                    {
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
                abo.FReportImage.clear();

                isDataPresent = false;
                for (indx = 1; indx <= 9; indx++)
                {
                    if (node.mApproachs[indx] != null && node.mApproachs[indx].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
                    {
                        abo.FPrintContext.SetTitle2(abo.oCNode.GetIntNameEx(true));
                        abo.FPrintContext.SetTitle("HCM 6th Edition TWSC-Pedestrians");

                        isDataPresent = true;
                        HCM6thTWSC_WriteApproach(node.mApproachs[indx], ref abo.FReportImage);
                        abo.HCM6thTWSC_WriteCrosswalksDetails(node.mApproachs[indx], ref abo.FReportImage);
                    }
                }

                if (isDataPresent)
                {
                    abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
                }
            }
            #endregion
        }
    }
}

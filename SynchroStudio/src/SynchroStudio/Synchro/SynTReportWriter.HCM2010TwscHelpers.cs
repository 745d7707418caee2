/*
 * Builds the pieces of the HCM 2010 two-way stop report that the report writer places into a
 * TSReportImage, plus small value and number helpers. The section writers share one layout
 * pattern: a label column is written and closed with SetSectionBottom and FinishFirstColumn.
 * Further columns are opened with StartColumn and ToSectionTopRow and filled row by row with
 * AddRowString. The section ends with ToSectionBottomRow, StartNewSection and an lfNewSection row
 * format. Lane data reads the two-way stop results in the intersection record and runs each value
 * through the HCM2010_TWSCSupport prefix helpers, which share a by-reference notes flag with the
 * caller. The value helpers return "-" when their input is missing or does not apply.
 */
using System;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;


namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        /// <summary>
        /// Writes one report column per movement for a major approach, or one per lane for a minor
        /// approach, each with a label row followed by capacity, v/c, delay, LOS and queue rows.
        /// The approach is chosen by matching appDirStr against the record names of the four
        /// approaches. The notes flag is passed by reference through every prefix helper, so the
        /// caller sees any change those helpers make to it.
        /// </summary>
        private static void DoRunReport_AppendLaneDataToReport(string appDirStr, ref TSReportImage mReportImage, HCM2010_IntersectionInformationT currentIntersection, ref bool DoWriteLaneDataToReport_bAnyNotesApplicable)
        {
            int appGroup = 0, movStart = 0, numLanesToWrite = 0;
            bool bAllConflictingVolumeInPlatoon = false;
            // Working values for the current movement or lane; they are overwritten on each pass
            // before being formatted.
            double dismissalCapacity = 0, controlDelay = 0, volToCapRatio = 0, dismissalQueue = 0;
            string moveLtrSub = string.Empty;
            HCM2010_ApproachInformationT appQueryInfo;
            HCM2010_MovementInformationT? movQueryInfo;
            movQueryInfo = null;

            bAllConflictingVolumeInPlatoon = false;

            // An empty approach name writes nothing; a name that matches none of the four
            // approaches also falls through both branches and writes nothing.
            if (appDirStr == string.Empty)
            {
                return;
            }

            // Major approaches are tested first, so if a name matched both a major and a minor
            // record, the major (per-movement) layout would be used.
            if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName) || appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach2.recordName))
            {
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
                {
                    appQueryInfo = currentIntersection.majorApproach1;
                    // appGroup offsets into doesMovementExist: majorApproach1 uses entries 0 to 3
                    // and majorApproach2 uses entries 4 to 7, in the order U-turn, left, through,
                    // right.
                    appGroup = 0;
                }
                else
                {
                    appQueryInfo = currentIntersection.majorApproach2;
                    appGroup = 4;
                }
                movStart = 0;
                // i walks the four movements of the approach: 0 is the U-turn, 1 left, 2 through
                // and 3 right; movements flagged as absent are skipped entirely.
                for (int i = movStart; i <= (movStart + 3); i++)
                {
                    if (currentIntersection.doesMovementExist[appGroup + i])
                    {
                        movQueryInfo = null;
                        // "-" is the LOS text only until movement data is found, at which point
                        // the movement's LOS replaces it.
                        moveLtrSub = "-";

                        if (i == 0)
                        {
                            movQueryInfo = appQueryInfo.movementU;
                        }
                        else
                        {
                            if (i == 1)
                            {
                                movQueryInfo = appQueryInfo.movementLeft;
                            }
                            else if (i == 2)
                            {
                                movQueryInfo = appQueryInfo.movementThru;
                            }
                            else if (i == 3)
                            {
                                movQueryInfo = appQueryInfo.movementRight;
                            }
                        }

                        // When no movement record is available the whole method returns, so no
                        // later movement of this approach is written either.
                        if (movQueryInfo != null) //MovementInfo exists
                        {
                            // Capacity is rounded to a whole number with halves going away from
                            // zero, for example 412.5 becomes 413.
                            dismissalCapacity = Math.Round(movQueryInfo.Value._movementCapacity, 0, MidpointRounding.AwayFromZero); //Capacity
                            if (i == 1)
                            {
                                // When a U-turn exists but has no lanes of its own, it shares the
                                // left-turn lane. The left column then shows a combined capacity:
                                // total flow divided by the sum of each movement's
                                // flow-to-capacity ratio.
                                if (currentIntersection.doesMovementExist[appGroup] && appQueryInfo.movementU.numberOfLanes <= 0)
                                {
                                    double uF = appQueryInfo.movementU._flowRate;
                                    double leftF = movQueryInfo.Value._flowRate;
                                    double uC = appQueryInfo.movementU._movementCapacity;
                                    double leftC = movQueryInfo.Value._movementCapacity;
                                    // Example: U flow 20 with capacity 400 and left flow 100 with
                                    // capacity 500 gives (20 + 100) / (0.05 + 0.2) = 120 / 0.25 =
                                    // 480.
                                    dismissalCapacity = Math.Round((uF + leftF) / ((uF / uC) + (leftF / leftC)), 0, MidpointRounding.AwayFromZero); //Capacity
                                }
                            }

                            // The platoon flag is taken from the current movement and changes how
                            // the capacity text is prefixed below.
                            bAllConflictingVolumeInPlatoon = movQueryInfo.Value.isAllConflictingVolumeInPlatoon;
                            controlDelay = movQueryInfo.Value.delay_Movement; //Delay
                            volToCapRatio = movQueryInfo.Value.volumeToCapacityRatio; //V/R Ratio
                            moveLtrSub = movQueryInfo.Value.LOS_Movement.ToString(); //LOS relatd to delay;
                            dismissalQueue = movQueryInfo.Value.QueueLength_Movement; //Queue Length
                        }
                        else
                        {
                            return;
                        }

                        // Left, through and right movements are always written. The U-turn gets
                        // its own column only when it has its own lanes; otherwise its volume is
                        // already reflected in the combined left-turn capacity above.
                        if (i > 0 || movQueryInfo.Value.numberOfLanes > 0)
                        {
                            string movementLabel = DelphiFunctions.SbyteArrayToString(movQueryInfo.Value.recordName);
                            // Each movement starts a fresh column at the top of the section, so
                            // the six rows line up with the label column written earlier.
                            mReportImage.ToSectionTopRow();
                            mReportImage.StartColumn();
                            mReportImage.AddRowString(movementLabel);

                            string capacityText = HCM2010_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, dismissalCapacity, movQueryInfo.Value._flowRate, bAllConflictingVolumeInPlatoon);
                            mReportImage.AddRowString(capacityText);

                            // The v/c ratio is shown with three decimals, delay and queue length
                            // with one.
                            string vcText = HCM2010_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, volToCapRatio, 3);
                            mReportImage.AddRowString(vcText);

                            string delayText = HCM2010_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, controlDelay, 1);
                            mReportImage.AddRowString(delayText);

                            string losText = HCM2010_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, moveLtrSub);
                            mReportImage.AddRowString(losText);

                            string queueText = HCM2010_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, dismissalQueue, 1);
                            mReportImage.AddRowString(queueText);
                        }
                    }
                }
            }
            else if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName) || appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach2.recordName))
            {
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName))
                {
                    appQueryInfo = currentIntersection.minorApproach1;
                }
                else
                {
                    appQueryInfo = currentIntersection.minorApproach2;
                }

                movStart = 0;
                // The number of columns equals the approach's lane count; zero lanes writes no
                // columns.
                numLanesToWrite = appQueryInfo.numberOfLanes;

                // Lane index i runs from 0 to numberOfLanes - 1. The per-lane arrays below must
                // therefore hold at least numberOfLanes entries.
                for (int i = movStart; i <= (movStart + (numLanesToWrite - 1)); i++)
                {
                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();
                    // The lane label is the approach name followed by "Ln" and the 1-based lane
                    // number, so lane index 0 is shown as Ln1.
                    mReportImage.AddRowString(appDirStr + "Ln" + Convert.ToString(i + 1));

                    // Lane capacity is rounded the same way as movement capacity, with halves away
                    // from zero.
                    dismissalCapacity = Math.Round(appQueryInfo.actualCapacity_Lane[i], 0, MidpointRounding.AwayFromZero);    //Lane's capacity
                    controlDelay = appQueryInfo.delayMinorApproach_Lane[i];
                    volToCapRatio = appQueryInfo.volumeToCapacityRatio[i];
                    // The lane LOS is stored as a numeric character code, so it is cast to char to
                    // get the letter text.
                    moveLtrSub = ((char)(appQueryInfo.levelOfService_lane[i])).ToString();
                    dismissalQueue = appQueryInfo.queueLength_Lane[i];

                    // In this branch the platoon flag is never set and keeps its initial false.
                    // The flow rate is passed as 0, so the capacity prefix depends only on the
                    // rounded capacity.
                    string capacityText = HCM2010_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, dismissalCapacity, 0, bAllConflictingVolumeInPlatoon);
                    mReportImage.AddRowString(capacityText);

                    string vcText = HCM2010_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, volToCapRatio, 3);
                    mReportImage.AddRowString(vcText);

                    string delayText = HCM2010_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, controlDelay, 1);
                    mReportImage.AddRowString(delayText);

                    string losText = HCM2010_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, moveLtrSub);
                    mReportImage.AddRowString(losText);

                    string queueText = HCM2010_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, dismissalQueue, 1);
                    mReportImage.AddRowString(queueText);
                }//end for
            }//end if
        }

        /// <summary>
        /// Returns the note to print in place of two-way stop capacity results, or an empty string
        /// when the analysis ran without error. As a side effect, the by-reference input pointer is
        /// filled by InitializeIntersectionData and then used by the calculation.
        /// </summary>
        private static string DoRunReport_GetNotesStringForCapacity(SynchroStudioCore.Models.V12.Core.CoreIntersection currentNode, ref HCM2010_InStructPtrTWSC DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC)
        {
            string Result = string.Empty;
            HCM2010_AWSCSupport awscSupport = new HCM2010_AWSCSupport();
            int iReturn = 0;

            Result = string.Empty; //Initialize the return

            // Any node that is not an unsignalized node is rejected before the all-way-stop check
            // is made.
            if (currentNode is CoreUnsig == false)
            {
                Result = "Two Way Analysis cannot be performed on Signalized Intersection.";
            }
            else if (HCM2010_AWSCSupport.IsCurrentIntersectionAllWayStop(currentNode))
            {
                Result = "Two Way Analysis cannot be performed on an All Way Stop Intersection.";
            }
            else
            {
                // InitializeIntersectionData fills the input pointer and returns a count. Only a
                // positive count is treated as usable input and handed on to the calculation call.
                iReturn = HCM2010_TWSCSupport.InitializeIntersectionData(currentNode, ref DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC);

                if (iReturn > 0)
                {
                    // A return value of 1 from the calculation means it reported an error, whose
                    // message text is read from the input record. Any other value leaves Result
                    // empty, which means no note.
                    if (HCM2010_TWSCSupport.CallTwoWayStopDLL(currentNode, ref DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC, iReturn) == 1)
                    {
                        Result = DelphiFunctions.SbyteArrayToString(DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC.Value.errorMessage);
                    }
                }
                else
                {
                    Result = "No input data to perform Two Way Analysis";
                }
            }//end if

            return Result;
        }//end func: DoGetNotesStringForCapacity

        /// <summary>
        /// Only column 0 carries the intersection delay; every other column gets an empty string. A
        /// stored delay of -1 is shown as "-".
        /// </summary>
        private static String DoRunReport_WriteSystemV2010TWSC_DoGetIntersectionDelay(int col, HCM2010_InStructPtrTWSC DoHCM2010GetIntersectionDelay_hcmInPtrTWSC)
        {
            String Result = string.Empty;

            if (col == 0)
            {
                if (DoHCM2010GetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection == -1)
                {
                    Result = "-";
                }
                else
                {
                    // Delay is converted without rounding or a fixed format, so it prints with
                    // whatever precision the stored value has.
                    Result = System.Convert.ToString(DoHCM2010GetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection);
                }
            }
            else
            {
                Result = string.Empty;
            }//end if
            return Result;
        }//end func: DoGetIntersectionDelay

        /// <summary>
        /// Returns the median storage vehicle count of the approach, but only on the row for the
        /// approach's prime direction; other directions get "-".
        /// </summary>
        private static string DoRunReport_WriteSystemV2010TWSC_DoGetMedianNumberOfVehiclesInStorage(DirectionEnum dir, CoreApproach DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch, HCM2010_InStructPtrTWSC DoHCM2010GetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC)
        {
            string Result = string.Empty;
            HCM2010_ApproachInformationT DoRunReport_DoHCM2010GetMedianNumberOfVehiclesInStorage_dmTemp;
            DoRunReport_DoHCM2010GetCurrentApproach DoRunReport_DoHCM2010GetCurrentApproach = null;
            
            DoRunReport_DoHCM2010GetMedianNumberOfVehiclesInStorage_dmTemp = new HCM2010_ApproachInformationT();
            // Local lookup that turns an approach id into the matching approach record of the
            // two-way stop results. If nothing matches, it returns a newly constructed, empty
            // approach record.
            DoRunReport_DoHCM2010GetCurrentApproach = (HCM2010_InStructPtrTWSC DoHCM2010GetCurrentApproach_hcmInPtrTWSC, int appID) =>
            {
                HCM2010_ApproachInformationT DoRunReport_DoHCM2010GetCurrentApproach_dmTemp;
                DoRunReport_DoHCM2010GetCurrentApproach_dmTemp = new HCM2010_ApproachInformationT();
                int i = 0; string s = string.Empty;

                i = 1;
                while (i <= 9)
                {
                    // Labels are indexed from 0 while approach ids start at 1, so id 2 uses label
                    // index 1.
                    s = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1];
                    // Only the pass where i equals appID compares anything, so the loop reduces to
                    // matching label appID - 1 against the four record names, major approaches
                    // first. Ids outside 1 to 9 and a null pointer both fall through to the empty
                    // record.
                    if ((DoHCM2010GetCurrentApproach_hcmInPtrTWSC != null) && (appID == i))
                    {
                        if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName) == s)
                        {
                            DoRunReport_DoHCM2010GetCurrentApproach_dmTemp = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
                            return DoRunReport_DoHCM2010GetCurrentApproach_dmTemp;
                        }
                        else if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName) == s)
                        {
                            DoRunReport_DoHCM2010GetCurrentApproach_dmTemp = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
                            return DoRunReport_DoHCM2010GetCurrentApproach_dmTemp;
                        }
                        else if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName) == s)
                        {
                            DoRunReport_DoHCM2010GetCurrentApproach_dmTemp = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
                            return DoRunReport_DoHCM2010GetCurrentApproach_dmTemp;
                        }
                        else if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName) == s)
                        {
                            DoRunReport_DoHCM2010GetCurrentApproach_dmTemp = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
                            return DoRunReport_DoHCM2010GetCurrentApproach_dmTemp;
                        }
                    }
                    i++;
                }//end while
                return DoRunReport_DoHCM2010GetCurrentApproach_dmTemp;
            };

            Result = "-";
            DoRunReport_DoHCM2010GetMedianNumberOfVehiclesInStorage_dmTemp = DoRunReport_DoHCM2010GetCurrentApproach(DoHCM2010GetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC, DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch.mApproachId);
            // The lookup runs for every direction, but its result is shown only when dir is the
            // approach's prime direction.
            if ((dir == DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch.FindPrimeDirection()))
            {
                Result = System.Convert.ToString(DoRunReport_DoHCM2010GetMedianNumberOfVehiclesInStorage_dmTemp.numberOfVehiclesInMedianStorage);
            }

            return Result;
        }//end func: DoGetMedianNumberOfVehiclesInStorage

        /// <summary>
        /// Returns the right-turn channelization text for approach index d, but only on the row for
        /// that approach's rightmost direction and only when a lane group exists; otherwise "-".
        /// </summary>
        private static String DoHCM2010_GetRightChannelization(SynchroStudioCore.Models.V12.Core.CoreIntersection DoGetRightChannelization_node, CoreApproach currentApproach, SynLaneGroup DoGetRightChannelization_lngrp, int DoGetRightChannelization_d, DirectionEnum dir)
        {
            String Result = string.Empty;
            SynchroStudioCore.Models.V12.Core.CoreNode myNode;
            int iRChannelTypeID = 0;

            Result = "-";
            myNode = DoGetRightChannelization_node;
            if (null != DoGetRightChannelization_lngrp)
            {
                // Only the rightmost direction of the approach shows a value, so other rows of the
                // same approach stay "-".
                if (myNode.mApproachs[DoGetRightChannelization_d].FindRightestDirection() == dir)
                {
                    // Start signal node check...
                    if ((myNode is CoreUnsig) && (ControlTypeEnum.CIRCLE_CONTROLLER_TYPE == myNode.nodeScenario.mUnsigNodeType) && (currentApproach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE)))
                    {
                        // Reached for a roundabout-controlled unsignalized node whose current
                        // approach has a channel type above RT_CHANNELIZED_FREE; all such
                        // approaches are shown as "Free".
                        Result = "Free";
                    }
                    else
                    {
                        // Finish signal node check...
                        iRChannelTypeID = myNode.mApproachs[DoGetRightChannelization_d].mRightChannelType;
                        // Channel type codes 0 to 4 map to None, Yield, Free, Stop and Signal; any
                        // other code leaves the "-" default.
                        if (iRChannelTypeID == 0)
                        {
                            Result = "None";
                        }
                        else if (iRChannelTypeID == 1)
                        {
                            Result = "Yield";
                        }
                        else if (iRChannelTypeID == 2)
                        {
                            Result = "Free";
                        }
                        else if (iRChannelTypeID == 3)
                        {
                            Result = "Stop";
                        }
                        else if (iRChannelTypeID == 4)
                        {
                            Result = "Signal";
                        }
                    }//end if
                }
            }//end if
            return Result;
        }//end func: DoGetRightChannelization

        private static string DoRunReport_WriteSignals_GetFutureAdjustedFlowRateText(SynLaneGroup currentLaneGroup)
        {
            string Result = string.Empty;

            Result = "-";
            
            if (currentLaneGroup != null)
            {
                // The future adjusted flow rate is rounded to a whole number with halves going
                // away from zero, for example 123.5 becomes "124".
                Result = Convert.ToString(Math.Round((Convert.ToDouble(SynchroStudioCore.Synchro.DataModels.TIA.SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(currentLaneGroup))), MidpointRounding.AwayFromZero));
            }//end if

            return Result;
        }//end func: DoWriteSignals_GetFutureAdjustedFlowRate

        private static String DoHCM2010_GetGrade(DirectionEnum dir, CoreApproach currentApproach)
        {
            String Result = string.Empty;

            Result = "-";
            
            // Grade is shown only on the row for the approach's prime direction, so it appears
            // once per approach.
            if (dir == currentApproach.FindPrimeDirection())
            {
                Result = Convert.ToString(currentApproach.mGrade);
            }//end if

            return Result;
        }//end func: DoWriteSignals_GetGrade

        private static string DoRunReport_WriteSignals_GetHeavyVehiclesPercentText(SynLaneGroup currentLaneGroup)
        {
            string Result = string.Empty;
            Result = "-";

            if (currentLaneGroup != null)
            {
                // Heavy vehicle percent is printed as stored, with no rounding or fixed format.
                Result = Convert.ToString(currentLaneGroup.laneGroupScenario.mHeavyVehicles);
            }//end if

            return Result;
        }//end func: DoWriteSignals_GetHeavyVehiclesPercent

        private static String DoRunReport_WriteSignals_GetHeavyPHFText(SynLaneGroup currentLaneGroup)
        {
            String Result = string.Empty;

            Result = "-";

            if (currentLaneGroup != null)
            {
                // Peak hour factor is printed as stored, with no rounding or fixed format.
                Result = Convert.ToString(currentLaneGroup.laneGroupScenario.mPeakHourFactor);
            }//end if
            return Result;
        }//end func: DoWriteSignals_GetPeakHourFactor

        /// <summary>
        /// Writes the pedestrian approach section: a label column, a blank spacer column and a
        /// value column. The value column holds the approach's direction abbreviation, median
        /// refuge yes or no, approach delay and LOS.
        /// </summary>
        private static void DoRunReport_DoCreateReportHCM2010TWSC_WriteApproach(CoreApproach aAppr, ref TSReportImage mReportImage)
        {
            DoRunReport_DoCreateReportHCM2010TWSC_GetApproachTitle DoCreateReportHCM2010TWSC_WriteApproach_ApproachTitle = null;

            // Maps an approach id to its direction abbreviation. Id 5 and any id outside 1 to 9
            // give an empty title.
            DoCreateReportHCM2010TWSC_WriteApproach_ApproachTitle = (int aApprIndex) =>
            {
                string Result = string.Empty;
                switch (aApprIndex)
                {
                    case 1: Result = "NE"; break;
                    case 2: Result = "NB"; break;
                    case 3: Result = "NW"; break;
                    case 4: Result = "EB"; break;
                    case 6: Result = "WB"; break;
                    case 7: Result = "SE"; break;
                    case 8: Result = "SB"; break;
                    case 9: Result = "SW"; break;
                    default: Result = string.Empty; break;
                }
                return Result;
            };


            /***********************/
            mReportImage.AddRowString("Approach");
            // These four labels follow the "Approach" header row; the value columns below skip
            // that header row so their four values line up with these labels.
            mReportImage.AddRowString("Approach Direction ");
            mReportImage.AddRowString("Median Refuge? ");
            mReportImage.AddRowString("Approach Delay(s)");
            mReportImage.AddRowString("Level of Service");

            // Marks the label column's last row as the section bottom before closing it, so later
            // columns and ToSectionBottomRow refer to this height.
            mReportImage.SetSectionBottom();
            mReportImage.FinishFirstColumn();

            try
            {
                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();
                // Skipping one row leaves the header row empty in this column, aligning the next
                // four rows with the four labels.
                mReportImage.SkipRows(1);

                // A spacer column of four blank rows keeps the values in the third column.
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);


                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();
                mReportImage.SkipRows(1);


                // The id is resolved through the local title map, so an approach without a mapped
                // id shows an empty direction.
                mReportImage.AddRowString(DoCreateReportHCM2010TWSC_WriteApproach_ApproachTitle(aAppr.mApproachId));

                if (aAppr.GetHCM2010TWSCMedianPresent())
                {
                    mReportImage.AddRowString("Yes");
                }
                else
                {
                    mReportImage.AddRowString("No");
                }

                // Delay is shown with one decimal, for example 12.36 is written as "12.4".
                mReportImage.AddRowString(string.Format("{0:0.0}", aAppr.approachScenario.dHCM2010TWSCPedApproachDelay));

                mReportImage.AddRowString(aAppr.approachScenario.strHCM2010TWSCPedApproachLOS);

            }
            catch (Exception ex)
            {
                // A failure while writing values is passed to the shared exception handler. The
                // section is still closed afterwards, so the report layout continues from a
                // consistent state.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSC_WriteApproach", TExceptionLevel.elError, "Main");
            }

            // Moves to the section bottom and opens a new section marked with the lfNewSection row
            // format, ready for the next block of rows.
            mReportImage.ToSectionBottomRow();
            mReportImage.StartNewSection();
            mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
        }//end sub: DoCreateReportHCM2010TWSC_WriteApproach

        /// <summary>
        /// Writes the crosswalk section: a label column, a blank spacer column, a value column for
        /// the main crosswalk, and a second pair of columns for the additional crosswalk when a
        /// median is present.
        /// </summary>
        private static void DoRunReport_DoCreateReportHCM2010TWSC_WriteCrosswalks(CoreApproach aAppr, 
            ref TSReportImage mReportImage)
        {
            bool bWriteAdditionalData = false;

            // Two extra rows for pedestrian volume and group critical headway are needed when
            // either crosswalk shown has pedestrian platooning. The additional crosswalk counts
            // only when a median is present.
            bWriteAdditionalData = aAppr.GetHCM2010TWSCMainPedestrianPlatooning()
                || (aAppr.GetHCM2010TWSCMedianPresent() && aAppr.GetHCM2010TWSCAdditionalPedestrianPlatooning());


            /***********************/
            mReportImage.AddRowString("Crosswalk");
            // The length label follows the network's unit setting; the value column below uses the
            // same test to choose its scaling.
            if (NetManagerHelper.gNetManager.NetIsMetric())
            {
                mReportImage.AddRowString("Length (m)");
            }
            else
            {
                mReportImage.AddRowString("Length (ft)");
            }
            mReportImage.AddRowString("Lanes Crossed");
            mReportImage.AddRowString("Veh Vol Crossed");
            mReportImage.AddRowString("Yield Rate(%)");
            mReportImage.AddRowString("Ped Platooning");
            // With extra data there are two indented rows, otherwise a single blank row. The value
            // columns reproduce this row count exactly so all later rows stay aligned.
            if (bWriteAdditionalData)
            {
                mReportImage.AddRowString("    Ped Vol Crossed (p/h)");
                mReportImage.AddRowString("    Group Critical Headway (s)");
            }
            else
            {
                // The label column is 14 rows with the extra data and 13 without, counting the
                // header and the trailing blank row.
                mReportImage.AddRowString(string.Empty);
            }
            mReportImage.AddRowString("Critical Headway (s)");
            mReportImage.AddRowString("Prob of Delayed Crossing");
            mReportImage.AddRowString("Prob of Blocked Lane");
            mReportImage.AddRowString("Delay for adq Gap");
            mReportImage.AddRowString("Avg Ped Delay (s)");
            mReportImage.AddRowString(string.Empty);

            // The label column's last row becomes the section bottom before the column is closed,
            // and later columns are drawn against that height.
            mReportImage.SetSectionBottom();
            mReportImage.FinishFirstColumn();

            try
            {
                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();

                // Spacer column of 13 blank rows separating the labels from the main crosswalk
                // values.
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);
                mReportImage.AddRowString(string.Empty);

                mReportImage.ToSectionTopRow();
                mReportImage.StartColumn();

                // This empty row sits beside the "Crosswalk" header so the first value lands on
                // the length row.
                mReportImage.AddRowString(string.Empty);

                if (NetManagerHelper.gNetManager.NetIsMetric())
                {
                    // For metric networks the stored crosswalk length is divided by 10 before
                    // display; otherwise it is printed as returned.
                    mReportImage.AddRowString((aAppr.GetHCM2010TWSCMainCrossWalkLength(false) / 10).ToString());
                }
                else
                {
                    mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrossWalkLength(false).ToString());
                }


                mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrosswalkThroughLanesCrossed().ToString());

                mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrosswalkVehicularVolumeCrossed().ToString());

                mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainYieldRate().ToString());

                // With platooning, the two extra rows hold the pedestrian volume and the group
                // critical headway, the headway with two decimals.
                if (aAppr.GetHCM2010TWSCMainPedestrianPlatooning())
                {
                    mReportImage.AddRowString("Yes");
                    mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainPedestrianVolume().ToString());
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.fHCM2010TWSCMainGroupCriticalHeadway));
                }
                else
                {
                    mReportImage.AddRowString("No");
                    // Without platooning on this crosswalk, blank rows fill the same space the
                    // label column reserved, two rows if the extra labels were written and one if
                    // not.
                    if (bWriteAdditionalData)
                    {
                        mReportImage.AddRowString(string.Empty);
                        mReportImage.AddRowString(string.Empty);
                    }
                    else
                    {
                        mReportImage.AddRowString(string.Empty);
                    }
                }

                // The remaining values are shown with two decimals, for example 4.5 becomes
                // "4.50".
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainCriticalHeadway));

                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainProbDelayedCrossing));

                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainProbBlockedLane));

                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainDelayForAdqGap));

                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCMainAvgPedDelay));
                
                mReportImage.AddRowString(string.Empty);

            }
            catch (Exception ex)
            {
                // A failure while writing the main crosswalk values goes to the shared exception
                // handler. The additional crosswalk and the section close still run afterwards.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSC_WriteCrosswalks", TExceptionLevel.elError, "Main");
            }

            // The second crosswalk is written only when the approach has a median; it mirrors the
            // main crosswalk rows using the additional-crosswalk values.
            if (aAppr.GetHCM2010TWSCMedianPresent())
            {
                try
                {
                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();

                    // Spacer column of 12 blank rows before the additional crosswalk values.
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);


                    // Unlike the main crosswalk, this block moves to the section top before
                    // starting the value column, and the value column again begins with an empty
                    // header row.
                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();

                    mReportImage.AddRowString(string.Empty);

                    if (NetManagerHelper.gNetManager.NetIsMetric())
                    {
                        // Same metric scaling as the main crosswalk: the stored length is divided
                        // by 10 for metric networks.
                        mReportImage.AddRowString((aAppr.GetHCM2010TWSCAdditionalCrossWalkLength(false) / 10).ToString());
                    }
                    else
                    {
                        mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrossWalkLength(false).ToString());
                    }

                    mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed().ToString());

                    mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed().ToString());

                    mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalYieldRate().ToString());

                    if (aAppr.GetHCM2010TWSCAdditionalPedestrianPlatooning())
                    {
                        mReportImage.AddRowString("Yes");
                        mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalPedestrianVolume().ToString());
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.fHCM2010TWSCAdditionalGroupCriticalHeadway));
                    }
                    else
                    {
                        mReportImage.AddRowString("No");
                        // The filler row count follows bWriteAdditionalData, matching the label
                        // column even when only the main crosswalk has platooning.
                        if (bWriteAdditionalData)
                        {
                            mReportImage.AddRowString(string.Empty);
                            mReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            mReportImage.AddRowString(string.Empty);
                        }
                    }

                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalCriticalHeadway));

                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalProbDelayedCrossing));

                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalProbBlockedLane));

                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalDelayForAdqGap));

                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM2010TWSCAdditionalAvgPedDelay));
                    mReportImage.AddRowString(string.Empty);

                }
                catch (Exception ex)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010TWSC_WriteCrosswalks", TExceptionLevel.elError, "Main");
                }
            }
            // Closes the crosswalk section and opens the next one with the lfNewSection row
            // format.
            mReportImage.ToSectionBottomRow();
            mReportImage.StartNewSection();
            mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
        }//end sub: DoCreateReportHCM2010TWSC_WriteCrosswalks

        /// <summary>
        /// Turns a distance, a travel time and a segment count into a class number from 1 to 4. It
        /// first computes a rounded speed figure i, then maps higher i to a lower class number.
        /// </summary>
        private static Int32 DoRunReport_TWSCT_DRUN_FindClass(Int32 DoFindClass_dist, Int32 DoFindClass_time, Int32 DoFindClass_segs, bool bMet)
        {
            Int32 Result = 0;

            Int32 i = 0;

            // A zero time gives i = 0, which lands in class 4 and avoids dividing by zero.
            if (DoFindClass_time == 0)
            {
                i = 0;
            }
            else
            {
                if (bMet)
                {
                    // Metric branch: dist / time is scaled by 36000, then divided by 10000 and by
                    // 1.6. Example: dist 10000, time 100 gives 100 * 36000 / 10000 / 1.6 = 225, so
                    // class 1.
                    i = Convert.ToInt32(Math.Round((((Convert.ToDouble(DoFindClass_dist) / Convert.ToDouble(DoFindClass_time)) * 36000.0) / 10000.0) / 1.6, MidpointRounding.AwayFromZero));
                }
                else
                {
                    // Imperial branch: dist / time is scaled by 36000 and divided by 5280.
                    // Example: dist 2640, time 1000 gives 2.64 * 36000 / 5280 = 18, so class 4.
                    i = Convert.ToInt32(Math.Round((((Convert.ToDouble(DoFindClass_dist) / Convert.ToDouble(DoFindClass_time)) * 36000.0) / 5280.0), MidpointRounding.AwayFromZero));
                }
            }//end if
            // A zero segment count is treated as 1 so the per-segment distance below never divides
            // by zero.
            if (DoFindClass_segs == 0)
            {
                DoFindClass_segs = 1;
            }//end if

            // i from 0 to 29 gives class 4, 30 to 35 gives class 3 or 4, 36 to 45 gives class 2,
            // and anything else gives class 1.
            switch (i)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                    Result = 4;
                    break;
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                    // In the 30 to 35 band, short average segments drop the result to class 4. The
                    // average is an integer division of dist by segs, compared with 2000 for
                    // metric and 660 for imperial.
                    Result = 3;
                    if (bMet)
                    {
                        if ((DoFindClass_dist / DoFindClass_segs) < 2000)
                        {
                            Result = 4;
                        }
                    }
                    else
                    {
                        // Example: dist 4224, time 900 gives i = 4224 / 900 * 36000 / 5280 = 32.
                        // With 8 segments the average is 528, below 660, so class 4; with 4
                        // segments it is 1056, so class 3.
                        if ((DoFindClass_dist / DoFindClass_segs) < 660)
                        {
                            Result = 4;
                        }
                    }
                    break;
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                    Result = 2;
                    break;
                default:
                    // Speed figures above 45 fall here and give class 1.
                    Result = 1;
                    break;
            }//end switch

            return Result;
        }//end func: DRUN_FindClass

        /// <summary>
        /// Rounds Value to the given number of decimals by scaling with 10 to the power Decimals,
        /// adding 0.5, truncating to int and scaling back. Value is passed by reference but is only
        /// read.
        /// </summary>
        private static Double DoRunReport_WriteLaneGroups_TWSCT_DRUN_ROUND(ref Double Value, Int32 Decimals)
        {
            int i = 0;
            double Factor = 0;

            Factor = 1;
            // Decimals 0 and 1 use fixed factors. Larger counts multiply by 10 once per decimal,
            // so 3 gives 1000; a negative count leaves the factor at 1.
            switch (Decimals)
            {
                case 0:
                    Factor = 1;
                    break;
                case 1:
                    Factor = 10;
                    break;
                default:
                    i = 1;
                    while (i <= Decimals)
                    {
                        Factor *= 10;
                        i++;
                    }//end while
                    break;
            }//end switch
            // The division is done in double because Factor is double. Example: 2.346 with 2
            // decimals gives (int)(234.6 + 0.5) = 235, then 235 / 100 = 2.35.
            return (int)((Value * Factor) + 0.5) / Factor;
        }//end func: DoWriteLaneGroups_DRUN_ROUND
    }
}

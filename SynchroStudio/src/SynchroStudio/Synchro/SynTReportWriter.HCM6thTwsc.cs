/*
 * Turns HCM 6th edition two-way analysis results into report text and rows of a TSReportImage.
 * DoHCM6thIsCurrentNodeTwoWayCompliant rejects signalized and all-way-stop nodes, then fills an
 * HCM6th_InStructPtrTWSC and runs the two-way analysis, returning an error message. The other
 * readers take the same structure type by ref and turn approaches, movements, lanes and the
 * intersection delay into strings. Results that get a note symbol such as "~", "*" or "$" also set
 * a caller-owned ref flag, so the caller knows a notes footer is needed. Input helpers return "-"
 * when there is no lane group or the row is not the approach's own direction.
 */
using System;
using System.Data.Common;
using DevExpress.Utils.CommonDialogs;
using DevExpress.XtraReports.UI;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            /// <summary>
            /// Picks one movement of the approach by its one-letter code and hands it to an
            /// HCM6thApproachScope writer. The writer is called through a delegate, so the scope's
            /// owner and current approach must be set first. A code other than "U", "L", "T" or "R"
            /// writes nothing and leaves both ref flags unchanged.
            /// </summary>
            internal void DoWriteCurrentApproachMovement(HCM6thApproachInformationT currentApproach, ref TSReportImage mReportImage, string laneDirStr, string appDirStr, string approachName, ref bool hasAnyMovementOccured, ref bool DoWriteCurrentApproachDataToReport_bAnyNotesApplicable)
            {
                // The scope carries this builder as owner and the approach being written, so the
                // bound writer can reach both without extra parameters.
                HCM6thApproachScope approachScope = new() { owner = this };
                approachScope.currentApproach = currentApproach;
                DoRunReport_DoWriteCurrentHCM6thMovementDataToReport writeMovement = new(approachScope.DoWriteCurrentMovementDataToReport);

                // Codes are matched exactly and case-sensitively, so "u" or " U" falls through
                // every branch and writes nothing.
                if (laneDirStr == "U")
                {
                    writeMovement(approachScope.currentApproach.movementU, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, approachScope.currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                    return;
                }

                if (laneDirStr == "L")
                {
                    writeMovement(approachScope.currentApproach.movementLeft, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, approachScope.currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                    return;
                }

                if (laneDirStr == "T")
                {
                    writeMovement(approachScope.currentApproach.movementThru, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, approachScope.currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                    return;
                }

                if (laneDirStr == "R")
                {
                    writeMovement(approachScope.currentApproach.movementRight, ref mReportImage, ref hasAnyMovementOccured, approachName, appDirStr, approachScope.currentApproach, ref DoWriteCurrentApproachDataToReport_bAnyNotesApplicable);
                }
            }

            /// <summary>
            /// Formats a movement capacity. Negative sentinels come first: -2 gives "~" and sets
            /// the notes flag, and -1 gives "-" with no note. Any other value is rounded half away
            /// from zero. It gets "~ " when it is below the flow rate, and "*" in front when all
            /// conflicting volume is in a platoon. Example: capacity 412.5, flow 500 and platoon
            /// true give "*~ 413", with the flag set.
            /// </summary>
            internal string GetCapacity(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool GetCapacity_bAnyNotesApplicable)
            {
                string result = string.Empty;

                if (inputCapacity == -2d)
                {
                    GetCapacity_bAnyNotesApplicable = true;
                    return "~";
                }

                if (inputCapacity == -1d)
                {
                    return "-";
                }

                // Zero is handled on its own so that a zero capacity prints "0" without the "~"
                // note, even though 0 is below any positive flow rate.
                if (inputCapacity == 0d)
                {
                    result = Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
                }
                else if (inputCapacity < inputFlowRate)
                {
                    result = "~ " + Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
                    GetCapacity_bAnyNotesApplicable = true;
                }
                else
                {
                    result = Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
                }

                // The asterisk is added last, so it sits in front of a tilde prefix, as in "*~
                // 413".
                if (isAllConflictingVolumeInPlatoon && result != string.Empty)
                {
                    result = "*" + result;
                    GetCapacity_bAnyNotesApplicable = true;
                }

                return result;
            }

            /// <summary>
            /// Formats an approach control delay. With no movements the result is the dash
            /// constant, whatever the delay is. Otherwise -2 gives "~" and sets the flag, and -1
            /// gives an empty string. Values above 300 get "$ " and set the flag. The number is not
            /// rounded, so 312.46 gives "$ 312.46" and 300 itself gets no prefix.
            /// </summary>
            internal string GetApproachControlDelay(double currentApproachControlDelay, ref bool GetApproachControlDelay_bAnyNotesApplicable, int numMovements)
            {
                string result = string.Empty;

                if (numMovements > 0)
                {
                    if (currentApproachControlDelay == -2d)
                    {
                        GetApproachControlDelay_bAnyNotesApplicable = true;
                        return "~";
                    }

                    if (currentApproachControlDelay == -1d)
                    {
                        return string.Empty;
                    }

                    if (currentApproachControlDelay > 300d)
                    {
                        result = "$ ";
                        GetApproachControlDelay_bAnyNotesApplicable = true;
                    }

                    result += Convert.ToString(currentApproachControlDelay);
                }
                else
                {
                    result = CommonConstants.SYMBOL_DASH;
                }

                return result;
            }

            /// <summary>
            /// Writes one report column per existing major-street movement, or one per minor-street
            /// lane, for the approach whose record name equals appDirStr. Each column holds name,
            /// capacity, v/c, delay, LOS and queue length, formatted by the HCM6th_TWSCSupport
            /// prefix helpers, which may set the notes flag. An empty or unmatched name writes
            /// nothing.
            /// </summary>
            internal void DoWriteLaneDataToReport(string appDirStr, ref TSReportImage mReportImage, HCM6th_IntersectionInformationT currentIntersection, ref bool DoWriteLaneDataToReport_bAnyNotesApplicable)
            {
                int movementOffset = 0;
                int laneCount = 0;
                bool isAllConflictingVolumeInPlatoon = false;
                double capacity = 0d;
                double delay = 0d;
                double vcRatio = 0d;
                double queueLength = 0d;
                string los = string.Empty;
                string movementName = string.Empty;
                HCM6thApproachInformationT approach;
                HCM6th_MovementInformationT? movement = null;
                double uTurnFlowRate = 0d;
                double leftFlowRate = 0d;
                double uTurnCapacity = 0d;
                double leftCapacity = 0d;

                if (appDirStr == string.Empty)
                {
                    return;
                }

                // Major approaches are checked before minor ones. If a name matched both, the
                // major layout would be used, because that branch returns at its end.
                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName) || appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach2.recordName))
                {
                    if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.majorApproach1.recordName))
                    {
                        approach = currentIntersection.majorApproach1;
                        // doesMovementExist is one flat array: slots 0 to 3 belong to
                        // majorApproach1 and slots 4 to 7 to majorApproach2, each in U, left,
                        // through, right order.
                        movementOffset = 0;
                    }
                    else
                    {
                        approach = currentIntersection.majorApproach2;
                        movementOffset = 4;
                    }

                    // movementIndex follows the same U, left, through, right order, so offset plus
                    // index addresses this approach's existence flag.
                    for (int movementIndex = 0; movementIndex <= 3; movementIndex++)
                    {
                        if (!currentIntersection.doesMovementExist[movementOffset + movementIndex])
                        {
                            continue;
                        }

                        movement = null;
                        los = "-";

                        if (movementIndex == 0)
                        {
                            movement = approach.movementU;
                        }
                        else if (movementIndex == 1)
                        {
                            movement = approach.movementLeft;
                        }
                        else if (movementIndex == 2)
                        {
                            movement = approach.movementThru;
                        }
                        else if (movementIndex == 3)
                        {
                            movement = approach.movementRight;
                        }

                        if (movement.HasValue)
                        {
                            capacity = movement.Value._movementCapacity;

                            // A U-turn with no lane of its own shares the left lane. The left
                            // column then shows a flow-weighted shared capacity
                            // (vU+vL)/(vU/cU+vL/cL). Example: vU=20, vL=180, cU=400, cL=600 gives
                            // 200/(0.05+0.3) ≈ 571.4.
                            if (movementIndex == 1 && currentIntersection.doesMovementExist[movementOffset] && approach.movementU.numberOfLanes <= 0)
                            {
                                uTurnFlowRate = approach.movementU._flowRate;
                                leftFlowRate = movement.Value._flowRate;
                                uTurnCapacity = approach.movementU._movementCapacity;
                                leftCapacity = movement.Value._movementCapacity;
                                capacity = (uTurnFlowRate + leftFlowRate) / (uTurnFlowRate / uTurnCapacity + leftFlowRate / leftCapacity);
                            }

                            isAllConflictingVolumeInPlatoon = movement.Value.isAllConflictingVolumeInPlatoon;
                            delay = movement.Value.delay_Movement;
                            vcRatio = movement.Value.volumeToCapacityRatio;
                            los = movement.Value.LOS_Movement.ToString();
                            queueLength = movement.Value.QueueLength_Movement;
                        }
                        else
                        {
                            return;
                        }

                        // The U-turn gets its own column only when it has lanes. Otherwise its
                        // capacity has already been folded into the left-turn column.
                        if (movementIndex != 0 || movement.Value.numberOfLanes > 0)
                        {
                            movementName = DelphiFunctions.SbyteArrayToString(movement.Value.recordName);
                            mReportImage.ToSectionTopRow();
                            mReportImage.StartColumn();
                            mReportImage.AddRowString(movementName);
                            // Capacity goes to the prefix helper unrounded here, with the
                            // movement's own flow rate. For a shared left turn this is the left
                            // flow only, not the combined flow.
                            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, movement.Value._flowRate, isAllConflictingVolumeInPlatoon));
                            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, vcRatio, 3));
                            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
                            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, los));
                            mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
                        }
                    }

                    return;
                }

                if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName) || appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach2.recordName))
                {
                    if (appDirStr == DelphiFunctions.SbyteArrayToString(currentIntersection.minorApproach1.recordName))
                    {
                        approach = currentIntersection.minorApproach1;
                    }
                    else
                    {
                        approach = currentIntersection.minorApproach2;
                    }

                    // Minor approaches are reported lane by lane. A lane count of zero or less
                    // writes no columns.
                    laneCount = approach.numberOfLanes;

                    for (int laneIndex = 0; laneIndex <= laneCount - 1; laneIndex++)
                    {
                        mReportImage.ToSectionTopRow();
                        mReportImage.StartColumn();
                        // Lane columns are titled from the approach name plus "Ln" and a 1-based
                        // lane number, e.g. appDirStr "NB" gives "NBLn1".
                        mReportImage.AddRowString(string.Concat(appDirStr, "Ln", Convert.ToString(laneIndex + 1)));
                        // Capacity is rounded half away from zero before formatting. The flow rate
                        // passed is 0, and the platoon flag is still false, because only the major
                        // branch ever sets it.
                        capacity = Math.Round(approach.actualCapacity_Lane[laneIndex], 0, MidpointRounding.AwayFromZero);
                        delay = approach.delayMinorApproach_Lane[laneIndex];
                        vcRatio = approach.volumeToCapacityRatio[laneIndex];
                        // The lane LOS is stored as a numeric character code and is cast to char
                        // to get the letter.
                        los = ((char)approach.levelOfService_lane[laneIndex]).ToString();
                        queueLength = approach.queueLength_Lane[laneIndex];
                        mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_Capacity(ref DoWriteLaneDataToReport_bAnyNotesApplicable, capacity, 0d, isAllConflictingVolumeInPlatoon));
                        mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_VCRatio(ref DoWriteLaneDataToReport_bAnyNotesApplicable, vcRatio, 3));
                        mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_Delay(ref DoWriteLaneDataToReport_bAnyNotesApplicable, delay, 1));
                        mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_LOS(ref DoWriteLaneDataToReport_bAnyNotesApplicable, los));
                        mReportImage.AddRowString(HCM6th_TWSCSupport.PrefixSymbols_QueueLength(ref DoWriteLaneDataToReport_bAnyNotesApplicable, queueLength, 1));
                    }
                }
            }

            /// <summary>
            /// Returns an empty string when two-way analysis can run and succeeded, otherwise the
            /// reason it cannot. Checks run in order: not a CoreUnsig node, then all-way stop, then
            /// input count from InitializeIntersectionData, then the analysis call. Only a return
            /// of 1 from CallTwoWayStopDLL is treated as failure, with the text read from the
            /// structure's errorMessage bytes. The ref structure is filled as a side effect.
            /// </summary>
            internal string DoHCM6thIsCurrentNodeTwoWayCompliant(CoreIntersection currentNode, ref HCM6th_InStructPtrTWSC DoHCM6thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC)
            {
                int inputCount = 0;
                string errorMessage = string.Empty;

                if (!(currentNode is CoreUnsig))
                {
                    errorMessage = "Two Way Analysis cannot be performed on Signalized Intersection.";
                }
                else if (HCM6th_AWSCSupport.IsCurrentIntersectionAllWayStop(currentNode))
                {
                    errorMessage = "Two Way Analysis cannot be performed on an All Way Stop Intersection.";
                }
                else
                {
                    inputCount = HCM6th_TWSCSupport.InitializeIntersectionData(currentNode, ref DoHCM6thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC);

                    // A count of zero means no inputs were gathered, so the analysis is not called
                    // at all.
                    if (inputCount > 0)
                    {
                        if (HCM6th_TWSCSupport.CallTwoWayStopDLL(currentNode, ref DoHCM6thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC, inputCount) == 1)
                        {
                            errorMessage = DelphiFunctions.SbyteArrayToString(DoHCM6thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC.Value.errorMessage);
                        }
                    }
                    else
                    {
                        errorMessage = "No input data to perform Two Way Analysis";
                    }
                }

                return errorMessage;
            }

            /// <summary>
            /// Only column 0 carries the intersection delay; every other column returns an empty
            /// string. The -1 sentinel prints "-", and other values print unrounded.
            /// </summary>
            internal string DoHCM6thGetIntersectionDelay(int col, ref HCM6th_InStructPtrTWSC DoHCM6thGetIntersectionDelay_hcmInPtrTWSC)
            {
                string result = string.Empty;

                if (col == 0)
                {
                    if (DoHCM6thGetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection == -1d)
                    {
                        result = "-";
                    }
                    else
                    {
                        result = Convert.ToString(DoHCM6thGetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection);
                    }
                }

                return result;
            }

            /// <summary>
            /// Returns the approach's vehicles-in-median-storage count, but only on the row for the
            /// approach's prime direction. Other directions get "-". If no approach matches the id,
            /// the default structure yields "0" on the prime row.
            /// </summary>
            internal string DoHCM6thGetMedianNumberOfVehiclesInStorage(DirectionEnum dir, CoreApproach DoHCM6thGetMedianNumberOfVehiclesInStorage_apprch, ref HCM6th_InStructPtrTWSC DoHCM6thGetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC)
            {
                string result = "-";
                HCM6thApproachInformationT approach;

                // The lookup delegate is created once and cached in getCurrentApproachHCM6th, so
                // later calls reuse the same instance.
                DoRunReport_DoHCM6thGetCurrentApproach getCurrentApproach = getCurrentApproachHCM6th;
                if (getCurrentApproach == null)
                {
                    getCurrentApproach = new DoRunReport_DoHCM6thGetCurrentApproach(DoHCM6thGetCurrentApproach);
                    getCurrentApproachHCM6th = getCurrentApproach;
                }

                approach = getCurrentApproach(ref DoHCM6thGetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC, DoHCM6thGetMedianNumberOfVehiclesInStorage_apprch.mApproachId);

                if (dir == DoHCM6thGetMedianNumberOfVehiclesInStorage_apprch.FindPrimeDirection())
                {
                    result = Convert.ToString(approach.numberOfVehiclesInMedianStorage);
                }

                return result;
            }

            /// <summary>
            /// Finds the analysis approach whose record name equals the world-point label for
            /// appID, taken from APPROACH_WORLD_POINT_LABELS at index appID-1. Only the loop pass
            /// where approachIndex equals appID does any work. The four approaches are tried as
            /// major1, major2, minor1, minor2. A null pointer, an id outside 1 to 9, or no name
            /// match returns the default structure.
            /// </summary>
            internal HCM6thApproachInformationT DoHCM6thGetCurrentApproach(ref HCM6th_InStructPtrTWSC DoHCM6thGetCurrentApproach_hcmInPtrTWSC, int appID)
            {
                HCM6thApproachInformationT result = default;
                string approachLabel = string.Empty;

                for (int approachIndex = 1; approachIndex <= 9; approachIndex++)
                {
                    approachLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachIndex - 1];

                    if (DoHCM6thGetCurrentApproach_hcmInPtrTWSC != null && appID == approachIndex)
                    {
                        if (DelphiFunctions.SbyteArrayToString(DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName) == approachLabel)
                        {
                            return DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
                        }

                        if (DelphiFunctions.SbyteArrayToString(DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName) == approachLabel)
                        {
                            return DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
                        }

                        if (DelphiFunctions.SbyteArrayToString(DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName) == approachLabel)
                        {
                            return DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
                        }

                        if (DelphiFunctions.SbyteArrayToString(DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName) == approachLabel)
                        {
                            return DoHCM6thGetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Describes right-turn channelization, but only for the rightmost-direction row of
            /// approach d and only when a lane group exists; otherwise the result is "-". At a
            /// roundabout-type unsignalized node, a channel type above RT_CHANNELIZED_FREE on
            /// currentApproach reports "Free". Otherwise the type of node.mApproachs[d] maps 0 to 4
            /// onto None, Yield, Free, Stop, Signal. Any other value stays "-".
            /// </summary>
            internal string DoGetRightChannelization(CoreIntersection DoGetRightChannelization_node, CoreApproach currentApproach, SynLaneGroup DoGetRightChannelization_lngrp, int DoGetRightChannelization_d, DirectionEnum dir)
            {
                string result = "-";
                CoreNode node = DoGetRightChannelization_node;
                int rightChannelType = 0;

                if (DoGetRightChannelization_lngrp != null && node.mApproachs[DoGetRightChannelization_d].FindRightestDirection() == dir)
                {
                    if (node is CoreUnsig && node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE && currentApproach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                    {
                        result = "Free";
                    }
                    else
                    {
                        rightChannelType = node.mApproachs[DoGetRightChannelization_d].mRightChannelType;

                        if (rightChannelType == 0)
                        {
                            result = "None";
                        }
                        else if (rightChannelType == 1)
                        {
                            result = "Yield";
                        }
                        else if (rightChannelType == 2)
                        {
                            result = "Free";
                        }
                        else if (rightChannelType == 3)
                        {
                            result = "Stop";
                        }
                        else if (rightChannelType == 4)
                        {
                            result = "Signal";
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Rounds the lane group's future adjusted flow rate half away from zero to a whole
            /// number, e.g. 247.5 gives "248". Without a lane group the result is "-".
            /// </summary>
            internal string DoGetFutureAdjustedFlowRate(SynLaneGroup currentLaneGroup)
            {
                string result = "-";

                if (currentLaneGroup != null)
                {
                    result = Convert.ToString(Math.Round(Convert.ToDouble(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(currentLaneGroup)), MidpointRounding.AwayFromZero));
                }

                return result;
            }

            /// <summary>
            /// Grade belongs to the approach, so it is printed only on the prime-direction row and
            /// the other rows show "-".
            /// </summary>
            internal string DoGetGrade(DirectionEnum dir, CoreApproach currentApproach)
            {
                string result = "-";

                if (dir == currentApproach.FindPrimeDirection())
                {
                    result = Convert.ToString(currentApproach.mGrade);
                }

                return result;
            }

            /// <summary>
            /// The heavy-vehicle value is printed as stored, with no rounding. A missing lane group
            /// gives "-".
            /// </summary>
            internal string DoGetHeavyVehicles(SynLaneGroup currentLaneGroup)
            {
                string result = "-";

                if (currentLaneGroup != null)
                {
                    result = Convert.ToString(currentLaneGroup.laneGroupScenario.mHeavyVehicles);
                }

                return result;
            }

            /// <summary>
            /// The peak hour factor is printed as stored. A missing lane group gives "-".
            /// </summary>
            internal string DoGetPeakHourFactor(SynLaneGroup currentLaneGroup)
            {
                string result = "-";

                if (currentLaneGroup != null)
                {
                    result = Convert.ToString(currentLaneGroup.laneGroupScenario.mPeakHourFactor);
                }

                return result;
            }

            /// <summary>
            /// Writes the pedestrian section for one approach in three columns: row labels, a blank
            /// spacer column, then values. The values are direction title, median refuge Yes/No,
            /// pedestrian delay to one decimal, and LOS. The title lambda maps ids 1 to 4 and 6 to
            /// 9 to compass codes, and any other id to an empty string.
            /// </summary>
            internal void HCM6thTWSC_WriteApproach(CoreApproach aAppr, ref TSReportImage mReportImage)
            {
                DoRunReport_GetApproachTitle getApproachTitle = (int aApprIndex) =>
                {
                    switch (aApprIndex)
                    {
                        case 1:
                            return "NE";
                        case 2:
                            return "NB";
                        case 3:
                            return "NW";
                        case 4:
                            return "EB";
                        case 6:
                            return "WB";
                        case 7:
                            return "SE";
                        case 8:
                            return "SB";
                        case 9:
                            return "SW";
                        default:
                            return string.Empty;
                    }
                };

                mReportImage.AddRowString("Approach");
                mReportImage.AddRowString("Approach Direction ");
                mReportImage.AddRowString("Median Refuge? ");
                mReportImage.AddRowString("Approach Delay(s)");
                mReportImage.AddRowString("Level of Service");
                mReportImage.SetSectionBottom();
                mReportImage.FinishFirstColumn();

                try
                {
                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();
                    // Skipping one row lines each value up with its label below the "Approach"
                    // header row; the four empty strings fill the spacer column.
                    mReportImage.SkipRows(1);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);
                    mReportImage.AddRowString(string.Empty);

                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();
                    mReportImage.SkipRows(1);
                    mReportImage.AddRowString(getApproachTitle(aAppr.mApproachId));

                    if (aAppr.GetHCM6thTWSCMedianPresent())
                    {
                        mReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        mReportImage.AddRowString("No");
                    }

                    // "{0:0.0}" rounds to one decimal, e.g. 12.35 gives "12.4", using the current
                    // culture's decimal separator.
                    mReportImage.AddRowString(string.Format("{0:0.0}", aAppr.approachScenario.dHCM6thTWSCPedApproachDelay));
                    mReportImage.AddRowString(aAppr.approachScenario.strHCM6thTWSCPedApproachLOS);
                }
                catch (Exception ex)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thTWSC_WriteApproach", TExceptionLevel.elError, "Main");
                }

                // Closing the section comes after the try/catch, so the report layout continues
                // whenever the exception handler returns instead of throwing.
                mReportImage.ToSectionBottomRow();
                mReportImage.StartNewSection();
                mReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            }
        }
    }
}

/*
 * Presents two-way-stop results for one lane slot of one approach. UpdateHCMCalcs fills
 * HCMInPtrTWSC from the node, then passes the returned lane count to the two-way-stop call, which
 * writes its results into the same record. Each display property first locates the approach. If
 * the approach's record name matches a major approach, GetMoveInfo picks the movement for
 * IntersectionLaneId. Otherwise a matching minor approach is read through per-lane arrays indexed
 * by IntersectionLaneId. The PrefixSymbols helpers format the values, properties return empty when
 * nothing matches, and setters ignore what is assigned.
 */
using System;
using System.Runtime.CompilerServices;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using Math = System.Math;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thTWSCLanePresenter : PropFormPresenter
    {
        /// <summary>
        /// Shared record: written by ref during initialization and during the two-way-stop call,
        /// then read by every display property and lookup helper.
        /// </summary>
        public HCM6th_InStructPtrTWSC HCMInPtrTWSC = new HCM6th_InStructPtrTWSC();

        public HCM6thTWSCLanePresenter(IInvokeNotifyPropertyChanged parent) :
            base(parent)
        {
        }

        /// <summary>
        /// For a major approach, 0 to 3 select the U-turn, left, through and right movements; for a
        /// minor approach it indexes the per-lane result arrays.
        /// </summary>
        public int IntersectionLaneId { get; set; }

        /// <summary>
        /// Returns the Capacity of the specified movement in the Lane
        /// </summary>
        public string Capacity
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool mustCap = false;
                    // A major approach whose movement is absent falls through to the empty result;
                    // the minor branch is tried only when no major approach matches.
                    if (GetMajorApproachInfo(out int initLane) is var approachInfo && approachInfo.HasValue)
                    {
                        if (GetMoveInfo(approachInfo.Value, initLane) is var movInfo && movInfo.HasValue)
                        {
                            double capacity =
                                Math.Round(movInfo.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);

                            // doesMovementExist[initLane] is this approach's U-turn slot (initLane
                            // + 0). When the left slot (lane 1) has a U-turn beside it with no
                            // lanes of its own, the capacity shown is the flow-weighted
                            // combination of both movements.
                            if (IntersectionLaneId == 1 && HCMInPtrTWSC.Value.IntersectionInformation.doesMovementExist[initLane] &&
                                approachInfo.Value.movementU.numberOfLanes <= 0)
                            {
                                var vc = approachInfo.Value.movementU._flowRate;
                                var vc1 = movInfo.Value._flowRate;
                                var nc = approachInfo.Value.movementU._movementCapacity;
                                var nc1 = movInfo.Value._movementCapacity;

                                // Zero capacity in either movement would divide by zero, so the
                                // undefined symbol is shown instead.
                                if (nc == 0 || nc1 == 0)
                                {
                                    return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
                                }

                                // Example: U-turn flow 50 with capacity 500 and left flow 100 with
                                // capacity 400 give 150 / (0.1 + 0.25) = 428.57, rounded to 429.
                                capacity = Math.Round((vc + vc1) / (vc / nc + vc1 / nc1), 0, MidpointRounding.AwayFromZero);
                            }

                            // The movement's platoon flag and flow rate go to the formatter along
                            // with the capacity; mustCap is passed by ref and not read afterwards.
                            bool isColor = movInfo.Value
                                .isAllConflictingVolumeInPlatoon;

                            return HCM6th_TWSCSupport.PrefixSymbols_Capacity(
                                ref mustCap,
                                capacity,
                                movInfo.Value
                                    ._flowRate, isColor);
                        }
                    }
                    else if (GetMinorApproachInfo() is var minor && minor.HasValue)
                    {
                        // Minor approaches use the per-lane actual capacity, with zero flow and no
                        // platoon flag passed to the formatter.
                        double capacity = Math.Round(minor.Value.actualCapacity_Lane[IntersectionLaneId], 0, MidpointRounding.AwayFromZero);
                        bool isColor = false;
                        return HCM6th_TWSCSupport.PrefixSymbols_Capacity(ref mustCap, capacity, 0, isColor);
                    }
                }

                return string.Empty;
            }
            set { }
        }

        public string HCMLaneVCRatio
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool mustCap = false;

                    if (GetMajorApproachInfo(out int initLane) is var approachInfo && approachInfo.HasValue)
                    {
                        if (GetMoveInfo(approachInfo.Value, initLane) is var movInfo && movInfo.HasValue)
                        {
                            return HCM6th_TWSCSupport.PrefixSymbols_VCRatio(
                                ref mustCap,
                                movInfo.Value
                                    .volumeToCapacityRatio,
                                3);
                        }
                    }
                    else if (GetMinorApproachInfo() is var minor && minor.HasValue)
                    {
                        return HCM6th_TWSCSupport.PrefixSymbols_VCRatio(
                            ref mustCap,
                            minor.Value.volumeToCapacityRatio[IntersectionLaneId],
                            3);
                    }
                }

                return string.Empty;
            }
            set { }
        }

        public string HCMControlDelay
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool mustCap = false;

                    if (GetMajorApproachInfo(out int initLane) is var approachInfo && approachInfo.HasValue)
                    {
                        if (GetMoveInfo(approachInfo.Value, initLane) is var movInfo && movInfo.HasValue)
                        {
                            return HCM6th_TWSCSupport.PrefixSymbols_Delay(
                                ref mustCap,
                                movInfo.Value
                                    .delay_Movement,
                                1);
                        }
                    }
                    else if (GetMinorApproachInfo() is var minor && minor.HasValue)
                    {
                        return HCM6th_TWSCSupport.PrefixSymbols_Delay(
                            ref mustCap,
                            minor.Value.delayMinorApproach_Lane[IntersectionLaneId],
                            1);
                    }
                }

                return string.Empty;
            }
            set { }
        }

        public string HCMLaneLOS
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool mustCap = false;

                    if (GetMajorApproachInfo(out int initLane) is var approachInfo && approachInfo.HasValue)
                    {
                        if (GetMoveInfo(approachInfo.Value, initLane) is var movInfo && movInfo.HasValue)
                        {
                            var approach = movInfo.Value;
                            return HCM6th_TWSCSupport.PrefixSymbols_LOS(ref mustCap, approach.LOS_Movement.ToString());
                        }
                    }
                    else if (GetMinorApproachInfo() is var minor && minor.HasValue)
                    {
                        // The per-lane level of service is stored as a numeric character code, so
                        // it is cast to char before formatting; the major path calls ToString on
                        // LOS_Movement directly.
                        return HCM6th_TWSCSupport.PrefixSymbols_LOS(ref mustCap, ((char)minor.Value.levelOfService_lane[IntersectionLaneId]).ToString());
                    }
                }

                return string.Empty;
            }
            set { }
        }

        public string HCM95thPercQue
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool mustCap = false;

                    if (GetMajorApproachInfo(out int initLane) is var approachInfo && approachInfo.HasValue)
                    {
                        if (GetMoveInfo(approachInfo.Value, initLane) is var movInfo && movInfo.HasValue)
                        {
                            return HCM6th_TWSCSupport.PrefixSymbols_QueueLength(
                                ref mustCap,
                                movInfo.Value
                                    .QueueLength_Movement,
                                1);
                        }
                    }
                    else if (GetMinorApproachInfo() is var minor && minor.HasValue)
                    {
                        return HCM6th_TWSCSupport.PrefixSymbols_QueueLength(
                            ref mustCap,
                            minor.Value
                                .queueLength_Lane[IntersectionLaneId],
                            1);
                    }
                }

                return string.Empty;
            }
            set { }
        }

        /// <summary>
        /// Handles the cases for getting the Major Approach
        /// </summary>
        /// <param name="initLane">Initial Lane loc in Approach</param>
        /// <returns></returns>
        public HCM6thApproachInformationT? GetMajorApproachInfo(out int initLane)
        {
            // Approaches are matched by comparing record names converted to strings, not by
            // position; the approach being shown is the one at ApproachId in
            // approachesAtIntersection.
            var result = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].recordName);
            // majorApproach1 is checked first, so it wins if both major names match.
            if (result == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
            {
                // initLane is this approach's offset into doesMovementExist: 0 for majorApproach1
                // and 4 for majorApproach2.
                initLane = 0;
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            else if (result == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
            {
                initLane = 4;
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }

            // On no match initLane is still assigned, as an out parameter requires, and callers
            // then try the minor approaches.
            initLane = 0;
            return null;
        }

        /// <summary>
        /// Handles the cases for getting the Minor Approach
        /// </summary>
        /// <returns></returns>
        public HCM6thApproachInformationT? GetMinorApproachInfo()
        {
            // Uses the same name matching as GetMajorApproachInfo; callers reach this only after
            // no major approach matched.
            var result = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].recordName);
            if (result == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            else if (result == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            }
            return null;
        }

        /// <summary>
        /// Gets the movement info from the Approach based off of the lane id
        /// </summary>
        /// <param name="approachInfo">Approach Position</param>
        /// <param name="initLane">Initial lane offset: 0 for the first major approach, 4 for the second</param>
        /// <returns></returns>
        public HCM6th_MovementInformationT? GetMoveInfo(HCM6thApproachInformationT approachInfo, int initLane)
        {
            // The existence flags are indexed by approach offset plus lane slot; for example, the
            // through movement of majorApproach2 is 4 + 2 = 6.
            bool doesMoveExist = HCMInPtrTWSC.Value.IntersectionInformation.doesMovementExist[initLane + IntersectionLaneId];

            // A U-turn with fewer than one lane of its own is treated as absent in slot 0; the
            // Capacity property folds its capacity into slot 1 instead.
            if (doesMoveExist && IntersectionLaneId == 0 && approachInfo.movementU.numberOfLanes < 1)
            {
                doesMoveExist = false;
            }

            if (doesMoveExist)
            {
                if (IntersectionLaneId == 0)
                {
                    return approachInfo.movementU;
                }
                else if (IntersectionLaneId == 1)
                {
                    return approachInfo.movementLeft;
                }
                else if (IntersectionLaneId == 2)
                {
                    return approachInfo.movementThru;
                }
                else if (IntersectionLaneId == 3)
                {
                    return approachInfo.movementRight;
                }
            }

            // Reached when the movement is absent or IntersectionLaneId is outside 0 to 3.
            return null;
        }
        
        public override void UpdateAllDynamicComboValues()
        {
        }

        /// <summary>
        /// Initializes and Computes the HCM Calcs for the current Node
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                // Initialization must run first, because its lane count decides whether the
                // computation logs a no-movement error and is passed on to the two-way-stop call.
                int count = InitializeDataHCM6thTWSC(Node);
                ComputationHCM6thTWSC(count);
            }
        }
        
        /// <summary>
        /// Initializes TWSC Node/Intersection Data for the DLL call
        /// </summary>
        /// <param name="currentNode">Current Node/Intersection</param>
        /// <returns>Lane Count</returns>
        private int InitializeDataHCM6thTWSC(TCNode currentNode)
        {
            int count = 0;
            try
            {
                // Any exception is swallowed and the count stays 0, which ComputationHCM6thTWSC
                // then reports as missing movement information.
                count = HCM6th_TWSCSupport.InitializeIntersectionData((TCIntersection) currentNode, 
                    ref HCMInPtrTWSC);
            }
            catch {}

            return count;
        }
        
        /// <summary>
        /// Computes the Final TWSC HCM Data
        /// </summary>
        /// <param name="totalLaneCount">Total Lane count</param>
        /// <param name="bShowError">Should we Show the Errors?</param>
        /// <returns></returns>
        private int ComputationHCM6thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int externalR = 0;

            // With bShowError false, a zero lane count skips this return and the two-way-stop call
            // still runs.
            if (totalLaneCount == 0 & bShowError)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                    CommonConstants.HCM6TH_TWSC_NO_MOVEMENT_INFO);
                return externalR;
            }

            // The node is looked up again by NodeId here, while initialization used Node.
            var currentNode = Network.NetNode(NodeId);

            try
            {
                // Exceptions are swallowed and externalR stays 0, so a failed call logs nothing.
                externalR = HCM6th_TWSCSupport.CallTwoWayStopDLL((TCIntersection) currentNode, ref HCMInPtrTWSC, totalLaneCount);
            }
            catch
            { }

            // A return of 1 logs the message the call left in errorMessage; other values are
            // returned without logging.
            if (externalR == 1 & bShowError)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                    DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.errorMessage));
                return externalR;
            }

            return externalR;
        }
    }

}

/*
 * Turns the HCM 7th two-way stop-controlled results for one lane of one approach into display
 * strings. UpdateHCMCalcs fills the shared HCMInPtrTWSC record through HCM7th_TWSCSupport and
 * writes failures to the project error log. The five read-only properties then read that record.
 * Each property first checks whether the lane's approach is a major approach and, if so, reads a
 * per-movement record chosen by IntersectionLaneId. Otherwise it checks the minor approaches and
 * reads per-lane arrays indexed by IntersectionLaneId. The setters are empty, so these values
 * cannot be edited through the properties.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using System;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    public class HCM7thTWSCLanePresenter : PropFormPresenter
    {
        /// <summary>
        /// Input and result record shared by every getter and by both calculation steps. It is
        /// passed by ref to the support calls, so those calls can replace the instance this field
        /// holds.
        /// </summary>
        public HCM7th_InStructPtrTWSC HCMInPtrTWSC = new HCM7th_InStructPtrTWSC();
        public HCM7thTWSCLanePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// On a major approach this selects the movement: 0 is the U-turn, 1 left, 2 through and 3
        /// right. On a minor approach it is the index into the approach's per-lane result arrays.
        /// </summary>
        public int IntersectionLaneId { get; set; }

        /// <summary>
        /// Gives the lane capacity as a rounded number with symbols added by
        /// PrefixSymbols_Capacity. If neither approach lookup matches, or the movement does not
        /// exist, it returns an empty string.
        /// </summary>
        public string Capacity
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool esPrefixed = false;
                    int laneApproachIndex;
                    HCM7th_ApproachInformationT? approvinfo = GetMajorApproachInfo(out laneApproachIndex);
                    if (approvinfo != null)
                    {
                        HCM7th_MovementInformationT? movinfo = GetMoveInfo(approvinfo.Value, laneApproachIndex);
                        if (movinfo != null)
                        {
                            double capacity;
                            // Uses the computed actual capacity when it is positive and otherwise
                            // the movement capacity. Both are rounded half away from zero, so
                            // 412.5 becomes 413.
                            if (movinfo.Value.actualCapacity > 0)
                                capacity = Math.Round(movinfo.Value.actualCapacity, 0, MidpointRounding.AwayFromZero);
                            else
                                capacity = Math.Round(movinfo.Value._movementCapacity, 0, MidpointRounding.AwayFromZero);

                            // laneApproachIndex is the U-turn slot of this approach (0 or 4). For
                            // the left lane, when that U-turn exists but has no lane of its own,
                            // the shown capacity combines the U-turn with the left movement.
                            if (IntersectionLaneId == 1 && HCMInPtrTWSC.Value.IntersectionInformation.doesMovementExist[laneApproachIndex] && (approvinfo.Value.movementU.numberOfLanes <= 0))
                            {
                                // When the U-turn has a positive actual capacity, the combined
                                // value is the U-turn and left actual capacities added together.
                                if (approvinfo.Value.movementU.actualCapacity > 0)
                                    capacity = Math.Round(approvinfo.Value.movementU.actualCapacity + approvinfo.Value.movementLeft.actualCapacity, 0, MidpointRounding.AwayFromZero);
                                else
                                {
                                    double leftThruFlowRate = approvinfo.Value.movementU._flowRate + movinfo.Value._flowRate;
                                    // A zero capacity would divide by zero in the formula below,
                                    // so the undefined-computation symbol is returned instead.
                                    if (approvinfo.Value.movementU._movementCapacity == 0 || movinfo.Value._movementCapacity == 0)
                                        return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;

                                    // The combined capacity is total flow divided by the sum of
                                    // each movement's flow over its capacity. For example, a
                                    // U-turn of 20 at capacity 400 and a left of 100 at capacity
                                    // 500 give 120 / (0.05 + 0.2) = 480.
                                    capacity = Math.Round((leftThruFlowRate) / (approvinfo.Value.movementU._flowRate / approvinfo.Value.movementU._movementCapacity + movinfo.Value._flowRate / movinfo.Value._movementCapacity), 0, MidpointRounding.AwayFromZero);
                                }
                            }
                            bool isAllConflVolumeInPlatoon = movinfo.Value.isAllConflictingVolumeInPlatoon;
                            // The movement's flow rate and its platoon flag are passed along with
                            // the rounded capacity to build the display string.
                            return HCM7th_TWSCSupport.PrefixSymbols_Capacity(ref esPrefixed, capacity, movinfo.Value._flowRate, isAllConflVolumeInPlatoon);
                        }
                    }
                    else
                    {
                        // The approach is not major, so the minor approaches are tried next. Their
                        // results are stored per lane rather than per movement.
                        approvinfo = GetMinorApproachInfo();
                        if (approvinfo != null)
                        {
                            double capacity = Math.Round(approvinfo.Value.actualCapacity_Lane[IntersectionLaneId], 0, MidpointRounding.AwayFromZero);
                            bool isAllConflVolumeInPlatoon = false;
                            // Minor-approach lanes pass a flow rate of 0 and no platoon flag.
                            return HCM7th_TWSCSupport.PrefixSymbols_Capacity(ref esPrefixed, capacity, 0, isAllConflVolumeInPlatoon);
                        }
                    }
                }

                return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// Volume-to-capacity ratio, found with the same major-then-minor lookup as Capacity and
        /// passed with 3 as the precision argument.
        /// </summary>
        public string HCMLaneVCRatio
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool esPrefixed = false;
                    int laneApproachIndex;
                    HCM7th_ApproachInformationT? approvinfo = GetMajorApproachInfo(out laneApproachIndex);
                    if (approvinfo != null)
                    {
                        HCM7th_MovementInformationT? movinfo = GetMoveInfo(approvinfo.Value, laneApproachIndex);
                        if (movinfo != null)
                        {
                            return HCM7th_TWSCSupport.PrefixSymbols_VCRatio(ref esPrefixed, movinfo.Value.volumeToCapacityRatio, 3);
                        }
                    }
                    else
                    {
                        approvinfo = GetMinorApproachInfo();
                        if (approvinfo != null)
                            return HCM7th_TWSCSupport.PrefixSymbols_VCRatio(ref esPrefixed, approvinfo.Value.volumeToCapacityRatio[IntersectionLaneId], 3);
                    }
                }

                return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// Control delay, found with the same lookup: the movement delay on a major approach or the
        /// lane delay on a minor one, passed with precision 1.
        /// </summary>
        public string HCMControlDelay
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool esPrefixed = false;
                    int laneApproachIndex;
                    HCM7th_ApproachInformationT? approvinfo = GetMajorApproachInfo(out laneApproachIndex);
                    if (approvinfo != null)
                    {
                        HCM7th_MovementInformationT? movinfo = GetMoveInfo(approvinfo.Value, laneApproachIndex);
                        if (movinfo != null)
                        {
                            return HCM7th_TWSCSupport.PrefixSymbols_Delay(ref esPrefixed, movinfo.Value.delay_Movement, 1);
                        }
                    }
                    else
                    {
                        approvinfo = GetMinorApproachInfo();
                        if (approvinfo != null)
                            return HCM7th_TWSCSupport.PrefixSymbols_Delay(ref esPrefixed, approvinfo.Value.delayMinorApproach_Lane[IntersectionLaneId], 1);
                    }
                }

                return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// Level of service, found with the same major-then-minor lookup.
        /// </summary>
        public string HCMLaneLOS
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool esPrefixed = false;
                    int laneApproachIndex;
                    HCM7th_ApproachInformationT? approvinfo = GetMajorApproachInfo(out laneApproachIndex);
                    if (approvinfo != null)
                    {
                        HCM7th_MovementInformationT? movinfo = GetMoveInfo(approvinfo.Value, laneApproachIndex);
                        if (movinfo != null)
                        {
                            HCM7th_MovementInformationT structMovinfo = movinfo.Value;
                            return HCM7th_TWSCSupport.PrefixSymbols_LOS(ref esPrefixed, structMovinfo.LOS_Movement.ToString());
                        }
                    }
                    else
                    {
                        approvinfo = GetMinorApproachInfo();
                        if (approvinfo != null)
                            return HCM7th_TWSCSupport.PrefixSymbols_LOS(ref esPrefixed, ((char)approvinfo.Value.levelOfService_lane[IntersectionLaneId]).ToString());
                    }
                }

                return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// 95th-percentile queue length, found with the same lookup and passed with precision 1.
        /// </summary>
        public string HCM95thPercQue
        {
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool esPrefixed = false;
                    int laneApproachIndex;
                    HCM7th_ApproachInformationT? approvinfo = GetMajorApproachInfo(out laneApproachIndex);
                    if (approvinfo != null)
                    {
                        HCM7th_MovementInformationT? movinfo = GetMoveInfo(approvinfo.Value, laneApproachIndex);
                        if (movinfo != null)
                        {
                            return HCM7th_TWSCSupport.PrefixSymbols_QueueLength(ref esPrefixed, movinfo.Value.QueueLength_Movement, 1);
                        }
                    }
                    else
                    {
                        approvinfo = GetMinorApproachInfo();
                        if (approvinfo != null)
                            return HCM7th_TWSCSupport.PrefixSymbols_QueueLength(ref esPrefixed, approvinfo.Value.queueLength_Lane[IntersectionLaneId], 1);
                    }
                }

                return string.Empty;
            }
            set { }
        }
        /// <summary>
        /// Finds the approach at ApproachId among the major approaches by comparing record names
        /// converted from sbyte arrays. initLane is that approach's first slot in
        /// doesMovementExist: 0 for the first major approach and 4 for the second, so U, left,
        /// through and right occupy slots 0-3 or 4-7. When neither matches, it returns null with
        /// initLane set to 0.
        /// </summary>
        public HCM7th_ApproachInformationT? GetMajorApproachInfo(out int initLane)
        {
            string approaches = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].recordName);
            if (approaches == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
            {
                initLane = 0; //initial index postition for lanegrop on a major approach
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            else if (approaches == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
            {
                initLane = 4;
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }

            initLane = 0;
            return null;
        }
        /// <summary>
        /// Uses the same name matching against the two minor approaches. A null result means the
        /// approach is neither major nor minor, and every getter then returns an empty string.
        /// </summary>
        public HCM7th_ApproachInformationT? GetMinorApproachInfo()
        {
            string approaches = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].recordName);
            if (approaches == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            else if (approaches == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            }
            return null;
        }
        public HCM7th_MovementInformationT? GetMoveInfo(HCM7th_ApproachInformationT approachInfo, int initLane)
        {
            // Checks the existence flag at initLane + IntersectionLaneId. For example, the left
            // movement on the second major approach checks index 5.
            bool doesMoveExist = HCMInPtrTWSC.Value.IntersectionInformation.doesMovementExist[initLane + IntersectionLaneId];
            // A U-turn with fewer than one dedicated lane counts as absent for lane 0. Capacity
            // instead merges it into lane 1.
            if (doesMoveExist && IntersectionLaneId == 0 && approachInfo.movementU.numberOfLanes < 1)
                doesMoveExist = false;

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
            // Returns null when the movement does not exist or when IntersectionLaneId is outside
            // 0-3.
            return null;
        }

        public override void UpdateAllDynamicComboValues()
        {
        }

        /// <summary>
        /// Runs initialization and then the two-way stop computation for the node. Nothing happens
        /// when Node is null. The getters read the results from HCMInPtrTWSC afterwards.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                int totalLaneCount = InitializeDataHCM7thTWSC(Node);
                ComputationHCM7thTWSC(totalLaneCount, true);
            }
        }

        /// <summary>
        /// Any exception during initialization, including a node that is not a TCIntersection, is
        /// swallowed and gives a lane count of 0. The computation step then logs that as missing
        /// movement information.
        /// </summary>
        private int InitializeDataHCM7thTWSC(TCNode currentNode)
        {
            int totalLaneCount = 0;
            try
            {
                totalLaneCount = HCM7th_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref HCMInPtrTWSC);
            }
            catch { }
            return totalLaneCount;
        }
        /// <summary>
        /// Returns 0 when there are no lanes or when the support call throws; otherwise it returns
        /// the call's result. A result of 1 is logged as an error when bShowError is true.
        /// </summary>
        private int ComputationHCM7thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int retValue = 0;
            if ((totalLaneCount == 0) & bShowError)
            {
                ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_TWSC_NO_MOVEMENT_INFO);
                return retValue;
            }

            // The node is looked up again from the network by NodeId instead of being passed in by
            // the caller.
            TCNode currentNode = ((TCNetwork)Network).NetNode(NodeId);

            try
            {
                // An exception leaves retValue at 0, so it is neither logged nor told apart from a
                // 0 result.
                retValue = HCM7th_TWSCSupport.CallTwoWayStopDLL((TCIntersection)currentNode, ref HCMInPtrTWSC, totalLaneCount);
            }
            catch { }

            if ((retValue == 1) & bShowError)
            {
                ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.errorMessage));
                return retValue;
            }
            return retValue;
        }
    }
}

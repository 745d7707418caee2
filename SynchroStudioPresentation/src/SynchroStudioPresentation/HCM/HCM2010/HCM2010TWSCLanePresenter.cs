/*
 * Presents two-way-stop results for one lane of one approach, read from the shared HCMInPtrTWSC
 * structure. UpdateHCMCalcs fills that structure and runs the calculation, and the properties only
 * read it, so their values reflect the last update. Each display property first tries
 * GetMajorApproachInfo, which matches the approach by its record name. On a match, GetMoveInfo
 * picks the movement record for IntersectionLaneId. Otherwise GetMinorApproachInfo supplies a
 * minor approach whose per-lane arrays are indexed directly by IntersectionLaneId. Values are
 * formatted through the HCM2010_TWSCSupport PrefixSymbols_* helpers.
 */
using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using HCMController = SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_TWSCSupport;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010TWSCLanePresenter : PropFormPresenter
    {
        #region Public Fields
        /// <summary>
        /// Holds both the calculation input and its results. It is passed by ref to initialisation
        /// and to the calculation, so either call may replace the wrapper instance.
        /// </summary>
        public HCM2010_InStructPtrTWSC HCMInPtrTWSC = new HCM2010_InStructPtrTWSC();
        #endregion Public Fields

        #region Public Properties

        /// <summary>
        /// Lane slot within the approach. It selects the movement on major approaches, and it is
        /// used directly as the array index into minor-approach per-lane results.
        /// </summary>
        public int IntersectionLaneId
        { get; set; }

        public string Capacity
        {
            set { }
            // When a major approach matches but has no matching movement, the getter returns empty
            // and never falls back to the minor approaches.
            get
            {
                if (HCMInPtrTWSC == null)
                    return string.Empty;

                bool softPrefix = false;
                int intersectionLane;
                HCM2010_ApproachInformationT? approachInformationNull = GetMajorApproachInfo(out intersectionLane);
                if (approachInformationNull != null)
                {
                    HCM2010_ApproachInformationT approachInformation = (HCM2010_ApproachInformationT)approachInformationNull;
                    HCM2010_MovementInformationT? movementInformationNull = GetMoveInfo(approachInformation, intersectionLane);
                    if (movementInformationNull != null)
                    {
                        HCM2010_MovementInformationT movementInformation = (HCM2010_MovementInformationT)movementInformationNull;
                        // Rounding away from zero turns 428.5 into 429, where the default banker's
                        // rounding would give 428.
                        double roundMoveCapacity = Math.Round(movementInformation._movementCapacity, 0, MidpointRounding.AwayFromZero);
                        // A left lane on a major approach with no separate U-turn lanes reports
                        // the shared U-turn plus left capacity (vU+vL)/(vU/cU+vL/cL). For example,
                        // vU=50, cU=500, vL=100, cL=400 gives 150/(0.1+0.25)=428.57, which rounds
                        // to 429.
                        if (IntersectionLaneId == (int)LaneGroupLaneID.LaneGroupLaneID_Left && HCMInPtrTWSC.Value.IntersectionInformation.doesMovementExist[intersectionLane] && approachInformation.movementU.numberOfLanes <= 0)
                        {
                            double UFlowRate = approachInformation.movementU._flowRate; 
                            double UMoveCapacity = approachInformation.movementU._movementCapacity;;
                            double LFlowRate = movementInformation._flowRate;
                            double LMoveCapacity = movementInformation._movementCapacity;;
                            // Either capacity being zero would divide by zero in the shared
                            // formula, so the undefined symbol is shown instead.
                            if (UMoveCapacity == 0 || LMoveCapacity == 0)
                            {
                                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
                            }
                            else
                            {
                                roundMoveCapacity = Math.Round((UFlowRate + LFlowRate) / (UFlowRate / UMoveCapacity + LFlowRate / LMoveCapacity), 0, MidpointRounding.AwayFromZero);
                            }
                        }
                        bool conflictingVolumeInPlatoon = movementInformation.isAllConflictingVolumeInPlatoon;
                        return HCMController.PrefixSymbols_Capacity(ref softPrefix, roundMoveCapacity, movementInformation._flowRate, conflictingVolumeInPlatoon);
                    }
                }
                else
                {
                    HCM2010_ApproachInformationT approachInformationMinor;
                    approachInformationNull = GetMinorApproachInfo();
                    if (approachInformationNull != null)
                    {
                        approachInformationMinor = (HCM2010_ApproachInformationT)approachInformationNull;
                        // Minor approaches keep per-lane capacities rather than movement records.
                        // A flow of 0 and no platoon are passed because the lane array provides
                        // neither.
                        double roundActualMoveCapacity = Math.Round(approachInformationMinor.actualCapacity_Lane[IntersectionLaneId], 0, MidpointRounding.AwayFromZero);
                        bool hasPlatoon = false;
                        return HCMController.PrefixSymbols_Capacity(ref softPrefix, roundActualMoveCapacity, 0, hasPlatoon);
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Same approach and movement lookup as Capacity: major approaches use the movement's
        /// ratio, and minor approaches use the per-lane ratio array.
        /// </summary>
        public string HCMLaneVCRatio
        {
            set { }
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool softPrefix = false;
                    int intersectionLane;
                    HCM2010_ApproachInformationT? approachInformationNull = GetMajorApproachInfo(out intersectionLane);
                    if (approachInformationNull != null)
                    {
                        HCM2010_ApproachInformationT approachInformation = (HCM2010_ApproachInformationT)approachInformationNull;
                        HCM2010_MovementInformationT? movementInformationNull = GetMoveInfo(approachInformation, intersectionLane);
                        if (movementInformationNull != null)
                        {
                            HCM2010_MovementInformationT movementInformation = (HCM2010_MovementInformationT)movementInformationNull;
                            return HCMController.PrefixSymbols_VCRatio(ref softPrefix, movementInformation.volumeToCapacityRatio, 3);
                        }
                    }
                    else
                    {
                        HCM2010_ApproachInformationT approachInformationMinor;
                        approachInformationNull = GetMinorApproachInfo();
                        if (approachInformationNull != null)
                        {
                            approachInformationMinor = (HCM2010_ApproachInformationT)approachInformationNull;
                            return HCMController.PrefixSymbols_VCRatio(ref softPrefix, approachInformationMinor.volumeToCapacityRatio[IntersectionLaneId], 3);
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Major approaches report the movement delay and minor approaches report the per-lane
        /// delay. A matched major approach without a matching movement yields empty.
        /// </summary>
        public string HCMControlDelay
        {
            set { }
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool softPrefix = false;
                    int intersectionLane;
                    HCM2010_ApproachInformationT? approachInformationNull = GetMajorApproachInfo(out intersectionLane);
                    if (approachInformationNull != null)
                    {
                        HCM2010_ApproachInformationT approachInformation = (HCM2010_ApproachInformationT)approachInformationNull;
                        HCM2010_MovementInformationT? movementInformationNull = GetMoveInfo(approachInformation, intersectionLane);
                        if (movementInformationNull != null)
                        {
                            HCM2010_MovementInformationT movementInformation = (HCM2010_MovementInformationT)movementInformationNull;
                            return HCMController.PrefixSymbols_Delay(ref softPrefix, movementInformation.delay_Movement, 1);
                        }
                    }
                    else
                    {
                        HCM2010_ApproachInformationT approachInformationMinor;
                        approachInformationNull = GetMinorApproachInfo();
                        if (approachInformationNull != null)
                        {
                            approachInformationMinor = (HCM2010_ApproachInformationT)approachInformationNull;
                            return HCMController.PrefixSymbols_Delay(ref softPrefix, approachInformationMinor.delayMinorApproach_Lane[IntersectionLaneId], 1);
                        }
                    }
                }
                return string.Empty;
            }
        }

        public string HCMLaneLOS
        {
            set { }
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool softPrefix = false;
                    int intersectionLane;
                    HCM2010_ApproachInformationT? approachInformationNull = GetMajorApproachInfo(out intersectionLane);
                    if (approachInformationNull != null)
                    {
                        HCM2010_ApproachInformationT approachInformation = (HCM2010_ApproachInformationT)approachInformationNull;
                        HCM2010_MovementInformationT? movementInformationNull = GetMoveInfo(approachInformation, intersectionLane);
                        if (movementInformationNull != null)
                        {
                            HCM2010_MovementInformationT movementInformation = (HCM2010_MovementInformationT)movementInformationNull;
                            return HCMController.PrefixSymbols_LOS(ref softPrefix, movementInformation.LOS_Movement.ToString());
                        }
                    }
                    else
                    {
                        HCM2010_ApproachInformationT approachInformationMinor;
                        approachInformationNull = GetMinorApproachInfo();
                        if (approachInformationNull != null)
                        {
                            approachInformationMinor = (HCM2010_ApproachInformationT)approachInformationNull;
                            // The per-lane level of service is cast to char, so the formatter
                            // receives a one-character string.
                            return HCMController.PrefixSymbols_LOS(ref softPrefix, ((char)approachInformationMinor.levelOfService_lane[IntersectionLaneId]).ToString());
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The queue length comes from the movement record on major approaches and from the lane
        /// array on minor approaches.
        /// </summary>
        public string HCM95thPercQue
        {
            set { }
            get
            {
                if (HCMInPtrTWSC != null)
                {
                    bool softPrefix = false;
                    int intersectionLane;
                    HCM2010_ApproachInformationT? approachInformationNull = GetMajorApproachInfo(out intersectionLane);
                    if (approachInformationNull != null)
                    {
                        HCM2010_ApproachInformationT approachInformation = (HCM2010_ApproachInformationT)approachInformationNull;
                        HCM2010_MovementInformationT? movementInformationNull = GetMoveInfo(approachInformation, intersectionLane);
                        if (movementInformationNull != null)
                        {
                            HCM2010_MovementInformationT movementInformation = (HCM2010_MovementInformationT)movementInformationNull;
                            return HCMController.PrefixSymbols_QueueLength(ref softPrefix, movementInformation.QueueLength_Movement, 1);
                        }
                    }
                    else
                    {
                        HCM2010_ApproachInformationT approachInformationMinor;
                        approachInformationNull = GetMinorApproachInfo();
                        if (approachInformationNull != null)
                        {
                            approachInformationMinor = (HCM2010_ApproachInformationT)approachInformationNull;
                            return HCMController.PrefixSymbols_QueueLength(ref softPrefix, approachInformationMinor.queueLength_Lane[IntersectionLaneId], 1);
                        }
                    }
                }
                return string.Empty;
            }
        }
        #endregion Public Properties

        #region Public Constructors

        public HCM2010TWSCLanePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        #endregion Public Constructors

        #region Public Methods
        /// <summary>
        /// Identifies whether the presenter's approach is one of the two major approaches by
        /// comparing decoded record names. initLane returns the offset of that approach's block in
        /// doesMovementExist: 0 for majorApproach1 and MaxLaneGroupLanes for majorApproach2. For
        /// example, a through lane on majorApproach2 is checked at
        /// doesMovementExist[MaxLaneGroupLanes + Thru]. If both names match, majorApproach1 wins.
        /// The result is a copy of the structure, not a reference into it.
        /// </summary>
        public HCM2010_ApproachInformationT? GetMajorApproachInfo(out int initLane)
        {
            string currentApproachName = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].recordName);
            if (currentApproachName == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
            {
                initLane = 0;
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            if (currentApproachName == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
            {
                initLane = (int)LaneGroupLaneID.LaneGroupLaneID_MaxLaneGroupLanes;
                return HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }
            // No major match still sets initLane to 0 because it is an out parameter. Callers then
            // try the minor approaches.
            initLane = 0;
            return null;    
        }

        /// <summary>
        /// Uses the same record-name match as GetMajorApproachInfo but against the two minor
        /// approaches, and returns null when neither matches. The returned value is a copy.
        /// </summary>
        public HCM2010_ApproachInformationT? GetMinorApproachInfo()
        {
            string currentApproachName = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[ApproachId].recordName);
            if (currentApproachName == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            if (currentApproachName == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
            {
                return HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            }
            return null;
        }

        /// <summary>
        /// Maps IntersectionLaneId to one of the approach's four movement records. The lane must be
        /// flagged in doesMovementExist at initLane + IntersectionLaneId, and any other lane id
        /// returns null.
        /// </summary>
        public HCM2010_MovementInformationT? GetMoveInfo(HCM2010_ApproachInformationT approachInfo, int initLane)
        {
            bool doesMovementExist = HCMInPtrTWSC.Value.IntersectionInformation.doesMovementExist[initLane + IntersectionLaneId];
            // The LT lane reports the U-turn movement, which counts as present only when it has at
            // least one lane of its own.
            if (doesMovementExist && IntersectionLaneId == (int)LaneGroupLaneID.LaneGroupLaneID_LT && approachInfo.movementU.numberOfLanes < 1)
                doesMovementExist = false;

            if (doesMovementExist)
            {
                if (IntersectionLaneId == (int)LaneGroupLaneID.LaneGroupLaneID_LT)
                    return approachInfo.movementU;
                if (IntersectionLaneId == (int)LaneGroupLaneID.LaneGroupLaneID_Left)
                    return approachInfo.movementLeft;
                if (IntersectionLaneId == (int)LaneGroupLaneID.LaneGroupLaneID_Thru)
                    return approachInfo.movementThru;
                if (IntersectionLaneId == (int)LaneGroupLaneID.LaneGroupLaneID_Right)
                    return approachInfo.movementRight;
            }
            return null;
        }

        public override void UpdateAllDynamicComboValues()
        {
           
        }

        /// <summary>
        /// Initialisation must come first: it fills HCMInPtrTWSC from the node and returns the lane
        /// count that gates the calculation. The status is not used further here.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node == null)
                return;

            int  totalLaneCount = InitializeDataHCM2010TWSC(Node);
            int status = ComputationHCM2010TWSC(totalLaneCount);            
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Any exception, including a Node that is not a TCIntersection, leaves the count at 0.
        /// ComputationHCM2010TWSC then logs that as missing movement information.
        /// </summary>
        private int InitializeDataHCM2010TWSC(TCNode currentNode)
        {
            int totalLaneCount = 0;
            try
            {
                totalLaneCount = HCMController.InitializeIntersectionData((TCIntersection)currentNode, ref HCMInPtrTWSC);
            }
            catch
            {
                ;
            }
            return totalLaneCount;
        }

        /// <summary>
        /// Returns the calculation status, or 0 when it stops early or the call throws. With
        /// bShowError false, a zero lane count does not stop the calculation, and no errors are
        /// logged.
        /// </summary>
        private int ComputationHCM2010TWSC(int totalLaneCount, bool bShowError = true)
        {
            int status = 0;

            if (totalLaneCount == 0 & bShowError)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_TWSC_NO_MOVEMENT_INFO);
                return status;
            }

            TCNode node = Network.NetNode(NodeId);
           
            try
            {
                // The node is looked up again by NodeId for the calculation rather than using
                // Node.
                status = HCMController.CallTwoWayStopDLL((TCIntersection)node, ref HCMInPtrTWSC, totalLaneCount);
            }
            catch
            {
            }
                       
            // Status 1 means the calculation left a message in errorMessage, which is decoded and
            // logged.
            if (status == 1 & bShowError)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP,
                  DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.errorMessage));
                return status;
            }
                                   
            return status;
        }

        #endregion Private Methods
    }
}

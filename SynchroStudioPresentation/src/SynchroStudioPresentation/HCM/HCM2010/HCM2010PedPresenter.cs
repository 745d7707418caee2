/*
 * Exposes one crosswalk of a signalized node's HCM 2010 pedestrian model to a property form, using
 * ApproachId as the index into HCM2010Ped.mCrosswalks and that crosswalk's waiting areas and right
 * corner. While HCM2010Ped is null, the getters return zero, an empty string or a new Overridable,
 * so the form can bind before a model is assigned. Editable setters write only when HCM2010Ped is
 * set and CheckAllowedForLightStatus passes, and they usually raise a property-change notification
 * afterwards. Several setters recompute a derived value before notifying. UpdateHCMCalcs reruns
 * the model's pedestrian calculation, and the output getters scale and round what the model holds
 * for display.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM2010
{   
    public class HCM2010PedPresenter : PropFormPresenter
    {
        public HCM2010PedPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Every member indexes mCrosswalks of this model by ApproachId, so that index must be in
        /// range for the array. Edits have no effect until this is assigned.
        /// </summary>
        public HCM2010_SignalPed HCM2010Ped { get; set; }        
        public SynSignal SignalNode
        {
            // Null when Node is not a SynSignal, because the as cast yields null instead of
            // throwing.
            get { return Node as SynSignal; }
        }
        public Overridable CrosswalkLength
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mCrosswalkLength;
                else
                    return new Overridable();
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {                 
                    // OverridableToInt pulls the integer out of the incoming Overridable. It is
                    // kept as a float so it can be compared with and stored in the approach
                    // scenario field.
                    float lCrosswalkWidth = GrapHelpUnitUnit.OverridableToInt(value);
                    // The default sentinel resets the approach scenario value to the stop bar
                    // length of this approach's link and clears the user-changed flag.
                    if (value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)
                    {                      
                        Node.mApproachs[ApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet = Node.geometry.GetLink(ApproachId).GetStopBarLength();
                        Node.mApproachs[ApproachId].approachScenario.mHCM2010CrosswalkWidthChangedByUser = false;
                        NotifyPropertyChanged("");
                    }
                    else if (value.mDataAndFlag > 0 && Node.mApproachs[ApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet != lCrosswalkWidth)
                    {
                        Node.mApproachs[ApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet = lCrosswalkWidth;
                        Node.mApproachs[ApproachId].approachScenario.mHCM2010CrosswalkWidthChangedByUser = true;
                        NotifyPropertyChanged("");
                    }
                }
            }
        }
        public int CrosswalkWidth
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mCrosswalkWidth;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {           
                    HCM2010Ped.mCrosswalks[ApproachId].mCrosswalkWidth = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public Overridable CrossedLanes
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mCrossVehLanesNumber;
                else
                    return new Overridable();
            }
            // Assignments are discarded. The value shown is whatever the crosswalk model holds.
            set
            {
            }
        }
        public int RTIslands
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mRTIslandsNumber;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {                  
                    HCM2010Ped.mCrosswalks[ApproachId].mRTIslandsNumber = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public int ControlType
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mCrosswalkControlType;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {                  
                    HCM2010Ped.mCrosswalks[ApproachId].mCrosswalkControlType = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public int Phase
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mCrosswalkPhase;
                else
                    return 0;
            }
            set
            {
                // Nothing happens at all when the approach has no link in the node geometry.
                if (HCM2010Ped != null &&
                    Node.geometry.GetLink(ApproachId) != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Zero asks for the default, which CalculateCrosswalkPhase derives for
                        // this approach from the node cast to CoreSignal. Any other value is
                        // stored as given, so 4 stays 4.
                        if (value == 0)
                            HCM2010Ped.mCrosswalks[ApproachId].mCrosswalkPhase = HCM2010Ped.CalculateCrosswalkPhase(Node as CoreSignal, ApproachId);
                        else
                            HCM2010Ped.mCrosswalks[ApproachId].mCrosswalkPhase = value;

                    }
                    // This notification is raised even when the light-status check blocked the
                    // write, so listeners are told to refresh while the stored phase is unchanged.
                    NotifyPropertyChanged("");
                }
            }
        }
        public int EffectiveWalk
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mEffectiveWalkTime;
                else
                    return 0;
            }
            set
            {
               
            }
        }
        public int CrosswalkCirculationArea
        {
            get
            {
                // Reported as ten times the model value, rounded half away from zero, so one
                // decimal place survives in an int. For example, 12.25 becomes 122.5 and then 123,
                // where banker's rounding would give 122.
                if (HCM2010Ped != null)
                    return Convert.ToInt32(Math.Round(Convert.ToDouble(10 * HCM2010Ped.mCrosswalks[ApproachId].mPedCirculationArea), MidpointRounding.AwayFromZero));
                else
                    return 0;
            }
            set
            {
              
            }
        }
        public string CrosswalkCirculationCode
        {
            get
            {
                // A null model gives an empty string rather than null, so text bindings always
                // receive a string.
                if (HCM2010Ped != null)
                    return Convert.ToString(HCM2010Ped.mCrosswalks[ApproachId].mPedCirculationAreaCode);
                else
                    return String.Empty;
            }
            set
            {
               
            }
        }
        public int PedestrianDelay
        {
            get
            {
                // Uses the same ten-times scaling as the circulation area. For example, a delay of
                // 8.75 becomes 87.5 and is reported as 88.
                if (HCM2010Ped != null)
                    return Convert.ToInt32(Math.Round(Convert.ToDouble(10 * HCM2010Ped.mCrosswalks[ApproachId].mPedestrianDelay), MidpointRounding.AwayFromZero));
                else
                    return 0;
            }
            set
            {
               
            }
        }
        public string PedestrianComplianceCode
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mPedestrianComplianceCode;
                else
                    return String.Empty;
            }
            set
            {
              
            }
        }
        public int PedestrianCrosswalkScore
        {
            get
            {
                // Scaled by one hundred instead of ten, which keeps two decimal places. For
                // example, 2.125 becomes 212.5 and rounds to 213.
                if (HCM2010Ped != null)
                    return Convert.ToInt32(Math.Round(Convert.ToDouble(100 * HCM2010Ped.mCrosswalks[ApproachId].mPedestrianCrosswalkScore), MidpointRounding.AwayFromZero));
                else
                    return 0;
            }
            set
            {
               
            }
        }
        public string PedestrianCrosswalkLOS
        {
            get
            {
                if (HCM2010Ped != null)
                    return Convert.ToString(HCM2010Ped.mCrosswalks[ApproachId].mPedestrianCrosswalkLOS);
                else
                    return String.Empty;
            }
            set
            {
               
            }
        }
        public int LeftCornerOutPedVolume
        {
            get
            {
                // Waiting area 0 holds the flow read and written here, while
                // RightCornerOutPedVolume uses waiting area 1 of the same crosswalk.
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {
                    HCM2010Ped.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public int RightCornerSizeA
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {                   
                    HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA = value;
                    // Each change to a right-corner dimension (A, B or the radius) recalculates
                    // mCornerArea from the node and approach at once. This replaces whatever area
                    // was stored before, including one entered through RightCornerArea.
                    HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(HCM2010Ped.CalculateCrosswalkRightCornerArea(Node, ApproachId));
                    NotifyPropertyChanged("");
                }
            }
        }
        public int RightCornerSizeB
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {        
                    HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB = value;
                    HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(HCM2010Ped.CalculateCrosswalkRightCornerArea(Node, ApproachId));
                    NotifyPropertyChanged("");
                }
            }
        }
        public int RightCornerR
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {
                    HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius = value;
                    HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(HCM2010Ped.CalculateCrosswalkRightCornerArea(Node, ApproachId));
                    NotifyPropertyChanged("");
                }
            }
        }
        public Overridable RightCornerArea
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea;
                else
                    return new Overridable();
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {                   
                    // A non-positive flag reverts the area to the value calculated from the corner
                    // geometry. A positive value is stored through OverrideData of its integer
                    // value, so 150 is kept as 150 rather than the calculated area.
                    if (value.mDataAndFlag <= 0)
                        HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(HCM2010Ped.CalculateCrosswalkRightCornerArea(Node, ApproachId));
                    else
                        HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
                    NotifyPropertyChanged("");
                }
            }
        }
        public int RightCornerOutPedVolume
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {
                    // Waiting area 1 pairs with the right corner, mirroring index 0 used by
                    // LeftCornerOutPedVolume.
                    HCM2010Ped.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public int RightCornerSidewalkVolume
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {                    
                    HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public int WalkExitPermLTurnVehFlow
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {
                    HCM2010Ped.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public int WalkExitPermRTurnVehFlow
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {
                    HCM2010Ped.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public int WalkEnterRTORVehFlow
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow;
                else
                    return 0;
            }
            set
            {
                if (HCM2010Ped != null && CheckAllowedForLightStatus())
                {
                    HCM2010Ped.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow = value;
                    NotifyPropertyChanged("");
                }
            }
        }
        public int RightCornerAreaPerPed
        {
            get
            {
                if (HCM2010Ped != null)
                {
                    // Metric networks show the per-pedestrian area rounded to a whole number.
                    // Other networks show ten times the value, for example 4.25 becomes 42.5 and
                    // then 43. Network is cast to CoreNetwork here without a check.
                    if (((CoreNetwork)Network).mIsMetric)
                        return Convert.ToInt32(Math.Round(Convert.ToDouble(HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerCirculationAreaPerPed), MidpointRounding.AwayFromZero));
                    else
                        return Convert.ToInt32(Math.Round(Convert.ToDouble(HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerCirculationAreaPerPed * 10), MidpointRounding.AwayFromZero));
                }
                else
                    return 0;
            }
            set
            {

            }
        }
        public string RightCornerQualityOfService
        {
            get
            {
                if (HCM2010Ped != null)
                    return Convert.ToString(HCM2010Ped.mCrosswalks[ApproachId].mRightCorner.Value.mCornerQualityOfService);
                else
                    return String.Empty;
            }
            set
            {
               
            }
        }
        public Overridable Veh85thPercentileSpeed
        {
            get
            {
                if (HCM2010Ped != null)
                    return HCM2010Ped.mCrosswalks[ApproachId].mVeh85thPercentileSpeed;
                else
                    return new Overridable();
            }
            set
            {
                // Like Phase, this needs a link for the approach, and it notifies even when the
                // light-status check blocks the write.
                if (HCM2010Ped != null &&
                    Node.geometry.GetLink(ApproachId) != null)
                {
                    if(CheckAllowedForLightStatus())
                    {
                        // A non-positive flag resets the speed to this approach's scenario
                        // mApproachSpeed. A positive value is stored through OverrideData.
                        if (value.mDataAndFlag <= 0)
                            HCM2010Ped.mCrosswalks[ApproachId].mVeh85thPercentileSpeed = GrapHelpUnitUnit.IntToOverridable(Node.mApproachs[ApproachId].approachScenario.mApproachSpeed);
                        else
                            HCM2010Ped.mCrosswalks[ApproachId].mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// This is the gate for every setter that writes. Edits are accepted only when
        /// NetworkUnitUnit.NotAllowedForLightStatus reports false.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// Left empty: this presenter refreshes no combo values.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }

        public void UpdateHCMCalcs()
        {
            // Runs only for a positive NodeId with a loaded Node whose entry in the network is a
            // CoreSignal. Any other node type is skipped without error, and Node is passed on cast
            // to CoreSignal.
            if (NodeId > 0 && Node != null &&
                ((CoreNetwork)Network).NetNode(NodeId) is CoreSignal)
            {
                HCM2010Ped.CalculateHCMPed(Node as CoreSignal);
            }
        }
    }
}

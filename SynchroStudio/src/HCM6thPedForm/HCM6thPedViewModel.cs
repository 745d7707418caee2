/*
 * Binds a per-approach pedestrian crosswalk property form to one crosswalk record of the HCM6thPed
 * model, chosen by ApproachId through mCrosswalks[ApproachId]. Getters return the record's values,
 * or 0, an empty string or a new SIM_Overridable when HCM6thPed is null. Editing setters write
 * only when CheckAllowedForLightStatus returns true, yet still raise NotifyPropertyChanged so the
 * view re-reads the stored value. Overridable setters treat a non-positive mDataAndFlag as a
 * request to recompute a default from the network and a positive one as a user value. Result
 * properties have empty setters and turn float results into rounded integers scaled by 10 or 100.
 */
using System;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.Synchro;

namespace HCM6thPedForm
{
    public class HCM6thPedViewModel : SynchroStudio.Synchro.PropFormViewModel
    {
        #region Property

        /// <summary>
        /// Model holding the mCrosswalks array indexed by ApproachId; while it is null every getter
        /// returns a default and every setter does nothing, including the change notification.
        /// </summary>
        public HCM6thPed.SIM_HCM6thPed HCM6thPed { get; set; }

        /// <summary>
        /// Looks up the form's node in the global node table by mNodeId; the as-cast yields null
        /// when that node is not a TSignalized, which makes the Phase, CrossedLanes and
        /// Veh85thPercentileSpeed setters do nothing.
        /// </summary>
        public SignalUnit.TSignalized SignalizedNode => NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[(int)Node.mNodeId] as SignalUnit.TSignalized;

        /// <summary>
        /// The link of the current approach on the signalized node, or null when the node is not
        /// signalized, because of the null-conditional call.
        /// </summary>
        public LinkUnit.TLink SignalizedNodeLink => SignalizedNode?.GetLink(ApproachId);

        /// <summary>
        /// The getter reads the crosswalk record, but the setter stores the value on the node's
        /// approach scenario instead, so the getter only reflects what the crosswalk record
        /// currently holds.
        /// </summary>
        public GrapHelpUnit.SIM_Overridable CrosswalkLength
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mCrosswalkLength;
                }
                return new GrapHelpUnit.SIM_Overridable();
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Converts the entered integer to feet before comparing, so in a metric
                        // network an entry is compared and stored in feet, not in the units it was
                        // typed in.
                        float num = GetInputLengthInFeet(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value));
                        // Writes only for a positive mDataAndFlag and a changed width; a
                        // non-positive flag or an equal value leaves the scenario and its
                        // user-changed flag untouched.
                        if (value.mDataAndFlag > 0 && Node.mApproachs[ApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet != num)
                        {
                            Node.mApproachs[ApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet = num;
                            // Marks the width as user-entered once it differs from the stored one.
                            Node.mApproachs[ApproachId].approachScenario.mHCM6thCrosswalkWidthChangedByUser = true;
                        }
                    }
                    // Raised even when the light status blocked the write, so the bound control
                    // reverts to the stored value.
                    NotifyPropertyChanged();
                }
            }
        }

        public int CrosswalkWidth
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mCrosswalkWidth;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mCrosswalkWidth = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Number of vehicle lanes the crosswalk crosses, kept as an overridable value that is
        /// either computed from the approach link or entered by the user.
        /// </summary>
        public GrapHelpUnit.SIM_Overridable CrossedLanes
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber;
                }
                return new GrapHelpUnit.SIM_Overridable();
            }
            set
            {
                // Requires the approach link because a reset recomputes the lane count from it;
                // without a link the whole setter, notification included, is skipped.
                if (HCM6thPed != null && SignalizedNodeLink != null)
                {
                    // A non-positive mDataAndFlag resets the value to
                    // CalculateCrosswalkVehLanesNumber for the link, wrapped with
                    // IntToOverridable.
                    if (CheckAllowedForLightStatus() && value.mDataAndFlag <= 0)
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(HCM6thPed.CalculateCrosswalkVehLanesNumber(SignalizedNodeLink));
                    }
                    else if (CheckAllowedForLightStatus())
                    {
                        // A positive flag stores the user's integer through OverrideData.
                        HCM6thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value));
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int RTIslands
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mRTIslandsNumber;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mRTIslandsNumber = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int ControlType
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mCrosswalkControlType;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mCrosswalkControlType = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int Phase
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mCrosswalkPhase;
                }
                return 0;
            }
            set
            {
                // A reset needs the signalized node to compute the phase, so a non-signalized node
                // blocks every write here.
                if (HCM6thPed != null && SignalizedNode != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Zero means no phase was chosen, so the phase is recomputed by
                        // CalculateCrosswalkPhase from the node and approach; any other value is
                        // stored as given.
                        if (value == 0)
                        {
                            HCM6thPed.mCrosswalks[ApproachId].mCrosswalkPhase = HCM6thPed.CalculateCrosswalkPhase(SignalizedNode, ApproachId);
                        }
                        else
                        {
                            HCM6thPed.mCrosswalks[ApproachId].mCrosswalkPhase = value;
                        }
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Result value; the empty setter discards writes from the binding.
        /// </summary>
        public int EffectiveWalk
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mEffectiveWalkTime;
                }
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
                if (HCM6thPed != null)
                {
                    // Shows one decimal as an integer tenth: an area of 12.25 becomes 122.5 and
                    // rounds away from zero to 123.
                    return (int)Math.Round(Convert.ToDouble(10F * HCM6thPed.mCrosswalks[ApproachId].mPedCirculationArea), MidpointRounding.AwayFromZero);
                }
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
                if (HCM6thPed != null)
                {
                    // Converted to a string so an empty string can stand in when there is no
                    // model.
                    return Convert.ToString(HCM6thPed.mCrosswalks[ApproachId].mPedCirculationAreaCode);
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public int PedestrianDelay
        {
            get
            {
                if (HCM6thPed != null)
                {
                    // Delay in tenths, rounded like the circulation area.
                    return (int)Math.Round(Convert.ToDouble(10F * HCM6thPed.mCrosswalks[ApproachId].mPedestrianDelay), MidpointRounding.AwayFromZero);
                }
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
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mPedestrianComplianceCode;
                }
                return string.Empty;
            }
            set
            {
            }
        }

        public int PedestrianCrosswalkScore
        {
            get
            {
                if (HCM6thPed != null)
                {
                    // The score is scaled by 100, so 3.125 becomes 312.5 and rounds to 313.
                    return (int)Math.Round(Convert.ToDouble(100F * HCM6thPed.mCrosswalks[ApproachId].mPedestrianCrosswalkScore), MidpointRounding.AwayFromZero);
                }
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
                if (HCM6thPed != null)
                {
                    return Convert.ToString(HCM6thPed.mCrosswalks[ApproachId].mPedestrianCrosswalkLOS);
                }
                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Pedestrian flow leaving the first waiting area, mWaitingAreas[0], of this crosswalk.
        /// </summary>
        public int LeftCornerOutPedVolume
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int RightCornerSizeA
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Each of size A, size B and radius feeds the right-corner area, so the
                        // area is recomputed right after the value is stored and stays consistent
                        // with all three.
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA = value;
                        // IntToOverridable wraps the recomputed area, replacing any area the user
                        // overrode earlier.
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(HCM6thPed.CalculateCrosswalkRightCornerArea(ApproachId));
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int RightCornerSizeB
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB = value;
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(HCM6thPed.CalculateCrosswalkRightCornerArea(ApproachId));
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int RightCornerR
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius = value;
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(HCM6thPed.CalculateCrosswalkRightCornerArea(ApproachId));
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Corner area, either computed from the corner's sizes and radius or overridden by the
        /// user.
        /// </summary>
        public GrapHelpUnit.SIM_Overridable RightCornerArea
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea;
                }
                return new GrapHelpUnit.SIM_Overridable();
            }
            set
            {
                // Unlike the other editing setters, this one does not consult
                // CheckAllowedForLightStatus.
                if (HCM6thPed != null)
                {
                    // A non-positive mDataAndFlag recomputes the area from the corner geometry; a
                    // positive one stores the user's integer through OverrideData.
                    if (value.mDataAndFlag <= 0)
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(HCM6thPed.CalculateCrosswalkRightCornerArea(ApproachId));
                    }
                    else
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value));
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same as LeftCornerOutPedVolume but for the second waiting area, mWaitingAreas[1].
        /// </summary>
        public int RightCornerOutPedVolume
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int RightCornerSidewalkVolume
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Vehicle flow the model stores per crosswalk; edits pass straight through when the light
        /// status allows them.
        /// </summary>
        public int WalkExitPermLTurnVehFlow
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int WalkExitPermRTurnVehFlow
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int WalkEnterRTORVehFlow
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow;
                }
                return 0;
            }
            set
            {
                if (HCM6thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thPed.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int RightCornerAreaPerPed
        {
            get
            {
                if (HCM6thPed != null)
                {
                    // Circulation area per pedestrian at the right corner, in integer tenths: 4.75
                    // becomes 47.5 and rounds to 48.
                    return (int)Math.Round(Convert.ToDouble(HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerCirculationAreaPerPed * 10F), MidpointRounding.AwayFromZero);
                }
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
                if (HCM6thPed != null)
                {
                    // Converted to text for display; the form does not edit it.
                    return Convert.ToString(HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerQualityOfService);
                }
                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// 85th-percentile vehicle speed used by the crosswalk, either taken from the approach link
        /// or overridden by the user.
        /// </summary>
        public GrapHelpUnit.SIM_Overridable Veh85thPercentileSpeed
        {
            get
            {
                if (HCM6thPed != null)
                {
                    return HCM6thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed;
                }
                return new GrapHelpUnit.SIM_Overridable();
            }
            set
            {
                // The link supplies the default speed, so without it no write or notification
                // happens.
                if (HCM6thPed != null && SignalizedNodeLink != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        if (value.mDataAndFlag <= 0)
                        {
                            // A non-positive flag resets the value to the approach speed stored on
                            // the link's approach scenario.
                            HCM6thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(SignalizedNodeLink.mLinkApproach.approachScenario.mApproachSpeed);
                        }
                        else
                        {
                            HCM6thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Every editing setter except RightCornerArea calls this before writing and skips the
        /// write when the network's light status disallows changes.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// Turns an integer entry into feet: in an imperial network 120 stays 120.0, and in a
        /// metric network the entry is multiplied by DECIMETER_TO_FEET.
        /// </summary>
        private float GetInputLengthInFeet(int aInput)
        {
            var num = 0f;
            num = aInput;
            // The network's unit setting decides whether conversion applies.
            if (Project.ActiveNetwork.mIsMetric)
            {
                num = (float)(num * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
            }
            return num;
        }

        #endregion Property

        /// <summary>
        /// This form rebuilds no combo values; the override is left empty.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }
    }
}

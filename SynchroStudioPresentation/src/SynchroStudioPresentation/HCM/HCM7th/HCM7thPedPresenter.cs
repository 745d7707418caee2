/*
 * Binds one approach's crosswalk record in the HCM 7th signal pedestrian model to a property form.
 * Every property indexes HCM7thPed.mCrosswalks by the inherited ApproachId, so HCM7thPed and
 * ApproachId must be set before the view reads anything. While HCM7thPed is null, getters return
 * zero, empty or new Overridable values and setters do nothing. Editable setters write only when
 * CheckAllowedForLightStatus passes, but they raise a change notification either way. Several of
 * them fall back to a calculated default when given zero or a non-positive override. Result
 * properties scale the model's numbers to integers and ignore writes, and UpdateHCMCalcs reruns
 * the model to refresh them.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    public class HCM7thPedPresenter : PropFormPresenter
    {
        public HCM7thPedPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Model whose crosswalk array is read and written by every property below. It is assigned
        /// from outside, and while it is null the presenter only shows default values and drops
        /// every edit.
        /// </summary>
        public HCM7th_SignalPed HCM7thPed { get; set; }

        /// <summary>
        /// The inherited Node cast to TSSignal, or null when the node is of another type.
        /// </summary>
        public TSSignal SignalNode => Node as TSSignal;

        /// <summary>
        /// The getter reads mCrosswalkLength from the crosswalk record, while the setter stores the
        /// entered value, converted to feet, on the approach scenario instead of on that record.
        /// </summary>
        public Overridable CrosswalkLength
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mCrosswalkLength;
                }
                else
                {
                    return new Overridable();
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // The entry arrives as an int in display units; GetInputLengthInFeet
                        // converts a metric entry so the scenario field always holds feet.
                        float LengthValueInFeet = GetInputLengthInFeet(GrapHelpUnitUnit.OverridableToInt(value));

                        // Only a positive mDataAndFlag is stored; zero or negative leaves the
                        // scenario untouched, unlike the other Overridable setters, which
                        // recompute a default in that case.
                        if (value.mDataAndFlag > 0)
                        {
                            // Comparing first means that re-entering the same length does not set
                            // the changed-by-user flag.
                            if (Node.mApproachs[ApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet != LengthValueInFeet)
                            {
                                Node.mApproachs[ApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet = LengthValueInFeet;
                                // Marks the scenario value as user-entered, and this happens only
                                // when the stored number actually changed.
                                Node.mApproachs[ApproachId].approachScenario.mHCM7thCrosswalkWidthChangedByUser = true;
                            }
                        }
                    }
                    // Raised even when CheckAllowedForLightStatus refused the edit, so bound
                    // controls re-read and show the unchanged stored value.
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Plain int field on the crosswalk record, stored as entered with no unit conversion,
        /// unlike CrosswalkLength.
        /// </summary>
        public int CrosswalkWidth
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mCrosswalkWidth;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mCrosswalkWidth = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Overridable lane count: either the value calculated from the approach or a number the
        /// user typed in.
        /// </summary>
        public Overridable CrossedLanes
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber;
                }
                else
                {
                    return new Overridable();
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // A non-positive mDataAndFlag clears the override:
                        // CalculateCrosswalkVehLanesNumber recomputes the count from the approach,
                        // and IntToOverridable stores it as a plain calculated value.
                        if (value.mDataAndFlag <= 0)
                        {
                            HCM7thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber = GrapHelpUnitUnit.IntToOverridable(HCM7thPed.CalculateCrosswalkVehLanesNumber(Approach));
                        }
                        else
                        {
                            // A positive entry is unpacked to an int and repacked with
                            // OverrideData, so it is kept as a user override until it is cleared
                            // again.
                            HCM7thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber = GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Island count, stored as entered.
        /// </summary>
        public int RTIslands
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mRTIslandsNumber;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mRTIslandsNumber = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Control type code for the crosswalk, stored as entered and read back unchanged.
        /// </summary>
        public int ControlType
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mCrosswalkControlType;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mCrosswalkControlType = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        public int Phase
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mCrosswalkPhase;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Zero asks for the calculated phase, which CalculateCrosswalkPhase
                        // derives from the node cast to TCSignal and the approach id; any other
                        // number is stored as a chosen phase.
                        if (value == 0)
                        {
                            HCM7thPed.mCrosswalks[ApproachId].mCrosswalkPhase = HCM7thPed.CalculateCrosswalkPhase(Node as TCSignal, ApproachId);
                        }
                        else
                        {
                            HCM7thPed.mCrosswalks[ApproachId].mCrosswalkPhase = value;
                        }
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Model output, passed through unscaled, unlike the circulation area and delay below,
        /// which are scaled to fixed decimals.
        /// </summary>
        public int EffectiveWalk
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mEffectiveWalkTime;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        public int CrosswalkCirculationArea
        {
            get
            {
                if (HCM7thPed != null)
                {
                    // The value is multiplied by 10 and rounded half away from zero, so the int
                    // carries one implied decimal. For example, an area of 12.25 becomes 122.5 and
                    // then 123.
                    return (int)Math.Round(Convert.ToDouble(10 * HCM7thPed.mCrosswalks[ApproachId].mPedCirculationArea), MidpointRounding.AwayFromZero); // per tenth square feet
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        public string CrosswalkCirculationCode
        {
            get
            {
                if (HCM7thPed != null)
                {
                    // Convert.ToString turns whatever type the model keeps for the code into text
                    // for display.
                    return Convert.ToString(HCM7thPed.mCrosswalks[ApproachId].mPedCirculationAreaCode);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        public int PedestrianDelay
        {
            get
            {
                if (HCM7thPed != null)
                {
                    // Uses the same tenths scaling as the circulation area: a delay of 12.25 gives
                    // 122.5 and then 123.
                    return (int)Math.Round(Convert.ToDouble(10 * HCM7thPed.mCrosswalks[ApproachId].mPedestrianDelay), MidpointRounding.AwayFromZero); // tenth secs
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        public string PedestrianComplianceCode
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mPedestrianComplianceCode;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        public int PedestrianCrosswalkScore
        {
            get
            {
                if (HCM7thPed != null)
                {
                    // The score is multiplied by 100 and rounded half away from zero, so a score
                    // of 2.125 becomes 212.5 and then 213.
                    return (int)Math.Round(Convert.ToDouble(100 * HCM7thPed.mCrosswalks[ApproachId].mPedestrianCrosswalkScore), MidpointRounding.AwayFromZero); // 100'ths
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        public string PedestrianCrosswalkLOS
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return Convert.ToString(HCM7thPed.mCrosswalks[ApproachId].mPedestrianCrosswalkLOS);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        public int LeftCornerOutPedVolume
        {
            get
            {
                if (HCM7thPed != null)
                {
                    // Waiting area 0 backs this left-corner volume, and waiting area 1 backs
                    // RightCornerOutPedVolume; both use the same leaving-flow field.
                    return HCM7thPed.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// First dimension of the right corner; each of the three corner dimensions feeds the
        /// corner area.
        /// </summary>
        public int RightCornerSizeA
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Right after the dimension is stored, the corner area is recalculated
                        // from the node and approach and saved as a non-overridden value. This
                        // replaces any area the user had overridden.
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA = value;
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(HCM7thPed.CalculateCrosswalkRightCornerArea(Node, ApproachId));
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        public int RightCornerSizeB
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Same recalculation as for RightCornerSizeA, replacing any overridden
                        // area.
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB = value;
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(HCM7thPed.CalculateCrosswalkRightCornerArea(Node, ApproachId));
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        public int RightCornerR
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Changing the radius also recomputes and overwrites the corner area.
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius = value;
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(HCM7thPed.CalculateCrosswalkRightCornerArea(Node, ApproachId));
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// A non-positive mDataAndFlag restores the calculated area; a positive one is kept as an
        /// override until one of the corner dimensions is edited again.
        /// </summary>
        public Overridable RightCornerArea
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea;
                }
                else
                {
                    return new Overridable();
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        if (value.mDataAndFlag <= 0)
                        {
                            HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(HCM7thPed.CalculateCrosswalkRightCornerArea(Node, ApproachId));
                        }
                        else
                        {
                            HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        public int RightCornerOutPedVolume
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Sidewalk flow at the right corner, kept on the corner record rather than on a waiting
        /// area.
        /// </summary>
        public int RightCornerSidewalkVolume
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// The three vehicle flows below are plain ints on the crosswalk record, stored as entered
        /// with no recalculation.
        /// </summary>
        public int WalkExitPermLTurnVehFlow
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        public int WalkExitPermRTurnVehFlow
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        public int WalkEnterRTORVehFlow
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        public int RightCornerAreaPerPed
        {
            get
            {
                if (HCM7thPed != null)
                {
                    // Uses the same tenths scaling and half-away rounding: 12.25 square feet per
                    // pedestrian gives 123.
                    return (int)Math.Round(Convert.ToDouble(HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerCirculationAreaPerPed * 10), MidpointRounding.AwayFromZero); // per tenth square feet
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        public string RightCornerQualityOfService
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return Convert.ToString(HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerQualityOfService);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // The calculation of this field is done within "HCM_Signal_Ped.CalculateHCMPed".
            }
        }

        /// <summary>
        /// Overridable speed whose default is taken from the approach rather than computed by the
        /// pedestrian model.
        /// </summary>
        public Overridable Veh85thPercentileSpeed
        {
            get
            {
                if (HCM7thPed != null)
                {
                    return HCM7thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed;
                }
                else
                {
                    return new Overridable();
                }
            }
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        if (value.mDataAndFlag <= 0)
                        {
                            // Clearing the override copies the approach scenario's mApproachSpeed
                            // into this field as a non-overridden value.
                            HCM7thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed = GrapHelpUnitUnit.IntToOverridable(Node.mApproachs[ApproachId].approachScenario.mApproachSpeed);
                        }
                        else
                        {
                            // A positive entry is stored with OverrideData so it is kept as the
                            // user's speed.
                            HCM7thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Every editable setter asks this first. It is the negation of
        /// NetworkUnitUnit.NotAllowedForLightStatus, and a false result turns the setter into a
        /// notify-only call.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// Gets input length in feet
        /// </summary>
        private float GetInputLengthInFeet(int aInput)
        {
            // An imperial entry passes through as feet, so 12 stays 12.0.
            float LengthValue = aInput;
            if (Network.mIsMetric)
            {
                // With Network.mIsMetric set, the int is treated as decimeters and multiplied by
                // DECIMETER_TO_FEET.
                LengthValue = (float)(LengthValue * GrapHelpUnitUnit.DECIMETER_TO_FEET);
            }
            return LengthValue;
        }

        /// <summary>
        /// Empty because this form fills no dynamic combo lists.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }

        public void UpdateHCMCalcs()
        {
            // Needs a positive NodeId and a loaded Node. HCM7thPed must already be assigned,
            // because it is dereferenced here without a null check.
            if (NodeId > 0 && Node != null)
            {
                // The node is looked up again in the network by its id, and the calculation is
                // silently skipped unless that node is a TCSignal.
                if (Network.NetNode(NodeId) is TCSignal)
                {
                    // Refills the result fields that the read-only properties above expose.
                    HCM7thPed.CalculateHCMPed(Node as TCSignal);
                }
            }
        }
    }
}

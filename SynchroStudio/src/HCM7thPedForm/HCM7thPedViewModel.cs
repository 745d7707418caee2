/*
 * Exposes one approach's pedestrian crosswalk inputs and results from a shared pedestrian analysis
 * object as bindable properties, with each property reading or writing the crosswalk entry picked
 * by ApproachId. Most setters first check that HCM7thPed exists, then store the value only when
 * CheckAllowedForLightStatus permits it, and then raise a change notification. Overridable inputs
 * either take the user's value as an override or, when given a non-positive value, fall back to a
 * figure calculated from the signalized node, its link or the corner geometry. Output properties
 * have empty setters and turn stored fractional results into rounded scaled integers or strings.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Grid;
using GrapHelpUnit;
using HCM7thPed;
using SignalUnit;
using System;
using SynchroStudio.Language;
using SynchroStudio.Validations;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using static HCM7thPedForm.HCM7thPedViewModel;
using NetworkUnit;
using HCM6thSignalDll;
using CommonResource;
using static LaneUnit.LaneUTM;

namespace HCM7thPedForm
{
    public class HCM7thPedViewModel : PropFormViewModel
    {
        public SIM_HCM7thPed HCM7thPed { get; set; }

        /// <summary>
        /// Looks up the current node in the global network by its id; the "as" cast yields null
        /// when that node is not signalized, which makes the Phase setter skip its work.
        /// </summary>
        public TSignalized SignalizedNode { get => NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[Node.mNodeId] as TSignalized; }
        /// <summary>
        /// Null when the node is not signalized, which propagates through "?." and makes the
        /// CrossedLanes and Veh85thPercentileSpeed setters do nothing.
        /// </summary>
        public LinkUnit.TLink SignalizedNodeLink { get => SignalizedNode?.GetLink(ApproachId); }

        /// <summary>
        /// The getter reads the crosswalk's stored length, but the setter writes into the node's
        /// approach scenario rather than into HCM7thPed, so a new value only shows here once that
        /// scenario is carried back into the crosswalk data.
        /// </summary>
        public SIM_Overridable CrosswalkLength
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mCrosswalkLength : new SIM_Overridable();
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // Metric input is treated as decimeters and converted to feet, for example
                        // 30 becomes 30 * DECIMETER_TO_FEET; imperial input is kept as it is.
                        var inpLength = GetInputLengthInFeet(value.OverridableToInt());
                        // Only a positive, overridden value that differs from the stored width is
                        // written, so clearing the override leaves the scenario and its user flag
                        // untouched.
                        if (value.mDataAndFlag > 0 && Node.mApproachs[ApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet != inpLength)
                        {
                            Node.mApproachs[ApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet = inpLength;
                            // Records that the user set this width.
                            Node.mApproachs[ApproachId].approachScenario.mHCM7thCrosswalkWidthChangedByUser = true;
                        }
                    }

                    // Raised even when the write was refused, so a bound view re-reads the value
                    // that is still stored.
                    NotifyPropertyChanged();
                }
            }
        }
        public int CrosswalkWidth
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mCrosswalkWidth : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mCrosswalkWidth = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public SIM_Overridable CrossedLanes
        {
            // Overridable: the stored value is either user data or a lane count calculated from
            // the approach link.
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber : new SIM_Overridable();
            set
            {
                if (HCM7thPed != null)
                {
                    // Without a signalized link there is nothing to calculate a default from, so
                    // the value is neither stored nor notified.
                    if (SignalizedNodeLink != null)
                    {
                        if (CheckAllowedForLightStatus())
                        {
                            // A non-positive value clears the override and recalculates the lane
                            // count from the link.
                            if (value.mDataAndFlag <= 0)
                            {
                                HCM7thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber = HCM7thPed.CalculateCrosswalkVehLanesNumber(SignalizedNodeLink).IntToOverridable();
                            }
                            else
                            {
                                // A positive value is stored as an override.
                                HCM7thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber = value.OverridableToInt().OverrideData();
                            }
                        }

                        NotifyPropertyChanged();
                    }
                }
            }
        }
        public int RTIslands
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mRTIslandsNumber : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mRTIslandsNumber = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int ControlType
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mCrosswalkControlType : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mCrosswalkControlType = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int Phase
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mCrosswalkPhase : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    // The default phase needs the signalized node, so a non-signalized node blocks
                    // both the write and the notification.
                    if (SignalizedNode != null)
                    {
                        if (CheckAllowedForLightStatus())
                        {
                            // Zero means no phase was chosen, so the phase is calculated from the
                            // node and the approach; any other value is stored as given.
                            if (value == 0)
                            {
                                HCM7thPed.mCrosswalks[ApproachId].mCrosswalkPhase = HCM7thPed.CalculateCrosswalkPhase(SignalizedNode, ApproachId);
                            }
                            else
                            {
                                HCM7thPed.mCrosswalks[ApproachId].mCrosswalkPhase = value;
                            }
                        }

                        NotifyPropertyChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Output-only: the empty setter lets two-way bindings assign without changing the result.
        /// </summary>
        public int EffectiveWalk
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mEffectiveWalkTime : 0;
            set { }
        }
        public int CrosswalkCirculationArea
        {
            // Scaled by 10 and rounded away from zero, so the integer holds tenths; for example
            // 3.25 becomes 32.5 and then 33.
            get => HCM7thPed != null ? (int)Math.Round(Convert.ToDouble(HCM7thPed.mCrosswalks[ApproachId].mPedCirculationArea * 10), MidpointRounding.AwayFromZero) : 0;
            set { }
        }
        public string CrosswalkCirculationCode
        {
            get => HCM7thPed != null ? Convert.ToString(HCM7thPed.mCrosswalks[ApproachId].mPedCirculationAreaCode) : string.Empty;
            set { }
        }
        public int PedestrianDelay
        {
            // Same tenths scaling as the circulation area; null HCM7thPed yields 0.
            get => HCM7thPed != null ? (int)Math.Round(Convert.ToDouble(HCM7thPed.mCrosswalks[ApproachId].mPedestrianDelay * 10), MidpointRounding.AwayFromZero) : 0;
            set { }
        }
        public string PedestrianComplianceCode
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mPedestrianComplianceCode : string.Empty;
            set { }
        }
        public int PedestrianCrosswalkScore
        {
            // Scaled by 100 and rounded away from zero, so the integer holds hundredths; for
            // example 0.625 becomes 62.5 and then 63.
            get => HCM7thPed != null ? (int)Math.Round(Convert.ToDouble(HCM7thPed.mCrosswalks[ApproachId].mPedestrianCrosswalkScore * 100), MidpointRounding.AwayFromZero) : 0;
            set { }
        }
        public string PedestrianCrosswalkLOS
        {
            get => HCM7thPed != null ? Convert.ToString(HCM7thPed.mCrosswalks[ApproachId].mPedestrianCrosswalkLOS) : string.Empty;
            set { }
        }
        public int LeftCornerOutPedVolume
        {
            // Waiting area 0 is the one used for the left corner, while index 1 feeds the
            // right-corner volume.
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int RightCornerSizeA
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        // The corner area depends on both sizes and the radius, so each of these
                        // three setters recalculates it right after storing its dimension; this
                        // also replaces any area override with the calculated figure.
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA = value;
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = HCM7thPed.CalculateCrosswalkRightCornerArea(ApproachId).IntToOverridable();
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        public int RightCornerSizeB
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB = value;
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = HCM7thPed.CalculateCrosswalkRightCornerArea(ApproachId).IntToOverridable();
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        public int RightCornerR
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius = value;
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = HCM7thPed.CalculateCrosswalkRightCornerArea(ApproachId).IntToOverridable();
                    }
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// The getter returns the stored area, which is either a user override or the figure
        /// recalculated from the corner dimensions.
        /// </summary>
        public SIM_Overridable RightCornerArea
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea : new SIM_Overridable();
            set
            {
                if (HCM7thPed != null)
                {
                    // A non-positive value clears the override and recalculates the area from the
                    // corner dimensions; a positive value is stored as an override.
                    if (value.mDataAndFlag <= 0)
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = HCM7thPed.CalculateCrosswalkRightCornerArea(ApproachId).IntToOverridable();
                    }
                    else
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea = value.OverridableToInt().OverrideData();
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int RightCornerOutPedVolume
        {
            // Waiting area 1 is the one used for the right corner.
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int RightCornerSidewalkVolume
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int WalkExitPermLTurnVehFlow
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int WalkExitPermRTurnVehFlow
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int WalkEnterRTORVehFlow
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow : 0;
            set
            {
                if (HCM7thPed != null)
                {
                    if (CheckAllowedForLightStatus())
                    {
                        HCM7thPed.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow = value;
                    }

                    NotifyPropertyChanged();
                }
            }
        }
        public int RightCornerAreaPerPed
        {
            // Tenths scaling, as for the crosswalk circulation area.
            get => HCM7thPed != null ? (int)Math.Round(Convert.ToDouble(HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerCirculationAreaPerPed * 10), MidpointRounding.AwayFromZero) : 0;
            set { }
        }
        public string RightCornerQualityOfService
        {
            get => HCM7thPed != null ? Convert.ToString(HCM7thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerQualityOfService) : string.Empty;
            set { }
        }
        /// <summary>
        /// Overridable speed whose default comes from the approach speed of the signalized link.
        /// </summary>
        public SIM_Overridable Veh85thPercentileSpeed
        {
            get => HCM7thPed != null ? HCM7thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed : new SIM_Overridable();
            set
            {
                if (HCM7thPed != null)
                {
                    // No link means no default speed, so the setter does nothing and raises no
                    // notification.
                    if (SignalizedNodeLink != null)
                    {
                        if (CheckAllowedForLightStatus())
                        {
                            // A non-positive value resets the speed to the link approach's
                            // scenario speed; a positive value is stored as an override.
                            if (value.mDataAndFlag <= 0)
                            {
                                HCM7thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed = SignalizedNodeLink.mLinkApproach.approachScenario.mApproachSpeed.IntToOverridable();
                            }
                            else
                            {
                                HCM7thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed = value.OverridableToInt().OverrideData();
                            }
                        }

                        NotifyPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// The result is the negation of the network-wide NotAllowedForLightStatus check, and it
        /// gates every input write in this class except the right-corner area.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// The input is converted to float first, so metric values keep their fractional feet after
        /// the multiplication instead of being truncated.
        /// </summary>
        private float GetInputLengthInFeet(int aInput)
        {
            float input = 0;
            input = (float)aInput;
            if (Project.ActiveNetwork.mIsMetric)
            {
                input = (float)(input * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
            }
            return input;
        }

        public override void UpdateAllDynamicComboValues()
        {

        }
    }
}

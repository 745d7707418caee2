/*
 * Exposes one approach's HCM 2010 pedestrian crosswalk inputs and results as bindable properties
 * for a property form. Every property reads from the crosswalk record in HCM2010Ped.mCrosswalks at
 * index ApproachId, and falls back to a default or empty value while HCM2010Ped is null. Editable
 * setters write only when CheckAllowedForLightStatus passes, but still raise change notification,
 * so the bound control re-reads the stored value after a refused edit. For overridable values, a
 * non-positive flag asks the model to recompute the value, and a positive one stores the entry as
 * an override. Result values have empty setters and are scaled to integers for display.
 */
using HCM2010Ped;
using DotMatrix;
using GrapHelpUnit;
using GrapHelpUnit.Enums;
using LinkUnit;
using NetManagerUnit;
using SignalUnit;
using SimulationUnit;
using System;
using System.Windows;
using SynchroStudio.Controls;
using SynchroStudio.Controls.DataGridControl;
using SynchroStudio.Core;
using SynchroStudio.ExportData;
using SynchroStudio.FormFrame.ViewModels;
using SynchroStudio.Handlers;
using SynchroStudio.Interface.Main;
using SynchroStudio.Main;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Service;
using SynchroStudio.VersionOpenCheck;
using DevExpress.Xpf.Collections;
using SynchroStudio.Extensions;
using SynchroStudio.Models.V12;
using SynchroStudio.Models.V12.Domain;
using SynchroStudio.Properties;
using SynchroStudio.Report;
using SynchroStudio.Report.IntersectionRpt;
using SynchroStudio.Report.Synchro;
using SynchroStudio.UI;
using SynchroStudio.Utility;
using static SynchroStudio.Main.GlobalDefine;
using SynchroStudio.EditFunction;
using SynchroStudio.EditFunction.DataEdit;

namespace HCM2010PedForm
{
    /// <summary>
    /// Form view model for a single crosswalk; Node and ApproachId come from the base class and
    /// select the record that every property reads.
    /// </summary>
    public class HCM2010PedViewModel : SynchroStudio.Synchro.PropFormViewModel
    {
        /// <summary>
        /// The pedestrian analysis object whose crosswalk array backs all properties; while it is
        /// null, getters return defaults and setters do nothing.
        /// </summary>
        public HCM2010Ped.SIM_HCM2010Ped HCM2010Ped { get; set; }
        /// <summary>
        /// Looks the node up in the global network manager by id; the as cast yields null when the
        /// node is not signalized, and Phase then ignores edits.
        /// </summary>
        public TSignalized SignalizedNode { get => NetManagerUnitUnit.gNetManager.mNodes[this.Node.mNodeId] as TSignalized; }
        /// <summary>
        /// Link of the signalized node for this approach, or null when the node is not signalized;
        /// CrossedLanes and Veh85thPercentileSpeed need it before they accept any write.
        /// </summary>
        public LinkUnit.TLink SignalizedNodeLink { get => this.SignalizedNode?.GetLink(this.ApproachId); }

        /// <summary>
        /// Crosswalk Length
        /// </summary>
        public GrapHelpUnit.SIM_Overridable CrosswalkLength
        {
            // The getter shows mCrosswalkLength from the crosswalk record, while the setter below
            // writes to the node's approach scenario instead.
            get => this.HCM2010Ped == null ? default(GrapHelpUnit.SIM_Overridable) : this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrosswalkLength;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        // Converts the typed integer to feet first (metric input is treated as
                        // decimeters), so the comparison and the stored value are always in feet.
                        float newValue = this.GetInputLengthInFeet(GrapHelpUnitUnit.OverridableToInt(value));
                        // Writes only for a positive flag and a changed value, so re-entering the
                        // same length does not set the user-changed flag.
                        if (value.mDataAndFlag > 0 && this.Node.mApproachs[this.ApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet != newValue)
                        {
                            this.Node.mApproachs[this.ApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet = newValue;
                            // Marks the scenario value as user-entered whenever it is written
                            // here.
                            this.Node.mApproachs[this.ApproachId].approachScenario.mHCM2010CrosswalkWidthChangedByUser = true;
                        }
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Crosswalk Width
        /// </summary>
        public int CrosswalkWidth
        {
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrosswalkWidth;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrosswalkWidth = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Crossed Lanes
        /// </summary>
        public GrapHelpUnit.SIM_Overridable CrossedLanes
        {
            // Overridable count of vehicle lanes the crosswalk crosses, either computed from the
            // link or overridden by the user.
            get => this.HCM2010Ped == null ? default(GrapHelpUnit.SIM_Overridable) : this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrossVehLanesNumber;
            set
            {
                if (this.HCM2010Ped != null && this.SignalizedNodeLink != null)
                {
                    // A non-positive flag recomputes the lane count from the signalized link and
                    // stores it as a computed, non-overridden value; CheckAllowedForLightStatus is
                    // called again in the else branch, so a refused edit writes nothing on either
                    // path.
                    if (this.CheckAllowedForLightStatus() && value.mDataAndFlag <= 0)
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrossVehLanesNumber = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(this.HCM2010Ped.CalculateCrosswalkVehLanesNumber(this.SignalizedNodeLink));
                    }
                    else if (this.CheckAllowedForLightStatus())
                    {
                        // A positive flag keeps the user's number and marks it as an override.
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrossVehLanesNumber = GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right Turn Islands
        /// </summary>
        public int RTIslands
        {
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mRTIslandsNumber;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRTIslandsNumber = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Control Type
        /// </summary>
        public int ControlType
        {
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrosswalkControlType;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrosswalkControlType = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Phase
        /// </summary>
        public int Phase
        {
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrosswalkPhase;
            set
            {
                // Phase edits need a signalized node because a zero entry is resolved against it.
                if (this.HCM2010Ped != null && this.SignalizedNode != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        // Zero means automatic: the phase is derived from the node's signal data
                        // for this approach instead of being stored as 0.
                        if (value == 0)
                        {
                            this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrosswalkPhase = this.HCM2010Ped.CalculateCrosswalkPhase(this.SignalizedNode, this.ApproachId);
                        }
                        else
                        {
                            this.HCM2010Ped.mCrosswalks[this.ApproachId].mCrosswalkPhase = value;
                        }
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Effective Walk
        /// </summary>
        public int EffectiveWalk
        {
            // Computed by the model; the empty setter keeps two-way bindings working but discards
            // edits, like the other result properties below.
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mEffectiveWalkTime;
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// Crosswalk Circulation Area
        /// </summary>
        public int CrosswalkCirculationArea
        {
            // Scales the circulation area by 10 and rounds away from zero for a one-decimal
            // display, e.g. 4.25 becomes 42.5 and then 43.
            get => this.HCM2010Ped == null ? 0 : (int)System.Math.Round(System.Convert.ToDouble(10.0f * this.HCM2010Ped.mCrosswalks[this.ApproachId].mPedCirculationArea), System.MidpointRounding.AwayFromZero);
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// Crosswalk Circulation Code
        /// </summary>
        public string CrosswalkCirculationCode
        {
            // Area-based service code converted to text; an empty string stands for no analysis
            // object.
            get => this.HCM2010Ped == null ? string.Empty : System.Convert.ToString(this.HCM2010Ped.mCrosswalks[this.ApproachId].mPedCirculationAreaCode);
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// Pedestrian Delay
        /// </summary>
        public int PedestrianDelay
        {
            // Pedestrian delay, scaled by 10 with the same away-from-zero rounding as the
            // circulation area.
            get => this.HCM2010Ped == null ? 0 : (int)System.Math.Round(System.Convert.ToDouble(10.0f * this.HCM2010Ped.mCrosswalks[this.ApproachId].mPedestrianDelay), System.MidpointRounding.AwayFromZero);
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// Pedestrian Compliance Code
        /// </summary>
        public string PedestrianComplianceCode
        {
            get => this.HCM2010Ped == null ? string.Empty : this.HCM2010Ped.mCrosswalks[this.ApproachId].mPedestrianComplianceCode;
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// Pedestrian Crosswalk Index
        /// </summary>
        public int PedestrianCrosswalkScore
        {
            // Crosswalk score scaled by 100 for two-decimal display, e.g. 3.125 becomes 312.5 and
            // then 313.
            get => this.HCM2010Ped == null ? 0 : (int)System.Math.Round(System.Convert.ToDouble(100.0f * this.HCM2010Ped.mCrosswalks[this.ApproachId].mPedestrianCrosswalkScore), System.MidpointRounding.AwayFromZero);
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// Pedestrian Crosswalk LOS
        /// </summary>
        public string PedestrianCrosswalkLOS
        {
            get => this.HCM2010Ped == null ? string.Empty : System.Convert.ToString(this.HCM2010Ped.mCrosswalks[this.ApproachId].mPedestrianCrosswalkLOS);
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// Left Corner Out Ped Volumn
        /// </summary>
        public int LeftCornerOutPedVolume
        {
            // Waiting area 0 is the one this form labels as the left corner, and index 1 is the
            // right corner.
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mWaitingAreas[0].mLeavingPedFlow;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mWaitingAreas[0].mLeavingPedFlow = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right Corner Size A
        /// </summary>
        public int RightCornerSizeA
        {
            // The right corner's two sizes and radius feed its area; each setter below refreshes
            // that area.
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerSizeA;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerSizeA = value;
                        // Recomputes the corner area right after the size changes and stores it as
                        // computed, which also replaces any area override the user entered
                        // earlier.
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(this.HCM2010Ped.CalculateCrosswalkRightCornerArea(this.ApproachId));
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right Corner Size B
        /// </summary>
        public int RightCornerSizeB
        {
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerSizeB;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerSizeB = value;
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(this.HCM2010Ped.CalculateCrosswalkRightCornerArea(this.ApproachId));
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right Corner R
        /// </summary>
        public int RightCornerR
        {
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerRadius;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerRadius = value;
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(this.HCM2010Ped.CalculateCrosswalkRightCornerArea(this.ApproachId));
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right Corner Area
        /// </summary>
        public GrapHelpUnit.SIM_Overridable RightCornerArea
        {
            // Overridable right corner area: computed from the corner sizes and radius, or
            // overridden.
            get => this.HCM2010Ped == null ? default(GrapHelpUnit.SIM_Overridable) : this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerArea;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    // Unlike the other setters, this one does not consult the light-status check.
                    // A non-positive flag restores the computed area.
                    if (value.mDataAndFlag <= 0)
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.IntToOverridable(this.HCM2010Ped.CalculateCrosswalkRightCornerArea(this.ApproachId));
                    }
                    else
                    {
                        // A positive flag stores the typed area as an override; later edits to
                        // size A, size B or the radius replace it again.
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerArea = GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right Corner Out Ped Volumn
        /// </summary>
        public int RightCornerOutPedVolume
        {
            // Leaving pedestrian flow at waiting area 1, which is the right corner side.
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mWaitingAreas[1].mLeavingPedFlow;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mWaitingAreas[1].mLeavingPedFlow = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right Corner Sidewalk Volumn
        /// </summary>
        public int RightCornerSidewalkVolume
        {
            // Sidewalk pedestrian flow, stored on the right corner record itself rather than on a
            // waiting area.
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mSidewalkPedFlow;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mSidewalkPedFlow = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Walk Exit Perm L-Turn Veh Flow
        /// </summary>
        public int WalkExitPermLTurnVehFlow
        {
            // The three vehicle flows below are plain integers written directly to the crosswalk
            // record, with no recomputation.
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mWalkExitPermLTurnVehFlow;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mWalkExitPermLTurnVehFlow = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Walk Exit Perm R-Turn Veh Flow
        /// </summary>
        public int WalkExitPermRTurnVehFlow
        {
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mWalkExitPermRTurnVehFlow;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mWalkExitPermRTurnVehFlow = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Walk Enter RTOR Veh Flow
        /// </summary>
        public int WalkEnterRTORVehFlow
        {
            get => this.HCM2010Ped == null ? 0 : this.HCM2010Ped.mCrosswalks[this.ApproachId].mWalkEnterRTORVehFlow;
            set
            {
                if (this.HCM2010Ped != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        this.HCM2010Ped.mCrosswalks[this.ApproachId].mWalkEnterRTORVehFlow = value;
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Right Corner Area Per Ped
        /// </summary>
        public int RightCornerAreaPerPed
        {
            // Corner circulation area per pedestrian, multiplied by 10 and rounded away from zero
            // like the crosswalk circulation area.
            get => this.HCM2010Ped == null ? 0 : (int)System.Math.Round(System.Convert.ToDouble(this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerCirculationAreaPerPed * 10), System.MidpointRounding.AwayFromZero);
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// Right Corner Quality Of Service
        /// </summary>
        public string RightCornerQualityOfService
        {
            get => this.HCM2010Ped == null ? string.Empty : System.Convert.ToString(this.HCM2010Ped.mCrosswalks[this.ApproachId].mRightCorner.Value.mCornerQualityOfService);
            set
            {
                // readonly parameter
            }
        }

        /// <summary>
        /// 85th Percentile Speed
        /// </summary>
        public GrapHelpUnit.SIM_Overridable Veh85thPercentileSpeed
        {
            // Overridable 85th percentile vehicle speed for the approach.
            get => this.HCM2010Ped == null ? default(GrapHelpUnit.SIM_Overridable) : this.HCM2010Ped.mCrosswalks[this.ApproachId].mVeh85thPercentileSpeed;
            set
            {
                // Requires the link, because resetting the speed reads its approach speed.
                if (this.HCM2010Ped != null && this.SignalizedNodeLink != null)
                {
                    if (this.CheckAllowedForLightStatus())
                    {
                        if (value.mDataAndFlag <= 0)
                        {
                            // A non-positive flag resets the value to the link approach's scenario
                            // speed, stored as computed rather than as an override.
                            this.HCM2010Ped.mCrosswalks[this.ApproachId].mVeh85thPercentileSpeed = GrapHelpUnitUnit.IntToOverridable(this.SignalizedNodeLink.mLinkApproach.approachScenario.mApproachSpeed);
                        }
                        else
                        {
                            // A positive flag keeps the typed speed as an override.
                            this.HCM2010Ped.mCrosswalks[this.ApproachId].mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gate used by nearly all setters: true when the network reports that editing is not
        /// blocked for its light status. A false result leaves stored data unchanged, but change
        /// notification is still raised.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        /// Converts a whole-number length from the form into feet for storage in the approach
        /// scenario.
        /// </summary>
        private float GetInputLengthInFeet(int aInput)
        {
            // The integer input is widened to float before any scaling, so a metric conversion
            // keeps its fractional part.
            float locLength = 0.0f;

            locLength = aInput;

            // Metric networks enter lengths in decimeters, which are scaled by the library's
            // decimeter-to-feet factor; imperial input passes through unchanged, e.g. 12 returns
            // 12.0.
            if (Project.ActiveNetwork.mIsMetric == true)
            {
                locLength = (float)(locLength * GrapHelpUnitUnit.DECIMETER_TO_FEET);
            }

            return locLength;
        }

        /// <summary>
        /// 콤보박스 해당 선택지 변경시 발생
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {

        }
    }
}

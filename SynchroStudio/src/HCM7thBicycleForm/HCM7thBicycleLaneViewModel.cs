/*
 * Backs a per-approach bicycle lane property form: each property reads or writes one entry of
 * HCM7thBicycle.mBicycleLanes, chosen by ApproachId, which this class does not declare. When
 * HCM7thBicycle is null, getters return 0, false, an empty string or a new SIM_Overridable, and
 * setters do nothing. Editable setters store the value only if CheckAllowedForLightStatus passes.
 * They raise NotifyPropertyChanged either way, so the bound control re-reads whatever is actually
 * stored. The flow, green time, lane count, capacity, delay, compliance and LOS properties have
 * setters that return without storing anything, so the form only displays them.
 */
using GrapHelpUnit;
using HCM7thBicycle;
using NetManagerUnit;
using SignalUnit;
using SynchroStudio.Models;
using SynchroStudio.Synchro;
using SynchroStudio.Synchro.Map;
using SynchroStudio.Synchro.Network;
using SynMainFrmUnit;
using System.Windows;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using static SynchroStudio.Models.V12.Core.NetworkUnitUnit;
using static SynMainFrm.SynMainFrmUnit;

namespace HCM7thBicycleForm
{
    public class HCM7thBicycleViewModel : PropFormViewModel
    {

        public HCM7thBicycle.SIM_HCM7thBicycle HCM7thBicycle { get; set; }
        /// <summary>
        /// Looks the node up by Node.mNodeId in gNetManager.mNodes. The "as" cast gives null when
        /// that node is not a TSignalized, and the CrossStreetWidth setter then does nothing.
        /// </summary>
        public TSignalized SignalizedNode
        {
            get {
                return gNetManager.mNodes[Node.mNodeId] as TSignalized;
            }
        }

        public int BicycleFlowRate
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleFlowRate;
                }
                return 0;
            }
            set
            {
                if (HCM7thBicycle != null) {
                    // On a refused edit the value is dropped, but the notification below still
                    // fires, so the control snaps back to the stored value.
                    if (CheckAllowedForLightStatus()) {
                        HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleFlowRate = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int VehTotalFlowRate
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mVehTotalFlowRate;
                }
                return 0;
            }
            // The assigned value is discarded; this value is only ever read from the lane entry.
            set { return; }
        }

        public int BicycleEffGreenTime
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleEffGreenTime;
                }
                return 0;
            }
            set { return; }
        }

        /// <summary>
        /// Unlike the plain int properties, this width is a SIM_Overridable, so the user can either
        /// enter a value or fall back to one computed from the signalized node.
        /// </summary>
        public GrapHelpUnit.SIM_Overridable CrossStreetWidth
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth;
                }

                return new SIM_Overridable();
            }
            set
            {
                if (HCM7thBicycle != null && SignalizedNode != null) {
                    if (CheckAllowedForLightStatus()) {
                        // A non-positive mDataAndFlag resets the width. GetCrossStreetWidth
                        // recomputes it for this approach of the signalized node, and
                        // IntToOverridable wraps the result before it is stored.
                        if (value.mDataAndFlag <= 0) {
                            HCM7thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth = IntToOverridable(HCM7thBicycle.GetCrossStreetWidth(SignalizedNode, ApproachId));

                        }
                        else {
                            // A positive entry is unwrapped with OverridableToInt and written
                            // through the ref by OverrideIfChanged.
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM7thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth, GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                    // Raised even when the light-status check refused the edit, so a reset or
                    // rejected value is shown back.
                    NotifyPropertyChanged();
                }
            }
        }

        public int ThroughLanesNumber
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mThroughLanesNumber;
                }
                return 0;
            }
            set { return; }
        }

        public int ThroughLaneWidth
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mThroughLaneWidth;
                }
                return 0;
            }
            set { return; }
        }

        public int BicycleLaneWidth
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth;
                }
                return 0;
            }
            set
            {
                if (HCM7thBicycle != null) {
                    if (CheckAllowedForLightStatus()) {
                        HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth = value;
                    }
                    // Same pattern as BicycleFlowRate: store only when allowed, notify regardless.
                    NotifyPropertyChanged();
                }
            }
        }
        public int StripedParkingWidth
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mStripedParkingWidth;
                }
                return 0;
            }
            set
            {
                if (HCM7thBicycle != null) {
                    if (CheckAllowedForLightStatus()) {
                        HCM7thBicycle.mBicycleLanes[ApproachId].mStripedParkingWidth = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public int PavedShoulderWidth
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth;
                }
                return 0;
            }
            set
            {
                if (HCM7thBicycle != null) {
                    if (CheckAllowedForLightStatus()) {
                        HCM7thBicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public bool CurbIsPresent
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mCurbIsPresent;
                }
                return false;
            }
            set
            {
                if (HCM7thBicycle != null) {
                    if (CheckAllowedForLightStatus()) {
                        HCM7thBicycle.mBicycleLanes[ApproachId].mCurbIsPresent = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public bool OnStreetParking
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mOnStreetParking;
                }
                return false;
            }
            set
            {
                if (HCM7thBicycle != null) {
                    if (CheckAllowedForLightStatus()) {
                        HCM7thBicycle.mBicycleLanes[ApproachId].mOnStreetParking = value;
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Capacity, delay, compliance, LOS and LOS score are shown as stored in the lane entry;
        /// their setters ignore input.
        /// </summary>
        public int BicycleLaneCapacity
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLaneCapacity;
                }
                return 0; 
            }
            set { return;  }
        }

        public float BicycleDelay
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleDelay;
                }
                return 0.0f;
            }
            set { return;  }
        }

        public string BicycleCompliance
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleCompliance;
                }
                return string.Empty;
            }
            set { return;  }
        }

        public string BicycleLOS
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLOS;
                }
                return string.Empty;
            }
            set { return; }
        }

        public float BicycleLOSScore
        {
            get {
                if (HCM7thBicycle != null) {
                    return HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLOSScore;
                }
                return 0.0f;
            }
            set { return; }
        }

        /// <summary>
        /// Inverts NotAllowedForLightStatus. Every editable setter above checks it before writing
        /// to the lane entry.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NotAllowedForLightStatus();
        }

        public override void UpdateAllDynamicComboValues()
        {
            // HCM7thBicycleViewModel nothing to do here
        }
    }
}

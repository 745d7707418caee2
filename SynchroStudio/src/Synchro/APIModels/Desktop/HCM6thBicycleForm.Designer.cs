using GrapHelpUnit;
using HCM6thBicycle;
using NetManagerUnit;
using SignalUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;

namespace HCM6thBicycleForm {
    public partial class HCM6thBicycleViewModel : PropFormViewModel
    {
        public SIM_HCM6thBicycle HCM6thBicycle { get; set; }

        public TSignalized SignalizedNode { get { return NetManagerUnitUnit.gNetManager.mNodes[Node.mNodeId] as TSignalized; } }

        #region parameters
        public int BicycleFlowRate {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleFlowRate; }
            set {
                if (HCM6thBicycle != null) {
                    if (CheckAllowedForLightStatus())
                        HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleFlowRate = value;

                    NotifyPropertyChanged();
                }
            }
        }

        public int VehTotalFlowRate {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mVehTotalFlowRate; }
            set { }
        }

        public int BicycleEffGreenTime {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleEffGreenTime; }
            set { }
        }

        public SIM_Overridable CrossStreetWidth {
            get { return (HCM6thBicycle == null) ? new SIM_Overridable() : HCM6thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth; }
            set {
                if (HCM6thBicycle != null && SignalizedNode != null) {
                    if (CheckAllowedForLightStatus()) {
                        if (value.mDataAndFlag <= 0) {
                            HCM6thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable
                                (HCM6thBicycle.GetCrossStreetWidth(SignalizedNode, ApproachId));
                        }
                        else {
                            GrapHelpUnit.GrapHelpUnitUnit.OverrideIfChanged
                                (ref HCM6thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth, GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }

                    NotifyPropertyChanged();
                }
            }
        }

        public int ThroughLanesNumber {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mThroughLanesNumber; }
            set { }
        }

        public int ThroughLaneWidth {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mThroughLaneWidth; }
            set { }
        }

        public int BicycleLaneWidth {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth; }
            set {
                if (HCM6thBicycle != null) {
                    if (CheckAllowedForLightStatus())
                        HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth = value;

                    NotifyPropertyChanged();
                }
            }
        }

        public int StripedParkingWidth {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mStripedParkingWidth; }
            set {
                if (HCM6thBicycle != null) {
                    if (CheckAllowedForLightStatus())
                        HCM6thBicycle.mBicycleLanes[ApproachId].mStripedParkingWidth = value;

                    NotifyPropertyChanged();
                }
            }
        }

        public int PavedShoulderWidth {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth; }
            set {
                if (HCM6thBicycle != null) {
                    if (CheckAllowedForLightStatus())
                        HCM6thBicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth = value;

                    NotifyPropertyChanged();
                }
            }
        }

        public bool CurbIsPresent {
            get { return (HCM6thBicycle == null) ? false : HCM6thBicycle.mBicycleLanes[ApproachId].mCurbIsPresent; }
            set {
                if (HCM6thBicycle != null) {
                    if (CheckAllowedForLightStatus())
                        HCM6thBicycle.mBicycleLanes[ApproachId].mCurbIsPresent = value;

                    NotifyPropertyChanged();
                }
            }
        }

        public bool OnStreetParking {
            get { return (HCM6thBicycle == null) ? false : HCM6thBicycle.mBicycleLanes[ApproachId].mOnStreetParking; }
            set {
                if (HCM6thBicycle != null) {
                    if (CheckAllowedForLightStatus())
                        HCM6thBicycle.mBicycleLanes[ApproachId].mOnStreetParking = value;

                    NotifyPropertyChanged();
                }
            }
        }

        public int BicycleLaneCapacity {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLaneCapacity; }
            set { }
        }

        public float BicycleDelay {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleDelay; }
            set { }
        }

        public string BicycleCompliance {
            get { return (HCM6thBicycle == null) ? string.Empty : HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleCompliance; }
            set { }
        }

        public string BicycleLOS {
            get { return (HCM6thBicycle == null) ? string.Empty : HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLOS; }
            set { }
        }

        public float BicycleLOSScore {
            get { return (HCM6thBicycle == null) ? 0 : HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLOSScore; }
            set { }
        }

        #endregion
        public bool CheckAllowedForLightStatus() {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }
        #region ComboBoxes
        public override void UpdateAllDynamicComboValues() {
        }
        #endregion    
    }
}

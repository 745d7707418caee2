/*
 * Backs the per-approach bicycle form. Every property works on the mBicycleLanes entry at
 * ApproachId, and returns zero, false, an empty string or a new Overridable while HCM6thBicycle is
 * null. Input setters change the entry only when CheckAllowedForLightStatus passes, and then raise
 * a notification with an empty property name. Computed results have empty setters, so writes to
 * them are discarded. UpdateHCMCalcs loads the signal's parameters on its first call and
 * recalculates on every call, so edits held in HCM6thBicycle carry into later calculations.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thBicyclePresenter : PropFormPresenter
    {
        /// <summary>
        /// Cleared by the first UpdateHCMCalcs that reaches a signal node. While it stays false,
        /// later calls skip ReadBikeParameters and calculate from the values already held,
        /// including edits made through this presenter. Setting it back to true forces a reload
        /// from the node on the next call.
        /// </summary>
        public bool bFirstTime = true;
        
        public HCM6thBicyclePresenter(IInvokeNotifyPropertyChanged parent) : base(parent) { }

        public HCM6th_Signal_Bicycle HCM6thBicycle { get; set; }
        /// <summary>
        /// Null when Node is not a SynSignal. The CrossStreetWidth setter checks it, so edits on
        /// any other node type are skipped.
        /// </summary>
        public SynSignal SignalNode => Node as SynSignal;

        #region Object Property --->

        public int BicycleFlowRate
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleFlowRate;
                }
                return 0;
            }
            set
            {
                if (HCM6thBicycle != null)
                {
                    // Unlike the other input setters, this one raises the notification even when
                    // the light status blocks the write. A notification therefore goes out while
                    // the stored rate stays as it was.
                    if (CheckAllowedForLightStatus())
                    {
                        HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleFlowRate = value;
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// The value comes only from the lane entry; the empty setter discards any write.
        /// </summary>
        public int VehTotalFlowRate
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mVehTotalFlowRate;
                }
                return 0;
            }
            set { }
        }

        public int BicycleEffGreenTime
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleEffGreenTime;
                }
                return 0;
            }
            set { }
        }

        /// <summary>
        /// Overridable for the 6th Edition HCM Bicycle dialog box
        /// </summary>
        public Overridable CrossStreetWidth
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth;
                }
                return new Overridable();
            }
            set
            {
                // All three conditions must hold; otherwise nothing is stored and no notification
                // is raised. A non-null SignalNode requires Node to be a SynSignal before a
                // default width is derived from it.
                if (HCM6thBicycle != null && SignalNode != null && CheckAllowedForLightStatus())
                {

                    // A non-positive mDataAndFlag drops the override and stores the width that
                    // GetCrossStreetWidth derives from the signal for this approach. A positive
                    // value becomes an override only if it differs from the current one.
                    if (value.mDataAndFlag <= 0)
                    {

                        HCM6thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth = GrapHelpUnitUnit.IntToOverridable(HCM6thBicycle.GetCrossStreetWidth(Node as CoreSignal, ApproachId));
                    }
                    else
                    {
                        GrapHelpUnitUnit.OverrideIfChanged(ref HCM6thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth, value.OverridableToInt());
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// The number and width of through lanes are display-only, and their empty setters ignore
        /// writes.
        /// </summary>
        public int ThroughLanesNumber
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mThroughLanesNumber;
                }
                return 0;
            }
            set { }
        }

        public int ThroughLaneWidth
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mThroughLaneWidth;
                }
                return 0;
            }
            set { }
        }

        public int BicycleLaneWidth
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth;
                }
                return 0;
            }
            // Plain int with no override flag. The entered width is stored as given, and there is
            // no path back to a default.
            set
            {
                if (HCM6thBicycle != null && CheckAllowedForLightStatus())
                {
                    HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth = value;
                    NotifyPropertyChanged("");
                }
            }
        }

        public int StripedParkingWidth
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mStripedParkingWidth;
                }
                return 0;
            }
            set
            {
                if (HCM6thBicycle != null && CheckAllowedForLightStatus())
                {
                    HCM6thBicycle.mBicycleLanes[ApproachId].mStripedParkingWidth = value;
                    NotifyPropertyChanged("");
                }
            }
        }

        public int PavedShoulderWidth
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth;
                }
                return 0;
            }
            set
            {
                if (HCM6thBicycle != null && CheckAllowedForLightStatus())
                {
                    HCM6thBicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth = value;
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Stored only when edits are allowed, like the widths above. The flag has no
        /// default-restore path either.
        /// </summary>
        public bool CurbIsPresent
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mCurbIsPresent;
                }
                return false;
            }
            set
            {
                if (HCM6thBicycle != null && CheckAllowedForLightStatus())
                {
                    HCM6thBicycle.mBicycleLanes[ApproachId].mCurbIsPresent = value;
                    NotifyPropertyChanged("");
                }
            }
        }

        public bool OnStreetParking
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mOnStreetParking;
                }
                return false;
            }
            set
            {
                if (HCM6thBicycle != null && CheckAllowedForLightStatus())
                {
                    HCM6thBicycle.mBicycleLanes[ApproachId].mOnStreetParking = value;
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Capacity, delay, compliance, LOS and LOS score are filled by CalculateHCMBicycle. Their
        /// empty setters keep form writes from changing them.
        /// </summary>
        public int BicycleLaneCapacity
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLaneCapacity;
                }
                return 0;
            }
            set { }
        }

        public float BicycleDelay
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleDelay;
                }
                return 0;
            }
            set { }
        }

        public string BicycleCompliance
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleCompliance;
                }
                return string.Empty;
            }
            set { }
        }

        public string BicycleLOS
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLOS;
                }
                return string.Empty;
            }
            set { }
        }

        public float BicycleLOSScore
        {
            get
            {
                if (HCM6thBicycle != null)
                {
                    return HCM6thBicycle.mBicycleLanes[ApproachId].mBicycleLOSScore;
                }
                return 0;
            }
            set { }
        }

        #endregion

        /// <summary>
        /// True when NetworkUnitUnit.NotAllowedForLightStatus reports false. Every input setter in
        /// this presenter checks it before writing.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return (!NetworkUnitUnit.NotAllowedForLightStatus());
        }

        #region Dynamic Combo box specific values -  

        /// <summary>
        /// Overrides the base with an empty body, so this presenter refreshes no dynamic combo
        /// values.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {

        }

        #endregion

        #region External calls

        public void UpdateHCMCalcs()
        {
            // Needs a single shown node (NodeId > 0) that the network resolves to a CoreSignal.
            // Otherwise neither the read nor the calculation runs.
            if (NodeId > 0 && Node != null)
            {
                if (Network.NetNode(NodeId) is CoreSignal node)
                {
                    if (bFirstTime)
                    {
                        HCM6thBicycle.ReadBikeParameters(Node as CoreSignal);
                        bFirstTime = false;
                    }
                        
                    // Runs on every qualifying call, using whatever values HCM6thBicycle holds at
                    // that moment, including form edits made since the first read.
                    HCM6thBicycle.CalculateHCMBicycle(Node as CoreSignal);
                }
            }
        }

        #endregion
    }
}

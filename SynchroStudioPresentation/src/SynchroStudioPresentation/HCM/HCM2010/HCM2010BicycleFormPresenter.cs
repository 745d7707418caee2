/*
 * Presents the HCM 2010 bicycle inputs and results for one approach of a signal, exposing to the
 * form each field of the lane record in HCM2010Bicycle.mBicycleLanes at index ApproachId. Editable
 * setters write only when CheckAllowedForLightStatus passes, then raise a change notification with
 * an empty name. Setters of result and geometry-derived fields are empty, so values assigned from
 * the form are dropped. UpdateHCMCalcs drives the calculation: the first qualifying call on an
 * instance reads the bike parameters from the signal, and each qualifying call reruns
 * CalculateHCMBicycle on it. Until HCM2010Bicycle is assigned, getters return zero, false, an
 * empty string or a new Overridable.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    #region HCM Bicycle Form

    #region Event Handlers
    /// <summary>
    /// Adds nothing to the base form handler beyond a typed Presenter accessor that casts the
    /// inherited _presenter.
    /// </summary>
    public class HCM2010BicycleEventHandler : PropFormEventHandler
    {
        HCM2010BicyclePresenter Presenter => (HCM2010BicyclePresenter)_presenter;

        public HCM2010BicycleEventHandler(HCM2010BicyclePresenter presenter) : base(presenter) {}

    }
    #endregion

    public class HCM2010BicyclePresenter : PropFormPresenter
    {
        /// <summary>
        /// The first qualifying UpdateHCMCalcs call sets this to false, so ReadBikeParameters runs
        /// once per presenter instance; setting it back to true forces another read from the signal
        /// before the next calculation.
        /// </summary>
        public bool bFirstTime = true;
        #region Properties

        /// <summary>
        /// Every property below indexes this model's mBicycleLanes by ApproachId, so ApproachId
        /// must be a valid index into that array.
        /// </summary>
        public HCM2010_Signal_Bicycle HCM2010Bicycle { get; set; }

        /// <summary>
        /// Null when the current node is not a SynSignal; of the members here, only the
        /// CrossStreetWidth setter checks it.
        /// </summary>
        public SynSignal SignalNode => Node as SynSignal;

        public int BicycleFlowRate
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleFlowRate;
                return 0;
            }
            set
            {
                if (HCM2010Bicycle != null)
                {
                    // The notification below fires even when the light-status check blocks the
                    // write, so bound controls are refreshed and show the stored value again.
                    if (CheckAllowedForLightStatus())
                        HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleFlowRate = value;
                    NotifyPropertyChanged("");
                }
            }
        }

        public int VehTotalFlowRate
        {
            //Once the BikeFlowRate is set this should be read only
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mVehTotalFlowRate;
                return 0;
            }
            // Empty setter: the rate is only read from the lane record, and assignments from the
            // form are ignored.
            set { }
        }

        public int BicycleEffGreenTime
        {
            //This is a Key Result and should be Read Only
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleEffGreenTime;
                return 0;
            }
            set { }
        }

        public Overridable CrossStreetWidth
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mCrossStreetWidth;
                return new Overridable();
            }
            set
            {
                // Unlike the other setters, this one also needs the node to be a SynSignal, and it
                // raises no notification when any of the checks fails.
                if (HCM2010Bicycle != null && SignalNode != null)
                    if (CheckAllowedForLightStatus())
                    {
                        // Any non-positive value, including 0, drops an override and recomputes
                        // the width from the signal for this approach with GetCrossStreetWidth; a
                        // positive value is stored as an override only when it differs from the
                        // current one.
                        if (value.mDataAndFlag <= 0) //when -1 (not overrideable) returns calculated
                            HCM2010Bicycle.mBicycleLanes[ApproachId].mCrossStreetWidth = GrapHelpUnitUnit.IntToOverridable(HCM2010Bicycle.GetCrossStreetWidth(Node as CoreSignal, ApproachId));
                        else //This will manage the Overridable (set mOverridden to false of true) when different
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM2010Bicycle.mBicycleLanes[ApproachId].mCrossStreetWidth, value.OverridableToInt() );
                        NotifyPropertyChanged("");
                    }
            }
        }

        public int ThroughLanesNumber
        {
            //These are Read Only and set by Leg Data Project... BLOCK DRAWN CALCULATIONS
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mThroughLanesNumber;
                return 0;
            }
            set { }
        }

        public int ThroughLaneWidth
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mThroughLaneWidth;
                return 0;
            }
            set { }
        }

        public int BicycleLaneWidth
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth;
                return 0;
            }
            set
            {
                if (HCM2010Bicycle != null)
                    if (CheckAllowedForLightStatus())
                    {
                        HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth = value;
                        NotifyPropertyChanged("");
                    }
            }
        }

        public int PavedShoulderWidth
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth;
                return 0;
            }
            set
            {
                if (HCM2010Bicycle != null)
                    if (CheckAllowedForLightStatus())
                    {
                        HCM2010Bicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth = value;
                        NotifyPropertyChanged("");
                    }
            }
        }

        public bool CurbIsPresent
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mCurbIsPresent;
                return false;
            }
            set
            {
                if (HCM2010Bicycle != null)
                    if (CheckAllowedForLightStatus())
                    {
                        HCM2010Bicycle.mBicycleLanes[ApproachId].mCurbIsPresent = value;
                        NotifyPropertyChanged("");
                    }
            }
        }

        public bool OnStreetParking
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mOnStreetParking;
                return false;
            }
            set
            {
                if (HCM2010Bicycle != null)
                    if (CheckAllowedForLightStatus())
                    {
                        HCM2010Bicycle.mBicycleLanes[ApproachId].mOnStreetParking = value;
                        NotifyPropertyChanged("");
                    }
            }
        }

        public int BicycleLaneCapacity
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLaneCapacity;
                return 0;
            }
            set { }
        }

        public float BicycleDelay
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleDelay;
                return 0;
            }
            set { }
        }

        public string BicycleCompliance
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleCompliance;
                return string.Empty;
            }
            set { }
        }

        public string BicycleLOS
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLOS;
                return string.Empty;
            }
            set { }
        }

        public float BicycleLOSScore
        {
            get
            {
                if (HCM2010Bicycle != null)
                    return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLOSScore;
                return 0;
            }
            set { }
        }

        #endregion

        #region Constructor

        public HCM2010BicyclePresenter(IInvokeNotifyPropertyChanged parent) : base(parent) {}

        #endregion

        #region Public Methods

        /// <summary>
        /// True when the network's light status permits edits; each editable setter in this class
        /// consults it before writing.
        /// </summary>
        public bool CheckAllowedForLightStatus()
        {
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }


        #endregion

        /// <summary>
        /// Left empty, so the base hook refreshes no combo values for this form.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }

        /// <summary>
        /// Does nothing unless NodeId is positive, Node is loaded and the network node with that id
        /// is a CoreSignal. Because parameters are read only before the first calculation, later
        /// calls calculate from the values HCM2010Bicycle holds at that moment, including edits
        /// made through the properties above, without rereading the signal.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if ((NodeId > 0) && (Node != null) && (Network.NetNode(NodeId) is CoreSignal))
            {
                if (bFirstTime)
                {
                    HCM2010Bicycle.ReadBikeParameters(Node as CoreSignal);
                    bFirstTime = false;
                }
                HCM2010Bicycle.CalculateHCMBicycle(Node as CoreSignal);
            }
        }
    }

    #endregion
}

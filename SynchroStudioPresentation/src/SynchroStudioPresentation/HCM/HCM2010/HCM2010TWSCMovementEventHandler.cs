/*
 * Supplies state checks for the two-way-stop movement property form. Each check asks the
 * HCM2010TWSCMovementPresenter about the current lane group. Most checks require a presenter, a
 * lane group and HCMInPtrTWSC, then fetch the movement through GetMajorMinorMovementInfo. They
 * return true when a particular computed value is non-negative. Others inspect the approach
 * geometry instead: storage lanes, stop control with the prime direction, or the rightmost
 * direction with a right channel. When a guard fails, a check returns false.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public partial class HCM2010TWSCMovementEventHandler : PropFormEventHandler
    {
        #region Private Properties

        /// <summary>
        /// Casts the base handler's presenter, so it is valid only when the handler was built with
        /// an HCM2010TWSCMovementPresenter.
        /// </summary>
        private HCM2010TWSCMovementPresenter Presenter
        {
            get
            {
                return (HCM2010TWSCMovementPresenter)_presenter;
            }
        }
        #endregion Private Properties

        #region Public Constructors

        public HCM2010TWSCMovementEventHandler(HCM2010TWSCMovementPresenter presenter) : base(presenter)
        {
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Returns true only when the direction uses left or right storage and that side has at
        /// least one storage lane.
        /// </summary>
        public bool DisableStorage()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                SIM_StorageType storageType = Presenter.Approach.StorageType(Presenter.Direction);
                SIM_LeftRightTypeEnum leftRightTypeEnum;

                // Any storage type other than left maps to the right index, but the index is only
                // read for the left and right types.
                if (storageType == SIM_StorageType.STORAGE_LEFT)
                {
                    leftRightTypeEnum = SIM_LeftRightTypeEnum.SIM_LEFT;
                }
                else
                {
                    leftRightTypeEnum = SIM_LeftRightTypeEnum.SIM_RIGHT;
                }

                if (storageType == SIM_StorageType.STORAGE_LEFT ||
                    storageType == SIM_StorageType.STORAGE_RIGHT)
                {
                    if (Presenter.Approach.mFStorageLanes[(int)leftRightTypeEnum] >= 1)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A negative conflicting flow rate, or no movement for this lane, gives false.
        /// </summary>
        public bool DisableConfFlowRate()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                if (movementInformation != null && ((HCM2010_MovementInformationT)movementInformation)._conflictingFlowRate >= 0)
                    return true;
            }

            return false;
        }

        public bool DisableCriticalHeadway()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                if (movementInformation != null && ((HCM2010_MovementInformationT)movementInformation)._criticalHeadway >= 0)
                    return true;
            }

            return false;
        }

        public bool DisableCriticalHeadwayStage1()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                if (movementInformation != null && ((HCM2010_MovementInformationT)movementInformation)._criticalHeadway_stage1 >= 0)
                    return true;
            }

            return false;
        }

        public bool DisableCriticalHeadwayStage2()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                if (movementInformation != null && ((HCM2010_MovementInformationT)movementInformation)._criticalHeadway_stage2 >= 0)
                    return true;
            }

            return false;
        }

        public bool DisableFollowUpHW()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                if (movementInformation != null && ((HCM2010_MovementInformationT)movementInformation)._followUpHeadway >= 0)
                    return true;
            }

            return false;
        }

        public bool DisablePotCapacity()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                // The capacity is rounded to an integer before the test, so -0.4 becomes 0 and
                // counts as non-negative, while -0.5 becomes -1 and does not.
                if (movementInformation != null && (int)(Math.Round(((HCM2010_MovementInformationT)movementInformation)._potentialCapacity, MidpointRounding.AwayFromZero)) >= 0)
                    return true;
            }

            return false;
        }

        public bool DisableTimeBlocked()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                // The blocked proportion is converted to a rounded percentage before the sign
                // test, so -0.004 becomes -0.4 and then 0, which passes. The upstream-signal flag
                // must also be set.
                if (movementInformation != null && Math.Round(((HCM2010_MovementInformationT)movementInformation).proportionTimeBlockedByPlatoon * 100, MidpointRounding.AwayFromZero) >= 0 &&
                    Presenter.HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis)
                    return true;
            }

            return false;
        }

        public bool DisableMoveCapacity()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                if (movementInformation != null && ((HCM2010_MovementInformationT)movementInformation)._movementCapacity >= 0)
                    return true;
            }

            return false;
        }

        public bool DisableMoveCapacityTwoStage()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM2010_MovementInformationT? movementInformation = Presenter.GetMajorMinorMovementInfo();
                if (movementInformation != null && ((HCM2010_MovementInformationT)movementInformation)._movementCapacity_TwoStage >= 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the approach is stop-controlled and the presenter's direction is the
        /// approach's prime direction.
        /// </summary>
        public bool DisableIfNotPrimeAndStop()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP &&
                Presenter.Direction == Presenter.Approach.FindPrimeDirection())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the presenter's direction is the approach's rightmost direction and
        /// the approach has a right channel.
        /// </summary>
        public bool DisableIfNotRightestAndNoChannel()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.Approach.FindRightestDirection() == Presenter.Direction &&
                Presenter.Approach.HasRightChannel())
            {
                return true;
            }

            return false;
        }
        #endregion Public Methods
    }
}

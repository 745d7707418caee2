/*
 * Supplies enable and disable predicates for a movement property form, each reading from the
 * HCM7thTWSCMovementPresenter held by the base handler. Most predicates fetch the movement result
 * through GetMajorMinorMovementInfo and return true once a computed value is zero or more. They
 * return false when the presenter, lane group, result record or movement is missing. The storage,
 * prime-direction and channel predicates test the approach's geometry and control type instead of
 * computed results.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    public partial class HCM7thTWSCMovementEventHandler : PropFormEventHandler
    {
        /// <summary>
        /// Casts the base handler's presenter on every access. The constructor hands the presenter
        /// to the base.
        /// </summary>
        private HCM7thTWSCMovementPresenter Presenter => (HCM7thTWSCMovementPresenter)_presenter;
        public HCM7thTWSCMovementEventHandler(HCM7thTWSCMovementPresenter presenter) : base(presenter)
        {
        }
        /// <summary>
        /// Returns true only when the direction's storage type is left or right and that side has
        /// at least one storage lane.
        /// </summary>
        public bool DisableStorage()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                var type = Presenter.Approach.StorageType(Presenter.Direction);
                SIM_LeftRightTypeEnum stindex;
                if (type == SIM_StorageType.STORAGE_LEFT)
                    stindex = SIM_LeftRightTypeEnum.SIM_LEFT;
                else
                    stindex = SIM_LeftRightTypeEnum.SIM_RIGHT;

                if (type == SIM_StorageType.STORAGE_LEFT || type == SIM_StorageType.STORAGE_RIGHT)
                {
                    if (Presenter.Approach.mFStorageLanes[(int)stindex] >= 1)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A conflicting flow rate of 0 or more counts as computed and returns true. A negative
        /// value returns false.
        /// </summary>
        public bool DisableConfFlowRate()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if (movinfo.Value._conflictingFlowRate >= 0)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Critical headway uses the same test; the stage 1 and stage 2 variants below each check
        /// their own field.
        /// </summary>
        public bool DisableCriticalHeadway()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if (movinfo.Value._criticalHeadway >= 0)
                        return true;
                }
            }
            return false;
        }

        public bool DisableCriticalHeadwayStage1()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if (movinfo.Value._criticalHeadway_stage1 >= 0)
                        return true;
                }
            }
            return false;
        }

        public bool DisableCriticalHeadwayStage2()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if (movinfo.Value._criticalHeadway_stage2 >= 0)
                        return true;
                }
            }
            return false;
        }

        public bool DisableFollowUpHW()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if (movinfo.Value._followUpHeadway >= 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Potential capacity is rounded to an int before the test, so -0.4 rounds to 0 and returns
        /// true, while -0.5 rounds to -1 and returns false.
        /// </summary>
        public bool DisablePotCapacity()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if ((int)Math.Round(movinfo.Value._potentialCapacity, MidpointRounding.AwayFromZero) >= 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The blocked proportion is scaled to a percent and rounded, so -0.004 becomes -0.4 and
        /// then 0, which passes. It also requires the upstream signal to be included in the
        /// analysis.
        /// </summary>
        public bool DisableTimeBlocked()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if (Math.Round(movinfo.Value.proportionTimeBlockedByPlatoon * 100, MidpointRounding.AwayFromZero) >= 0 && Presenter.HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Movement capacity, checked the same way on its raw value.
        /// </summary>
        public bool DisableMoveCapacity()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if (movinfo.Value._movementCapacity >= 0)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The two-stage movement capacity is checked the same way.
        /// </summary>
        public bool DisableMoveCapacityTwoStage()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                HCM7th_MovementInformationT? movinfo = Presenter.GetMajorMinorMovementInfo();
                if (movinfo != null)
                {
                    if (movinfo.Value._movementCapacity_TwoStage >= 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the approach is stop-controlled and Direction is the approach's prime
        /// direction. Any other control type or direction gives false.
        /// </summary>
        public bool DisableIfNotPrimeAndStop()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP && Presenter.Direction == Presenter.Approach.FindPrimeDirection())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true when Direction is the approach's rightmost direction and the approach has a
        /// right channel; otherwise it returns false.
        /// </summary>
        public bool DisableIfNotRightestAndNoChannel()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.Approach.FindRightestDirection() == Presenter.Direction && Presenter.Approach.HasRightChannel())
            {
                return true;
            }
            return false;
        }
    }
}

using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public partial class HCM6thTWSCMovementEventHandler : PropFormEventHandler
    {
        /// <summary>
        /// Direct cast, so a presenter of any other type throws here on first use rather than
        /// yielding null.
        /// </summary>
        private HCM6thTWSCMovementPresenter Presenter => (HCM6thTWSCMovementPresenter) _presenter;

        #region Public Methods
        public HCM6thTWSCMovementEventHandler(HCM6thTWSCMovementPresenter presenter) : base(presenter)
        {
            
        }

        /// <summary>
        /// Checks to see if the Storage text box should be disabled
        /// </summary>
        /// <returns></returns>
        public bool DisableStorage()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                SIM_StorageType storType = Presenter.Approach.StorageType(Presenter.Direction);
                SIM_LeftRightTypeEnum leftOrRight;
                
                // If turn type isn't right
                if (storType == SIM_StorageType.STORAGE_LEFT)
                    leftOrRight = SIM_LeftRightTypeEnum.SIM_LEFT;
                else // we're a right
                {
                    // Any storage type that is not left lands here, including types that are
                    // neither. The value is only used after the left/right test below, so it never
                    // indexes the array for those types.
                    leftOrRight = SIM_LeftRightTypeEnum.SIM_RIGHT;
                }

                if (storType == SIM_StorageType.STORAGE_LEFT ||
                    storType == SIM_StorageType.STORAGE_RIGHT)
                {
                    // The enum value is the array index, so SIM_LEFT and SIM_RIGHT must stay
                    // aligned with mFStorageLanes.
                    if (Presenter.Approach.mFStorageLanes[(int) leftOrRight] >= 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the Major Flow Rate Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisableConfFlowRate()
        {
            // The Disable* checks below share one rule: a field is locked once the last
            // computation produced a non-negative value for it. A negative value, or no matching
            // approach or movement record, leaves it editable.
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                if (presenterResult.HasValue && presenterResult.Value._conflictingFlowRate >= 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Checks to see if the Critical Headway Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisableCriticalHeadway()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                if (presenterResult.HasValue && presenterResult.Value._criticalHeadway >= 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Checks to see if the Critical Headway Stage 1 Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisableCriticalHeadwayStage1()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                if (presenterResult.HasValue && presenterResult.Value._criticalHeadway_stage1 >= 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Checks to see if the Critical Headway Stage 2 Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisableCriticalHeadwayStage2()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                if (presenterResult.HasValue && presenterResult.Value._criticalHeadway_stage2 >= 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Checks to see if the Follow Up HW Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisableFollowUpHW()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                if (presenterResult.HasValue && presenterResult.Value._followUpHeadway >= 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Checks to see if the Potential Capacity Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisablePotCapacity()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                
                if (presenterResult.HasValue) 
                {
                    // The value is rounded before the sign test, so -0.4 becomes 0 and counts as a
                    // result here. The PotCapacity getter tests the unrounded value.
                    int potCapacity = (int) Math.Round(presenterResult.Value._potentialCapacity, MidpointRounding.AwayFromZero);
                    if (potCapacity >= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Checks to see if the Time Blocked Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisableTimeBlocked()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                // Both parts must hold. A zero proportion still locks the field, but only when the
                // upstream signal is part of the analysis, which is the same gate the
                // TimeBlockedByPlatoon getter uses.
                if (presenterResult.HasValue && Math.Round(presenterResult.Value.proportionTimeBlockedByPlatoon * 100, MidpointRounding.AwayFromZero) >= 0
                                                && Presenter.HCMInPtrTWSC.Value.IntersectionInformation
                                                    .isUpstreamSignalIncludedInAnalysis)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Checks to see if the Move Capacity Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisableMoveCapacity()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                if (presenterResult.HasValue && presenterResult.Value._movementCapacity >= 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Checks to see if the Move Capacity for a Two Stage Gap acceptance (FOLLOWING YIELD) Text box should be disabled based off of comp results
        /// </summary>
        /// <returns></returns>
        public bool DisableMoveCapacityTwoStage()
        {
            if (Presenter != null && Presenter.LaneGroup != null && Presenter.HCMInPtrTWSC != null)
            {
                var presenterResult = Presenter.GetMajorMinorMovementInfo();
                if (presenterResult.HasValue && presenterResult.Value._movementCapacity_TwoStage >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the Text boxes should be disabled for the prime direction of a stop controlled approach
        /// </summary>
        /// <returns></returns>
        public bool DisableIfNotPrimeAndStop()
        {
            // Returns true for the prime direction of a stop-controlled approach, whatever the
            // method name suggests.
            if (Presenter != null && Presenter.LaneGroup != null && 
                Presenter.Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP &&
                Presenter.Direction == Presenter.Approach.FindPrimeDirection())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the Text boxes should be disabled if it is the rightest and has a right channel
        /// </summary>
        /// <returns></returns>
        public bool DisableIfNotRightestAndNoChannel()
        {
            // Returns true only for the rightmost direction of an approach that has a right
            // channel, matching the Channelized and TurnRadius getters.
            if (Presenter != null && Presenter.LaneGroup != null && 
                Presenter.Approach.FindRightestDirection() == Presenter.Direction &&
                Presenter.Approach.HasRightChannel())
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}

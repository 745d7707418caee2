/*
 * Provides Boolean enable and disable predicates for lane form fields, each computed from the
 * LanePresenter's lane group, direction and approach, and each false when there is no presenter or
 * lane group.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;

namespace SynchroStudioPresentation
{
    public class LaneEventHandler : PropFormEventHandler
    {
        private LanePresenter       Presenter => (LanePresenter) _presenter;

        public LaneEventHandler(LanePresenter presenter) : base(presenter) { }

        public Boolean DisableIfNoLGAndNotPrimeDirection() => Presenter !=null && Presenter.LaneGroup != null && Presenter.Direction == Presenter.Approach.FindPrimeDirection();

        public Boolean DisableIfZeroStorageLength()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                var enStorage = Presenter.Approach.StorageType(Presenter.Direction);
                // Returns true only for left or right storage with a length above zero; any other
                // storage type gives false.
                if (( enStorage == SIM_StorageType.STORAGE_LEFT || enStorage== SIM_StorageType.STORAGE_RIGHT ) && Presenter.StorageLength > 0) return true;
            }

            return false;
        }

        public Boolean DisableIfNoPossibleTurnOnRed()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                // The pattern matches directions at or above LN_RIGHT_TURN or at or below
                // LN_LEFT_TURN in the enum's order; other directions give false.
                if (Presenter.Direction is >= DirectionEnum.LN_RIGHT_TURN or <= DirectionEnum.LN_LEFT_TURN)
                {
                    return Presenter.LaneGroup.PossibleTurnOnRed();
                }
            }

            return false;
        }

        /// <summary>
        /// True only for the approach's rightmost direction, and only when the approach has a right
        /// channel.
        /// </summary>
        public Boolean DisableIfNoRightChannel() => Presenter != null && Presenter.LaneGroup != null && Presenter.Approach.FindRightestDirection() == Presenter.Direction &&
                                                                                                    Presenter.Approach.HasRightChannel();
    }
}

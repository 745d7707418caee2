/*
 * Supplies boolean predicates for a property form. Each predicate reads the current lane group,
 * approach and direction from a presenter, and returns true only when the needed objects exist and
 * the condition in its name does not hold. PropFormEventHandlerBase holds the presenter reference,
 * and the derived handler reinterprets that reference as a PropFormPresenter. Most lane-group
 * checks can use Approach without a null test because LaneGroup is only non-null when an approach
 * was found.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation
{
    public class PropFormEventHandler : PropFormEventHandlerBase
    {
        /// <summary>
        /// This is a hard cast. A null _presenter yields null, which the predicates test first. A
        /// presenter of any other type would throw InvalidCastException.
        /// </summary>
        private PropFormPresenter Presenter => (PropFormPresenter)_presenter;
        public PropFormEventHandler(PropFormPresenter presenter) : base(presenter)
        {
            _presenter = presenter;
        }

        public bool DisableIfApproachIsNull()
        {
            return Presenter != null && Presenter.Approach != null;
        }

        public bool DisableIfLaneGroupIsNull()
        {
            return Presenter != null && Presenter.LaneGroup != null;
        }

        public bool DisableIfNoThru()
        {
            return Presenter != null && Presenter.LaneGroup != null && !Presenter.LaneGroup.mNoThru;
        }

        public bool DisableIfNotPrimeDirection()
        {
            return Presenter != null && Presenter.Approach != null &&
                   Presenter.Direction == Presenter.Approach.FindPrimeDirection();
        }

        public bool DisableIfThruDirection()
        {
            return Presenter != null && Presenter.Approach != null &&
                   (Presenter.Direction != DirectionEnum.LN_THRU);
        }

        public bool DisableIfNotRightDirection()
        {
            // This relies on DirectionEnum ordering: only members declared after LN_THRU pass.
            return Presenter != null && Presenter.LaneGroup != null && Presenter.Direction > DirectionEnum.LN_THRU;
        }

        public bool DisableIfNotRightestDirection()
        {
            // Approach is not null-checked here. A non-null LaneGroup implies a non-null Approach,
            // because LaneGroup is read through Approach.
            return Presenter != null && Presenter.LaneGroup != null &&
                   Presenter.Approach.FindRightestDirection() == Presenter.Direction;
        }

        public bool DisableIfZeroLanesNumber()
        {
            return Presenter != null && Presenter.LaneGroup != null && Presenter.LaneGroup.mLaneGroupLanesNumber > 0;
        }

        public bool DisableIfStorageNotLeftOrRight()
        {
            // Returns true only for left or right storage. Any other storage type, or a missing
            // lane group, gives false.
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                SIM_StorageType storageType = Presenter.Approach.StorageType(Presenter.Direction);
                if (storageType == SIM_StorageType.STORAGE_LEFT || storageType == SIM_StorageType.STORAGE_RIGHT)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNotParking()
        {
            return Presenter != null && Presenter.LaneGroup != null && Presenter.LaneGroup.laneGroupScenario.mIsParking;
        }

        public bool DisableIfNotShared()
        {
            // The group must have at least one lane before the approach is asked whether this
            // direction shares with the main group.
            return Presenter != null && Presenter.LaneGroup != null && Presenter.LaneGroup.mLaneGroupLanesNumber > 0 &&
                Presenter.Approach.LaneGroupIsSharedWithMain(Presenter.Direction);
        }
    }

    public class PropFormEventHandlerBase
    {
        protected PropFormPresenterBase _presenter;

        public PropFormEventHandlerBase(PropFormPresenterBase presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// Always returns false, whatever the presenter state.
        /// </summary>
        public bool DisableAlways()
        {
            return false;
        }

        public bool DisableIfSupportNotValid()
        {
            // Only checks that a presenter is present.
            return _presenter != null;
        }
    }
}

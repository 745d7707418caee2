/*
 * Holds the approach id and direction for a property-form presenter. Changing ApproachId raises a
 * change notification only when the value actually differs, while Direction is a plain property
 * that raises none.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation
{
    public class ApproachPresenterBase : PropFormPresenterBase
    {
        private int _approachId = 0;

        public ApproachPresenterBase(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        public int ApproachId
        {
            get => _approachId;
            set
            {
                if (_approachId != value)
                {
                    _approachId = value;
                    NotifyPropertyChanged(nameof(ApproachId));
                }
            }
        }

        public DirectionEnum Direction { get; set; }
    }
}

/*
 * Holds a zoom level as a number plus its display text, each raising its own change notification.
 */
namespace SynchroStudio.Synchro.ViewModels.Reports
{
    public class ReportZoomViewModel : ViewModelBase
    {
        private string _displayValue;
        private int _value;

        public string DisplayValue
        {
            get => _displayValue;
            set
            {
                _displayValue = value;
                OnPropertyChanged(nameof(DisplayValue));
            }
        }

        public int ZoomValue
        {
            get => _value;
            // Setting ZoomValue does not update DisplayValue; callers must keep the two in step.
            set
            {
                _value = value;
                OnPropertyChanged(nameof(ZoomValue));
            }
        }
    }
}

/*
 * Holds one rendered report page for a preview list: the page image, its page number and whether
 * it is selected. Each setter raises a change notification so bound views refresh.
 */
using System.Windows.Media.Imaging;

namespace SynchroStudio.Synchro.ViewModels.Reports
{
    public class ReportPagePreviewViewModel : ViewModelBase
    {
        private BitmapSource _previewImage;
        private int _pageNumber;
        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Notifies on every assignment, even when the new value equals the old one.
            set
            {
                _isSelected = value;

                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public BitmapSource PreviewImage
        {
            get
            {
                return _previewImage;
            }
            set
            {
                _previewImage = value; OnPropertyChanged(nameof(PreviewImage));
            }
        }

        public int PageNumber
        {
            get
            {
                return _pageNumber;
            }
            set
            {
                _pageNumber = value; OnPropertyChanged(nameof(PageNumber));
            }
        }

        public ReportPagePreviewViewModel()
        {
            
        }
    }
}

// The column view model of the Detector Templates window (SynDetectTempFrm): one column per template (TemplateId),
// its header Label/IconId, the rows' fields read and written through the SynchroStudioPresentation DetectorTemplatePresenter, the enable
// rules through DetectorTemplateEventHandler.
using SynchroStudioPresentation;
using System.Collections.ObjectModel;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// Only Label and IconId are stored on the view model. Every other property reads and writes
    /// the DetectorTemplatePresenter, so the presenter holds the data for the column.
    /// </summary>
    public class DetectorTemplateViewModel : PropFormViewModelBase
    {
        public DetectorTemplateViewModel()
        {
            // The presenter is created before the event handler because the handler's constructor
            // receives it through the Presenter cast, which needs _presenter already set.
            _presenter = new DetectorTemplatePresenter(this);
            _eventHandler = new DetectorTemplateEventHandler(Presenter);
        }

        /// <summary>
        /// The cast holds because the constructor assigns a DetectorTemplatePresenter to
        /// _presenter.
        /// </summary>
        private DetectorTemplatePresenter Presenter => (DetectorTemplatePresenter)_presenter;

        public DetectorTemplateEventHandler EventHandler => (DetectorTemplateEventHandler)_eventHandler;

        public string Label { get; set; }
        public int IconId { get; set; }

        public int TemplateId
        {
            get => Presenter.TemplateId;
            set => Presenter.TemplateId = value;
        }

        public string TemplateName
        {
            get => Presenter.TemplateName;
            set => Presenter.TemplateName = value;
        }

        public int NumDects
        {
            get => Presenter.NumDects;
            set => Presenter.NumDects = value;
        }

        /// <summary>
        /// Leading and Trailing have no setter here. They can only be read from the presenter.
        /// </summary>
        public int Leading => Presenter.Leading;
        public int Trailing => Presenter.Trailing;

        public int FirstDetectorQueue
        {
            get => Presenter.FirstDetectorQueue;
            set => Presenter.FirstDetectorQueue = value;
        }

        public int FirstDetectorDelay
        {
            get => Presenter.FirstDetectorDelay;
            set => Presenter.FirstDetectorDelay = value;
        }

        /// <summary>
        /// The four detector lists are whatever the presenter returns. The view model keeps no
        /// collection of its own.
        /// </summary>
        public ObservableCollection<int> DetectorPositions => Presenter.DetectorPositions;
        public ObservableCollection<int> DetectorSizes => Presenter.DetectorSizes;
        public ObservableCollection<int> DetectorTypes => Presenter.DetectorTypes;
        public ObservableCollection<int> DetectorExtend => Presenter.DetectorExtend;

        /// <summary>
        /// Forwards to the presenter's UpdateCollections. No other work is done here.
        /// </summary>
        public void UpdateCollections()
        {
            Presenter.UpdateCollections();
        }
    }
}

/*
 * Exposes one approach's signing values to the window's bindings by passing each read and write
 * straight to its SigningPresenter. The inputs are read-write, while the volume-to-capacity,
 * delay, level of service, queue and approach delay results are read-only strings.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// One column of the signing window (SynSigningFrm): the unsignalized approach's movement, read and written through
    /// the SynchroStudioPresentation SigningPresenter; the window's cells enable themselves through EventHandler (as TimingViewModel's do).
    /// </summary>
    public class SigningViewModel : PropFormViewModel
    {
        /// <summary>
        /// The event handler is built over the presenter, which therefore has to be created first.
        /// </summary>
        public SigningViewModel() : base()
        {
            _presenter = new SigningPresenter(this);
            _eventHandler = new SigningEventHandler(Presenter);
        }

        private SigningPresenter Presenter => (SigningPresenter)_presenter;

        /// <summary>
        /// Hides the base EventHandler with the signing-specific type, cast from the same
        /// _eventHandler field.
        /// </summary>
        public new SigningEventHandler EventHandler => (SigningEventHandler)_eventHandler;

        public int FutureVolume
        {
            get => Presenter.FutureVolume;
            set => Presenter.FutureVolume = value;
        }
        public int SignControl
        {
            get => Presenter.SignControl;
            set => Presenter.SignControl = value;
        }
        public Overridable MedianWidth
        {
            get => Presenter.MedianWidth;
            set => Presenter.MedianWidth = value;
        }
        public bool TWLTL
        {
            get => Presenter.TWLTL;
            set => Presenter.TWLTL = value;
        }
        public int Channelized
        {
            get => Presenter.Channelized;
            set => Presenter.Channelized = value;
        }
        public Overridable CritGap
        {
            get => Presenter.CritGap;
            set => Presenter.CritGap = value;
        }
        public Overridable FollowUp
        {
            get => Presenter.FollowUp;
            set => Presenter.FollowUp = value;
        }
        /// <summary>
        /// These results are computed by the presenter, and no setter exists to write them.
        /// </summary>
        public string VolCap => Presenter.VolCap;
        public string ControlDelay => Presenter.ControlDelay;
        public string LOS => Presenter.LOS;
        public string Queue95 => Presenter.Queue95;
        public string AppDelay => Presenter.AppDelay;
        public int ExitLanes
        {
            get => Presenter.ExitLanes;
            set => Presenter.ExitLanes = value;
        }
    }
}

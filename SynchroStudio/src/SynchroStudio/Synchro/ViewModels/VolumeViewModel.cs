/*
 * Exposes one volume column to the window by passing each property straight to a VolumePresenter;
 * the view model stores no values of its own.
 */
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// One column of the volume window (TVolumeWnd), read and written through the SynchroStudioPresentation VolumePresenter; the window's
    /// cells ask EventHandler (as TimingViewModel's do).
    /// </summary>
    public class VolumeViewModel : PropFormViewModel
    {
        public VolumeViewModel() : base()
        {
            // The presenter has to be created first: the event handler is given Presenter, which
            // casts _presenter and would hand over null before this line.
            _presenter = new VolumePresenter(this);
            _eventHandler = new VolumeEventHandler(Presenter);
        }

        private VolumePresenter Presenter => (VolumePresenter)_presenter;

        /// <summary>
        /// Hides the base member with the typed handler, so the window's cells get a
        /// VolumeEventHandler without a cast.
        /// </summary>
        public new VolumeEventHandler EventHandler => (VolumeEventHandler)_eventHandler;

        /// <summary>
        /// FutureVolume, AdjustedFlow, LaneGroupFlow and LinkODVolumes have no setter, so they
        /// cannot be written through this view model.
        /// </summary>
        public int FutureVolume => Presenter.FutureVolume;
        public int ConflictingPeds
        {
            get => Presenter.ConflictingPeds;
            // Each setter passes the value unchanged to the presenter; nothing is kept here.
            set => Presenter.ConflictingPeds = value;
        }
        public int ConflictingBicycles
        {
            get => Presenter.ConflictingBicycles;
            set => Presenter.ConflictingBicycles = value;
        }
        public int PeakHourFactor
        {
            get => Presenter.PeakHourFactor;
            set => Presenter.PeakHourFactor = value;
        }
        public int GrowthFactor
        {
            get => Presenter.GrowthFactor;
            set => Presenter.GrowthFactor = value;
        }
        public int HeavyVehicles
        {
            get => Presenter.HeavyVehicles;
            set => Presenter.HeavyVehicles = value;
        }
        public int BusBlockages
        {
            get => Presenter.BusBlockages;
            set => Presenter.BusBlockages = value;
        }
        public bool AdjParking
        {
            get => Presenter.AdjParking;
            set => Presenter.AdjParking = value;
        }
        public int ParkingManeuvers
        {
            get => Presenter.ParkingManeuvers;
            set => Presenter.ParkingManeuvers = value;
        }
        public int MidBlock
        {
            get => Presenter.MidBlock;
            set => Presenter.MidBlock = value;
        }
        public int AdjustedFlow => Presenter.AdjustedFlow;
        public int LaneGroupFlow => Presenter.LaneGroupFlow;
        public string LinkODVolumes => Presenter.LinkODVolumes;

        public bool IsBalanceOverriden()
        {
            return Presenter.IsBalanceOverriden();
        }
    }
}

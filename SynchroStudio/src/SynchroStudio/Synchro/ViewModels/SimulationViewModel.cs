/*
 * Simulation settings form view model. It replaces the base presenter and handler with
 * simulation-specific ones and forwards every property to the SimulationPresenter. It shares
 * property names such as FutureVolume, LaneWidth and StorageLength with LaneViewModel. Each view
 * model owns a separate presenter, however, so these bindings go through SimulationPresenter, not
 * LanePresenter.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using System;

namespace SynchroStudio.Synchro.ViewModels
{
    public class SimulationViewModel : PropFormViewModel
    {
        private SimulationPresenter Presenter => (SimulationPresenter)_presenter;

        public SimulationEventHandler EventHandler => (SimulationEventHandler)_eventHandler;

        public SimulationViewModel()
        {
            // Stored before the handler is created because Presenter casts this field; this
            // replaces the presenter made by the base constructor.
            _presenter = new SimulationPresenter(this);
            _eventHandler = new SimulationEventHandler(Presenter);
        }

        #region Properties

        public int FutureVolume
        {
            get => Presenter.FutureVolume;
            set => Presenter.FutureVolume = value;
        }

        /// <summary>
        /// Plain ints are forwarded unchanged; any range checks belong to the presenter.
        /// </summary>
        public int Alignment
        {
            get => Presenter.Alignment;
            set => Presenter.Alignment = value;
        }

        public int LaneWidth
        {
            get => Presenter.LaneWidth;
            set => Presenter.LaneWidth = value;
        }

        public int GridLock
        {
            get => Presenter.GridLock;
            set => Presenter.GridLock = value;
        }

        /// <summary>
        /// Overridable values pass through whole in both directions.
        /// </summary>
        public Overridable HeadwayFact
        {
            get => Presenter.HeadwayFact;
            set => Presenter.HeadwayFact = value;
        }

        public int TurnSpeed
        {
            get => Presenter.TurnSpeed;
            set => Presenter.TurnSpeed = value;
        }

        public int StorageLength
        {
            get => Presenter.StorageLength;
            set => Presenter.StorageLength = value;
        }

        public Overridable StorageLanes
        {
            get => Presenter.StorageLanes;
            set => Presenter.StorageLanes = value;
        }

        public int Taper
        {
            get => Presenter.Taper;
            set => Presenter.Taper = value;
        }

        public Overridable Median
        {
            get => Presenter.Median;
            set => Presenter.Median = value;
        }

        public int CLOffset
        {
            get => Presenter.CLOffset;
            set => Presenter.CLOffset = value;
        }

        public int CrossWalk
        {
            get => Presenter.CrossWalk;
            set => Presenter.CrossWalk = value;
        }

        /// <summary>
        /// A boolean toggle with no side effects in this class.
        /// </summary>
        public bool TWLTL
        {
            get => Presenter.TWLTL;
            set => Presenter.TWLTL = value;
        }

        /// <summary>
        /// Mand, Posit, Mand2 and Posit2 are four separate presenter properties; the view model
        /// does not relate the pairs to each other.
        /// </summary>
        public Overridable Mand
        {
            get => Presenter.Mand;
            set => Presenter.Mand = value;
        }

        public Overridable Posit
        {
            get => Presenter.Posit;
            set => Presenter.Posit = value;
        }

        public Overridable Mand2
        {
            get => Presenter.Mand2;
            set => Presenter.Mand2 = value;
        }

        public Overridable Posit2
        {
            get => Presenter.Posit2;
            set => Presenter.Posit2 = value;
        }

        #endregion
    }
}

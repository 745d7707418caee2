/*
 * Phase template view model that keeps its presenter in its own field, creates no event handler,
 * and forwards direction, approach and phase numbers to that presenter.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.ViewModels
{
    public class PhaseTemplateViewModel : PropFormViewModelBase
    {
        private PhaseTemplatePresenter _presenter;
        public PhaseTemplateViewModel()
        {
            _presenter = new PhaseTemplatePresenter(this);
        }

        public SynProject Project
        {
            // Derived from the presenter's network: the getter returns null when the network's
            // project is not a SynProject. The setter stores only the project's active network, so
            // value must not be null.
            get => _presenter.Network.project as SynProject;
            set => _presenter.Network = value.ActiveNetwork;
        }

        /// <summary>
        /// Held on this view model only, not in the presenter.
        /// </summary>
        public string DirectionLabel { get; set; }
        public int MovementGlyphId { get; set; }

        public DirectionEnum Direction
        {
            get => _presenter.Direction;
            set => _presenter.Direction = value;
        }

        public int ApproachId
        {
            get => _presenter.ApproachId;
            set => _presenter.ApproachId = value;
        }

        public int NSPhase
        {
            get => _presenter.NSPhase;
            set => _presenter.NSPhase = value;
        }

        public int EWPhase
        {
            get => _presenter.EWPhase;
            set => _presenter.EWPhase = value;
        }

        /// <summary>
        /// Writes the presenter's current phase values back through the setters, so the presenter's
        /// setters run again with unchanged values.
        /// </summary>
        public void UpdatePhases()
        {
            NSPhase = _presenter.NSPhase;
            EWPhase = _presenter.EWPhase;
        }
    }
}

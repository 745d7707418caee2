using System.Collections.ObjectModel;
using System.Linq;
using SynchroStudio.viewModels.TIA.Content;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;

namespace SynchroStudio.viewModels.TIA
{
    // The trip-generation overlay's tree of alternatives and their phases (TripGenerationOverlayViewModel,
    // AddLandUseViewModel). A node knows its parent and children and whether its action buttons are shown; the
    // commands get the node as their parameter.
    public abstract class TreeViewItemViewModel : ViewModelBase
    {
        private bool _isActionsVisible;
        private bool _isExpanded = true;
        private string _summary;

        protected TreeViewItemViewModel(TreeViewItemViewModel parent)
        {
            Parent = parent;
        }

        public TreeViewItemViewModel Parent { get; }

        public ObservableCollection<TreeViewItemViewModel> Children { get; } = new ObservableCollection<TreeViewItemViewModel>();

        public bool IsActionsVisible
        {
            get => _isActionsVisible;
            set
            {
                _isActionsVisible = value;
                OnPropertyChanged(nameof(IsActionsVisible));
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>The node's name with what it holds, as the tree shows it.</summary>
        public string Summary
        {
            get => _summary;
            protected set
            {
                _summary = value;
                OnPropertyChanged(nameof(Summary));
            }
        }
    }

    public class AlternativeViewModel : TreeViewItemViewModel
    {
        public AlternativeViewModel(Alternative alternative) : base(null)
        {
            Alternative = alternative;
            AssignSummary();
        }

        public Alternative Alternative { get; }

        /// <summary>One child per phase of the alternative, then the alternative's summary.</summary>
        public void AssignSummary()
        {
            // Rebuilds the phase nodes from scratch so nodes for removed phases don't linger. The
            // new nodes start expanded with their actions hidden, so any earlier expand or
            // collapse state of a phase node is lost.
            Children.Clear();
            foreach (Phase phase in Alternative.Phases)
            {
                Children.Add(new PhaseViewModel(phase, this));
            }

            // An alternative with no phases counts 0. For example, phases holding 2 and 3 land
            // uses give "(2 phase(s), 5 land use(s))".
            int landUses = Alternative.Phases.Sum(p => p.LandUses.Count);
            Summary = Alternative.AlternativeName + " (" + Alternative.Phases.Count + " phase(s), " + landUses + " land use(s))";
        }
    }

    public class PhaseViewModel : TreeViewItemViewModel
    {
        public PhaseViewModel(Phase phase, AlternativeViewModel parent) : base(parent)
        {
            Phase = phase;
            // Set once here. A phase's count is refreshed only when the parent alternative's
            // AssignSummary replaces this node.
            Summary = phase.PhaseName + " (" + phase.LandUses.Count + " land use(s))";
        }

        public Phase Phase { get; }
    }

    public class TreeViewMainViewModel : ViewModelBase
    {
        public const string SelectAllName = "Select All";

        /// <summary>
        /// The current development's alternatives (from the session's ITE records), the combo's list with
        /// "Select All" first, and one tree node per alternative.
        /// </summary>
        public TreeViewMainViewModel()
        {
            // "Select All" is a made-up alternative that gets no tree node. Index i in
            // AlternativeViewModels therefore matches index i + 1 in Alternatives.
            Alternatives = new ObservableCollection<Alternative> { new Alternative(SelectAllName) };
            AlternativeViewModels = new ObservableCollection<AlternativeViewModel>();
            foreach (Alternative alternative in Database.GetAlternatives())
            {
                Alternatives.Add(alternative);
                AlternativeViewModels.Add(new AlternativeViewModel(alternative));
            }
        }

        public ObservableCollection<Alternative> Alternatives { get; }

        public ObservableCollection<AlternativeViewModel> AlternativeViewModels { get; }

        /// <summary>Rebuilds each alternative's phase nodes and summaries after phases or land uses changed.</summary>
        public void AssignSummary()
        {
            // Each alternative rebuilds its own children, so every phase node in the tree is
            // replaced.
            foreach (AlternativeViewModel alternativeViewModel in AlternativeViewModels)
            {
                alternativeViewModel.AssignSummary();
            }
        }
    }
}

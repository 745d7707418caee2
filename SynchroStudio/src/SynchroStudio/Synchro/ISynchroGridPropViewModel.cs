using System.Collections.ObjectModel;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Synchro.ViewModels;

namespace SynchroStudio.Synchro
{
    /// <summary>
    /// Interface of methods to setup columns in the Propform grids; either with Lanegroup info for actual approaches -or- the UTurn info for pseudo-approaches 
    /// </summary>
    public interface ISynchroGridPropViewModel<out TViewModel, out TGroupViewModel>
        where TViewModel : PropFormViewModel, new()
        where TGroupViewModel : PropFormGroupViewModel, new()
    {
        /// <summary>
        /// Items and groups are exposed as the base view-model types, not TViewModel or
        /// TGroupViewModel.
        /// </summary>
        ObservableCollection<PropFormViewModel> ItemsSource { get; }

        ObservableCollection<PropFormGroupViewModel> GroupItemsSource { get; }

        bool[] ToAddUTurns { get; }

        eChildWindow SetupColumnsFormType { get; set; }

        void SetupColumns(TCNode node);

        void SetupUTurnColumns(TCNode node);

        void Refresh();

        void SetupColumn(int itemIndex, TCNode node, int approachId, DirectionEnum direction, string directionLabel, int glyphId);

        /// <summary>
        /// Like SetupColumn, but the column's view model is of type T, which must derive from
        /// PropFormViewModel.
        /// </summary>
        void SetupTypedColumn<T>(int itemIndex, TCNode node, int approachId, DirectionEnum direction, string directionLabel, int glyphId) where T : PropFormViewModel, new();

        void SetupGroupColumn(int groupIndex, TCNode node, int approachId);

        /// <summary>
        /// Receives the last item and group indexes used by the setup calls.
        /// </summary>
        void RemoveUnusedColumns(int lastItemIndex, int lastGroupIndex);
    }
}

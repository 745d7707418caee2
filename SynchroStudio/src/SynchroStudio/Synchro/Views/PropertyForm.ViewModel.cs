// The grid side of PropertyForm (see PropertyForm.cs): the column view models of the window's SynchroGrid
// (PropertyFormViewModel, called ob by the older windows) and the cell style handlers the windows hang on their rows,
// which ask the column's event handler (SynchroStudioPresentation) whether the cell is enabled.
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;

namespace SynchroStudio.Synchro.Views
{
    public partial class PropertyForm
    {
        /// <summary>The columns of the window's grid: one view model per movement and one per approach.</summary>
        public ISynchroGridPropViewModel<PropFormViewModel, PropFormGroupViewModel> PropertyFormViewModel { get; set; }

        /// <summary>
        /// The same value as PropertyFormViewModel under the name the older windows use; setting
        /// either sets both.
        /// </summary>
        public ISynchroGridPropViewModel<PropFormViewModel, PropFormGroupViewModel> ob
        {
            get => PropertyFormViewModel;
            set => PropertyFormViewModel = value;
        }

        /// <summary>
        /// The rules of the column being styled, for a movement column or an approach column; null
        /// for any other column data.
        /// </summary>
        private static SynchroStudioPresentation.PropFormEventHandler Rules(SynchroGridUpdateStyleEventArgs e)
        {
            return e.ColumnData switch
            {
                PropFormViewModel column => column.EventHandler,
                PropFormGroupViewModel group => group.EventHandler,
                _ => null
            };
        }

        protected void DisableIfLaneGroupIsNull(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // A column without rules leaves its cell disabled, as in every handler below;
            // otherwise the rule's answer becomes the enabled state.
            e.IsEnabled = Rules(e)?.DisableIfLaneGroupIsNull() ?? false;
        }

        protected void DisableIfApproachIsNull(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = Rules(e)?.DisableIfApproachIsNull() ?? false;
        }

        protected void DisableIfNotPrimeDirection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = Rules(e)?.DisableIfNotPrimeDirection() ?? false;
        }

        protected void DisableIfThruDirection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = Rules(e)?.DisableIfThruDirection() ?? false;
        }

        protected void DisableIfNotRightestDirection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = Rules(e)?.DisableIfNotRightestDirection() ?? false;
        }

        protected void DisableIfStorageNotLeftOrRight(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = Rules(e)?.DisableIfStorageNotLeftOrRight() ?? false;
        }

        protected void DisableIfSupportNotValid(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = Rules(e)?.DisableIfSupportNotValid() ?? false;
        }
    }
}

// The node window's cell style handlers that its rows name and no file declares: each asks the column's
// NodeEventHandler (SynchroStudioPresentation) whether the node's cell is enabled (SynSignal = TSSignal, CoreSignal = TCSignal there).
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynNodeEditFrm
    {
        /// <summary>
        /// Each handler leaves the cell disabled unless the column data is a NodeViewModel and its
        /// EventHandler check returns true. The &amp;&amp; stops before EventHandler is touched for
        /// any other data.
        /// </summary>
        protected void DisableIfNodeIsNull(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = e.ColumnData is NodeViewModel viewModel && viewModel.EventHandler.DisableIfNodeIsNull();
        }

        /// <summary>
        /// Bound to the read-only controller ID row. The Syn name calls the TS check.
        /// </summary>
        protected void DisableIfNodeNotSynSignal(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = e.ColumnData is NodeViewModel viewModel && viewModel.EventHandler.DisableIfNodeNotTSSignal();
        }

        protected void DisableIfNodeNotCoreSignal(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = e.ColumnData is NodeViewModel viewModel && viewModel.EventHandler.DisableIfNodeNotTCSignal();
        }

        protected void DisableIfNodeNotIntersection(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = e.ColumnData is NodeViewModel viewModel && viewModel.EventHandler.DisableIfNodeNotIntersection();
        }
    }
}

// The base of the property windows (lanes, volumes, timing, signing, phasing, detectors, simulation settings, node,
// volume balance and the HCM windows). A property window shows the data of one node (PropFormNodeId), all its
// approaches or one (PropFormApproachId), of the project's active network (PropFormProject) in a SynchroGrid; the main
// window points it at a node through SetNodeApproachProject, the window fills its grid in UpdateData. The parts that
// need the main window (GotoD) and the grid's column view models (PropertyFormViewModel and the style handlers) are in
// PropertyForm.MainWindow.cs and PropertyForm.ViewModel.cs.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views
{
    public partial class PropertyForm : SynParentChildForm
    {
        private SynchroGrid _grid;

        public PropertyForm()
        {
        }

        /// <summary>The project whose active network the window shows.</summary>
        public virtual SynProject PropFormProject { get; set; }

        /// <summary>The node shown (0: none).</summary>
        public virtual int PropFormNodeId { get; set; }

        /// <summary>The approach shown (0: all approaches of the node).</summary>
        public virtual int PropFormApproachId { get; set; }

        /// <summary>Set when the last data entry of the window was refused.</summary>
        public bool PropFormError { get; set; }

        /// <summary>The bulk of the window's set-up; the windows call it first from their own FormCreate.</summary>
        public virtual void FormCreate(object Sender, EventArgs e)
        {
            // Keeps a project set before this call and only falls back to the session's current
            // project when there is none.
            PropFormProject ??= SynchroDesktopSession.ProjectModel.CurrentProject as SynProject;
            // The window starts on no node and all approaches until SetNodeApproachProject points
            // it at one.
            PropFormNodeId = 0;
            PropFormApproachId = 0;
            PropFormError = false;
        }

        /// <summary>Makes the grid the window's property grid (the keys of the grid reach FormKeyDown/FormKeyUp).</summary>
        public void SetupGrid(SynchroGrid grid, bool isVertical = false)
        {
            // Unhook the previous grid first so it stops forwarding keys to this window; passing
            // null only detaches.
            if (_grid != null)
            {
                _grid.PreviewKeyDown -= GridPreviewKeyDown;
                _grid.KeyUp -= GridKeyUp;
            }

            _grid = grid;
            if (_grid != null)
            {
                _grid.PreviewKeyDown += GridPreviewKeyDown;
                _grid.KeyUp += GridKeyUp;
                // isVertical stretches the grid to the window's height; otherwise it sits at the
                // top at its own height.
                _grid.VerticalAlignment = isVertical ? VerticalAlignment.Stretch : VerticalAlignment.Top;
            }
        }

        public SynchroGrid GetGrid()
        {
            return _grid;
        }

        private void GridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            FormKeyDown(sender, e);
        }

        private void GridKeyUp(object sender, KeyEventArgs e)
        {
            FormKeyUp(sender, e);
        }

        public void SetPropFormNodeId(int i)
        {
            PropFormNodeId = i;
        }

        /// <summary>The child window type of the window (its place in the main window's arChildFormTypes).</summary>
        protected virtual eChildWindow PropFormType()
        {
            return eChildWindow.cwNone;
        }

        /// <summary>Fills the grid with the data of PropFormNodeId / PropFormApproachId.</summary>
        public virtual void UpdateData()
        {
            // The base only re-evaluates the cell styles, so the style handlers set each cell's
            // enabled state again; without a grid it does nothing.
            _grid?.RefreshCellStyles();
        }

        /// <summary>Called when a column's data changed (the grid's view models report their edits here).</summary>
        public virtual void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            // An edit can change which cells are enabled, so the styles are evaluated again after
            // every reported change.
            _grid?.RefreshCellStyles();
        }

        protected override void FormPrepare()
        {
            PropFormProject ??= SynchroDesktopSession.ProjectModel.CurrentProject as SynProject;
            UpdateData();
            // a window the main window shows (not one inside another window) becomes its current window, as the
            // node windows' FormPrepare tells it (DoOpenPropertyForm hides the others and points it at the node)
            if (OwnerForm == null && PropFormType() != eChildWindow.cwNone)
            {
                SynMainFrmModel.frmSynchroMain?.DoSetCurFormType(PropFormType());
            }
        }

        public override void UpdateUI()
        {
            // Without a project there is nothing to show, so the grid and the toolbar are left as
            // they are.
            if (PropFormProject != null)
            {
                UpdateData();
                UpdateToolBar();
            }
        }

        /// <summary>Points the window at a node and approach of the project and shows its data; answers an error text (empty: none).</summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            PropFormProject = project;
            PropFormNodeId = node_id;
            PropFormApproachId = approach_id;
            // Cleared before UpdateData so the returned text reflects only this fill.
            PropFormError = false;
            UpdateData();
            UpdateToolBar();
            return PropFormError ? "Invalid data in " + GetType().Name : string.Empty;
        }

        /// <summary>
        /// Shows the approach buttons (SB1..SB9, named after the approach) of the approaches the node has, side by side,
        /// and hides the others.
        /// </summary>
        public void UpdateToolBar()
        {
            CoreNode node = PropFormNodeId > 0 ? PropFormProject?.ActiveNetwork?.NetNode(PropFormNodeId) : null;
            // SB4's left margin is where the first visible button goes; a window without SB4 has
            // no approach toolbar to lay out.
            if (FindName("SB4") is not Control first)
            {
                return;
            }

            double left = first.Margin.Left;
            for (int idx = 1; idx <= 9; idx++)
            {
                int approachId = GrapHelpUnitUnit.ReportColumnApproachId(idx);
                // Approach id 5 never gets a button here, and approaches whose button the window
                // lacks are skipped.
                if (approachId == 5 || FindName("SB" + GrapHelpUnitUnit.dStr(approachId)) is not Control button)
                {
                    continue;
                }

                // No node, or no adjacent node in that direction: the button is hidden and takes
                // no room.
                if (node == null || node.GetAdjacentNodeId(approachId) == 0)
                {
                    button.Visibility = Visibility.Collapsed;
                }
                else
                {
                    button.Visibility = Visibility.Visible;
                    // Visible buttons are packed left to right from SB4's left; e.g. three buttons
                    // 30 wide from left 10 go to 10, 40, 70.
                    button.Margin = new Thickness(left, button.Margin.Top, button.Margin.Right, button.Margin.Bottom);
                    // A button without a set Width (NaN) adds nothing to the position.
                    left = double.IsNaN(button.Width) ? left : left + button.Width;
                }
            }
        }

        /// <summary>
        /// Selects in the grid the cell of the current approach (PropFormApproachId): the first column whose data
        /// belongs to that approach, on the row selected before (else the first row).
        /// </summary>
        public void SetActiveCellToCurrent(bool executeValidations = true)
        {
            if (_grid == null)
            {
                return;
            }

            // Keep the row selected before; with no selection, the first row.
            int row = _grid.SelectedCell?.RowIndex ?? 0;
            int column = 0;
            if (PropFormApproachId > 0 && _grid.ItemsSource != null)
            {
                int index = 0;
                foreach (object item in _grid.ItemsSource)
                {
                    // Columns are matched by reflection on an ApproachId property; items without
                    // one never match, and with no match the first column is used.
                    if (Equals(item?.GetType().GetProperty("ApproachId")?.GetValue(item), PropFormApproachId))
                    {
                        column = index;
                        break;
                    }

                    index++;
                }
            }
            else if (_grid.SelectedCell != null)
            {
                // All approaches shown: stay on the column selected before.
                column = _grid.SelectedCell.ColumnIndex;
            }

            // If that row cannot be selected, try the first row of the same column.
            if (!_grid.TrySelectCell(row, column, executeValidations))
            {
                _grid.TrySelectCell(0, column, executeValidations);
            }
        }
    }
}

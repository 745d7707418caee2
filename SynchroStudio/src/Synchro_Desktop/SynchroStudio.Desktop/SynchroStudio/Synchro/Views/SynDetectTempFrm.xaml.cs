/*
 * Hosts a modal window that edits the active network's detector templates in a grid, where each
 * column is one template and each row is one field. Show caches the project, builds the columns
 * through UpdateData, opens a network transaction, blocks on the dialog, then flags the
 * detector-template change and ends the transaction. New, Copy and Delete change the network's
 * template array and count in place, shifting entries to open or close a slot, and then call
 * UpdateData. DataChanged keeps the view-model list the same length as the template count and
 * rebuilds the rows only when the metric setting has changed since the last SetupRows.
 * UpdateOneClick pushes template settings onto signal lane groups whose template name matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioPresentation;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using DevExpress.Xpf.Grid.LookUp;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynDetectTempFrm
    /// </summary>
    public partial class SynDetectTempFrm : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SynDetectTempFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CopyClick event handler
        /// </summary>
        public void CopyClick(object Sender, RoutedEventArgs e)
        {
            int i = 0;

            // The licensing check runs before anything is committed or changed, so a refused call
            // leaves the grid and the network untouched.
            if (CommonLicensingUnit.NotAllowedForVersionMessage(true)) return;

            // Commits any edit still open in the selected cell so the duplicate reflects the value
            // being typed.
            SaveData();

            if (PropertyGrid.SelectedCell == null) { return; }

            // The grid column index is used directly as the template array index, because
            // SetupColumns gives the view model at position j-1 the TemplateId j-1.
            CoreDetectTemplate temp = _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex];
            if (temp == null)
                return;
            // The cap is checked before anything is shifted, so the count never goes past 100
            // through this handler.
            if (_project.ActiveNetwork.mDetectTemplatesNumber >= 100)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Det Templ", "Limit of 100 templates");
                return;
            }
            temp = _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex].Duplicate(_project.ActiveNetwork);
            // Moves every template after the selected one up by one slot, working from the top
            // down so no entry is overwritten before it is moved. For example, with 4 templates
            // and column 1 selected, slot 3 moves to 4 and slot 2 moves to 3, which frees slot 2
            // for the copy.
            for (i = _project.ActiveNetwork.mDetectTemplatesNumber - 1; i > PropertyGrid.SelectedCell.ColumnIndex; i += -1)
            {
                _project.ActiveNetwork.detectTemplates[i + 1] = _project.ActiveNetwork.detectTemplates[i];
            }

            // The count is raised before MakeNameUnique runs, so the copy is already part of the
            // array when it is renamed.
            _project.ActiveNetwork.mDetectTemplatesNumber = _project.ActiveNetwork.mDetectTemplatesNumber + 1;
            _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex + 1] = temp;

            temp.MakeNameUnique();

            // Rebuilds the columns so the grid shows the added template.
            UpdateData();
            PropertyGrid.SelectNextCell();

        }

        /// <summary>
        /// DefaultsButtonClick event handler
        /// </summary>
        public void DefaultsButtonClick(object Sender, RoutedEventArgs e)
        {
            SynLoadDefaultsFrm loadFrm = null;
            string defaultsFile = string.Empty;
            SetOf<SIM_DefaultsCategoryEnum> defaultsCat;

            defaultsCat = new SetOf<SIM_DefaultsCategoryEnum>();

            loadFrm = new SynLoadDefaultsFrm();

            if (loadFrm.ShowDialog() == true)
            {
                // The licensing check only runs after the user confirms the load dialog, so
                // cancelling never triggers the version message.
                if (CommonLicensingUnit.NotAllowedForVersionMessage(true)) return;

                if (loadFrm.LoadFromFileRadio.IsChecked == true)
                {
                    // When the file option is not chosen, defaultsFile stays an empty string and
                    // is passed on unchanged to LoadDefaultsProject.
                    defaultsFile = loadFrm.DefaultsFileNameEdit.Text;
                }

                // The checkboxes build the set of categories to copy. If neither box is ticked,
                // the set stays empty and is passed as is.
                if (loadFrm.NetworkDefaultsCheckBox.IsChecked == true)
                    defaultsCat.Add(SIM_DefaultsCategoryEnum.SIM_NET_DEFAULTS);
                if (loadFrm.DetectorsTemplatesCheckBox.IsChecked == true)
                    defaultsCat = defaultsCat + new SetOf<SIM_DefaultsCategoryEnum> { SIM_DefaultsCategoryEnum.SIM_DETECTOR_TEMPLATES };

                // A throwaway project on the same project model receives the loaded defaults, and
                // only the chosen categories are then copied into the active network.
                CoreProject tempProject = new CoreProject(((CoreNetwork)_project.ActiveNetwork).project.ProjectModel, false);
                SynchroStudioCore.Common.SupportClasses.Result<bool> lres = _project.ActiveNetwork.LoadDefaultsProject(tempProject, defaultsFile);
                // An error text is shown only when the load failed and returned one. A failure
                // without an error text falls through to the next branch, where a false Value
                // makes the user decide whether to continue with basic defaults.
                if (!lres.Success && lres.Error != null)
                {
                    MessageBox.Show(lres.Error, "Synchro", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (lres.Value || MessageBox.Show("Continue with basic defaults?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                {
                    _project.ActiveNetwork.SetDefaultSettingsFromProject(tempProject, defaultsCat);
                }
                // The temporary project is released on every path through the branches above,
                // whether or not its settings were applied.
                DelphiFunctions.FreeAndNil<CoreProject>(ref tempProject);
                UpdateData();
            }

            loadFrm = null;
        }

        /// <summary>
        /// DeleteClick event handler
        /// </summary>
        public void DeleteClick(object Sender, RoutedEventArgs e)
        {
            int i = 0;
            // The licensing check runs before the pending edit is committed, so a refused delete
            // changes nothing.
            if (CommonLicensingUnit.NotAllowedForVersionMessage(true)) return;
            SaveData();

            if (PropertyGrid.SelectedCell == null) return;

            CoreDetectTemplate temp = _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex];
            if (temp == null)
                return;
            // At least one template must remain, so with a count of 1 the delete is refused.
            if (_project.ActiveNetwork.mDetectTemplatesNumber <= 1)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Det Templ", "Can't delete last template");
                return;
            }

            // Templates named exactly Left, Thru or Right cannot be deleted. The comparison is
            // case-sensitive.
            if (temp.name == "Left" || temp.name == "Thru" || temp.name == "Right")
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Det Templ", "Can't delete default templates.");
                return;
            }
            // Releases the selected template and clears its slot before the remaining entries are
            // shifted down over it.
            DelphiFunctions.FreeAndNil<CoreDetectTemplate>(ref _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex]);

            // Shifts each later template down by one, working bottom-up. For example, with 4
            // templates and column 1 selected, slot 2 moves to 1 and slot 3 moves to 2.
            for (i = PropertyGrid.SelectedCell.ColumnIndex; i <= _project.ActiveNetwork.mDetectTemplatesNumber - 2; i++)
            {
                _project.ActiveNetwork.detectTemplates[i] = _project.ActiveNetwork.detectTemplates[i + 1];
            }

            _project.ActiveNetwork.mDetectTemplatesNumber = _project.ActiveNetwork.mDetectTemplatesNumber - 1;
            // After the count drops, the old last slot still holds the reference that was moved
            // down, so it is nulled to keep one reference per template.
            _project.ActiveNetwork.detectTemplates[_project.ActiveNetwork.mDetectTemplatesNumber] = null;

            UpdateData();
        }

        /// <summary>
        /// FormCreate event handler
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            // Caches the current project. Every handler reads the active network through this
            // field.
            _project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            // Builds the unit-dependent rows and records the metric flag that DataChanged later
            // compares against.
            SetupRows();

            PropertyGrid.Focus();
        }

        /// <summary>
        /// FormKeyDown event handler
        /// </summary>
        public void FormKeyDown(object Sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Ctrl+Enter and F10 both commit the cell being edited. Marking the event
                    // handled keeps later routed handlers from acting on the same key.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        SaveData();
                        e.Handled = true;
                    }
                    break;
                case Key.F10:
                    SaveData();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// FormKeyPress event handler
        /// </summary>
        public void FormKeyPress(object Sender, ref char Key)
        {
            // That single character code is swallowed by replacing it with zero through the ref
            // parameter. Every other key passes unchanged.
            if (Key == (char)21)
            {
                Key = (char)0;
            }
        }

        /// <summary>
        /// NewClick event handler
        /// </summary>
        public void NewClick(object Sender, RoutedEventArgs e)
        {
            int i = 0;

            if (CommonLicensingUnit.NotAllowedForVersionMessage(true)) return;

            SaveData();

            // Same 100-template cap as Copy, checked before any shifting.
            if (_project.ActiveNetwork.mDetectTemplatesNumber >= 100)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Det Templ", "Limit of 100 templates");
                return;
            }
            CoreDetectTemplate temp = null;

            if (PropertyGrid.SelectedCell == null) { return; }

            // The new template is built with the selected column index as its position, and it is
            // renamed before it is inserted.
            temp = new CoreDetectTemplate(_project.ActiveNetwork, _project.ActiveNetwork, PropertyGrid.SelectedCell.ColumnIndex);
            temp.MakeNameUnique();

            // Unlike Copy, the loop includes the selected slot (i >= index), so the new template
            // lands at the selected position and the old entry moves right. For example, with 3
            // templates and column 0 selected, slots 2, 1 and 0 move to 3, 2 and 1, and the new
            // template fills slot 0.
            for (i = _project.ActiveNetwork.mDetectTemplatesNumber - 1; i >= PropertyGrid.SelectedCell.ColumnIndex; i += -1)
            {
                _project.ActiveNetwork.detectTemplates[i + 1] = _project.ActiveNetwork.detectTemplates[i];
            }

            _project.ActiveNetwork.mDetectTemplatesNumber = _project.ActiveNetwork.mDetectTemplatesNumber + 1;
            _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex] = temp;

            UpdateData();
        }

        /// <summary>
        /// UpdateOneClick event handler
        /// </summary>
        public void UpdateOneClick(object Sender, RoutedEventArgs e)
        {
            DirectionEnum dir = DirectionEnum.LN_U_TURN;
            int j = 0;
            string name = string.Empty;
            SynLaneGroup tlg;
            int i = 0;
            int k = 0;

            if (CommonLicensingUnit.NotAllowedForVersionMessage(true)) return;

            SaveData();
            name = string.Empty;
            if (PropertyGrid.SelectedCell == null) { return; }

            // Only the UpdateOne button limits the update to the selected template's name. Any
            // other sender leaves name empty, which the filter below treats as matching every
            // template.
            if (Sender == UpdateOne)
            {
                name = _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex].name;
            }

            // Walks every node id from 1 to MAX_NODE_ID and acts only on signal nodes.
            for (k = 1; k <= GrapHelpUnitUnit.MAX_NODE_ID; k++)
            {
                CoreNode tnode = _project.ActiveNetwork.NetNode(k);
                if (tnode is CoreSignal)
                {
                    for (j = 1; j <= 9; j++)
                    {
                        // Steps through the direction enum by integer increment from LN_U_TURN to
                        // LN_RIGHT_TURN_2 inclusive, so it depends on those members being
                        // contiguous.
                        for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir = dir + 1)
                        {
                            tlg = (SynLaneGroup)tnode.GetLG(j, dir);

                            if (tlg != null)
                            {
                                // Lane groups with no template name are skipped even in update-all
                                // mode.
                                if (tlg.DetectTemplate != string.Empty)
                                {
                                    if (name == string.Empty || (tlg.DetectTemplate == name))
                                    {
                                        // Looks up the lane group's template by name across all
                                        // templates without breaking, so if two templates share a
                                        // name, each is applied in turn and the last one wins.
                                        for (i = 0; i <= _project.ActiveNetwork.mDetectTemplatesNumber - 1; i++)
                                        {
                                            if (tlg.DetectTemplate == _project.ActiveNetwork.detectTemplates[i].name)
                                            {
                                                // The undo state is saved before the detectors are
                                                // overwritten, and the node is then flagged with a
                                                // timing change.
                                                tnode.SaveForUndo();
                                                tlg.SetDetectsFromTemplate(_project.ActiveNetwork.detectTemplates[i]);
                                                tnode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Refreshes the view model and re-binds events
        /// </summary>
        public void RefreshViewModel()
        {
            // Unhook events
            foreach (DetectorTemplateViewModel vm in _viewModel)
            {
                // DataChanged calls this method, so the handler is detached while the blank-name
                // notification is raised. If that notification fires PropertyChanged, it would
                // otherwise re-enter DataChanged. The handler is reattached afterwards so later
                // user edits still refresh the grid.
                vm.PropertyChanged -= new PropertyChangedEventHandler(DataChanged);

                vm.NotifyPropertyChanged("");

                // rehook events (for new view model)
                vm.PropertyChanged += new PropertyChangedEventHandler(DataChanged);
            }

        }

        #region Private methods

        /// <summary>
        /// Data changed event processor
        /// </summary>
        private void DataChanged(object Sender, PropertyChangedEventArgs e)
        {
            // Brings the number of view models in line with the template count before anything
            // reads them.
            SetupColumns();

            // Rows carry unit labels and ranges, so they are rebuilt only when the metric setting
            // differs from the value recorded by the last SetupRows.
            if (_bMetric != _project.ActiveNetwork.mIsMetric)
            {
                SetupRows();
            }

            foreach (DetectorTemplateViewModel vm in _viewModel)
            {
                vm.UpdateCollections();
            }

            // The same collection is reassigned as ItemsSource after UpdateCollections, and the
            // cell styles are then refreshed so the enable handlers run again.
            PropertyGrid.ItemsSource = _viewModel;
            RefreshViewModel();
            PropertyGrid.RefreshCellStyles();

            // The integrity check runs on every refresh, including those caused by single-cell
            // edits.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(_project.ActiveNetwork);
        }

        /// <summary>
        /// Update data grid any way possible
        /// </summary>
        private void UpdateData()
        {
            // Passes null event args. DataChanged never reads either argument.
            DataChanged(this, null);
        }

        /// <summary>
        /// Save data grid changes
        /// </summary>
        private void SaveData()
        {            
            // Does nothing when no cell is selected. Otherwise it commits the selected cell's
            // pending edit.
            if (PropertyGrid.SelectedCell != null)
            {
                PropertyGrid.SelectedCell.CommitChanges();
            }
        }

        /// <summary>
        /// Setup data grid columns
        /// </summary>
        private void SetupColumns()
        {
            int j = 0;
            int k = 0;

            k = 0;
            // Walks the templates with j from 1 to count. k counts the view models handled so far
            // and always equals j-1, so _viewModel[j-1] is the k-th entry. Existing view models
            // are reused and only missing ones are created.
            for (j = 1; j <= _project.ActiveNetwork.mDetectTemplatesNumber; j++)
            {
                if (_viewModel.Count <= k)
                {
                    // TemplateId is zero-based to match the array, while the label uses the
                    // one-based j.
                    DetectorTemplateViewModel vm = new DetectorTemplateViewModel()
                    {
                        Project = _project,
                        TemplateId = j - 1,
                        Label = GrapHelpUnitUnit.dStr(j), 
                        IconId = 25
                    };
                    // Each new view model is hooked to DataChanged so edits in its column refresh
                    // the grid.
                    vm.PropertyChanged += new PropertyChangedEventHandler(DataChanged);
                    _viewModel.Add(vm);
                }
                else
                {
                    _viewModel[j - 1].Project = _project;
                    _viewModel[j - 1].TemplateId = j - 1;
                    _viewModel[j - 1].Label = GrapHelpUnitUnit.dStr(j);
                    _viewModel[j - 1].IconId = 25;
                }

                k++;
            }

            // Remove excess
            while (_viewModel.Count > k)
            {
                _viewModel[_viewModel.Count-1].PropertyChanged -= new PropertyChangedEventHandler(DataChanged);
                _viewModel.RemoveAt(_viewModel.Count - 1);
            }
        }

        /// <summary>
        /// Setup data grid rows
        /// </summary>
        private void SetupRows()
        {
            int j = 0;
            // Records which unit system these rows were built for. DataChanged compares against
            // this value.
            _bMetric = _project.ActiveNetwork.mIsMetric;

            // Remove existing data code-created rows
            SynchroGridRow row;
            // Removes the rows created by the previous call and clears their events, so rebuilding
            // does not duplicate rows or leave stale handlers attached.
            foreach (SynchroGridRow vrow in _codeCreatedRows)
            {
                vrow.ClearEvents();
                PropertyGrid.Rows.Remove(vrow);
            }
            _codeCreatedRows.Clear();


            // Metric rows use a decimal row with one decimal place and the metre limit. Imperial
            // rows use a whole-number row and the foot limit.
            if (_project.ActiveNetwork.mIsMetric)
            {
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "Leading",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                    DecimalPlaces = 1,
                    RowLabel = "Leading Detector (m)",
                    RowTooltip = "Read-only: Leading Advanced Extension Detector to stop bar, in meters",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                };
            }
            else
            {
                row = new NumberSynchroGridRow()
                {
                    FieldName = "Leading",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                    RowLabel = "Leading Detector (ft)",
                    RowTooltip = "Read-only: Leading Advanced Extension Detector to stop bar, in feet",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                };
            }
            _codeCreatedRows.Add(row);
            // Leading is inserted at grid position 2 and Trailing at position 3, among the rows
            // defined in markup, so it must be inserted first to keep that order.
            PropertyGrid.Rows.Insert(2, row);

            if (_project.ActiveNetwork.mIsMetric)
            {
                // The Trailing lower bound differs by unit system: -2 for metric and -10 for
                // imperial.
                row = new DecimalSynchroGridRow()
                {
                    FieldName = "Trailing",
                    IsReadOnly = true,
                    MinValue = -2,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                    DecimalPlaces = 1,
                    RowLabel = "Trailing Detector (m)",
                    RowTooltip = "Read-only: Distance of final detector to stop bar (m)",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                };
            }
            else
            {
                row = new NumberSynchroGridRow()
                {
                    FieldName = "Trailing",
                    IsReadOnly = true,
                    MinValue = -10,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                    RowLabel = "Trailing Detector (ft)",
                    RowTooltip = "Read-only: Distance of final detector to stop bar (ft)",
                    Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                };
            }
            _codeCreatedRows.Add(row);
            PropertyGrid.Rows.Insert(3, row);


            // Appends rows for detectors 1 to 5: position, size, type and extend for each, plus
            // queue and delay for detector 1 only. That adds 6 + 4 × 4 = 22 rows, on top of the
            // two inserted read-only rows.
            j = 1;
            while (j <= 5)
            {
                if (_project.ActiveNetwork.mIsMetric)
                {
                    // The field name indexes the zero-based detector arrays, while Tag stores the
                    // one-based detector number that the style handlers read.
                    row = new DecimalSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorPositions[{0}]", j - 1),
                        Tag = j,
                        MinValue = -30,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(j) + " Position (m)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(j) + ", distance, trailing edge to stop bar.  Detector 1 is closest to stop bar."
                    };
                }
                else
                {
                    row = new NumberSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorPositions[{0}]", j - 1),
                        Tag = j,
                        MinValue = -10,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(j) + " Position (ft)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(j) + ", distance, trailing edge to stop bar.  Detector 1 is closest to stop bar."
                    };
                }
                // Enables or disables this row's cells per template, based on whether that
                // template has detector j.
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfNoDetectorInTemplate);
                _codeCreatedRows.Add(row);
                PropertyGrid.Rows.Add(row);


                if (_project.ActiveNetwork.mIsMetric)
                {
                    row = new DecimalSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorSizes[{0}]", j - 1),
                        Tag = j,
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(j) + " Size (m)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(j) + " size longitudinally.",
                    };
                }
                else
                {
                    row = new NumberSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorSizes[{0}]", j - 1),
                        Tag = j,
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_FT,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(j) + " Size (ft)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(j) + " size longitudinally.",
                    };
                }
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfNoDetectorInTemplate);
                _codeCreatedRows.Add(row);
                PropertyGrid.Rows.Add(row);



                // The type choices come from the window resources and are the same for both unit
                // systems.
                row = new ComboSynchroGridRow()
                {
                    FieldName = string.Format("DetectorTypes[{0}]", j - 1),
                    Tag = j,
                    ValueMember = "Value",
                    DisplayMember = "Name",
                    ItemsSource = Resources["DetectorTypeComboValues"] as ArrayList,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(j) + " Type",
                    RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(j) + " type.  Call, extend, or both."
                };
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfNoDetectorInTemplate);
                _codeCreatedRows.Add(row);
                PropertyGrid.Rows.Add(row);


                // Extend is unit-free, so it is a decimal row from 0 to 255 in both unit systems.
                row = new DecimalSynchroGridRow()
                {
                    FieldName = string.Format("DetectorExtend[{0}]", j - 1),
                    Tag = j,
                    MinValue = 0,
                    MaxValue = 255,
                    DecimalPlaces = 1,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(j) + " Extend",
                    RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(j) + " Extend Time, call for this detector extended by this time."
                };
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfNoDetectorInTemplate);
                _codeCreatedRows.Add(row);
                PropertyGrid.Rows.Add(row);

                // Queue and delay are single fields rather than indexed arrays, so they are added
                // once, under detector 1.
                if (j == 1)
                {
                    row = new DecimalSynchroGridRow()
                    {
                        FieldName = "FirstDetectorQueue",
                        Tag = j,
                        MinValue = 0,
                        MaxValue = 255,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(j) + " Queue",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(j) + " Queue Time, detector inactive after Q seconds of green."
                    };
                    // These rows use a separate style check, which is given the row's Tag of 1.
                    row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfNotFirstDetector);
                    _codeCreatedRows.Add(row);
                    PropertyGrid.Rows.Add(row);


                    row = new DecimalSynchroGridRow()
                    {
                        FieldName = "FirstDetectorDelay",
                        Tag = j,
                        MinValue = 0,
                        MaxValue = 255,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(j) + " Delay",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(j) + " Delay Time, calls are delayed D seconds for RTOR."
                    };
                    row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(DisableIfNotFirstDetector);
                    _codeCreatedRows.Add(row);
                    PropertyGrid.Rows.Add(row);
                }


                j += 1;
            }
        }


        protected void DisableAlways(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // The cell's enabled state is whatever the handler's DisableAlways method returns,
            // after casting the column's handler to PropFormEventHandlerBase.
            var data = e.ColumnData as SynchroStudio.Synchro.ViewModels.DetectorTemplateViewModel;
            e.IsEnabled = ((PropFormEventHandlerBase)data.EventHandler).DisableAlways();
        }
        protected void DisableIfNoDetectorInTemplate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            DetectorTemplateViewModel data = e.ColumnData as DetectorTemplateViewModel;
            // Tag holds the boxed one-based detector number set in SetupRows, and it is unboxed to
            // int for the check.
            e.IsEnabled = data.EventHandler.DisableIfNoDetectorInTemplate((int)e.RowData.Tag);
        }
        protected void DisableIfNotFirstDetector(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            DetectorTemplateViewModel data = e.ColumnData as DetectorTemplateViewModel;
            // The returned boolean is assigned directly as the cell's enabled state.
            e.IsEnabled = data.EventHandler.DisableIfNotFirstDetector((int)e.RowData.Tag);
        }

        #endregion

        #region Synchro code

        /// <summary>
        /// Displays form
        /// </summary>
        public void Show()
        {
            // Re-reads the current project so the form works even if FormCreate ran against an
            // earlier project.
            _project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            // Builds the columns before a cell is selected. On a first call with a metric network,
            // this also builds the rows.
            UpdateData();
            // Gives the grid an initial selection. Each edit button returns early when no cell is
            // selected.
            PropertyGrid.TrySelectCell(4, 0, false);

            SaveData();
            // The transaction starts before the dialog opens, so every edit made in the window
            // falls inside it.
            _project.ActiveNetwork.BeginTrans(true);

            this.ShowDialog();
            // Runs after the modal dialog returns and marks detector templates as changed, whether
            // or not anything was edited.
            _project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_DET_TEMP });

            _project.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>());

            this.Close();
        }
        #endregion Synchro code

        #region Private Members

        /// <summary>
        /// Code created rows list
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        /// <summary>
        /// Data view model
        /// </summary>
        private ObservableCollection<SynchroStudio.Synchro.ViewModels.DetectorTemplateViewModel> _viewModel = new ObservableCollection<DetectorTemplateViewModel>();

        /// <summary>
        /// Metric flag
        /// </summary>
        private bool _bMetric;

        /// <summary>
        /// Project
        /// </summary>
        private SynProject _project;

        #endregion Private Members

    }
}

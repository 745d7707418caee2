/*
 * Shows a modal WPF window for editing the network's detector templates in a property grid, with
 * one column per template and one row per field. Show binds the window to the global current
 * network, opens a transaction, shows the dialog, and when it closes records a detector-template
 * change and ends the transaction. Cell edits pass through DetectorTemplateViewModel objects, and
 * every property change runs DataChanged. DataChanged matches the columns to the template count,
 * rebuilds the unit-dependent rows when metric/imperial has changed, rebinds the grid and runs an
 * integrity check. Copy, New and Delete shift entries inside net.detectTemplates while keeping
 * mDetectTemplatesNumber in step, and UpdateOneClick copies template settings onto lane groups at
 * signalized nodes.
 */
using SynNetworkSUnit;
using AdditionalClasses;
using CommonConstants;
using DevExpress.Xpf.Grid;
using ErrorLogFrm;
using GrapHelpUnit;
using Synchro.Commands;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.ViewModels;
using SynchroStudio.Models.V12.Core;
using SynApproachsUnit;
using SynLoadDefaultsFrm;
using SynthruSUnit;
using SynTIAIntegrityThreadUnit;
using SynTrafficDataDlgSimpleUnit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;


namespace SynDetectTempFrm
{
    public partial class TDetectTempWnd : Window
    {

        public TDetectTempWnd()
        {
            InitializeComponent();

        }


        /// <summary>
        /// Unit system the code-created rows were last built for; DataChanged compares it with
        /// net.mIsMetric to decide whether SetupRows must rebuild them.
        /// </summary>
        private bool _bMetric;

        /// <summary>
        /// Network being edited, taken from CommonConstantsUnit.gCurrentNet in FormCreate and again
        /// in Show; every handler reads or changes its template array.
        /// </summary>
        internal SynNetworkSUnit.TSNetwork net;


        /// <summary>
        /// Rows that SetupRows adds to the grid, kept so a rebuild can unhook and remove exactly
        /// these while the rows declared in XAML stay in place.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        /// <summary>
        /// Grid items source, one view model per template, kept at the same index as
        /// net.detectTemplates so that a selected column index is also a template index.
        /// </summary>
        private ObservableCollection<DetectorTemplateViewModel> _viewModel = new ObservableCollection<DetectorTemplateViewModel>();


        /// <summary>
        /// Inserts a duplicate of the selected template directly after it. Example: with 5
        /// templates and column 1 selected, entries 4 down to 2 move to 5 down to 3, the count
        /// becomes 6 and the copy lands at index 2.
        /// </summary>
        public void CopyClick(Object Sender,
          RoutedEventArgs e)
        {
            int Index = 0;

            if (NetworkUnitUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            // Commits the cell being edited first, so the template being copied already holds that
            // value.
            SaveData();
            if (PropertyGrid.SelectedCell == null)
            {
                return;
            }

            TCDetectTemplate CopyIt = net.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex];
            if (CopyIt == null)
            {
                return;
            }
            // The limit is checked before duplicating, so nothing is created when 100 templates
            // already exist.
            if (net.mDetectTemplatesNumber >= 100)
            {
                ErrorLogFrmUnit.AddError("Det Templ", "Limit of 100 templates");
                return;
            }


            // Replaces the reference fetched above with the duplicate; the earlier lookup served
            // only to reject an empty slot.
            CopyIt = net.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex].Duplicate(net);

            Index = net.mDetectTemplatesNumber - 1;
            // Stops above the selected index, so the selected template keeps its slot and only
            // later entries move one to the right, starting from the end so none is overwritten.
            while (Index > PropertyGrid.SelectedCell.ColumnIndex)
            {
                net.detectTemplates[Index + 1] = net.detectTemplates[Index];
                Index--;
            }

            net.mDetectTemplatesNumber++;
            net.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex + 1] = CopyIt;

            CopyIt.MakeNameUnique();

            UpdateData();
            PropertyGrid.SelectNextCell();

        }

        /// <summary>
        /// Shows the load-defaults dialog and, on OK, passes a file name and a set of default
        /// categories to net.DefaultNetSets, then refreshes the grid.
        /// </summary>
        public void DefaultsButtonClick(Object Sender, RoutedEventArgs e)
        {
            TLoadDefaultsDlg LoadDefaultsDlg = new TLoadDefaultsDlg();

            string temFileName = String.Empty;
            SetOf<SIM_DefaultsCategoryEnum> temDefaultsCategoryEnum = new SetOf<SIM_DefaultsCategoryEnum>();

            LoadDefaultsDlg = new TLoadDefaultsDlg();
            if (LoadDefaultsDlg.ShowDialog() == true)
            {

                if (NetworkUnitUnit.NotAllowedForVersionMessage(true))
                {
                    return;
                }

                // The file name stays empty unless the load-from-file option is chosen.
                if (LoadDefaultsDlg.LoadFromFileRadio.IsChecked == true)
                {
                    temFileName = LoadDefaultsDlg.DefaultsFileNameEdit.Text;
                }


                if (LoadDefaultsDlg.NetworkDefaultsCheckBox.IsChecked == true)
                {
                    temDefaultsCategoryEnum = SetOf<SIM_DefaultsCategoryEnum>.ConstructorS(SIM_DefaultsCategoryEnum.SIM_NET_DEFAULTS);
                }

                // Adds to whatever the network-defaults box produced, so both categories can be
                // requested at once; with neither box checked an empty set is passed.
                if (LoadDefaultsDlg.DetectorsTemplatesCheckBox.IsChecked == true)
                {
                    temDefaultsCategoryEnum = temDefaultsCategoryEnum + SetOf<SIM_DefaultsCategoryEnum>.ConstructorS(SIM_DefaultsCategoryEnum.SIM_DETECTOR_TEMPLATES);
                }

                net.DefaultNetSets(temFileName, temDefaultsCategoryEnum);

                UpdateData();

            }

            LoadDefaultsDlg = null;

        }

        /// <summary>
        /// Removes the selected template and closes the gap. It refuses when only one template is
        /// left or when the selected name is Left, Thru or Right. Example: with 5 templates and
        /// column 1 deleted, entries 2 to 4 move to 1 to 3, the count becomes 4 and slot 4 is
        /// cleared.
        /// </summary>
        public void DeleteClick(Object Sender,
          RoutedEventArgs e)
        {

            int Index = 0;

            if (NetworkUnitUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }


            SaveData();
            if (PropertyGrid.SelectedCell == null)
            {
                return;
            }


            TCDetectTemplate Item = net.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex];
            if (Item == null)
            {
                return;
            }
            if (net.mDetectTemplatesNumber <= 1)
            {
                ErrorLogFrmUnit.AddError("Det Templ", "Can't delete last template");
                return;
            }

            if (Item.name == "Left" || Item.name == "Thru" || Item.name == "Right")
            {
                ErrorLogFrmUnit.AddError("Det Templ", "Can't delete default templates.");
                return;
            }

            DelphiFunctions.FreeAndNil(ref net.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex]);

            Index = PropertyGrid.SelectedCell.ColumnIndex;
            // Runs up to count minus 2, so the last read is the final live entry at count minus 1.
            while (Index <= net.mDetectTemplatesNumber - 2)
            {
                net.detectTemplates[Index] = net.detectTemplates[Index + 1];
                Index++;
            }

            net.mDetectTemplatesNumber--;
            // After the shift the last live slot still holds the same reference as the one before
            // it, so it is cleared once the count drops.
            net.detectTemplates[net.mDetectTemplatesNumber] = null;


            UpdateData();



        }

        /// <summary>
        /// Binds to the global network and builds the unit-dependent rows once; Show binds the
        /// network again before the window is displayed.
        /// </summary>
        public void FormCreate(Object Sender,
          EventArgs e)
        {
            net = (TSNetwork)CommonConstantsUnit.gCurrentNet;    // this is a public ntwk on purpose if we wish to do a UNDO or NEW
            SetupRows();
            PropertyGrid.Focus();
        }

        /// <summary>
        /// Ctrl+Enter and F10 both commit the pending cell edit and mark the key as handled; all
        /// other keys pass through unchanged.
        /// </summary>
        public void FormKeyDown(Object Sender,
          KeyEventArgs e)
        {
            if (e.Key == Key.Return && (Keyboard.Modifiers.HasFlag(ModifierKeys.Control)))
            {
                SaveData();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.F10)
            {
                SaveData();
                e.Handled = true;
            }

        }

        /// <summary>
        /// Character code 21 is swallowed by being replaced with the null character; every other
        /// character passes through.
        /// </summary>
        public void FormKeyPress(Object Sender, ref char Key)   // forms will make keydowns and keyes into keypress
        {
            if (Key == 21)
            {
                Key = '\0';
            }
        }

        /// <summary>
        /// Creates a template and inserts it at the selected column. The loop uses &gt;=, so,
        /// unlike CopyClick, the selected template itself moves right. Example: with 5 templates
        /// and column 1 selected, entries 4 down to 1 move to 5 down to 2, the new one takes index
        /// 1 and the count becomes 6.
        /// </summary>
        public void NewClick(Object Sender,
          RoutedEventArgs e)
        {
            int Index = 0;

            if (NetworkUnitUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            SaveData();
            // Here the limit is checked before the selection, the reverse of CopyClick; in both
            // cases nothing changes when either check fails.
            if (net.mDetectTemplatesNumber >= 100)
            {
                ErrorLogFrmUnit.AddError("Det Templ", "Limit of 100 templates");
                return;
            }


            if (PropertyGrid.SelectedCell == null)
            {
                return;
            }


            TCDetectTemplate NewIt = TCDetectTemplate.CreateB(net, net, PropertyGrid.SelectedCell.ColumnIndex);
            // Unlike CopyClick, the name is made unique before the new template is placed in the
            // array.
            NewIt.MakeNameUnique();

            Index = net.mDetectTemplatesNumber - 1;
            while (Index >= PropertyGrid.SelectedCell.ColumnIndex)
            {
                net.detectTemplates[Index + 1] = net.detectTemplates[Index];
                Index--;
            }

            net.mDetectTemplatesNumber++;
            net.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex] = NewIt;

            UpdateData();

        }


        /// <summary>
        /// Copies template detector settings onto lane groups. When the sender is the UpdateOne
        /// button only lane groups that use the selected template are changed; for any other sender
        /// OldTemplateName stays empty and every lane group that has a template is updated.
        /// </summary>
        public void UpdateOneClick(Object Sender,
          RoutedEventArgs e)
        {

            DirectionEnum Dir = DirectionEnum.LN_NONE;


            int N = 0;
            string OldTemplateName = String.Empty;
            SynNetworkSUnit.TSNetwork ntwk = (SynNetworkSUnit.TSNetwork)net; // helps to distinguish from wpf one
            TSLaneGroup LG;
            int TempLateIndex = 0;
            int Index = 0;

            if (NetworkUnitUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            SaveData();


            OldTemplateName = String.Empty;

            if (PropertyGrid.SelectedCell == null)
            {
                // No Node Selected
                return;
            }

            // Matching is done by template name, so lane groups are tied to templates by the name
            // string and not by index.
            if (Sender == UpdateOne)
            {
                OldTemplateName = net.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex].name;
            }

            // It will look at all nodes if updating all

            for (Index = 1; Index <= GrapHelpUnitUnit.MAX_NODE_ID; Index++)  // This would be more efficient only doing for intersections instead of going through all nodes
            {
                // Node ids run from 1 to MAX_NODE_ID, and nodes that are not TCSignal instances
                // are skipped.
                TCNode node = ntwk.NetNode(Index);
                if (!(node is TCSignal))
                {
                    continue;  // if not signalized then skip
                }
                // Approach numbers 1 to 9, each walked through every direction from LN_U_TURN to
                // LN_RIGHT in enum order.
                for (N = 1; N <= 9; N++)
                {
                    for (Dir = DirectionEnum.LN_U_TURN; Dir <= DirectionEnum.LN_RIGHT; Dir++)
                    {
                        LG = (TSLaneGroup)node.GetLG(N, Dir);
                        if (LG == null)
                        {
                            continue;  // Sometime no found lanegroup shows up as being null
                        }

                        if (LG.DetectTemplate == String.Empty)
                        {
                            continue;  // This shouldn't happen in SG2 but need to have this check if no template attached
                        }

                        if (OldTemplateName != String.Empty)
                        {
                            if (LG.DetectTemplate != OldTemplateName)
                            {
                                continue;  // Only update the Lanegroups attached to the template we refer to
                            }
                        }

                        // Searches the live templates by name; for each match the node is saved
                        // for undo before its detectors change and is then marked with a lane
                        // change. If two templates share a name, both are applied in turn and the
                        // later one wins.
                        for (TempLateIndex = 0; TempLateIndex <= net.mDetectTemplatesNumber - 1; TempLateIndex++)
                        {


                            if (LG.DetectTemplate == net.detectTemplates[TempLateIndex].name)
                            {
                                node.SaveForUndo();
                                LG.SetDetectsFromTemplate((net.detectTemplates[TempLateIndex] as TCDetectTemplate));
                                node.AddToNodeCurrentChanges(0 + SetOf<ChangeEnumsSetEnum>.ConstructorS(ChangeEnumsSetEnum.dirLane));
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Forces every view model to raise its change notice so the grid re-reads the values.
        /// DataChanged is detached around the call because it calls this method, and leaving it
        /// attached would loop.
        /// </summary>
        public void RefreshViewModel()
        {
            foreach (var vm in _viewModel)
            {
                vm.PropertyChanged -= DataChanged;
                vm.NotifyPropertyChanged();
                vm.PropertyChanged += DataChanged;
            }
        }

        /// <summary>
        /// Central refresh, also used for every cell edit. Columns are matched to the template
        /// count first, rows are rebuilt only when the unit system changed, and then the grid is
        /// rebound and its cell styles refreshed so the enable handlers see the current detector
        /// counts.
        /// </summary>
        private void DataChanged(Object Sender, PropertyChangedEventArgs e)
        {
            SetupColumns();
            if (_bMetric != net.mIsMetric)
            {
                SetupRows();
            }

            foreach (var vm in _viewModel)
            {
                vm.UpdateCollections();
            }

            PropertyGrid.ItemsSource = _viewModel;
            RefreshViewModel();
            // Reruns the CellUpdateStyle handlers, so a change in a template's detector count
            // enables or disables its detector rows straight away.
            PropertyGrid.RefreshCellStyles();
            SynTIAIntegrityThreadUnitUnit.TIAIntegrityCheck();

        }


        /// <summary>
        /// Passes null event args, which DataChanged never reads.
        /// </summary>
        private void UpdateData()
        {
            DataChanged(this, null);
        }

        /// <summary>
        /// Commits the selected cell's pending edit into its view model; does nothing when no cell
        /// is selected.
        /// </summary>
        private void SaveData()
        {
            if (PropertyGrid.SelectedCell != null)
            {
                PropertyGrid.SelectedCell.CommitChanges();
            }

        }

        /// <summary>
        /// Reuses view models by position and resets their id and label, adds hooked-up ones when
        /// there are too few, and removes extras from the end after unhooking them. Example: 3 view
        /// models and 5 templates update the first three and add two with TemplateId 3 and 4 and
        /// labels from 4 and 5.
        /// </summary>
        private void SetupColumns()
        {
            int Cindex = 0;
            int CurIndex = 0;

            CurIndex = 0;
            for (Cindex = 1; Cindex <= net.mDetectTemplatesNumber; Cindex++)
            {
                // CurIndex stays equal to Cindex minus 1, so this count test and the Cindex minus
                // 1 index in the else branch point at the same slot.
                if (_viewModel.Count <= CurIndex)
                {
                    var dvm = new DetectorTemplateViewModel
                    {
                        Network = net,
                        TemplateId = Cindex - 1,
                        Label = GrapHelpUnitUnit.dStr(Cindex),
                        IconId = 25
                    };
                    dvm.PropertyChanged += DataChanged;
                    _viewModel.Add(dvm);
                }
                else
                {
                    _viewModel[Cindex - 1].Network = net;
                    _viewModel[Cindex - 1].TemplateId = Cindex - 1;
                    _viewModel[Cindex - 1].Label = GrapHelpUnitUnit.dStr(Cindex);
                    _viewModel[Cindex - 1].IconId = 25;
                }

                CurIndex++;
            }

            while (_viewModel.Count > CurIndex)
            {
                // Unhooked before removal so a discarded view model can no longer trigger
                // DataChanged.
                _viewModel[_viewModel.Count - 1].PropertyChanged -= DataChanged;
                _viewModel.RemoveAt(_viewModel.Count - 1);
            }
        }

        /// <summary>
        /// Rebuilds the rows whose type, range or label depends on units. Leading and Trailing are
        /// inserted at grid positions 2 and 3; for each of detectors 1 to 5, position, size, type
        /// and extend rows are appended, plus queue and delay for detector 1 only, making 24 rows
        /// in all.
        /// </summary>
        private void SetupRows()
        {
            int Rindex = 0;
            _bMetric = net.mIsMetric;

            SynchroGridRow r;


            // Clears the old rows' events and removes them from the grid before new ones are
            // added, so repeated calls do not pile up duplicates.
            foreach (SynchroGridRow r2 in _codeCreatedRows)
            {
                r2.ClearEvents();
                PropertyGrid.Rows.Remove(r2);
            }
            _codeCreatedRows.Clear();

            // Metric rows are DecimalSynchroGridRow with one decimal and the _DM maximum; imperial
            // rows are NumberSynchroGridRow with the _FT maximum.
            if (net.mIsMetric)
            {
                r = new DecimalSynchroGridRow()
                {
                    FieldName = "Leading",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                    DecimalPlaces = 1,
                    RowLabel = "Leading Detector (m)",
                    RowTooltip = "Leading Advanced Extension Detector to stop bar, in meters",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
            }
            else
            {
                r = new NumberSynchroGridRow()
                {
                    FieldName = "Leading",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                    RowLabel = "Leading Detector (ft)",
                    RowTooltip = "Leading Advanced Extension Detector to stop bar, in feet",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
            }
            _codeCreatedRows.Add(r);
            // Leading goes to position 2 and Trailing to position 3 just after it, among the rows
            // declared in XAML.
            PropertyGrid.Rows.Insert(2, r);

            if (net.mIsMetric)
            {
                // The lowest trailing value differs by unit: -2 for metric, -10 for feet.
                r = new DecimalSynchroGridRow()
                {
                    FieldName = "Trailing",
                    IsReadOnly = true,
                    MinValue = -2,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                    DecimalPlaces = 1,
                    RowLabel = "Trailing Detector (m)",
                    RowTooltip = "Distance of final detector to stop bar (m)",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
            }
            else
            {
                r = new NumberSynchroGridRow()
                {
                    FieldName = "Trailing",
                    IsReadOnly = true,
                    MinValue = -10,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                    RowLabel = "Trailing Detector (ft)",
                    RowTooltip = "Distance of final detector to stop bar (ft)",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
            }
            _codeCreatedRows.Add(r);
            PropertyGrid.Rows.Insert(3, r);

            // FieldName uses the zero-based index Rindex minus 1, while Tag keeps the one-based
            // Rindex that the enable handlers compare against.
            for (Rindex = 1; Rindex <= 5; Rindex++)
            {

                if (net.mIsMetric)
                {
                    r = new DecimalSynchroGridRow()
                    {
                        FieldName = String.Format("DetectorPositions[{0}]", Rindex - 1),
                        Tag = Rindex,
                        MinValue = -30,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Position(m)",
                        RowTooltip = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + ", distance, trailing edge to stop bar.  Detector 1 is closest to stop bar."
                    };
                }
                else
                {
                    r = new NumberSynchroGridRow()
                    {
                        FieldName = String.Format("DetectorPositions[{0}]", Rindex - 1),
                        Tag = Rindex,
                        MinValue = -10,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Position (ft)",
                        RowTooltip = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + ", distance, trailing edge to stop bar.  Detector 1 is closest to stop bar."
                    };
                }
                // Position, size, type and extend rows are enabled only for detectors the template
                // actually has.
                r.CellUpdateStyle += DisableIfNoDetectorInTemplate;
                _codeCreatedRows.Add(r);
                PropertyGrid.Rows.Add(r);
                if (net.mIsMetric)
                {
                    r = new DecimalSynchroGridRow()
                    {
                        FieldName = String.Format("DetectorSizes[{0}]", Rindex - 1),
                        Tag = Rindex,
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Size (m)",
                        RowTooltip = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " size longitudinally."
                    };
                }
                else
                {
                    r = new NumberSynchroGridRow()
                    {
                        FieldName = String.Format("DetectorSizes[{0}]", Rindex - 1),
                        Tag = Rindex,
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_FT,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Size (ft)",
                        RowTooltip = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " size longitudinally."
                    };
                }

                r.CellUpdateStyle += DisableIfNoDetectorInTemplate;
                _codeCreatedRows.Add(r);
                PropertyGrid.Rows.Add(r);

                r = new ComboSynchroGridRow()
                {
                    FieldName = String.Format("DetectorTypes[{0}]", Rindex - 1),
                    Tag = Rindex,
                    ValueMember = "Value",
                    DisplayMember = "Name",
                    ItemsSource = this.Resources["DetectorTypeComboValues"] as ArrayList,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Type",
                    RowTooltip = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " type.  Call, extend, or both."
                };
                r.CellUpdateStyle += DisableIfNoDetectorInTemplate;


                _codeCreatedRows.Add(r);
                PropertyGrid.Rows.Add(r);

                // Extend is a decimal row in both unit systems, limited to 0 to 255.
                r = new DecimalSynchroGridRow()
                {
                    FieldName = String.Format("DetectorExtend[{0}]", Rindex - 1),
                    Tag = Rindex,
                    MinValue = 0,
                    MaxValue = 255,
                    DecimalPlaces = 1,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Extend",
                    RowTooltip = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Extend Time, call for this detector extended by this time."
                };
                r.CellUpdateStyle += DisableIfNoDetectorInTemplate;

                _codeCreatedRows.Add(r);
                PropertyGrid.Rows.Add(r);
                // Queue and delay exist only for detector 1, appended straight after its extend
                // row.
                if (Rindex == 1)
                {
                    r = new DecimalSynchroGridRow()
                    {
                        FieldName = "FirstDetectorQueue",
                        Tag = Rindex,
                        MinValue = 0,
                        MaxValue = 255,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Queue",
                        RowTooltip = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Queue Time, detector inactive after Q seconds of green."
                    };
                    // Tag is always 1 on these rows, so they are enabled whenever the column holds
                    // a template view model.
                    r.CellUpdateStyle += DisableIfNotFirstDetector;

                    _codeCreatedRows.Add(r);
                    PropertyGrid.Rows.Add(r);

                    r = new DecimalSynchroGridRow()
                    {
                        FieldName = "FirstDetectorDelay",
                        Tag = Rindex,
                        MinValue = 0,
                        MaxValue = 255,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Delay",
                        RowTooltip = "Detector " + GrapHelpUnitUnit.dStr(Rindex) + " Delay Time, calls are delayed D seconds for RTOR."
                    };
                    r.CellUpdateStyle += DisableIfNotFirstDetector;

                    _codeCreatedRows.Add(r);
                    PropertyGrid.Rows.Add(r);
                }
            }
        }

        protected void DisableAlways(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            e.IsEnabled = false;
        }

        /// <summary>
        /// Enables a cell when the row's one-based detector number does not exceed the template's
        /// mDetectsNumber. Example: with mDetectsNumber 2, rows tagged 1 and 2 are enabled and 3 to
        /// 5 are disabled; column data that is not a template view model disables the cell.
        /// </summary>
        protected void DisableIfNoDetectorInTemplate(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var dataItem = e.ColumnData as DetectorTemplateViewModel;
            if (dataItem != null && (int)e.RowData.Tag <= net.detectTemplates[dataItem.TemplateId].mDetectsNumber)
            {
                e.IsEnabled = true;
            }
            else
            {
                e.IsEnabled = false;
            }
        }

        /// <summary>
        /// Enables only rows tagged 1 whose column holds a template view model.
        /// </summary>
        protected void DisableIfNotFirstDetector(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var dataItem = e.ColumnData as DetectorTemplateViewModel;
            if (dataItem != null && (int)e.RowData.Tag == 1)
            {
                e.IsEnabled = true;
            }
            else
            {
                e.IsEnabled = false;
            }
        }

        /// <summary>
        /// Binds and fills the grid, commits the initial selection, then opens a transaction before
        /// the blocking ShowDialog. After the dialog closes it records a detector-template change
        /// and ends the transaction, so all edits made in the window fall inside that one
        /// transaction.
        /// </summary>
        public void Show()
        {

            net = (SynNetworkSUnit.TSNetwork)CommonConstantsUnit.gCurrentNet;           // note this is gCurrentNet in CommonConstantsUnit, not Common name Unit TSNetwork
            UpdateData();
            // Validations are skipped for this first programmatic selection.
            PropertyGrid.TrySelectCell(NumberToSelect: 4, columnNumber: 0, executeValidations: false); // initially select item 4
            SaveData();
            net.BeginTrans(true);
            this.ShowDialog();

            net.AddToNetworkCurChanges(0 + SetOf<NetworkChangeEnumsSetEnum>.ConstructorS(NetworkChangeEnumsSetEnum.NET_CHANGED_DET_TEMP)); // 0 +  implicit conversion
            net.EndTrans(0 + SetOf<EFlagsEnum>.EmptySet());

            Close();
        }


    }
}

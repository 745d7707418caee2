/*
 * Hosts a modal WPF editor where each detector template of the active network is one column of a
 * property grid, backed by one DetectorTemplateViewModel per template. SetupRows builds the
 * unit-dependent rows in code, and SetupColumns keeps the view models matched to the network's
 * template count. Each button handler first commits the pending cell edit through SaveData. It
 * then changes the network's detectTemplates array and its mDetectTemplatesNumber count together,
 * and calls UpdateData to resynchronise the grid. Show wraps the whole modal session in a network
 * transaction and afterwards flags detector templates as changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Common.UI.Helpers;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using static SynchroStudioCore.Common.SupportClasses.DelphiFunctions;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;
using static SynchroStudioCore.Common.SupportClasses.NodeUnitsUnit;

using static SynchroStudioCore.Models.V12.Core.NetworkUnitUnit;

namespace SynchroStudio.Synchro.Views
{
	public partial class TDetectTempWnd : Window 
	{

		/// <summary>
		/// Unit mode the code-built rows were last made for; DataChanged compares it with the
		/// network's mIsMetric and rebuilds the rows only when the units have switched.
		/// </summary>
		private bool _bMetric;
		private TSProject _project;
		/// <summary>
		/// Rows added in code, kept so SetupRows can unhook and remove exactly these before
		/// rebuilding, leaving the other grid rows in place.
		/// </summary>
		private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

		/// <summary>
		/// Item i edits template i of detectTemplates and is used as the grid's ItemsSource; every
		/// item is subscribed to DataChanged so any edit resynchronises the grid.
		/// </summary>
		ObservableCollection<DetectorTemplateViewModel> _viewModel = new ObservableCollection<DetectorTemplateViewModel>();

	
		public TDetectTempWnd() {
			InitializeComponent();
		}


		/// <summary>
		/// Copy detector template
		/// </summary>
		public void CopyClick(object Sender, RoutedEventArgs e)
		{
			int i = 0;

			// The licensing check runs before anything is committed or changed, so a refused
			// action leaves the data untouched.
			if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
				return;

			// Commit the pending cell edit first so the duplicate carries it.
			SaveData();

			if (PropertyGrid.SelectedCell == null)
				return;

			TCDetectTemplate theDetectTemplate = _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex];

			if (theDetectTemplate == null)
				return;

			// The template count is capped at 100; at the cap the copy is refused and an error is
			// logged.
			if (_project.ActiveNetwork.mDetectTemplatesNumber >= 100)
			{
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Det Templ", "Limit of 100 templates");
				return;
			}

			theDetectTemplate = _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex].Duplicate(_project.ActiveNetwork);
			// Shift the templates after the selected column one slot right to free the slot at
			// selected+1. Example: count 4, selected 1 gives [4]=[3], then [3]=[2], and the loop
			// stops at i=1; the copy goes to [2] and the count becomes 5.
			i = _project.ActiveNetwork.mDetectTemplatesNumber - 1;
			while (i > PropertyGrid.SelectedCell.ColumnIndex)
			{
				_project.ActiveNetwork.detectTemplates[i + 1] = _project.ActiveNetwork.detectTemplates[i];
				i--;
			}

			_project.ActiveNetwork.mDetectTemplatesNumber++;
			_project.ActiveNetwork.detectTemplates[(PropertyGrid.SelectedCell.ColumnIndex + 1)] = theDetectTemplate;

			// Runs only after the copy has been stored and the count raised, so the copy is
			// already part of the array.
			theDetectTemplate.MakeNameUnique();
			UpdateData();
			// Move the grid selection on from the source column.
			PropertyGrid.SelectNextCell();
		}


		public void DefaultsButtonClick(object Sender, RoutedEventArgs e)
		{

			TLoadDefaultsDlg LoadDefaultsDlg = new TLoadDefaultsDlg();
			string DefaultsFileName = string.Empty;
			SetOf<SIM_DefaultsCategoryEnum> DefaultsCategoriesToLoadSet = default;

			// A fresh dialog instance is made for each use.
			LoadDefaultsDlg = new TLoadDefaultsDlg();
			if (LoadDefaultsDlg.ShowDialog().GetValueOrDefault())
			{
				if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
					return;

				// A file name is passed only when loading from a file is chosen; otherwise
				// DefaultsFileName keeps its initial value.
				if (LoadDefaultsDlg.LoadFromFileRadio.IsChecked.GetValueOrDefault())
				{
					DefaultsFileName = LoadDefaultsDlg.DefaultsFileNameEdit.Text;
				}

				if (LoadDefaultsDlg.NetworkDefaultsCheckBox.IsChecked.GetValueOrDefault())
				{
					// The network-settings category replaces the set, and the detector-templates
					// category is then added to it with +, so checking both boxes loads both.
					DefaultsCategoriesToLoadSet = new SetOf<SIM_DefaultsCategoryEnum> { SIM_DefaultsCategoryEnum.dcNetworkSettingsSIM };
				}

				if (LoadDefaultsDlg.DetectorsTemplatesCheckBox.IsChecked.GetValueOrDefault())
				{
					DefaultsCategoriesToLoadSet = DefaultsCategoriesToLoadSet + new SetOf<SIM_DefaultsCategoryEnum> { SIM_DefaultsCategoryEnum.dcDetectTemplatesSIM };
				}

				// Temporary project that receives the loaded defaults; it is released below in
				// every path.
				TCProject DefaultsProject = new TCProject(_project.ActiveNetwork.project.ProjectModel, false);

				Result<bool> loadDefaultsResult = _project.ActiveNetwork.LoadDefaultsProject(DefaultsProject, DefaultsFileName);
				// A failed load that carries a message is only reported. Any other result applies
				// the defaults, either directly when Value is true or after the user agrees to
				// continue.
				if (!loadDefaultsResult.Success && loadDefaultsResult.Error != null)
				{
					MessageBox.Show(loadDefaultsResult.Error, "Synchro", MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else if (loadDefaultsResult.Value || System.Windows.MessageBox.Show("Continue with basic defaults?", "Synchro", System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Error) == System.Windows.MessageBoxResult.Yes)
				{
					_project.ActiveNetwork.SetDefaultSettingsFromProject(DefaultsProject, DefaultsCategoriesToLoadSet);
				}

				// Release the temporary project and rebuild the grid whether or not defaults were
				// applied.
				FreeAndNil(ref DefaultsProject);
				UpdateData();
			}
			LoadDefaultsDlg = null;
		}


		/// <summary>
		/// Delete detector template
		/// </summary>
		public void DeleteClick(object Sender, RoutedEventArgs e)
		{
			int i = 0;

			if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
				return;

			SaveData();
			if (PropertyGrid.SelectedCell == null)
				return;

			// Without a selected template there is nothing to delete, so the handler returns.
			TCDetectTemplate theDetectTemplate = _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex];
			if (theDetectTemplate == null)
				return;

			// At least one template must always remain.
			if (_project.ActiveNetwork.mDetectTemplatesNumber <= 1)
			{
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Det Templ", "Can't delete last template");
				return;
			}
			// Templates with these three names are protected from deletion.
			if (theDetectTemplate.name == "Left" || theDetectTemplate.name == "Thru" || theDetectTemplate.name == "Right")
			{
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Det Templ", "Can't delete default templates.");
				return;
			}

			// Free the selected template, then close the gap by shifting later entries one slot
			// left. Example: count 5, deleting index 1 copies [1]=[2], [2]=[3], [3]=[4] and stops
			// at i=4; the count becomes 4 and [4] is cleared.
			FreeAndNil(ref _project.ActiveNetwork.detectTemplates[PropertyGrid.SelectedCell.ColumnIndex]);
			i = PropertyGrid.SelectedCell.ColumnIndex;
			while (i <= _project.ActiveNetwork.mDetectTemplatesNumber - 2)
			{
				_project.ActiveNetwork.detectTemplates[i] = _project.ActiveNetwork.detectTemplates[i + 1];
				i++;
			}

			_project.ActiveNetwork.mDetectTemplatesNumber--;
			// Clear the last slot, which still holds a second reference to the entry shifted down.
			_project.ActiveNetwork.detectTemplates[_project.ActiveNetwork.mDetectTemplatesNumber] = null;

			UpdateData();
		}


		/// <summary>
		/// Create the form.
		/// </summary>
		public void FormCreate(object Sender, EventArgs e)
		{
			// SetupRows reads the active network's units, so _project must be set first.
			_project = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;
			SetupRows();

			this.PropertyGrid.Focus();
		}


		/// <summary>
		/// Key Down
		/// </summary>
		public void FormKeyDown(object Sender, KeyEventArgs e)
		{
			// Ctrl+Enter and F10 both commit the current cell edit and mark the key handled, so no
			// other control acts on it.
			switch (e.Key)
			{
				case Key.Return:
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


		public void FormKeyPress(object Sender, ref char Key)
		{
			// Key is passed by ref, so swapping in the null char here changes the value the caller
			// sees.
			if (Key == 21)
				Key = '\0';
		}


		/// <summary>
		/// Create a new template
		/// </summary>
		public void NewClick(object Sender, RoutedEventArgs e)
		{
			int i = 0;

			if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
				return;

			SaveData();

			// Unlike copy, the 100-template limit is checked here before the selection is checked.
			if (_project.ActiveNetwork.mDetectTemplatesNumber >= 100)
			{
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Det Templ", "Limit of 100 templates");
				return;
			}

			if (PropertyGrid.SelectedCell == null)
				return;

			// The new template is created for the selected column index and given a unique name
			// before it is inserted.
			TCDetectTemplate DT = TCDetectTemplate.CreateB(_project.ActiveNetwork, _project.ActiveNetwork, PropertyGrid.SelectedCell.ColumnIndex);
			DT.MakeNameUnique();

			// Shift the selected template and all after it one slot right, so the new template
			// takes the selected index. Example: count 3, selected 1 gives [3]=[2], [2]=[1]; the
			// new template goes to [1] and the count becomes 4.
			i = _project.ActiveNetwork.mDetectTemplatesNumber - 1;
			while (i >= PropertyGrid.SelectedCell.ColumnIndex)
			{
				_project.ActiveNetwork.detectTemplates[i + 1] = _project.ActiveNetwork.detectTemplates[i];
				i--;
			}

			_project.ActiveNetwork.mDetectTemplatesNumber++;
			_project.ActiveNetwork.detectTemplates[(PropertyGrid.SelectedCell.ColumnIndex)] = DT;

			UpdateData();
		}


		/// <summary>
		/// Update one or all detectors with this template
		/// </summary>
		public void UpdateOneClick(object Sender, RoutedEventArgs e)
		{
			DirectionEnum Dir = default;
			int ph = 0;
			string TemplateName = string.Empty;
			TSLaneGroup lg = default;
			TCNode signal = default;

			int i = 0;
			int node = 0;

			if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
				return;

			SaveData();

			TemplateName = string.Empty;
			if (PropertyGrid.SelectedCell == null)
				return;

			// From the UpdateOne button only lane groups using the selected template are updated;
			// from any other sender TemplateName stays empty and every lane group with a template
			// is updated.
			if (Sender == UpdateOne)
			{
				TemplateName = _project.ActiveNetwork.detectTemplates[(PropertyGrid.SelectedCell.ColumnIndex)].name;
			}

			// Scan every node id, but only signal nodes, each phase 1 to 9, and each direction
			// from dirEB to dirWBR in enum order.
			for (node = 1; node <= MAX_NODE_ID; node++)
			{
				signal = _project.ActiveNetwork.NetNode(node);
				if (signal is TCSignal)
				{
					for (ph = 1; ph <= 9; ph++)
					{
						for (Dir = DirectionEnum.dirEB; Dir <= DirectionEnum.dirWBR; Dir++)
						{
							lg = (TSLaneGroup)signal.GetLG(ph, Dir);
							// Lane groups without a template name are skipped.
							if (lg != null && lg.DetectTemplate != string.Empty)
							{
								if (TemplateName == string.Empty || lg.DetectTemplate == TemplateName)
								{
									// The template is matched by name. Each match saves undo
									// state, copies the template's detectors into the lane group,
									// and flags the node's groupings as changed.
									for (i = 0; i <= _project.ActiveNetwork.mDetectTemplatesNumber - 1; i++)
									{
										if (lg.DetectTemplate == _project.ActiveNetwork.detectTemplates[i].name)
										{
											signal.SaveForUndo();
											lg.SetDetectsFromTemplate(_project.ActiveNetwork.detectTemplates[i]);
											signal.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.nodCurGroupingsChanged });
										}
									}
								}
							}
						}
					}
				}
			}
		}


		public void RefreshViewModel()
		{
			
			foreach (var item in _viewModel)
			{
				// The handler is detached while the notification is raised so the refresh does not
				// re-enter DataChanged and loop.
				item.PropertyChanged -= DataChanged;
				item.NotifyPropertyChanged("");
				item.PropertyChanged += DataChanged;
			}
		}

		/// <summary>
		/// Central resync, run for every view model property change and, through UpdateData, after
		/// each structural edit. e is never read, which is why UpdateData can pass null.
		/// </summary>
		private void DataChanged(object Sender, PropertyChangedEventArgs e)
		{
			// Columns are synced on every call, but rows are rebuilt only when the unit mode
			// differs from the one they were built for.
			SetupColumns();
			if (_bMetric != _project.ActiveNetwork.mIsMetric)
				SetupRows();

			foreach (var item in _viewModel)
			{
				item.UpdateCollections();
			}

			// Reassign the source and refresh bindings and cell styles so the enabled state of
			// each cell follows the new data.
			this.PropertyGrid.ItemsSource = _viewModel;
			RefreshViewModel();
			this.PropertyGrid.RefreshCellStyles();

			// After every change the active network is passed to the integrity check.
			SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(_project.ActiveNetwork);
		}

		private void UpdateData()
		{
			DataChanged(this, null);
		}

		/// <summary>
		/// Pushes the selected cell's uncommitted edit into its view model; handlers call this
		/// before shifting templates so the edit lands on the template it was made for.
		/// </summary>
		private void SaveData()
		{
			if (this.PropertyGrid.SelectedCell != null)
			{
				this.PropertyGrid.SelectedCell.CommitChanges();
			}
		}



		/// <summary>
		/// Reuses view models by position, creates missing ones and trims extras. Labels are
		/// 1-based and TemplateId is 0-based. Example: with 3 view models and 5 templates, columns
		/// 4 and 5 get new view models; with 5 and 3, the last two are unsubscribed and removed.
		/// </summary>
		private void SetupColumns()
		{
			int col = 0;

			int n = 0;

			n = 0;
			for (col = 1; col <= _project.ActiveNetwork.mDetectTemplatesNumber; col++)
			{
				if (_viewModel.Count <= n)
				{
					var vm = new DetectorTemplateViewModel { Project = _project, TemplateId = col-1, Label = dStr(col), IconId = 25 };

					vm.PropertyChanged += DataChanged;
					_viewModel.Add(vm);
				}
				else
				{
					_viewModel[col - 1].Project = _project;
					_viewModel[col - 1].TemplateId = col-1;
					_viewModel[col - 1].Label = dStr(col);
					_viewModel[col - 1].IconId = 25;
				}
				n++;
			}

			// Removed view models are unsubscribed first so they no longer trigger DataChanged.
			while (_viewModel.Count > n)
			{
				_viewModel[_viewModel.Count - 1].PropertyChanged -= DataChanged;
				_viewModel.RemoveAt(_viewModel.Count -1);
			}
		}

		/// <summary>
		/// Each call builds 24 rows: leading and trailing, then position, size, type and extend for
		/// each of 5 detectors, plus queue and delay for detector 1. Metric rows are decimal with
		/// one place and use the DM limits; imperial rows are whole numbers and use the FT limits.
		/// </summary>
		private void SetupRows()
		{
			int detectorNumber = 0;


			_bMetric = _project.ActiveNetwork.mIsMetric;

			// Rows from the previous build are unhooked and removed so a rebuild never duplicates
			// rows or handlers.
			foreach (var item in _codeCreatedRows)
			{
				item.ClearEvents();
				PropertyGrid.Rows.Remove(item);
			}
			_codeCreatedRows.Clear();

			SynchroGridRow row;
			
			if (_project.ActiveNetwork.mIsMetric)
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "Leading",
					IsReadOnly = true,
					MinValue = 0,
					MaxValue = SIM_MAX_DETECTOR_DIST_DM,
					DecimalPlaces = 1,
					RowLabel = "Leading Detector (m)",
					RowTooltip = "Read-only: Leading Advanced Extension Detector to stop bar, in meters",
					Foreground = this.Resources["SynchroDataBlueColor"] as Brush

				};
			}
			else
			{
				row = new NumberSynchroGridRow
				{
					FieldName = "Leading",
					IsReadOnly = true,
					MinValue = 0,
					MaxValue = SIM_MAX_DETECTOR_DIST_FT,
					RowLabel = "Leading Detector (ft)",
					RowTooltip = "Read-only: Leading Advanced Extension Detector to stop bar, in feet",
					Foreground = this.Resources["SynchroDataBlueColor"] as Brush

				};
			}

			_codeCreatedRows.Add(row);
			// Leading and trailing rows are inserted at fixed positions 2 and 3 among the grid's
			// existing rows; every detector row is appended after the existing rows.
			PropertyGrid.Rows.Insert(2,row);


			if (_project.ActiveNetwork.mIsMetric)
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "Trailing",
					IsReadOnly = true,
					MinValue = -2,
					MaxValue = SIM_MAX_DETECTOR_DIST_DM,
					DecimalPlaces = 1,
					RowLabel = "Trailing Detector (m)",
					RowTooltip = "Read-only: Distance of final detector to stop bar (m)",
					Foreground = this.Resources["SynchroDataBlueColor"] as Brush

				};
			}
			else
			{
				row = new NumberSynchroGridRow
				{
					FieldName = "Trailing",
					IsReadOnly = true,
					MinValue = -10,
					MaxValue = SIM_MAX_DETECTOR_DIST_FT,
					RowLabel = "Trailing Detector (ft)",
					RowTooltip = "Read-only: Distance of final detector to stop bar (ft)",
					Foreground = this.Resources["SynchroDataBlueColor"] as Brush

				};
			}
			_codeCreatedRows.Add(row);
			PropertyGrid.Rows.Insert(3,row);

			for (detectorNumber = 1; detectorNumber <= 5; detectorNumber++)
			{
				if (_project.ActiveNetwork.mIsMetric)
				{
					row = new DecimalSynchroGridRow
					{
						FieldName = $"DetectorPositions[{detectorNumber - 1}]",
						Tag = detectorNumber,
						MinValue = -30,
						MaxValue = SIM_MAX_DETECTOR_DIST_DM,
						DecimalPlaces = 1,
						RowLabel = $"Detector {dStr(detectorNumber)} Position (m)",
						RowTooltip = $"Editable: Detector {dStr(detectorNumber)}, distance, trailing edge to stop bar.  Detector 1 is closest to stop bar."
					};

				}
				else
				{
					row = new NumberSynchroGridRow
					{
						FieldName = $"DetectorPositions[{detectorNumber - 1}]",
						Tag = detectorNumber,
						MinValue = -10,
						MaxValue = SIM_MAX_DETECTOR_DIST_FT,
						RowLabel = $"Detector {dStr(detectorNumber)} Position (ft)",
						RowTooltip = $"Editable: Detector {dStr(detectorNumber)}, distance, trailing edge to stop bar.  Detector 1 is closest to stop bar."
					};
				}
				// Cells of this row are enabled or disabled per template through the view model's
				// handler.
				row.CellUpdateStyle += DisableIfNoDetectorInTemplate;
				_codeCreatedRows.Add(row);
				PropertyGrid.Rows.Add(row);


				if (_project.ActiveNetwork.mIsMetric)
				{
					row = new DecimalSynchroGridRow
					{
						FieldName = $"DetectorSizes[{detectorNumber - 1}]",
						Tag = detectorNumber,
						MinValue = 0,
						MaxValue = SIM_MAX_DETECTOR_SIZE_DM,
						DecimalPlaces = 1,
						RowLabel = $"Detector {dStr(detectorNumber)} Size (m)",
						RowTooltip = $"Editable: Detector {dStr(detectorNumber)} size longitudinally."
					};
				}
				else
				{
					row = new NumberSynchroGridRow
					{
						FieldName = $"DetectorSizes[{detectorNumber - 1}]",
						Tag = detectorNumber,
						MinValue = 0,
						MaxValue = SIM_MAX_DETECTOR_SIZE_FT,
						RowLabel = $"Detector {dStr(detectorNumber)} Size (ft)",
						RowTooltip = $"Editable: Detector {dStr(detectorNumber)} size longitudinally."
					};
				}

				row.CellUpdateStyle += DisableIfNoDetectorInTemplate;
				_codeCreatedRows.Add(row);
				PropertyGrid.Rows.Add(row);


				row = new ComboSynchroGridRow
				{
					FieldName = $"DetectorTypes[{detectorNumber - 1}]",
					Tag = detectorNumber,
					ValueMember = "Value",
					DisplayMember = "Name",
					ItemsSource = this.Resources["DetectorTypeComboValues"] as ArrayList,
					RowLabel = $"Detector {dStr(detectorNumber)} Type",
					RowTooltip = $"Editable: Detector {dStr(detectorNumber)} type.  Call, extend, or both."
				};
				row.CellUpdateStyle += DisableIfNoDetectorInTemplate;
				_codeCreatedRows.Add(row);
				PropertyGrid.Rows.Add(row);

				row = new DecimalSynchroGridRow
				{
					FieldName = $"DetectorExtend[{detectorNumber - 1}]",
					Tag = detectorNumber,
					MinValue = 0,
					MaxValue = 255,
					DecimalPlaces = 1,
					RowLabel = $"Detector {dStr(detectorNumber)} Extend",
					RowTooltip = $"Editable: Detector {dStr(detectorNumber)} Extend Time, call for this detector extended by this time."
				};
				row.CellUpdateStyle += DisableIfNoDetectorInTemplate;
				_codeCreatedRows.Add(row);
				PropertyGrid.Rows.Add(row);
				
				// The queue and delay rows exist only for detector 1 and use
				// DisableIfNotFirstDetector for their enabled state.
				if (detectorNumber == 1)
				{
					row = new DecimalSynchroGridRow
					{
						FieldName = "FirstDetectorQueue",
						Tag = detectorNumber,
						MinValue = 0,
						MaxValue = 255,
						DecimalPlaces = 1,
						RowLabel = $"Detector {dStr(detectorNumber)} Queue",
						RowTooltip = $"Editable: Detector {dStr(detectorNumber)} Queue Time, detector inactive after Q seconds of green."
					};
					row.CellUpdateStyle += DisableIfNotFirstDetector;
					_codeCreatedRows.Add(row);
					PropertyGrid.Rows.Add(row);

					row = new DecimalSynchroGridRow
					{
						FieldName = "FirstDetectorDelay",
						Tag = detectorNumber,
						MinValue = 0,
						MaxValue = 255,
						DecimalPlaces = 1,
						RowLabel = $"Detector {dStr(detectorNumber)} Delay",
						RowTooltip = $"Editable: Detector {dStr(detectorNumber)} Delay Time, calls are delayed D seconds for RTOR."
					};
					row.CellUpdateStyle += DisableIfNotFirstDetector;
					_codeCreatedRows.Add(row);
					PropertyGrid.Rows.Add(row);
				}
			}
		}


		/// <summary>
		/// Each style handler takes the column's view model from ColumnData and lets its
		/// EventHandler decide whether the cell is enabled.
		/// </summary>
		protected void DisableAlways(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			var viewModel = e.ColumnData as DetectorTemplateViewModel;
			e.IsEnabled = ((PropFormEventHandlerBase)viewModel.EventHandler).DisableAlways();
		}

		protected void DisableIfNoDetectorInTemplate(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			var viewModel = e.ColumnData as DetectorTemplateViewModel;
			// The row's Tag must be an int detector number, which SetupRows sets on every row that
			// uses this handler.
			e.IsEnabled = viewModel.EventHandler.DisableIfNoDetectorInTemplate((int)e.RowData.Tag);
		}

		protected void DisableIfNotFirstDetector(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			var viewModel = e.ColumnData as DetectorTemplateViewModel;
			e.IsEnabled = viewModel.EventHandler.DisableIfNotFirstDetector((int)e.RowData.Tag);
		}


		public void Show()
		{
			// The project is re-read on every Show, so the dialog edits whichever project is
			// current at that moment.
			_project = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;

			// Build the columns and select a starting cell before the dialog appears.
			UpdateData();
			PropertyGrid.TrySelectCell(4, 0, false);
			SaveData();

			// Every edit made while the modal dialog is open falls inside this transaction.
			// ShowDialog blocks until the window closes, and only then is the change flag added
			// and the transaction ended.
			_project.ActiveNetwork.BeginTrans(true);
			this.ShowDialog();

			_project.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.ncDetectorTemplatesChanged });
			_project.ActiveNetwork.EndTrans();
			this.Close();
		}
	}
}

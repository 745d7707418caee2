/*
 * Shows an HCM 2010 pedestrian property form: a grid with one column per approach of the selected
 * node, plus an embedded node-level child form. FormCreate builds the view model and the child
 * form, and inserts unit-dependent grid rows. SetNodeApproachProject maps the node's approaches to
 * grid columns and gives each column view model the child form's HCM2010Ped object, so column
 * edits and node-level results work on one shared object. When a column changes, DataChanged
 * writes that approach's crosswalk parameters to the signal inside a transaction and then
 * recalculates. UpdateData rebuilds the rows if the unit system has changed, recalculates, and
 * rebinds the grid.
 */
using System;
using System.Collections.Generic;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Graphics;
using static SynchroStudio.Graphics.NetManagerHelper;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioPresentation;
using System.Windows;
using Media = System.Windows.Media;
using Key = System.Windows.Input.Key;
using Keyboard = System.Windows.Input.Keyboard;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using ModifierKeys = System.Windows.Input.ModifierKeys;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.HCM2010
{
	public partial class HCM2010PedForm : PropertyForm
	{
		/// <summary>
		/// Row positions in PropertyGrid.Rows. Rows are inserted in ascending order of these
		/// values, so each one ends up at exactly this position, and other grid rows fill the gaps
		/// (2–6, 11–16, 19).
		/// </summary>
		public const int HCM2010RowCrosswalkLengthIndex = 0;
		public const int HCM2010RowCrosswalkWidthIndex = 1;
		public const int HCM2010RowRightCornerSizeAIndex = 7;
		public const int HCM2010RowRightCornerSizeBIndex = 8;
		public const int HCM2010RowRightCornerRIndex = 9;
		public const int HCM2010RowRightCornerAreaIndex = 10;
		public const int HCM2010RowVeh85thPercentileSpeedIndex = 17;
		public const int HCM2010RowRightCornerAreaPerPedIndex = 18;
		public const int HCM2010RowCrosswalkCirculationAreaIndex = 20;

		/// <summary>
		/// Unit system the code-created rows were built for. UpdateData compares it with the
		/// network's setting to decide whether the rows must be rebuilt.
		/// </summary>
		internal bool mIsMetric;
		public HCM2010PedNodeForm mHCM2010PedNodeForm;
		/// <summary>
		/// Every row inserted by SetHCM2010PedRows, kept so RemoveHCM2010PedRows can remove exactly
		/// those rows and no others.
		/// </summary>
		private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

		public HCM2010PedForm()
		{
			InitializeComponent();
		}

		public void CloseBoxClick(object Sender, RoutedEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain.OpenMapView();
		}

		/// <summary>
		/// Selects all of the clicked TextBox's text, so typing replaces the old value.
		/// </summary>
		public void EditsMouseDown(object Sender, MouseButtonEventArgs e)
		{
			((TextBox)Sender).SelectionStart = 0;
			((TextBox)Sender).SelectionLength = ((TextBox)Sender).Text.Length;
		}

		public void FormCreate(object Sender, EventArgs e)
		{
			base.FormCreate(Sender, e);
			// DataChanged is passed in as the callback that runs when a column view model reports
			// an edit.
			base.PropertyFormViewModel = new SynchroGridPropViewModel<HCM2010PedViewModel, PropFormGroupViewModel>(this, DataChanged);
			base.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
			// Node and approach start at 0, so SaveData returns at once until
			// SetNodeApproachProject assigns a real node.
			base.PropFormNodeId = 0;
			base.PropFormApproachId = 0;
			// The combo items take values 0 to 4, and each value is paired with its pedestrian
			// control string.
			var items = Resources["ControlTypeComboValues"] as System.Collections.ArrayList;
			items.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_NONE_CONTROL], Value = 0 });
			items.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_ACTUATED], Value = 1 });
			items.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_PRETIMED], Value = 2 });
			items.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_ACTUATED_REST_IN_WALK], Value = 3 });
			items.Add(new ComboBoxStringItem { Name = HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[HCM_CommonConstantsBase.HCM_PED_NO_SIGNAL_HEAD], Value = 4 });

			// The grid must be set up before the code-created rows are inserted into it.
			SetupGrid(PropertyGrid);
			SetHCM2010PedRows();

			mHCM2010PedNodeForm = new HCM2010PedNodeForm();
			mHCM2010PedNodeForm.SetOwnerForm(this, ChildFormContainer);
			mHCM2010PedNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
			// The child form is placed in ChildFormContainer and made visible. SaveData,
			// UpdateData and F9 only act on it while it stays visible.
			mHCM2010PedNodeForm.Focus();
			mHCM2010PedNodeForm.Visibility = Visibility.Visible;
		}

		public void FormShow(object Sender, DependencyPropertyChangedEventArgs e)
		{
			// Both other-mode tabs are reset to unchecked whenever this handler runs.
			VehicleModeTab.IsChecked = false;
			BicycleModeTab.IsChecked = false;
		}

		public void HCM2010ModeTabControlChange(object sender, RoutedEventArgs e)
		{
			// Selecting the vehicle or bicycle tab switches the main window to that mode's HCM
			// 2010 form. Any other sender does nothing.
			if (sender == VehicleModeTab)
			{
				SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM2010VehicleForm);
			}
			else if (sender == BicycleModeTab)
			{
				SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM2010BicycleForm);
			}
		}

		public void PropEnterGrid(object Sender)
		{
			SaveData();
		}

		public void SB4Click(object Sender, RoutedEventArgs e)
		{
			// The approach id comes from the third character of the button's name. For example,
			// "SB3" gives 3, which is passed to GotoD.
			var approachId = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
			GotoD(approachId);
		}

		public void SetHCM2010PedRows()
		{
			// The current unit system is stored before any rows are built, so UpdateData can later
			// detect a switch between metric and English units.
			mIsMetric = PropFormProject.ActiveNetwork.mIsMetric;
			string UnitStrL, UnitStr, UnitStrA, UnitStrAA, UnitStrSpeed;
			int decPlaces;
			SynchroGridRow row;

			// Metric and English labels differ. Metric values show 2 decimal places and English
			// values show 1.
			if (mIsMetric)
			{
				UnitStr = "(meters)";
				UnitStrL = "(m)";
				UnitStrA = "(sq.meters)";
				UnitStrAA = "(sq.m)";
				UnitStrSpeed = "(km/h)";
				decPlaces = 2;
			}
			else
			{
				UnitStr = "(feet)";
				UnitStrL = "(ft)";
				UnitStrA = "(sq.feet)";
				UnitStrAA = "(sq.ft)";
				UnitStrSpeed = "(mph)";
				decPlaces = 1;
			}

			//Add Crosswalk Length
			if (mIsMetric)
			{
				// The crosswalk length row is overridable and drawn in the data-blue brush. The
				// width row below is a plain decimal row without that brush.
				row = new OverridableSynchroGridRow
				{
					FieldName = "CrosswalkLength",
					MinValue = 3,
					MaxValue = 27432,
					DecimalPlaces = decPlaces,
					RowLabel = $"Crosswalk Length {UnitStrL}",
					RowTooltip = $"Editable: Crosswalk Length {UnitStr}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			else
			{
				row = new OverridableSynchroGridRow
				{
					FieldName = "CrosswalkLength",
					MinValue = 1,
					MaxValue = 9000,
					DecimalPlaces = decPlaces,
					RowLabel = $"Crosswalk Length {UnitStrL}",
					RowTooltip = $"Editable: Crosswalk Length {UnitStr}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowCrosswalkLengthIndex, row);
			_codeCreatedRows.Add(row);

			//Add Crosswalk Width
			if (mIsMetric)
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "CrosswalkWidth",
					MinValue = 0,
					MaxValue = 3048,
					DecimalPlaces = decPlaces,
					RowLabel = $"Crosswalk Width {UnitStrL}",
					RowTooltip = $"Editable: Crosswalk Width {UnitStr}"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "CrosswalkWidth",
					MinValue = 0,
					MaxValue = 1000,
					DecimalPlaces = decPlaces,
					RowLabel = $"Crosswalk Width {UnitStrL}",
					RowTooltip = $"Editable: Crosswalk Width {UnitStr}"
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowCrosswalkWidthIndex, row);
			_codeCreatedRows.Add(row);

			//Add Right Corner Size A
			if (mIsMetric)
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "RightCornerSizeA",
					MinValue = 3,
					MaxValue = 7772,
					DecimalPlaces = decPlaces,
					RowLabel = $"Right Corner Size A {UnitStrL}",
					RowTooltip = $"Editable: Right Corner Width of Sidewalk A (Wa) {UnitStr}"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "RightCornerSizeA",
					MinValue = 1,
					MaxValue = 2550,
					DecimalPlaces = decPlaces,
					RowLabel = $"Right Corner Size A {UnitStrL}",
					RowTooltip = $"Editable: Right Corner Width of Sidewalk A (Wa) {UnitStr}"
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowRightCornerSizeAIndex, row);
			_codeCreatedRows.Add(row);

			//Add Right Corner Size B
			if (mIsMetric)
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "RightCornerSizeB",
					MinValue = 3,
					MaxValue = 7772,
					DecimalPlaces = decPlaces,
					RowLabel = $"Right Corner Size B {UnitStrL}",
					RowTooltip = $"Editable: Right Corner Width of Sidewalk B (Wb) {UnitStr}"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "RightCornerSizeB",
					MinValue = 1,
					MaxValue = 2550,
					DecimalPlaces = decPlaces,
					RowLabel = $"Right Corner Size B {UnitStrL}",
					RowTooltip = $"Editable: Right Corner Width of Sidewalk B (Wb) {UnitStr}"
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowRightCornerSizeBIndex, row);
			_codeCreatedRows.Add(row);

			//Add Right Corner Curb Radius
			if (mIsMetric)
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "RightCornerR",
					MinValue = 3,
					MaxValue = 7772,
					DecimalPlaces = decPlaces,
					RowLabel = $"Right Corner Curb Radius {UnitStrL}",
					RowTooltip = $"Editable: Right Corner Curb Radius (R) {UnitStr}"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "RightCornerR",
					MinValue = 1,
					MaxValue = 2550,
					DecimalPlaces = decPlaces,
					RowLabel = $"Right Corner Curb Radius {UnitStrL}",
					RowTooltip = $"Editable: Right Corner Curb Radius (R) {UnitStr}"
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowRightCornerRIndex, row);
			_codeCreatedRows.Add(row);

			// Add Right Corner Area
			if (mIsMetric)
			{
				// Total area always shows 2 decimal places in both unit systems, unlike the
				// lengths.
				row = new OverridableSynchroGridRow
				{
					FieldName = "RightCornerArea",
					MinValue = 0,
					MaxValue = 608840,
					DecimalPlaces = 2,
					RowLabel = $"Right Corner Total Area {UnitStrAA}",
					RowTooltip = $"Editable: Right Corner Total Area {UnitStrA}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			else
			{
				row = new OverridableSynchroGridRow
				{
					FieldName = "RightCornerArea",
					MinValue = 0,
					MaxValue = 6553500,
					DecimalPlaces = 2,
					RowLabel = $"Right Corner Total Area {UnitStrAA}",
					RowTooltip = $"Editable: Right Corner Total Area {UnitStrA}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowRightCornerAreaIndex, row);
			_codeCreatedRows.Add(row);

			//Add Vehicle 85th percentile speed
			if (mIsMetric)
			{
				// Speed is a whole number (0 decimal places). Its maximum is 402 in km/h or 250 in
				// mph.
				row = new OverridableSynchroGridRow
				{
					FieldName = "Veh85thPercentileSpeed",
					MinValue = 0,
					MaxValue = 402,
					DecimalPlaces = 0,
					RowLabel = $"85th percentile speed {UnitStrSpeed}",
					RowTooltip = $"Editable: Vehicle 85th percentile speed {UnitStrSpeed}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			else
			{
				row = new OverridableSynchroGridRow
				{
					FieldName = "Veh85thPercentileSpeed",
					MinValue = 0,
					MaxValue = 250,
					DecimalPlaces = 0,
					RowLabel = $"85th percentile speed {UnitStrSpeed}",
					RowTooltip = $"Editable: Vehicle 85th percentile speed {UnitStrSpeed}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowVeh85thPercentileSpeedIndex, row);
			_codeCreatedRows.Add(row);

			// Add Right Corner Area per Ped
			if (mIsMetric)
			{
				// The two area-per-pedestrian rows are read-only, so they show computed values and
				// have no min or max limits.
				row = new DecimalSynchroGridRow
				{
					FieldName = "RightCornerAreaPerPed",
					IsReadOnly = true,
					DecimalPlaces = 2,
					RowLabel = $"Right Corner Area per Ped {UnitStrAA}",
					RowTooltip = $"Read-only: Right Corner Area per Ped. {UnitStrA}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			else
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "RightCornerAreaPerPed",
					IsReadOnly = true,
					DecimalPlaces = 1,
					RowLabel = $"Right Corner Area per Ped {UnitStrAA}",
					RowTooltip = $"Read-only: Right Corner Area per Ped. {UnitStrA}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowRightCornerAreaPerPedIndex, row);
			_codeCreatedRows.Add(row);

			// Add Ped. Circulation Area
			if (mIsMetric)
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "CrosswalkCirculationArea",
					IsReadOnly = true,
					DecimalPlaces = 2,
					RowLabel = $"Ped. Circulation Area {UnitStrAA}",
					RowTooltip = $"Read-only: Crosswalk Circulation Area per Pedestrian {UnitStrA}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			else
			{
				row = new DecimalSynchroGridRow
				{
					FieldName = "CrosswalkCirculationArea",
					IsReadOnly = true,
					DecimalPlaces = 1,
					RowLabel = $"Ped. Circulation Area {UnitStrAA}",
					RowTooltip = $"Read-only: Crosswalk Circulation Area per Pedestrian {UnitStrA}",
					Foreground = Resources["SynchroDataBlueColor"] as Media.Brush
				};
			}
			PropertyGrid.Rows.Insert(HCM2010RowCrosswalkCirculationAreaIndex, row);
			_codeCreatedRows.Add(row);
		}

		/// <summary>
		/// Unhooks events from each code-created row before removing it from the grid. Clearing the
		/// list afterwards keeps the next SetHCM2010PedRows from tracking duplicates.
		/// </summary>
		public void RemoveHCM2010PedRows()
		{
			foreach (SynchroGridRow aRow in _codeCreatedRows)
			{
				aRow.ClearEvents();
				PropertyGrid.Rows.Remove(aRow);
			}
			_codeCreatedRows.Clear();
		}
		public override void FormKeyDown(object Sender, KeyEventArgs e)
		{
			Key key = e.Key;
			switch (key)
			{
				// Ctrl+Enter saves and ends handling here. A plain Enter is sent on as Tab so the
				// base form moves to the next field.
				case Key.Return:
					if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
					{
						SaveData();
						e.Handled = true;
						break;
					}
					key = Key.Tab;
					base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
					break;
				// F9 moves focus between this grid and the child form's property sheet. The key is
				// still passed to the base handler afterwards.
				case Key.F9:
					if (PropertyGrid.IsFocused)
					{
						if (mHCM2010PedNodeForm.Visibility == Visibility.Visible)
						{
							mHCM2010PedNodeForm.GetPropSheet().Focus();
						}
					}
					else
					{
						PropertyGrid.Focus();
					}
					base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
					break;
				default:
					base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
					break;
			}
		}

		public override void SaveData()
		{
			// With no node assigned (id 0) there is nothing to save, and the child form is skipped
			// as well.
			if (base.PropFormNodeId == 0)
			{
				return;
			}
			base.SaveData();
			if (mHCM2010PedNodeForm.Visibility == Visibility.Visible)
			{
				mHCM2010PedNodeForm.SaveData();
			}
		}

		/// <summary>
		/// Always returns an empty string. Its work lies in side effects on the columns, the
		/// buttons and the child form.
		/// </summary>
		public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
		{
			string result = string.Empty;
			// The child form is told about the node before the columns are built, because each
			// column reuses the child's HCM2010Ped object.
			mHCM2010PedNodeForm.SetPropFormNodeId(node_id);

			int netNodeApproachId;
			int columnPosition = 0;
			// Report columns 1 to 9 map to approach ids. Only approaches present on the node get a
			// grid column, packed from position 0. For example, if only columns 2 and 5 have
			// approaches, they fill grid columns 0 and 1.
			for (int i = 1; i <= 9; i++)
			{
				netNodeApproachId = GrapHelpUnitUnit.ReportColumnApproachId(i);
				// The null-conditional check means a missing node adds no columns, so
				// RemoveUnusedColumns then removes them all.
				if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(node_id)?.GetApproach(netNodeApproachId) != null)
				{
					PropertyFormViewModel.SetupColumn(columnPosition, PropFormProject.ActiveNetwork.NetNode(node_id), netNodeApproachId, DirectionEnum.LN_NONE,
						GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[netNodeApproachId - 1], -1);

					(PropertyFormViewModel.ItemsSource[columnPosition] as HCM2010PedViewModel).HCM2010Ped = mHCM2010PedNodeForm.HCM2010Ped;
					columnPosition++;
				}
			}
			// Removes columns left over from a previous node that had more approaches.
			PropertyFormViewModel.RemoveUnusedColumns(columnPosition, 0);
			base.SetNodeApproachProject(node_id, approach_id, project);
			DoDisableUneededButtons();

			if (PropFormNodeId > 0)
			{

				// Only signals load pedestrian data into the child form and refresh. Any other
				// node type returns without updating.
				if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is not CoreSignal)
				{
					return result;
				}
				mHCM2010PedNodeForm.SetLocalI(PropFormNodeId);
				mHCM2010PedNodeForm.UpdateData();
				UpdateData();

				return result;
			}
			else
			{
				return result;
			}

		}

		protected override eChildWindow PropFormType()
		{
			return eChildWindow.cwHCM2010PedForm;
		}

		/// <summary>
		/// The sender is either a column view model reporting an edit, or this form when called
		/// from UpdateData. In the second case the cast gives null, so no parameters are written
		/// and only the recalculation runs.
		/// </summary>
		public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var hcm2010pedestrianViewModel = sender as HCM2010PedViewModel;
			if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId) == null)
			{
				return;
			}

			// Both a missing node and a node that is not a signal end the method without writing
			// or recalculating.
			if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is not CoreSignal)
			{
				return;
			}

			var signal = (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
			if (hcm2010pedestrianViewModel != null)
			{
				// An edit from a column whose approach no longer exists on the signal is ignored.
				if (signal.GetApproach(hcm2010pedestrianViewModel.ApproachId) == null)
				{
					return;
				}

				// The crosswalk write is wrapped in a network transaction, and the TIA integrity
				// check runs after it is committed.
				PropFormProject.ActiveNetwork.BeginTrans(true);
				hcm2010pedestrianViewModel.HCM2010Ped.WriteCrosswalkParameters(signal, hcm2010pedestrianViewModel.ApproachId);
				PropFormProject.ActiveNetwork.EndTrans();
				SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
			}

			// The signal is looked up again from the network before the recalculation, which runs
			// on the shared HCM2010Ped object held by the child form.
			if (PropFormNodeId > 0)
			{
				if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal)
				{
					signal = (CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
				}
				else
				{
					return;
				}
			}
			else
			{
				return;
			}

			mHCM2010PedNodeForm.HCM2010Ped.CalculateHCMPed(signal);
		}

		public override void UpdateData()
		{
			// A unit switch changes labels, limits and decimal places, so the rows are removed and
			// rebuilt rather than edited in place.
			if (mIsMetric != PropFormProject.ActiveNetwork.mIsMetric) //Toggles between English and Metric units, have to redo Grid, Setup Grid only sets it up once in FormCreate.
			{
				RemoveHCM2010PedRows();
				SetHCM2010PedRows();
			}

			// A failed recalculation is reported through the exception handler instead of stopping
			// the rebind and refresh below.
			try
			{
				DataChanged(this, null);
			}
			catch (Exception ex)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010PedForm.UpdateData", TExceptionLevel.elError, "Main");
			}

			// The grid is rebound to the view model's current columns and groups, then refreshed
			// so values and cell styles match the recalculated data.
			PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
			PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
			PropertyFormViewModel.Refresh();
			PropertyGrid.RefreshCellStyles();

			if (mHCM2010PedNodeForm.Visibility == Visibility.Visible)
			{
				mHCM2010PedNodeForm.UpdateData();
			}
		}
		/// <summary>
		/// Hides SB0 and the button for every report-column approach id except 5, so only the
		/// button for id 5 stays visible.
		/// </summary>
		private void DoDisableUneededButtons()
		{
			((Control)Panel1.FindName("SB0")).Visibility = Visibility.Collapsed;

			int approachTypeValue;
			for (int i = 1; i <= 9; i++)
			{
				approachTypeValue = GrapHelpUnitUnit.ReportColumnApproachId(i);
				if (approachTypeValue != 5)
				{
					((Control)Panel1.FindName("SB" + GrapHelpUnitUnit.dStr(approachTypeValue))).Visibility = Visibility.Collapsed;
				}
			}

		}

	}
}

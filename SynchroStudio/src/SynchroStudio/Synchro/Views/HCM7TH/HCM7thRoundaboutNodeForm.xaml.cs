/*
 * Edits the properties of one network node, or of a multiple-node selection, in a property grid
 * bound to a single-item view model collection. FormCreate builds the view model, subscribes
 * DataChanged and inserts the coordinate, radius and speed rows whose labels, ranges and precision
 * depend on the network's metric flag. FormPrepare takes the current node or selection from the
 * main frame and loads it. UpdateData rebinds the grid, rebuilding those rows first when the unit
 * system has changed. Each property change reruns the node's intersection calculations and a
 * network integrity check.
 */
using SynchroStudioCore.Synchro.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
	public partial class HCM7thRoundaboutNodeForm : PropertyForm
	{
		/// <summary>
		/// Unit system the code-created rows were last built for; UpdateData compares it with the
		/// network flag to decide whether the rows must be rebuilt.
		/// </summary>
		private bool _bMetric;

		/// <summary>
		/// The grid binds to this collection, which only ever holds the one view model below.
		/// </summary>
		protected ObservableCollection<HCM7thRoundaboutNodeViewModel> viewModelItems;
		protected HCM7thRoundaboutNodeViewModel viewModel;

		public HCM7thRoundaboutNodeForm()
		{
			InitializeComponent();
		}

		public void FormCreate(object Sender, EventArgs e)
		{
			base.FormCreate(Sender, e);

			viewModelItems = new ObservableCollection<HCM7thRoundaboutNodeViewModel>();

			viewModel = new HCM7thRoundaboutNodeViewModel();
			viewModel.Project = (SynProject)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject;
			viewModel.CreateHCM7thRoundaboutStruct();

			viewModelItems.Add(viewModel);
			viewModel.MultipleNodes.Clear();

			// Every property change on the view model reruns the calculations in DataChanged.
			viewModel.PropertyChanged += DataChanged;

			SetupGrid(PropertyGrid, false);
			// Rows are inserted at fixed positions into the grid's existing rows, so the grid must
			// be set up first.
			SetHCM7thRoundaboutNodeRows();

			Panel1.Visibility = Visibility.Collapsed;
			// No node is bound until FormPrepare assigns one.
			viewModel.Node = null;
		}

		protected override void FormPrepare()
		{
			viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
			viewModel.MultipleNodes.Clear();
			// The main frame fills MultipleNodes with its selected nodes; a non-empty list takes
			// the multiple-node path, otherwise the single node is loaded with the frame's current
			// approach.
			SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
			SynMainFrmModel.frmSynchroMain.DoClearCoords();
			if (viewModel.MultipleNodes.Count > 0)
				SetIMulti((SynNetwork)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentNet);
			else
				SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject);

			// When hosted inside HCM7thRoundaboutForm, the main frame's current form type is left
			// unchanged.
			if (!(OwnerForm is HCM7thRoundaboutForm))
				SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
		}

		public void SB4Click(object Sender, RoutedEventArgs e)
		{
			CoreNode node;

			int index = 0;
			if (viewModel.Node == null)
				return;
			// The target is the third character of the clicked control's name, so a control named
			// "SB3" gives index 3.
			index = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
			node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);

			// A positive index opens a form only when that side has an adjacent node (id not 0),
			// and index 5 opens nothing.
			if (index > 0 && node.GetAdjacentNodeId(index) == 0)
				return;
			if (index == 0)
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, index, true, TFormView.fvUseCurrent);
			else if (index != 5)
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, index, true, TFormView.fvUseCurrent);
		}

		public void CloseBoxClick(object Sender, RoutedEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain.OpenMapView();
		}

		private void PropEnter(object Sender, KeyboardFocusChangedEventArgs e)
		{
		}

		/// <summary>
		/// Grid positions for the code-created rows. They are inserted in this order, so each index
		/// counts the rows already inserted before it, leaving X, Y and Z adjacent at 2, 3 and 4.
		/// </summary>
		public const int HCM7thRowXCoordinateIndex = 2;
		public const int HCM7thRowYCoordinateIndex = 3;
		public const int HCM7thRowZCoordinateIndex = 4;
		public const int HCM7thRowInRadiusIndex = 12;
		public const int HCM7thRowOutRadiusIndex = 13;
		public const int HCM7thRowSpeedIndex = 15;

		private void SetHCM7thRoundaboutNodeRows()
		{
			this._bMetric = this.viewModel.Project.ActiveNetwork.mIsMetric;

			SynchroGridRow row;
			// Metric rows show one decimal place and imperial rows none; coordinates share the
			// same bounds in both systems.
			if (this._bMetric)
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "XCoordinate",
					MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
					MaxValue = 2000000000,
					DecimalPlaces = 1,
					RowLabel = "X East (m):",
					RowTooltip = "Editable: X Coordinate or East, meters"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "XCoordinate",
					MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
					MaxValue = 2000000000,
					DecimalPlaces = 0,
					RowLabel = "X East (ft):",
					RowTooltip = "Editable: X Coordinate or East, feet"
				};
			}
			this.PropertyGrid.Rows.Insert(HCM7thRowXCoordinateIndex, row);
			// Tracked so RemoveHCM7thRoundaboutNodeRows removes exactly the rows inserted here and
			// none of the grid's own rows.
			this._codeCreatedRows.Add(row);

			if (this._bMetric)
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "YCoordinate",
					MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
					MaxValue = 2000000000,
					DecimalPlaces = 1,
					RowLabel = "Y North (m):",
					RowTooltip = "Editable: Y Coordinate or North, meters"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "YCoordinate",
					MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
					MaxValue = 2000000000,
					DecimalPlaces = 0,
					RowLabel = "Y North (ft):",
					RowTooltip = "Editable: Y Coordinate or North, feet"
				};
			}
			this.PropertyGrid.Rows.Insert(HCM7thRowYCoordinateIndex, row);
			this._codeCreatedRows.Add(row);

			if (this._bMetric)
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "ZCoordinate",
					MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
					MaxValue = 2000000000,
					DecimalPlaces = 1,
					RowLabel = "Z Elevation (m):",
					RowTooltip = "Editable: Z Coordinate or elevation, meters"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "ZCoordinate",
					MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
					MaxValue = 2000000000,
					DecimalPlaces = 0,
					RowLabel = "Z Elevation (ft):",
					RowTooltip = "Editable: Z Coordinate or elevation, feet"
				};
			}
			this.PropertyGrid.Rows.Insert(HCM7thRowZCoordinateIndex, row);
			this._codeCreatedRows.Add(row);

			// The radius limits differ by unit: 20 to 900 in meters, 6 to 300 in feet.
			if (this._bMetric)
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "InRadius",
					MinValue = 20,
					MaxValue = 900,
					DecimalPlaces = 1,
					RowLabel = "Inside Radius (m):",
					RowTooltip = "Editable: Inside Radius of roundabout, meters"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "InRadius",
					MinValue = 6,
					MaxValue = 300,
					DecimalPlaces = 0,
					RowLabel = "Inside Radius (ft):",
					RowTooltip = "Editable: Inside Radius of roundabout, feet"
				};
			}
			this.PropertyGrid.Rows.Insert(HCM7thRowInRadiusIndex, row);
			this._codeCreatedRows.Add(row);

			if (this._bMetric)
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "OutRadius",
					MinValue = 20,
					MaxValue = 900,
					DecimalPlaces = 1,
					RowLabel = "Outside Radius (m):",
					RowTooltip = "Editable: Outside Radius of roundabout, meters"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "OutRadius",
					MinValue = 6,
					MaxValue = 300,
					DecimalPlaces = 0,
					RowLabel = "Outside Radius (ft):",
					RowTooltip = "Editable: Outside Radius of roundabout, feet"
				};
			}
			this.PropertyGrid.Rows.Insert(HCM7thRowOutRadiusIndex, row);
			this._codeCreatedRows.Add(row);

			// The speed limits are 10 to 90 km/h in metric and 5 to 50 mph in imperial.
			if (this._bMetric)
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "Speed",
					MinValue = 10,
					MaxValue = 90,
					DecimalPlaces = 0,
					RowLabel = "Circle Speed (km/h):",
					RowTooltip = "Editable: Traffic Speed in Circle (km/h)"
				};
			}
			else
			{
				row = new DecimalSynchroGridRow()
				{
					FieldName = "Speed",
					MinValue = 5,
					MaxValue = 50,
					DecimalPlaces = 0,
					RowLabel = "Circle Speed (mph):",
					RowTooltip = "Editable: Traffic Speed in Circle (mph)"
				};
			}
			this.PropertyGrid.Rows.Insert(HCM7thRowSpeedIndex, row);
			this._codeCreatedRows.Add(row);
		}

		private void RemoveHCM7thRoundaboutNodeRows()
		{
			foreach (SynchroGridRow row in this._codeCreatedRows)
			{
				// Each removed row has its events cleared as well as being taken out of the grid.
				row.ClearEvents();
				this.PropertyGrid.Rows.Remove(row);
			}
			// Emptying the list keeps the next removal from acting on rows that are already gone.
			this._codeCreatedRows.Clear();
		}

		private void SetIMulti(SynchroStudioCore.Synchro.SynNetwork a_net)
		{
			int acol = 0;
			int arow = 0;
			int aview = 0;

			// Multiple-node editing leaves no single node bound, and the selection is copied again
			// from the main frame.
			this.viewModel.Node = null;
			this.viewModel.MultipleNodes.Clear();
			SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
			SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
			this.viewModel.Project = (SynProject)a_net.project;
			SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref aview, ref acol, ref arow);
			UpdateData();
			UpdateToolBar();
		}

		public void SetLocalI(int i)
		{
			this.viewModel.Node = this.viewModel.Project.ActiveNetwork.NetNode(i);
		}

		public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
		{
			string str = string.Empty;
			int col = 0;
			int row = 0;
			int view = 0;

			// Returns an empty string on every path, and does nothing while hosted inside
			// HCM7thRoundaboutForm.
			if (OwnerForm is HCM7thRoundaboutForm)
				return str;

			SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
			// A positive approach id refreshes the selected cell and hides the form, leaving the
			// project and node unchanged.
			if (approach_id > 0)
			{
				PropertyGrid.SelectedCell.RefreshValue();
				Hide();
				return str;
			}
			this.viewModel.Project = project;
			this.viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
			SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref view, ref col, ref row);
			UpdateData();
			UpdateToolBar();
			return str;
		}

		public override void UpdateData()
		{
			try
			{
				this.viewModel.Project = this.PropFormProject;
				// A unit change, for example feet to meters, swaps all six code-created rows for
				// their metric versions before the grid is rebound.
				if (this._bMetric != this.viewModel.Project.ActiveNetwork.mIsMetric)
				{
					// Remove existing HCM7th Roundabout Node rows
					RemoveHCM7thRoundaboutNodeRows();

					// Setup HCM7th Roundabout Node rows
					SetHCM7thRoundaboutNodeRows();
				}

				// An empty property name tells bindings that every property has changed, so each
				// bound cell rereads its value.
				this.viewModel.NotifyPropertyChanged("");
				PropertyGrid.ItemsSource = this.viewModelItems;
				PropertyGrid.RefreshCellStyles();

				if (this.PropertyGrid.IsFocused)
					this.SetActiveCellToCurrent(false);
			}
			catch (Exception ex)
			{
				// Any failure while refreshing is reported as a critical exception instead of
				// being thrown to the caller.
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thRoundaboutNodeForm.UpdateData", TExceptionLevel.elCritical, "Main");
			}
		}

		public override void DataChanged(object sender, PropertyChangedEventArgs e)
		{
			// perform Intersection MOE calculations so everything stays updated
			if (viewModel.NodeId > 0)
			{
				var node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
				if (node is CoreIntersection intersection)
				{
					viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
					viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
					SynNodeSModel.PerformICUCalc(intersection);
					if (node is CoreUnsig unsignal)
						SynUnsignalCalcHelper.PerformHCMCalc(unsignal);
				}
			}
			// The integrity check runs after every change, even when no node is bound.
			SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
		}

		public SynchroGrid GetPropSheet()
		{
			return PropertyGrid;
		}

		protected override eChildWindow PropFormType()
		{
			return eChildWindow.cwHCM7thRoundaboutNodeForm;
		}

		protected override void Loaded()
		{
		}

		public HCM7th_Roundabout HCM7thRoundabout
		{
			get
			{
				return this.viewModel.HCM7thRoundabout;
			}
		}

		/// <summary>
		/// Only a value whose text is exactly "Error" is rejected; a null value passes.
		/// </summary>
		private void ICUValueValid(Object sender, SynchroGridValueValidEventArgs e)
		{
			if (e.Value != null && e.Value.ToString() == "Error")
				e.IsValueValid = false;
		}

		public override SynchroStudioCore.Synchro.SynProject PropFormProject
		{
			get
			{
				return this.viewModel.Project;
			}
			set
			{
				this.viewModel.Project = value;
			}
		}

		/// <summary>
		/// The getter reads the view model's node id, and the setter looks the id up in the current
		/// project's active network.
		/// </summary>
		public override int PropFormNodeId
		{
			get
			{
				return this.viewModel.NodeId;
			}
			set
			{
				this.viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
			}
		}

		/// <summary>
		/// Reports approach 0 and ignores assignments, because the form always edits the node as a
		/// whole.
		/// </summary>
		public override int PropFormApproachId
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}
		/// <summary>
		/// Rows inserted by SetHCM7thRoundaboutNodeRows, kept so they can be removed and rebuilt
		/// when the unit system changes.
		/// </summary>
		private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
	}
}

/*
 * Shows pedestrian crossing columns for a two-way stop-controlled node, with a nested node-level
 * form in ChildFormContainer that is visible only when no approach is selected.
 * SetNodeApproachProject runs the pedestrian analysis, creates three columns for each free-flow
 * approach, and then calls UpdateData. UpdateData rebuilds the code-created crosswalk length row
 * if the network's unit system has changed, recalculates through DataChanged, and rebinds the
 * grid. Edits come back through DataChanged, which lets the node form update first and reruns the
 * analysis unless that update returns 1.
 */
using DevExpress.Xpf.Docking;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.Common.UI.Controls;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.HCM;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using System.ComponentModel;
using SynchroStudio.Synchro.ViewModels;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
	public partial class HCM7thTWSCPedForm : SynchroStudio.Synchro.Views.PropertyForm
	{
		/// <summary>
		/// Unit system the crosswalk length row was last built for; UpdateData compares it with the
		/// network to decide whether to rebuild the row.
		/// </summary>
		internal Boolean bMetric;

		/// <summary>
		/// Position in the grid's row collection where the crosswalk length row is inserted.
		/// </summary>
		private const int RowCWLengthIndex = 5;

		protected HCM7thTWSCPedNodeForm mHCM7thTWSCPedNodeForm;

		/// <summary>
		/// Rows added in code, kept here so they can be unhooked and removed when the units change.
		/// </summary>
		private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

		public HCM7thTWSCPedForm()
		{
			InitializeComponent();
		}

		public void FormCreate(Object Sender, EventArgs e)
		{
			base.FormCreate(Sender, e);
			PropertyFormViewModel = new SynchroGridPropViewModel<HCM7thTWSCPedViewModel, PropFormGroupViewModel>(this, DataChanged);
			this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
			mHCM7thTWSCPedNodeForm = new HCM7thTWSCPedNodeForm();
			mHCM7thTWSCPedNodeForm.SetOwnerForm(this, ChildFormContainer);
			mHCM7thTWSCPedNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
			mHCM7thTWSCPedNodeForm.Focus();
			SetupGrid(PropertyGrid, false);
			// Needs PropFormProject, set just above, to read the network's unit system.
			SetHCM7thTWSCPedRows();
			PropFormNodeId = 0;
			PropFormApproachId = 0;
		}

		public void PropEnterGrid(Object Sender)
		{
			SaveData();
		}

		public void CloseBoxClick(Object Sender, System.Windows.RoutedEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain.OpenMapView();
		}

		public void SB4Click(Object Sender, System.Windows.RoutedEventArgs e)
		{
			this.GotoD(GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString()));
		}

		public void HCM7thModeTabControlChange(object sender, System.Windows.RoutedEventArgs e)
		{
			// The vehicle tab acts as a switch back to the vehicle TWSC form; it is unchecked on
			// every call so it never stays selected.
			if(sender == (object)VehicleModeTab)
			{
				SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM7thTWSCForm);
			}
			if(VehicleModeTab != null) VehicleModeTab.IsChecked = false;
		}

		public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
		{
			string Result = string.Empty;
			int IntersectionLaneIDColumn = 0;
			bool bLanesFound = false;

			this.mHCM7thTWSCPedNodeForm.SetPropFormNodeId(node_id);

			// With an approach selected the node-level form is hidden, and SaveData then skips
			// saving it.
			if(approach_id > 0)
				mHCM7thTWSCPedNodeForm.Visibility = Visibility.Collapsed;
			else
				mHCM7thTWSCPedNodeForm.Visibility = Visibility.Visible;

			// The node is taken from the main frame's FrameNodeId, not from node_id.
			CoreNode nd = ((CoreNetwork)this.PropFormProject.ActiveNetwork).nodes[SynMainFrmModel.frmSynchroMain.FrameNodeId];
			nd.PerformHCM7th_TWSC_PedestrianAnalysis();
			// Only approaches in slots 1 to 9 that exist and are UNSIGNAL_FREE get columns, three
			// each with lane ids 0 to 2. The first such approach passes 1 to GetApproachDirection
			// and every later one passes 2; two free approaches give columns 0 to 5, the first
			// three with 1 and the last three with 2.
			for(int i = 1; i <= 9; i++)
			{
				if((nd.mApproachs[i] != null) && (nd.mApproachs[i].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE))
				{
					for(int j = 0; j <= 2; j++)
					{
						PropertyFormViewModel.SetupColumn(IntersectionLaneIDColumn, nd, nd.mApproachs[i].mApproachId, DirectionEnum.LN_NONE, TWSCCommon.GetApproachDirection((bLanesFound ? 2 : 1), j, nd), -1);
						(this.PropertyFormViewModel.ItemsSource[IntersectionLaneIDColumn] as HCM7thTWSCPedViewModel).IntersectionLaneId = j;
						IntersectionLaneIDColumn += 1;
					}
					bLanesFound = true;
				}
			}
			// Removes columns beyond those just created, so a node with fewer free approaches
			// shows no stale columns.
			PropertyFormViewModel.RemoveUnusedColumns(IntersectionLaneIDColumn, 0);

			// Base setup runs after the columns exist, and the node form and grid are refreshed
			// last.
			base.SetNodeApproachProject(node_id, approach_id, project);
			mHCM7thTWSCPedNodeForm.UpdateDataTWSCPed();
			UpdateData();
			return Result;
		}

		public override void SaveData()
		{
			if(PropFormNodeId == 0)
			{
				return;
			}
			base.SaveData();
			// The node form holds its own data and is saved only while it is visible.
			if(mHCM7thTWSCPedNodeForm.Visibility == Visibility.Visible)
			{
				mHCM7thTWSCPedNodeForm.SaveData();
			}
		}

		public override void FormKeyDown(Object Sender, KeyEventArgs e)
		{
		}

		public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if(PropFormNodeId == 0)
			{
				return;
			}
			// The node form is pointed at the current node before it updates; a return of 1 from
			// its update stops the pedestrian analysis and integrity check.
			this.mHCM7thTWSCPedNodeForm.SetLocalI(PropFormNodeId);
			if(1 == this.mHCM7thTWSCPedNodeForm.UpdateDataTWSCPed())
			{
				return;
			}
			((CoreNetwork)PropFormProject.ActiveNetwork).nodes[PropFormNodeId].PerformHCM7th_TWSC_PedestrianAnalysis();
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

		public override void UpdateData()
		{
			try
			{
				// Rebuilds the crosswalk length row only when the network's unit system differs
				// from the one the row was built with.
				if(bMetric != ((CoreNetwork)this.PropFormProject.ActiveNetwork).mIsMetric)
				{
					RemoveHCM7thTWSCPedRows();
					SetHCM7thTWSCPedRows();
				}
				DataChanged(this, null);
			}
			catch(Exception ex)
			{
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thPedForm.UpdateData", TExceptionLevel.elCritical, "Main");
			}

			// Binding and refresh sit outside the try, so they still run after an exception has
			// been reported.
			PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
			PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
			PropertyFormViewModel.Refresh();
			PropertyGrid.RefreshCellStyles();
		}

		private void SetHCM7thTWSCPedRows()
		{
			bMetric = ((CoreNetwork)this.PropFormProject.ActiveNetwork).mIsMetric;
			SynchroGridRow entryRow;
			// Metric rows allow 0 to 3048 with one decimal place, and feet rows allow 0 to 1000 in
			// whole numbers; both bind CWLength with CrosswalkLength_Flag.
			if(bMetric)
			{
				entryRow = new CustomOverridableSynchroGridRow()
				{
					FieldName = "CWLength",
					MinValue = 0,
					MaxValue = 3048,
					DecimalPlaces = 1,
					RowLabel = "Crosswalk Length (m)",
					RowTooltip = "Editable: Crosswalk Length in meters",
					Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush,
					FlagFieldName = "CrosswalkLength_Flag"
				};
			}
			else
			{
				entryRow = new CustomOverridableSynchroGridRow()
				{
					FieldName = "CWLength",
					MinValue = 0,
					MaxValue = 1000,
					DecimalPlaces = 0,
					RowLabel = "Crosswalk Length (ft)",
					RowTooltip = "Editable: Crosswalk Length in feet",
					Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush,
					FlagFieldName = "CrosswalkLength_Flag"
				};
			}
			// Each cell's enabled state is decided per column by DisableIfThruLaneId whenever the
			// grid restyles.
			entryRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfThruLaneId);
			PropertyGrid.Rows.Insert(RowCWLengthIndex, entryRow);
			_codeCreatedRows.Add(entryRow);
		}

		private void RemoveHCM7thTWSCPedRows()
		{
			foreach(SynchroGridRow curRow in _codeCreatedRows)
			{
				// Events are cleared before removal so a discarded row no longer calls back into
				// this form; the list is then emptied so the next rebuild does not remove the rows
				// twice.
				curRow.ClearEvents();
				PropertyGrid.Rows.Remove(curRow);
			}
			_codeCreatedRows.Clear();
		}

		protected SynchroGrid GetPropSheet()
		{
			return this.PropertyGrid;
		}

		protected override eChildWindow PropFormType()
		{
			return eChildWindow.cwHCM7thTWSCPedForm;
		}

		protected void EnableIfThruLaneId(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			HCM7thTWSCPedViewModel curPed = e.ColumnData as HCM7thTWSCPedViewModel;
			e.IsEnabled = curPed.EventHandler.EnableIfThruLaneId();
		}

		/// <summary>
		/// Asks the column's view model, through its EventHandler, whether the crosswalk length
		/// cell is editable.
		/// </summary>
		protected void DisableIfThruLaneId(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			HCM7thTWSCPedViewModel curPed = e.ColumnData as HCM7thTWSCPedViewModel;
			e.IsEnabled = curPed.EventHandler.DisableIfThruLaneId();
		}
	}
}

/*
 * Edits one network node, or a multi-node selection, through a property grid bound to a single
 * NodeViewModel. FormCreate builds the view model, hooks DataChanged to its PropertyChanged, fills
 * the RefTo combo list and sets up the grid. FormPrepare, SetNodeApproachProject and SetIMulti
 * point the view model at the current node or selection and then call UpdateData. UpdateData picks
 * a row set by node type, rebuilds the rows through SetNodeRows only when the set or the unit
 * system changed, and refreshes bindings and cell styles. The Disable* handlers enable cells by
 * node type and time-plan state, and button rows start ATMS import/export or run cycle/split
 * changes inside project transactions.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.Views
{
	public partial class NodeEditWnd : PropertyForm
	{
		/// <summary>
		/// Unit system the current rows were built for. SetNodeRows sets it, and UpdateData
		/// compares it with the network's mIsMetric so a unit change forces a rebuild even when the
		/// row set is unchanged.
		/// </summary>
		private bool _bMetric;

		/// <summary>
		/// Holds exactly one item, viewModel, and is the grid's ItemsSource. That is why every grid
		/// handler receives the NodeViewModel as e.ColumnData.
		/// </summary>
		protected ObservableCollection<NodeViewModel> viewModelItems;
		protected NodeViewModel viewModel;

		/// <summary>
		/// Forwards to the view model, so it can only be used after FormCreate has created
		/// viewModel.
		/// </summary>
		public override TSProject PropFormProject
		{
			get => viewModel.Project;
			set => viewModel.Project = value;
		}

		public override int PropFormNodeId
		{
			get => viewModel.NodeId;
			// The setter resolves the id against the project's active network. The getter returns
			// the view model's NodeId, which is 0 when no single node is set.
			set => viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(value);
		}

		/// <summary>
		/// This form tracks only nodes: the approach id always reads 0 and assigned values are
		/// discarded.
		/// </summary>
		public override int PropFormApproachId
		{
			get => 0;
			set
			{
			}
		}
		
		/// <summary>
		/// LastRowSet and CurrentRowSet are compared with != (reference equality), so rows are
		/// rebuilt whenever GetRowSetByNodeType returns a different array object. Both start as
		/// empty arrays, so the first non-empty row set counts as a change.
		/// </summary>
		internal eNodeRow[] LastRowSet = Array.Empty<eNodeRow>();
		internal eNodeRow[] CurrentRowSet = Array.Empty<eNodeRow>();

		public NodeEditWnd()
		{
			InitializeComponent();
		}

		/// <summary>
		/// When the form is hosted inside another form, Panel1 is collapsed. It is shown only when
		/// the form stands alone.
		/// </summary>
		protected override void OnOwnerChanged()
		{
			if (OwnerForm != null)
			{
				Panel1.Visibility = Visibility.Collapsed;
			}
			else
			{
				Panel1.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// The view model is created and added to viewModelItems before the grid is set up, because
		/// the grid's column data is that single item. DataChanged is subscribed before Project is
		/// assigned, so any PropertyChanged raised by that assignment already reaches DataChanged.
		/// </summary>
		public void FormCreate(object Sender, EventArgs e)
		{
			base.FormCreate(Sender, e);
			viewModelItems = new ObservableCollection<NodeViewModel>();
			viewModel = new NodeViewModel();
			viewModelItems.Add(viewModel);
			viewModel.MultipleNodes.Clear();
			viewModel.PropertyChanged += DataChanged;
			viewModel.Project = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;
			// Appends five entries (indices 0 to 4 of refToType) to the shared resource list that
			// the RefTo combo row uses as its ItemsSource. Each entry's Value is its index.
			ArrayList links = Resources["RefToComboValues"] as ArrayList;
			for (var i = 0; i <= 4; i++)
			{
				links.Add(new ComboBoxStringItem { Name = GrapHelpUnitUnit.refToType[i], Value = i });
			}
			SetupGrid(PropertyGrid);
			// The form starts with no node. FormPrepare or SetNodeApproachProject picks one before
			// the grid is filled.
			viewModel.Node = null;
		}

		protected override void FormPrepare()
		{
			// Reads the main frame's current node, copies its selection list into MultipleNodes
			// and clears its coordinates. A non-empty list selects multi-node mode; otherwise the
			// single node is shown with the main frame's current approach id.
			viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
			viewModel.MultipleNodes.Clear();
			SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
			SynMainFrmModel.frmSynchroMain.DoClearCoords();
			if (viewModel.MultipleNodes.Count > 0)
			{
				SetIMulti((TSNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
			}
			else
			{
				SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(),
					(TSProject)SynchroDesktopSession.ProjectModel.CurrentProject);
			}

			// When embedded in the timing, signing or phase window, the form does not register its
			// type with the main frame. SetNodeApproachProject uses the same owner check to ignore
			// updates.
			if (OwnerForm is not SynTimingFrm && OwnerForm is not SynSigningFrm && OwnerForm is not TPhaseWnd)
			{
				SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
			}
		}

		/// <summary>
		/// Navigation buttons. The character at index 2 of the sender's control name is passed to
		/// dVal to get a direction: 0 reopens the node view, 5 does nothing, and any other value
		/// opens the approach view for that direction.
		/// </summary>
		public void SB4Click(object Sender, RoutedEventArgs e)
		{
			// With no single node (multi-selection or nothing selected) there is no approach to
			// navigate from.
			if (viewModel.NodeId == 0)
			{
				return;
			}

			var dir = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
			var node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
			
			// A positive direction with no adjacent node has no approach to show. Direction 0
			// skips this check because it refers to the node itself.
			if (dir > 0 && node.GetAdjacentNodeId(dir) == 0)
			{
				return;
			}

			if (dir == 0)
			{
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(
					SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, dir, true,
					TFormView.FORM_VIEW_NODE);
			}
			else if (dir != 5)
			{
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(
					SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, dir, true, TFormView.FORM_VIEW_APPRO);
			}
		}

		/// <summary>
		/// Opens the community settings form in geometry view with id -1 instead of closing this
		/// form.
		/// </summary>
		public void CloseBoxClick(object Sender, RoutedEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.synCommunitySettings, -1, 0, true,
				TFormView.FORM_VIEW_GEOMETRY);
		}

		/// <summary>
		/// Import runs only for a TSSignal node that has a time plan. A locked plan logs a timings
		/// error and stops before the ATMS forms are opened.
		/// </summary>
		private void ATMSImportClick(object sender, SynchroGridCellEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain._log.Info("ATMS Import from Node Settings");
			
			if (e.ColumnData is NodeViewModel vm && vm.Node != null && vm.Node is TSSignal && vm.TimePlan != null)
			{
				if (vm.TimePlan.timePlanScenario.mTimePlanIsLocked)
				{
					SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_ATMS_IMPORT_MESSAGE);
					return;
				}

				SynMainFrmModel.frmSynchroMain.SetupATMSForms("Node Settings", ATMSNotificationViewIDs.IMPORT_INTERSECTION_ID, null);
			}
		}

		/// <summary>
		/// Unlike import, export opens the ATMS form without checking the node type or the
		/// time-plan lock.
		/// </summary>
		private void ATMSExportClick(object sender, SynchroGridCellEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain.SetupATMSForms("Node Settings", ATMSNotificationViewIDs.EXPORT_INTERSECTION_ID, null);
		}

		/// <summary>
		/// Runs on one node when NodeId &gt; 0; otherwise on every node in MultipleNodes.
		/// multicount is the last loop index: 0 for a single node, Len - 1 for a selection (for
		/// example 3 selected nodes give indices 0 to 2), and -1 for an empty selection, which
		/// skips the loop.
		/// </summary>
		private void OptCyclesClick(object sender, SynchroGridCellEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForLightMessage(true))
				return;
			if (e.ColumnData is NodeViewModel vm)
			{
				var anyLockedTimingPlan = false;
				var multicount = vm.MultipleNodes.Len() - 1;
				if (vm.NodeId > 0)
				{
					multicount = 0;
				}
				for (int counter = 0; counter <= multicount; counter++)
				{
					int node_id;
					if (vm.NodeId > 0)
					{
						node_id = vm.NodeId;
					}
					else
					{
						node_id = vm.MultipleNodes.GetListIntegerValue(counter);
					}
					// Each node gets its own transaction and wait cursor. The finally block ends
					// the transaction and restores the cursor even if the change throws, so one
					// failing node cannot leave a transaction open.
					var node = vm.Project.ActiveNetwork.NetNode(node_id);
					vm.Project.BeginTrans(true);
					Mouse.OverrideCursor = Cursors.Wait;
					try
					{
						// The flag is reset for every node, so the locked-plan error is logged
						// once for each locked signal. Nodes that are not TCSignal are passed over
						// without any message.
						anyLockedTimingPlan = false;
						if (node is TCSignal)
						{
							// For an unlocked signal, OptimizeSplits is called with the plan's
							// natural cycle cast to int, which drops any fraction (for example
							// 87.6 becomes 87).
							if (!node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
							{
								((TSTimePlan)node.GetTimePlan()).OptimizeSplits((int)node.GetTimePlan().timePlanScenario.mNaturalCycle);
							}
							else
							{
								anyLockedTimingPlan = true;
							}
						}
					}
					finally
					{
						vm.Project.EndTrans();
						Mouse.OverrideCursor = null;
					}

					if (anyLockedTimingPlan)
					{
						SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
					}
				}
			}
			// Runs even when the click carried no NodeViewModel or the loop did nothing.
			SynMainFrmModel.frmSynchroMain.ClearStatus();
		}

		/// <summary>
		/// Same per-node loop and transaction pattern as OptCyclesClick. Unlocked signals get
		/// SetNodeData(0, SIM_DATA_CYCLE), and here the locked-plan error is logged inside the try,
		/// before EndTrans.
		/// </summary>
		private void OptSplitsClick(object sender, SynchroGridCellEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForLightMessage(true))
				return;
			if (e.ColumnData is NodeViewModel vm)
			{
				var anyLockedTimingPlan = false;
				// 0 for a single node, Len - 1 for a selection, and -1 (no iterations) when the
				// selection is empty.
				var multicount = vm.MultipleNodes.Len() - 1;
				if (vm.NodeId > 0)
				{
					multicount = 0;
				}
				for (int counter = 0; counter <= multicount; counter++)
				{
					int node_id;
					if (vm.NodeId > 0)
					{
						node_id = vm.NodeId;
					}
					else
					{
						node_id = vm.MultipleNodes.GetListIntegerValue(counter);
					}
					var node = vm.Project.ActiveNetwork.NetNode(node_id);
					vm.Project.BeginTrans(true);
					Mouse.OverrideCursor = Cursors.Wait;
					try
					{
						anyLockedTimingPlan = false;
						if (node is TCSignal)
						{
							if (node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
							{
								anyLockedTimingPlan = true;
							}
							else
							{
								node.SetNodeData(0, SIM_DataTypeEnum.SIM_DATA_CYCLE);
							}
						}
						if (anyLockedTimingPlan)
						{
							SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
						}
					}
					finally
					{
						vm.Project.EndTrans();
						Mouse.OverrideCursor = null;
					}
				}
			}
			SynMainFrmModel.frmSynchroMain.ClearStatus();
		}

		/// <summary>
		/// Rebuilds every grid row from CurrentRowSet, attaching each row's handlers again.
		/// UpdateData calls it only when the row set or unit system changed, and LastRowSet still
		/// holds the previous set at this point.
		/// </summary>
		private void SetNodeRows()
		{
			var row = new SynchroGridRow();
			var currentRow = eNodeRow.Name;
			// Records the unit system these rows are built for. The coordinate, radius and speed
			// rows pick metric or imperial labels, ranges and decimals from it.
			_bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

			// ClearEvents is called on every existing row before the collection is emptied and
			// refilled.
			foreach (SynchroGridRow row2 in PropertyGrid.Rows)
			{
				row2.ClearEvents();
			}

			PropertyGrid.Rows.Clear();

			foreach (eNodeRow nodeRow in CurrentRowSet)
			{
				currentRow = nodeRow;
				switch (currentRow)
				{
					// Name is never added as a grid row, so the grid has one row fewer than the
					// row set whenever the set contains Name.
					case eNodeRow.Name:
						continue;
					case eNodeRow.NodeId:
						// Node id is limited to 0 to 9999 and is disabled unless a single node is
						// loaded.
						row = new NumberSynchroGridRow
						{
							FieldName = "NodeId",
							MinValue = 0,
							MaxValue = 9999,
							RowLabel = "Node #",
							RowTooltip = "Editable: Intersection Node ID number"
						};
						
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;
					case eNodeRow.ATMSNodeId:
						row = new NumberSynchroGridRow
						{
							FieldName = "ATMSControllerID",
							IsReadOnly = true,
							MinValue = 0,
							MaxValue = 99999,
							RowLabel = "ATMS.now Controller ID",
							RowTooltip = "Read-only: ATMS.now Controller ID number",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						
						// The read-only ATMS controller id is enabled only for TSSignal nodes.
						row.CellUpdateStyle += DisableIfNodeNotTSSignal;
						break;

					case eNodeRow.ATMSImport:
						row = new ButtonSynchroGridRow
						{
							FieldName = "ATMSImport",
							RowLabel = "Import from ATMS.now",
							RowTooltip = "Editable: Import from ATMS.now"
						};
						// The enable state of both ATMS buttons comes from
						// DisableIfSupportNotValid. Their clicks go to ATMSImportClick and
						// ATMSExportClick.
						row.CellUpdateStyle += DisableIfSupportNotValid;
						((ButtonSynchroGridRow)row).Click += ATMSImportClick;
						break;

					case eNodeRow.ATMSExport:
						row = new ButtonSynchroGridRow
						{
							FieldName = "ATMSExport",
							RowLabel = "Export to ATMS.now",
							RowTooltip = "Editable: Export to ATMS.now"
						};
						
						row.CellUpdateStyle += DisableIfSupportNotValid;
						((ButtonSynchroGridRow)row).Click += ATMSExportClick;
						break;

					case eNodeRow.Zone:
						// Zone text is capped at 8 characters.
						row = new TextSynchroGridRow
						{
							FieldName = "Zone",
							MaxLength = 8,
							RowLabel = "Zone",
							RowTooltip = "Editable: Intersection Zone"
						};
						break;
					
					case eNodeRow.XCoord:
						// Metric coordinates show one decimal place, feet show none. X, Y and Z
						// all share the MIN_COORDINATE to MAX_COORDINATE range.
						row = _bMetric ? new DecimalSynchroGridRow
						{
							FieldName = "XCoordinate",
							MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
							MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
							DecimalPlaces = 1,
							RowLabel = "X East (m)",
							RowTooltip = "Editable: X Coordinate or East, meters"
						} : new DecimalSynchroGridRow
						{
							FieldName = "XCoordinate",
							MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
							MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
							DecimalPlaces = 0,
							RowLabel = "X East (ft)",
							RowTooltip = "Editable: X Coordinate or East, feet"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;
					
					case eNodeRow.YCoord:
						row = _bMetric ? new DecimalSynchroGridRow
						{
							FieldName = "YCoordinate",
							MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
							MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
							DecimalPlaces = 1,
							RowLabel = "Y North (m)",
							RowTooltip = "Editable: Y Coordinate or North, meters"
						} : new DecimalSynchroGridRow
						{
							FieldName = "YCoordinate",
							MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
							MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
							DecimalPlaces = 0,
							RowLabel = "Y North (ft)",
							RowTooltip = "Editable: Y Coordinate or North, feet"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;
					
					case eNodeRow.ZCoord:
						row = _bMetric ? new DecimalSynchroGridRow
						{
							FieldName = "ZCoordinate",
							MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
							MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
							DecimalPlaces = 1,
							RowLabel = "Z Elevation (m)",
							RowTooltip = "Editable: Z Coordinate or elevation, meters"
						} : new DecimalSynchroGridRow
						{
							FieldName = "ZCoordinate",
							MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
							MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
							DecimalPlaces = 0,
							RowLabel = "Z Elevation (ft)",
							RowTooltip = "Editable: Z Coordinate or elevation, feet"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;
						
					case eNodeRow.ControlType:
						// The choices come from the view model's ControllerComboValues property,
						// named through ItemsSourceField. DataChanged reloads those values after
						// each edit through UpdateControllerValues.
						row = new ComboSynchroGridRow
						{
							FieldName = "Controller",
							ValueMember = "Value",
							DisplayMember = "Name",
							ItemsSourceField = "ControllerComboValues",
							RowLabel = "Control Type",
							RowTooltip = "Editable: Type of signal control, roundabout, or unsignalized."
						};
						row.CellUpdateStyle += DisableController;
						break;

					// Free-text notes up to 4095 characters.
					case eNodeRow.Description:
						row = new MultilineSynchroGridRow
						{
							FieldName = "Description",
							MaxLength = 4095,
							RowLabel = "Description",
							RowTooltip = "Editable: Notes for intersection"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;

					case eNodeRow.CycleLen:
						// Cycle is a text row rather than a number row. DisableCycle enables it
						// unless the view model reports the string "disabled".
						row = new TextSynchroGridRow
						{
							FieldName = "Cycle",
							RowLabel = "Cycle Length (s)",
							RowTooltip = "Editable: Intersection Cycle Length (s)"
						};
						row.CellUpdateStyle += DisableCycle;
						break;
						
					case eNodeRow.LockTimings:
						// The enable state comes from DisableTimings, which also works across a
						// multi-node selection.
						row = new CheckSynchroGridRow
						{
							FieldName = "LockTimings",
							RowLabel = "Lock Timings",
							RowTooltip = "Editable: Lock timings, prevents edits"
						};
						row.CellUpdateStyle += DisableTimings;
						break;

					case eNodeRow.OptCycle:
						// The optimize buttons get no style handler, so this code never disables
						// them. The click handlers do their own node-type and lock checks.
						row = new ButtonSynchroGridRow
						{
							FieldName = "OptCycle",
							RowLabel = "Optimize Cycle Length",
							RowTooltip = "Editable: Click to optimize cycle length of selected intersection(s)"
						};
						((ButtonSynchroGridRow)row).Click += OptCyclesClick;
						break;

					case eNodeRow.OptSplits:
						row = new ButtonSynchroGridRow
						{
							FieldName = "OptSplits",
							RowLabel = "Optimize Splits",
							RowTooltip = "Editable: Click to optimize splits of selected intersection(s)"
						};
						((ButtonSynchroGridRow)row).Click += OptSplitsClick;
						break;

					case eNodeRow.ActuatedCycle:
						// Actuated and natural cycle rows are read-only results, shown only for
						// TCSignal nodes.
						row = new DecimalSynchroGridRow
						{
							FieldName = "ActCycle",
							IsReadOnly = true,
							MinValue = 3.0,
							MaxValue = 9000.0,
							DecimalPlaces = 1,
							RowLabel = "Actuated Cycle(s)",
							RowTooltip = "Read-only: Actuated Cycle Length (s)",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;
					
					case eNodeRow.NaturalCycle:
						row = new DecimalSynchroGridRow
						{
							FieldName = "NatCycle",
							IsReadOnly = true,
							MinValue = 3.0,
							MaxValue = 32767.0,
							DecimalPlaces = 1,
							RowLabel = "Natural Cycle(s)",
							RowTooltip = "Read-only: Natural Cycle Length (s)",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;

					case eNodeRow.maxVC:
						// Read-only results are shown as text. NodeValueValid marks a cell invalid
						// when its value is the string "Error".
						row = new TextSynchroGridRow
						{
							FieldName = "MaxVC",
							IsReadOnly = true,
							RowLabel = "Max v/c Ratio",
							RowTooltip = "Read-only: Maximum volume to capacity ratio",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellValueValid += NodeValueValid;
						break;
					
					case eNodeRow.IntDelay:
						row = new TextSynchroGridRow
						{
							FieldName = "IntDelay",
							IsReadOnly = true,
							RowLabel = "Intersection Delay (s)",
							RowTooltip = "Read-only: Average delay per vehicle for intersection (s)",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						// Delay and LOS depend on DisableDelayAndLos, which also allows
						// roundabout-type unsignalized nodes.
						row.CellUpdateStyle += DisableDelayAndLos;
						row.CellValueValid += NodeValueValid;
						break;
					
					case eNodeRow.IntLOS:
						row = new DecimalSynchroGridRow
						{
							FieldName = "IntLOS",
							IsReadOnly = true,
							MinValue = 3,
							MaxValue = 9000.0,
							DecimalPlaces = 0,
							RowLabel = "Intersection LOS",
							RowTooltip = "Read-only: Level of service for intersection",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableDelayAndLos;
						break;
					
					// ICU and ICU LOS are enabled only for intersections, through
					// DisableIfNodeNotIntersection.
					case eNodeRow.ICU:
						row = new TextSynchroGridRow
						{
							FieldName = "ICU",
							IsReadOnly = true,
							RowLabel = "ICU",
							RowTooltip = "Read-only: Intersection Capacity Utilization",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotIntersection;
						row.CellValueValid += NodeValueValid;
						break;
						
					case eNodeRow.ICULOS:
						row = new TextSynchroGridRow
						{
							FieldName = "ICULOS",
							IsReadOnly = true,
							RowLabel = "ICU LOS",
							RowTooltip = "Read-only: Intersection Capacity Utilization, Level of Service",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotIntersection;
						break;
					
					case eNodeRow.Offset:
						// Offset, RefTo, RefPhase, Master and Yield all share
						// DisableIfActuatedControl. They are editable only for a single node with
						// a non-actuated time plan.
						row = new DecimalSynchroGridRow
						{
							FieldName = "Offset",
							MinValue = 0,
							MaxValue = 9000.0,
							DecimalPlaces = 1,
							RowLabel = "Offset (s)",
							RowTooltip = "Editable: Intersection Offset (s)"
						};
						row.CellUpdateStyle += DisableIfActuatedControl;
						break;

					case eNodeRow.RefTo:
						// Uses the resource list filled in FormCreate, so its five choices do not
						// depend on the node.
						row = new ComboSynchroGridRow
						{
							FieldName = "RefTo",
							ValueMember = "Value",
							DisplayMember = "Name",
							ItemsSource = Resources["RefToComboValues"] as ArrayList,
							RowLabel = "Referenced to",
							RowTooltip = "Editable: Intersection Offset Referenced to "
						};
						row.CellUpdateStyle += DisableIfActuatedControl;
						break;
					
					case eNodeRow.RefPhase:
						// Reference phase choices come from the view model's RefPhaseComboValues.
						// DataChanged reloads them through LoadRefCombo.
						row = new ComboSynchroGridRow
						{
							FieldName = "RefPhase",
							ValueMember = "Value",
							DisplayMember = "Name",
							ItemsSourceField = "RefPhaseComboValues",
							RowLabel = "Reference Phase",
							RowTooltip = "Editable: The phase or phases that the offset is referenced to."
						};
						row.CellUpdateStyle += DisableIfActuatedControl;
						break;

					case eNodeRow.CoordinationMode:
						row = new ComboSynchroGridRow
						{
							FieldName = "CoordinationMode",
							ValueMember = "Value",
							DisplayMember = "Name",
							ItemsSourceField = "CoordModeComboValues",
							RowLabel = "Coordination Mode",
							RowTooltip = "Editable: The coordination mode of the intersection."
						};
						row.CellUpdateStyle += DisableIfNoCoordinationMode;
						break;
						
					case eNodeRow.Master:
						row = new CheckSynchroGridRow
						{
							FieldName = "Master",
							RowLabel = "Master Intersection",
							RowTooltip = "Editable: Master Intersection keeps offset at zero"
						};
						row.CellUpdateStyle += DisableIfActuatedControl;
						break;

					case eNodeRow.Yield:
						// Yield choices come straight from the YieldComboValues resource, which
						// this code does not fill.
						row = new ComboSynchroGridRow
						{
							FieldName = "Yield",
							ValueMember = "Value",
							DisplayMember = "Name",
							ItemsSource = Resources["YieldComboValues"] as ArrayList,
							RowLabel = "Yield Point",
							RowTooltip = "Editable: How many yield points from coordinated phases."
						};
						row.CellUpdateStyle += DisableIfActuatedControl;
						break;
					
					case eNodeRow.FlashDontWalk:
						row = new CheckSynchroGridRow
						{
							FieldName = "FlashDontWalk",
							RowLabel = "Flashing Don't Walk",
							RowTooltip = "Editable: Flashing Don't Walk"
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;

					case eNodeRow.StopInWalk:
						row = new CheckSynchroGridRow
						{
							FieldName = "StopInWalk",
							RowLabel = "Stop In Walk",
							RowTooltip = "Editable: Stop In Walk"
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;

					case eNodeRow.MandatoryStop:
						// The row label says mandatory stop, but the bound field is
						// NoReactionDelayOnYellow.
						row = new CheckSynchroGridRow
						{
							FieldName = "NoReactionDelayOnYellow",
							RowLabel = "Mandatory Stop On Yellow",
							RowTooltip = "Editable: Vehicles Have No Reaction Delay On Yellow"
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;
					
					case eNodeRow.ActuatedCycle90:
						row = new DecimalSynchroGridRow
						{
							FieldName = "ActCycle90",
							IsReadOnly = true,
							MinValue = 3,
							MaxValue = 32767.0,
							DecimalPlaces = 1,
							RowLabel = "Actuated Cycle 90th (s)",
							RowTooltip = "Read-only: 90th Percentile Actuated Cycle Length (s)",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;
					
					case eNodeRow.ActuatedCycle70:
						row = new DecimalSynchroGridRow
						{
							FieldName = "ActCycle70",
							IsReadOnly = true,
							MinValue = 3,
							MaxValue = 32767.0,
							DecimalPlaces = 1,
							RowLabel = "Actuated Cycle 70th (s)",
							RowTooltip = "Read-only: 70th Percentile Actuated Cycle Length (s)",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;
					
					case eNodeRow.ActuatedCycle50:
						row = new DecimalSynchroGridRow
						{
							FieldName = "ActCycle50",
							IsReadOnly = true,
							MinValue = 3,
							MaxValue = 32767.0,
							DecimalPlaces = 1,
							RowLabel = "Actuated Cycle 50th (s)",
							RowTooltip = "Read-only: 50th Percentile Actuated Cycle Length (s)",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;
					
					case eNodeRow.ActuatedCycle30:
						row = new DecimalSynchroGridRow
						{
							FieldName = "ActCycle30",
							IsReadOnly = true,
							MinValue = 3,
							MaxValue = 32767.0,
							DecimalPlaces = 1,
							RowLabel = "Actuated Cycle 30th (s)",
							RowTooltip = "Read-only: 30th Percentile Actuated Cycle Length (s)",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;

					case eNodeRow.ActuatedCycle10:
						row = new DecimalSynchroGridRow
						{
							FieldName = "ActCycle10",
							IsReadOnly = true,
							MinValue = 3,
							MaxValue = 32767.0,
							DecimalPlaces = 1,
							RowLabel = "Actuated Cycle 10th (s)",
							RowTooltip = "Read-only: 10th Percentile Actuated Cycle Length (s)",
							Foreground = Resources["SynchroDataBlueColor"] as Brush
						};
						row.CellUpdateStyle += DisableIfNodeNotTCSignal;
						break;
					
					case eNodeRow.CircleInRadius:
						// Roundabout inside radius ranges from 20 to 900 m (one decimal place) or
						// 6 to 300 ft (no decimals). The outside radius row uses the same limits.
						row = _bMetric ? new DecimalSynchroGridRow
						{
							FieldName = "InRadius",
							MinValue = 20,
							MaxValue = 900,
							DecimalPlaces = 1,
							RowLabel = "Inside Radius (m)",
							RowTooltip = "Editable: Inside Radius of roundabout, meters"
						} : new DecimalSynchroGridRow
						{
							FieldName = "InRadius",
							MinValue = 6,
							MaxValue = 300,
							DecimalPlaces = 0,
							RowLabel = "Inside Radius (ft)",
							RowTooltip = "Editable: Inside Radius of roundabout, feet"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;
					
					case eNodeRow.CircleOutRadius:
						row = _bMetric ? new DecimalSynchroGridRow
						{
							FieldName = "OutRadius",
							MinValue = 20,
							MaxValue = 900.0,
							DecimalPlaces = 1,
							RowLabel = "Outside Radius (m)",
							RowTooltip = "Editable: Outside Radius of roundabout, meters"
						} : new DecimalSynchroGridRow
						{
							FieldName = "OutRadius",
							MinValue = 6,
							MaxValue = 300,
							DecimalPlaces = 0,
							RowLabel = "Outside Radius (ft)",
							RowTooltip = "Editable: Outside Radius of roundabout, feet"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;

					case eNodeRow.CircleLanes:
						row = new NumberSynchroGridRow
						{
							FieldName = "CircLanes",
							MinValue = 1,
							MaxValue = 3,
							RowLabel = "Roundabout Lanes (#)",
							RowTooltip = "Editable: Number of lanes in Roundabout"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;

					case eNodeRow.CircleSpeed:
						// Circle speed ranges from 10 to 90 km/h or 5 to 50 mph, both whole
						// numbers.
						row = _bMetric ? new DecimalSynchroGridRow
						{
							FieldName = "Speed",
							MinValue = 10,
							MaxValue = 90,
							DecimalPlaces = 0,
							RowLabel = "Circle Speed (km/h)",
							RowTooltip = "Editable: Traffic Speed in Circle (km/h)"
						} : new DecimalSynchroGridRow
						{
							FieldName = "Speed",
							MinValue = 5,
							MaxValue = 50,
							DecimalPlaces = 0,
							RowLabel = "Circle Speed (mph)",
							RowTooltip = "Editable: Traffic Speed in Circle (mph)"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;

					case eNodeRow.CircleInColor:
						row = new ColorSynchroGridRow
						{
							FieldName = "InColor",
							RowLabel = "Inside Color",
							RowTooltip = "Editable: Color for inside of roundabout"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;
					
					case eNodeRow.CircleTransparent:
						row = new CheckSynchroGridRow
						{
							FieldName = "Transparent",
							RowLabel = "Transparent Circle",
							RowTooltip = "Editable: Dont draw center of circle"
						};
						row.CellUpdateStyle += DisableIfNodeIsNull;
						break;

					// Any other enum value leaves row null, and that null is still added on the
					// next line.
					default:
						row = null;
						break;
				}
				
				PropertyGrid.Rows.Add(row);
			}
		}

		/// <summary>
		/// Only the exact string "Error" marks a value invalid. A null value gives a null string,
		/// so it leaves IsValueValid as it was.
		/// </summary>
		private void NodeValueValid(object sender, SynchroGridValueValidEventArgs e)
		{
			if (e.Value?.ToString() == "Error")
				e.IsValueValid = false;
		}

		/// <summary>
		/// Enabled only when the column data is the view model and its Cycle string is not
		/// "disabled"; anything else disables the cell.
		/// </summary>
		protected void DisableCycle(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			if (e.ColumnData is NodeViewModel vm && vm.Cycle != "disabled")
			{
				e.IsEnabled = true;
				return;
			}
			e.IsEnabled = false;
		}

		/// <summary>
		/// Enabled when the node has a time plan, or when it is a roundabout-type unsignalized
		/// node. The cast to TCUnsig is evaluated only when TimePlan is null, so that path expects
		/// the node to be a TCUnsig.
		/// </summary>
		protected void DisableDelayAndLos(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			if (e.ColumnData is NodeViewModel vm)
			{
				if (vm.TimePlan != null || ((TCUnsig)vm.Node).UNS_IntType is eUnsigType.RoundaboutType or eUnsigType.RoundaboutTypeWallSet or eUnsigType.RoundaboutTypeLoopSet)
				{
					e.IsEnabled = true;
					return;
				}
			}
			e.IsEnabled = false;
		}

		/// <summary>
		/// Starts disabled. It becomes enabled only when a node and time plan exist and the
		/// coordination mode is TimeOfDay, Free or Custom. Every other mode keeps the cell
		/// disabled.
		/// </summary>
		protected void DisableIfNoCoordinationMode(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			e.IsEnabled = false;
			if (e.ColumnData is NodeViewModel vm)
			{
				if (vm.Node != null && vm.TimePlan != null)
				{
					var mode = vm.TimePlan.GetCoordinationMode();
					if (mode is eCoordinationMode.TimeOfDayMode or eCoordinationMode.FreeMode or eCoordinationMode.CustomMode)
					{
						e.IsEnabled = true;
						return;
					}
					return;
				}
				e.IsEnabled = false;
			}
		}

		/// <summary>
		/// Enabled only for a loaded node whose time plan exists and is not actuated.
		/// Multi-selections have no Node, so they always disable these rows.
		/// </summary>
		protected void DisableIfActuatedControl(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			if (e.ColumnData is NodeViewModel vm && vm.Node != null && vm.TimePlan != null && !vm.TimePlan.TimePlanControlTypeIsActuated())
			{
				e.IsEnabled = true;
				return;
			}
			e.IsEnabled = false;
		}

		/// <summary>
		/// MultiControl marks "no intersection seen yet". In a multi-selection the first
		/// intersection sets its control type, and any later intersection with a different type
		/// turns it into Invalid, which then stays Invalid. For example, two intersections of the
		/// same type give that type, two of different types give Invalid, and both enable the cell.
		/// A selection with no intersections stays MultiControl and the cell stays disabled.
		/// </summary>
		protected void DisableController(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			e.IsEnabled = false;
			if (e.ColumnData is NodeViewModel vm)
			{
				var controlType = ControlTypeEnum.MultiControl;
				if (vm.Node == null)
				{
					for (var i = 0; i <= vm.MultipleNodes.Count - 1; i++)
					{
						var nodeId = vm.MultipleNodes.GetListIntegerValue(i);
						var node2 = vm.Project.ActiveNetwork.NetNode(nodeId);
						if (node2 is TCIntersection)
						{
							if (controlType.Equals(ControlTypeEnum.MultiControl))
							{
								controlType = node2.GetControlType();
							}
							else if (!controlType.Equals(node2.GetControlType()))
							{
								controlType = ControlTypeEnum.Invalid;
							}
						}
					}
				}
				else if (vm.Node is TCIntersection)
				{
					controlType = vm.Node.GetControlType();
				}
				if (!controlType.Equals(ControlTypeEnum.MultiControl))
				{
					e.IsEnabled = true;
				}
				// For an unsignalized node, open ATMS views titled "Control Type" are closed each
				// time this style handler runs.
				if (vm.Node is TCUnsig)
				{
					SynchroStudio.Synchro.Helpers.MVVMDefinitionsHelper.CloseATMSViews("Control Type", null);
				}
			}
		}
		
		/// <summary>
		/// val encodes the lock state: 0 means no signal, 1 all unlocked, 2 all locked, 3 mixed
		/// (for example one locked and one unlocked signal give 3). Any signal (val &gt; 0) enables
		/// the checkbox. It is adding 1 to the bool's 0/1 that keeps 0 free for "none".
		/// </summary>
		protected void DisableTimings(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			e.IsEnabled = false;
			if (e.ColumnData is NodeViewModel vm)
			{
				int val = 0;

				if (vm.Node == null)
				{
					for (var i = 0; i <= vm.MultipleNodes.Count - 1; i++)
					{
						var nodeId = vm.MultipleNodes.GetListIntegerValue(i);
						var node = vm.Project.ActiveNetwork.NetNode(nodeId);
						if (node is TCSignal)
						{
							if (val == 0)
							{
								val = Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
							}
							else if (val != (Convert.ToInt32(node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1))
							{
								val = 3;
							}
						}
					}
				}
				else if (vm.Node is TCSignal)
				{
					val = Convert.ToInt32(vm.Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked) + 1;
				}
				if (val > 0)
				{
					e.IsEnabled = true;
				}
				// A single locked signal also closes the ATMS views tied to the main frame's
				// overlay controller.
				if (vm.Node is TCSignal && vm.Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
				{
					SynchroStudio.Synchro.Helpers.MVVMDefinitionsHelper.CloseATMSViews("Node screen", SynMainFrmModel.frmSynchroMain.MVVMOverlayController);
				}
			}
		}

		/// <summary>
		/// Node id 0 means a multi-selection and gets MultipleRowSet. A signal gets SignalRowSet,
		/// or SignalPhaseWindowRowSet when the phase grid is shown or the user form type is the
		/// phase window. An unsignalized node gets the roundabout or unsignalized set. Anything
		/// else, including an id the network does not resolve to those types, keeps ExternalRowSet.
		/// </summary>
		public static eNodeRow[] GetRowSetByNodeType(int nodeId, TSProject project, bool isPhaseGridShown)
		{
			eNodeRow[] nodeListEditFields = SynNodeEditGridDefinitions.ExternalRowSet;

			if (nodeId == 0)
			{
				nodeListEditFields = SynNodeEditGridDefinitions.MultipleRowSet;
			}
			else
			{
				var node = project.ActiveNetwork.NetNode(nodeId);

				if (node is TCSignal)
				{
					nodeListEditFields = SynNodeEditGridDefinitions.SignalRowSet;
					if (isPhaseGridShown ||
					    SynMainFrmModel.frmSynchroMain.DoGetUserFormType() ==
					    eChildWindow.LXPhaseWnd)
					{
						nodeListEditFields = SynNodeEditGridDefinitions.SignalPhaseWindowRowSet;
					}
				}
				else if (node is TCUnsig)
				{
					if (node.nodeScenario.mUnsigNodeType == ControlTypeEnum.Roundabout)
					{
						nodeListEditFields = SynNodeEditGridDefinitions.RoundaboutRowSet;
					}
					else nodeListEditFields = SynNodeEditGridDefinitions.UnsignalizedRowSet;
				}
			}
			return nodeListEditFields;
		}

		/// <summary>
		/// Linear search that stops at the first match. If the row is absent it returns false and
		/// the index is -1.
		/// </summary>
		public static bool GetIndexOfRowSet(eNodeRow[] aRowSet, eNodeRow aNodeRow, out int aFoundIndex)
		{
			var foundIndex = false;
			aFoundIndex = -1;

			for (var i = 0; i <= aRowSet.Length - 1; i++)
			{
				if (aRowSet[i] == aNodeRow)
				{
					foundIndex = true;
					aFoundIndex = i;
					break;
				}
			}
			return foundIndex;
		}

		/// <summary>
		/// Returns true with the row at aNodeRowIndex only when the index is below aRowSet.Length -
		/// 1. Otherwise it returns false, with the out value left at Name.
		/// </summary>
		private bool GetNodeRowByIndex(eNodeRow[] aRowSet, int aNodeRowIndex, out eNodeRow aFoundNodeRow)
		{
			aFoundNodeRow = eNodeRow.Name;

			if (aNodeRowIndex < aRowSet.Length - 1)
			{
				aFoundNodeRow = aRowSet[aNodeRowIndex];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Called right after SetNodeRows and before LastRowSet is replaced. The selected grid row
		/// index is read against the old set, and the same eNodeRow is then searched for in the new
		/// set. If the row is not found, or nothing was selected, the first cell is selected.
		/// </summary>
		private void CarryOverFocusedRow()
		{
			int foundIndex;
			eNodeRow row;
			var selcellRow = false;
			if (LastRowSet != CurrentRowSet)
			{
				if (PropertyGrid.SelectedCell != null)
				{
					if (GetNodeRowByIndex(LastRowSet, PropertyGrid.SelectedCell.RowIndex, out row) &&
					    GetIndexOfRowSet(CurrentRowSet, row, out foundIndex))
					{
						PropertyGrid.TrySelectCell(foundIndex, 0);
						selcellRow = true;
					}
				}
			}

			if (!selcellRow)
			{
				PropertyGrid.TrySelectCell(0, 0);
			}
		}

		/// <summary>
		/// Only changes the view model's node. The grid is not refreshed until UpdateData runs.
		/// </summary>
		public void SetLocalI(int i)
		{
			viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
		}

		/// <summary>
		/// Clearing Node first makes NodeId 0, so the UpdateData call below picks MultipleRowSet.
		/// The project is taken from the given network, not from the session.
		/// </summary>
		public void SetIMulti(TSNetwork a_net)
		{
			viewModel.Node = null;
			viewModel.MultipleNodes.Clear();
			SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
			SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
			viewModel.Project = (TSProject)a_net.project;
			UpdateData();
			UpdateToolBar();
			SetActiveCellToCurrent(false);
		}

		/// <summary>
		/// Ignored when embedded in the timing, signing or phase window. A positive approach id
		/// refreshes the selected cell and hides this form, since approaches are shown elsewhere.
		/// Every path returns an empty string.
		/// </summary>
		public override string SetNodeApproachProject(int node_id, int approach_id, TSProject project)
		{
			if (OwnerForm is SynTimingFrm || OwnerForm is SynSigningFrm || OwnerForm is TPhaseWnd)
			{
				return string.Empty;
			}
			
			var output = string.Empty;
			SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
			if (approach_id > 0)
			{
				PropertyGrid.SelectedCell?.RefreshValue();
				Hide();
				return output;
			}
			viewModel.Project = project;
			viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
			UpdateData();
			UpdateToolBar();
			SetActiveCellToCurrent(false);
			return output;
		}

		/// <summary>
		/// Runs after any view-model property change. For a single intersection it recalculates
		/// natural cycles, network MOEs and ICU, and adds the HCM calculation for unsignalized
		/// nodes. Multi-selections (NodeId 0) skip these calculations. In every case the combos are
		/// reloaded and the TIA integrity check runs on the active network.
		/// </summary>
		public override void DataChanged(object sender, PropertyChangedEventArgs o)
		{
			if (viewModel.NodeId > 0)
			{
				var node = viewModel.Project.ActiveNetwork.NetNode(viewModel.NodeId);
				if (node is TCIntersection)
				{
					viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
					viewModel.Project.ActiveNetwork.CalcNetMOEs(viewModel.NodeId);
					SynNodeSModel.PerformICUCalc((TCIntersection)node);
					if (node is TCUnsig)
					{
						SynUnsignalCalcHelper.PerformHCMCalc((TCUnsig)node);
					}
				}
			}

			viewModel.UpdateControllerValues();
			viewModel.LoadCoordModeCombo();
			viewModel.LoadRefCombo();
			SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
		}

		public SynchroGrid GetPropSheet()
		{
			return PropertyGrid;
		}

		/// <summary>
		/// Intentionally empty override; this form does nothing extra when loaded.
		/// </summary>
		protected override void Loaded()
		{
		}

		/// <summary>
		/// Order matters. The row set is chosen first, rows are rebuilt only on a change, and then
		/// NotifyPropertyChanged("") refreshes every binding. Reassigning ItemsSource and calling
		/// RefreshCellStyles reruns the Disable* handlers against the new node state.
		/// </summary>
		public override void UpdateData()
		{
			try
			{
				viewModel.Project = PropFormProject;

				CurrentRowSet = GetRowSetByNodeType(viewModel.NodeId, viewModel.Project, OwnerForm is TPhaseWnd);

				// Either a unit-system change or a different row-set array triggers a rebuild.
				// Focus is carried over before LastRowSet is replaced, because CarryOverFocusedRow
				// reads the old set.
				if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric || LastRowSet != CurrentRowSet)
				{
					SetNodeRows();
					CarryOverFocusedRow();
					LastRowSet = CurrentRowSet;
				}

				viewModel.NotifyPropertyChanged("");

				PropertyGrid.ItemsSource = viewModelItems;
				PropertyGrid.RefreshCellStyles();

				if (PropertyGrid.IsFocused)
				{
					SetActiveCellToCurrent(false);
				}
			}
			catch (Exception excep)
			{
				// Any exception is reported as a warning through the project model instead of
				// propagating to the caller.
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, excep.Message,
					"NodeEditWnd.UpdateData", TExceptionLevel.clExceptionWarning, "Main");
			}
		}

		/// <summary>
		/// FormPrepare passes this value to the main frame through DoSetCurFormType.
		/// </summary>
		protected override eChildWindow PropFormType()
		{
			return eChildWindow.synEditNode;
		}
	}
}

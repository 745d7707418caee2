/*
 * For one approach of a node, shows and edits how the volume its lane groups carry relates to the
 * upstream movements that feed it, a midblock share and a sink. show asks for confirmation, stores
 * the project, the approach and its mAppDestinNodeId as the form's node, then calls UpdateData.
 * UpdateData runs Setup, which builds the columns and then one pair of rows per upstream movement.
 * It then runs DataChanged, which derives Up, Mid, Tot and Sink and recalculates OD flows, and
 * finally rebinds the grid. Setup fills the lookup tables that GetRowLG and GetColLG read, so
 * DataChanged depends on Setup having run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using AdditionalClasses;
using CommonConstants;
using CommonExceptionsUnit;
using ErrorLogFrm;
using GrapHelpUnit;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using SynApproachsUnit;
using SynChildFormUnit;
using SynCustMessageUnit;
using SynchroStudio.Models.V12.Core;
using SynNetworkSUnit;
using SynPropUnit;
using SynchroStudio.Synchro;
using SynchroStudio.Common.UI.Controls;

namespace SynVolBalanceFrm
{
	public partial class TVolumeBalance : NewPropForm
	{
		/// <summary>
		/// Midblock volume, computed by DataChanged as the larger of the approach's midblock
		/// percentage of the lane-group total and the shortfall of that total over Up.
		/// </summary>
		public int Mid
		{
			get;
			private set;
		}

		/// <summary>
		/// Up plus Mid, set by DataChanged.
		/// </summary>
		public int Tot
		{
			get;
			private set;
		}

		/// <summary>
		/// Sum of the growth-adjusted specified volumes of the upstream lane groups listed in the
		/// volume rows, set by DataChanged.
		/// </summary>
		public int Up
		{
			get;
			private set;
		}

		/// <summary>
		/// Tot minus the lane-group total, so it is negative when more leaves through the lane
		/// groups than arrives from upstream and midblock.
		/// </summary>
		public int Sink
		{
			get;
			private set;
		}

		bool FocusInTimings;

		private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

		/// <summary>
		/// Indexed by grid row: direction, approach id and node id of the upstream lane group each
		/// code-created row belongs to, read by GetRowLG. Both rows of a pair hold the same lane
		/// group, and with 30 slots the rows from rowFromVol1 onward must stay below index 30.
		/// </summary>
		GrapHelpUnit.DirectionEnum[] rowLGs = new GrapHelpUnit.DirectionEnum[30];
		int[] rowDs = new int[30];
		int[] rowIs = new int[30];

		/// <summary>
		/// Lane group directions of this approach's columns, read by GetColLG; each is stored at
		/// the column position plus one.
		/// </summary>
		GrapHelpUnit.DirectionEnum[] colLGs = new GrapHelpUnit.DirectionEnum[16];
		int rowNumLGs;
		int rowVolBalance;
		int colNumLGs;

		public TVolumeBalance() 
   {
			InitializeComponent();
		}

		public void FormCreate(object Sender, EventArgs e)
		{
			base.FormCreate(Sender, e);
			PropFormViewModel = new SynchroGridPropViewModel<
				VolumeBalanceViewModel,
				PropFormGroupViewModel
			>(
			  this,
			  DataChanged
			);
			PropFormProject = (TSProject)CommonConstantsUnit.gCurrentProject;

			// Approach ids 1 to 9 start with no forced U-turn column or row.
			for (var i = 1; i <= 9; i++) { PropFormViewModel.ToAddUTurns[i] = false; }
			SetupGrid(PropertyGrid, false);
			PropFormNodeId = 0;
		}

		public void FormShow(object Sender, RoutedEventArgs e)
		{
			PropertyGrid.Focus();
		}

		public void FormClose(object Sender, DependencyPropertyChangedEventArgs e)
		{
			// Saves only when the new visibility value is false, meaning the form is being hidden.
			if (!(bool)e.NewValue)
			{
				SaveData();
			}
		}

		/// <summary>
		/// Resets every weight factor of this approach to 100 for destinations 1 to 9, covering
		/// both the sink weight and each existing lane group's weight. It then recalculates OD
		/// flows and rebuilds the whole grid.
		/// </summary>
		public void DefaultClick(object Sender, RoutedEventArgs e)
		{
			int wDir;
			DirectionEnum fPhase = DirectionEnum.LN_NONE;
			SynApproachsUnit.TSApproach testApproach = (SynApproachsUnit.TSApproach)
				PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).mApproachs[PropFormApproachId];

			for (wDir = 1; wDir <= 9; wDir++)
			{
				testApproach.approachScenario.sinkWtFact[wDir] = 100;
				for (fPhase = DirectionEnum.LN_U_TURN; (byte)fPhase <= (byte)DirectionEnum.LN_RIGHT; fPhase += 1)
				{
					if (testApproach.lngrps[(int)fPhase] != null)
					{
						((SynApproachsUnit.TSLaneGroup)testApproach.lngrps[(int)fPhase]).laneGroupScenario.wtFact[wDir] = 100;
					}
				}
			}
			testApproach.CalcODVolFlows(true);
			UpdateData();
		}
		
		public override void FormKeyDown(object Sender, KeyEventArgs e)
		{
			Control keyTarget = new Control();
			base.FormKeyDown(Sender, e);
			// Pressing A logs the type and truncated width of the focused control to the error
			// log, and does nothing else.
			if (e.Key == Key.A)
			{
				keyTarget = FocusManager.GetFocusedElement(this) as Control;
				if (keyTarget != null)
				{
					ErrorLogFrmUnit.AddError("focus", keyTarget.GetType().Name);
					ErrorLogFrmUnit.AddError("focus", "w:" + GrapHelpUnitUnit.dStr((int)keyTarget.Width));
				}
			}
		}

		/// <summary>
		/// Builds the columns in a fixed order: Total at 0, Sink at 1, the approach total at 2,
		/// then one column per lane group from U-turn to right. Nothing is built when the approach
		/// has no adjacent node.
		/// </summary>
		private void SetupColumnsD()
		{
			SynchroStudio.Models.V12.Core.TCNode testNode;
			GrapHelpUnit.DirectionEnum nextDir = GrapHelpUnit.DirectionEnum.LN_NONE;
			SynchroStudio.Models.V12.Core.TCLaneGroup nextLaneGrp;
			SynchroStudio.Models.V12.Core.TCApproach testApproach;
			int upApId = 0;
			int colnum = 0;

			colnum = 0;

			upApId = PropFormApproachId;
			testNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
			if (testNode.GetAdjacentNodeId(upApId) == 0)
			{
				return;
			}

			testApproach = testNode.mApproachs[upApId];

			PropFormViewModel.SetupTypedColumn<VolumeBalanceTotalViewModel>(colnum, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), upApId, GrapHelpUnit.DirectionEnum.LN_NONE, "Total", -1);
			(PropFormViewModel.ItemsSource[colnum] as VolumeBalanceViewModel).Parent = this;
			colnum = colnum + 1;

			// Icon index is the start index plus the approach id, minus one for ids above 5, so id
			// 4 gives start+4 and id 7 gives start+6.
			PropFormViewModel.SetupTypedColumn<VolumeBalanceSinkViewModel>(colnum, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), upApId, GrapHelpUnit.DirectionEnum.LN_NONE, "Sink", (upApId > 5 ? SynVolBalanceFrmUnit.SinkIconsStartIndex + upApId - 1 : SynVolBalanceFrmUnit.SinkIconsStartIndex + upApId));
			(PropFormViewModel.ItemsSource[colnum] as VolumeBalanceViewModel).Parent = this;
			colnum = colnum + 1;

			PropFormViewModel.SetupTypedColumn<VolumeBalanceApproachTotalViewModel>(colnum, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), upApId, GrapHelpUnit.DirectionEnum.LN_NONE, GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[upApId - 1] + "-Tot", (upApId > 5 ? SynVolBalanceFrmUnit.ApproachTotalIconsStartIndex + upApId - 1 : SynVolBalanceFrmUnit.ApproachTotalIconsStartIndex + upApId));
			(PropFormViewModel.ItemsSource[colnum] as VolumeBalanceViewModel).Parent = this;
			colnum = colnum + 1;

			for (nextDir = GrapHelpUnit.DirectionEnum.LN_U_TURN; (byte)nextDir <= (byte)GrapHelpUnit.DirectionEnum.LN_RIGHT; nextDir += 1)
			{
				nextLaneGrp = testApproach.lngrps[(int)nextDir];
				if (nextLaneGrp != null)
				{
					// A U-turn column appears only if the U-turn has a growth-adjusted specified
					// volume, is laned, or ToAddUTurns is set for this approach.
					if (nextDir == DirectionEnum.LN_U_TURN)
					{
						var volAdjusts = default(SetOf<sVolAdjustsEnum>);
						volAdjusts.Add(sVolAdjustsEnum.VOL_ADJ_GROWTH);
						if (nextLaneGrp.GetVolSpec(volAdjusts) == 0
						&& !testApproach.IsLaned(nextDir) && !PropFormViewModel.ToAddUTurns[upApId])
						{
							continue;
						}
					}
					PropFormViewModel.SetupTypedColumn<VolumeBalanceLaneGroupViewModel>(colnum, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), upApId, nextDir, GrapHelpUnitUnit.MovementStr(upApId, nextDir), GrapHelpUnitUnit.MovementBmpGlyphIdSVG(upApId, nextLaneGrp.mDestinationApproachId));
					(PropFormViewModel.ItemsSource[colnum] as VolumeBalanceViewModel).Parent = this;
					colnum = colnum + 1;
					// colnum has already been advanced, so the lane group in column 3 is recorded
					// at colLGs[4].
					colLGs[colnum] = nextLaneGrp.mLaneGroupDirection;
				}
			}
			// Counts lane-group columns by excluding the three fixed total, sink and
			// approach-total columns.
			colNumLGs = colnum - 3;
			PropFormViewModel.RemoveUnusedColumns(colnum, 0);
		}

		protected override void Loaded() { }

		protected override void FormPrepare() { }

		/// <summary>
		/// Example: with a lane-group total of 1000, Up 900 and PercMidBlock 5, Mid is max(50, 100)
		/// = 100, Tot is 1000 and Sink is 0. With Up 1200 instead, Mid is max(50, -200) = 50, Tot
		/// is 1250 and Sink is 250.
		/// </summary>
		public override void DataChanged(object sender, PropertyChangedEventArgs e)
		{
			TSApproach ap;
			int totUp;
			int i;
			SetOf<sVolAdjustsEnum> volAdjusts;

			ap = (TSApproach)PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).mApproachs[PropFormApproachId];
			totUp = 0;
			// Sums over the colNumLGs lane-group columns, starting at ColToVol1.
			for (i = SynVolBalanceFrmUnit.ColToVol1; i <= SynVolBalanceFrmUnit.ColToVol1 + colNumLGs - 1; i++)
			{
				TSLaneGroup test = GetColLG(i);
				volAdjusts = default(SetOf<sVolAdjustsEnum>);
				volAdjusts.Add(sVolAdjustsEnum.VOL_ADJ_GROWTH);
				totUp = totUp + test.GetVolSpec(volAdjusts);
			}

			Up = 0;
			// i * 2 steps over the paired weight rows, so only the volume row of each pair is
			// read.
			for (i = 0; i <= rowNumLGs - 1; i++)
			{
				TSLaneGroup test = GetRowLG(i * 2 + SynVolBalanceFrmUnit.rowFromVol1);
				volAdjusts = default(SetOf<sVolAdjustsEnum>);
				volAdjusts.Add(sVolAdjustsEnum.VOL_ADJ_GROWTH);
				Up = Up + test.GetVolSpec(volAdjusts);
			}

			Mid = Math.Max(DelphiFunctions.MulDiv(totUp, ap.approachScenario.PercMidBlock, 100), totUp - Up);

			Tot = Up + Mid;
			Sink = Tot - totUp;

			((SynApproachsUnit.TSApproach)PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).mApproachs[PropFormApproachId]).CalcODVolFlows(true);

			// Every column is told the index of the balance row so it can refresh its cells with
			// the new totals.
			foreach (var node in PropFormViewModel.ItemsSource)
			{
				((VolumeBalanceViewModel)node).UpdateCollections(rowVolBalance);
			}
		}

		public SynApproachsUnit.TSLaneGroup GetRowLG(int r)
		{
			// Looks up the lane group on its own node, which is the downstream node found in Setup
			// and not the form's node.
			return (SynApproachsUnit.TSLaneGroup)PropFormProject.ActiveNetwork.NetNode(rowIs[r]).GetLG(rowDs[r], rowLGs[r]);
		}

		public SynApproachsUnit.TSLaneGroup GetColLG(int r)
		{
			return (SynApproachsUnit.TSLaneGroup)PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetLG(PropFormApproachId, colLGs[r]);
		}

		public void PropEnterGrid(object Sender)
		{
			SaveData();
		}

		/// <summary>
		/// Setup must run before DataChanged, because DataChanged reads the row and column tables
		/// and counts that Setup fills. A null event argument is passed because DataChanged does
		/// not use it.
		/// </summary>
		public override void UpdateData()
		{
			Setup();
			DataChanged(this, null);
			PropertyGrid.ItemsSource = PropFormViewModel.ItemsSource;
			PropertyGrid.GroupItemsSource = PropFormViewModel.GroupItemsSource;
			PropFormViewModel.Refresh();
			PropertyGrid.RefreshCellStyles();
		}
		
		/// <summary>
		/// Rebuilds the columns, tags the fixed upstream and midblock rows with icons, then
		/// replaces all rows it created earlier with fresh pairs for each movement into the next
		/// intersection. Any exception is re-raised as critical.
		/// </summary>
		public void Setup()
		{
			TCNode thisNode;
			DirectionEnum nextDir = DirectionEnum.LN_NONE;
			int upApId = 0;
			int k = 0;
			int lastLG = 0;
			new SynPropUnit.TRowInfo();

			TCNode downstreamNode;
			TSLaneGroup nextLaneGrp;
			int testUp = 0;

			try {
				SetupColumnsD();
				PropertyGrid.Rows[SynVolBalanceFrmUnit.rowFromUp].Tag = PropFormApproachId > 5 ? SynVolBalanceFrmUnit.UpstreamIconsStartIndex + PropFormApproachId - 1 : SynVolBalanceFrmUnit.UpstreamIconsStartIndex + PropFormApproachId;
				PropertyGrid.Rows[SynVolBalanceFrmUnit.rowFromUpWt].Tag = -2;
				PropertyGrid.Rows[SynVolBalanceFrmUnit.rowMidblock].Tag = PropFormApproachId > 5 ? SynVolBalanceFrmUnit.MidblockIconsStartIndex + PropFormApproachId - 1 : SynVolBalanceFrmUnit.MidblockIconsStartIndex + PropFormApproachId;
				PropertyGrid.Rows[SynVolBalanceFrmUnit.rowMidblockWt].Tag = -2;

				thisNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
				// FindNextIntersection also sets lastLG through ref; the upstream loop below uses
				// it as the reference approach on the downstream node.
				downstreamNode = PropFormProject.ActiveNetwork.NetNode(thisNode.FindNextIntersection(PropFormApproachId, ref lastLG, true));
				if (downstreamNode == null)
				{
					// Returning here leaves the previously created rows and row counts as they
					// were.
					return;
				}

				k = SynVolBalanceFrmUnit.rowFromVol1;
				// Event handlers are detached before each earlier row is removed, so removed rows
				// no longer receive style callbacks.
				foreach (var row in _codeCreatedRows)
				{
					row.ClearEvents();
					PropertyGrid.Rows.Remove(row);
				}
				_codeCreatedRows.Clear();

				// Visits candidate approaches 8 down to 1, turned relative to lastLG, and keeps
				// only those with an adjacent node and a movement that reaches lastLG.
				for (upApId = 8; upApId >= 1; upApId--)
				{
					testUp = GrapHelpUnitUnit.LeftApproachByEights(lastLG, upApId);
					if (downstreamNode.GetAdjacentNodeId(testUp) == 0) { continue; }
					nextDir = downstreamNode.mApproachs[testUp].FindDirectionToApproach(lastLG);
					if (nextDir == GrapHelpUnit.DirectionEnum.LN_NONE) { continue; }

					nextLaneGrp = (SynApproachsUnit.TSLaneGroup)downstreamNode.GetLG(testUp, nextDir);
					// The U-turn rule here tests the scenario lane group volume, whereas the
					// column rule tests the growth-adjusted specified volume.
					if (nextDir == DirectionEnum.LN_U_TURN
					&& nextLaneGrp.laneGroupScenario.mLaneGroupVolume == 0
					&& !downstreamNode.mApproachs[testUp].IsLaned(nextDir)
					&& !PropFormViewModel.ToAddUTurns[PropFormApproachId])
					{ continue; }

					{
						// Each kept movement adds a volume row (0 to 20000) followed by a weight
						// row (0 to 300, two decimals). Both rows record the same lane group at
						// their own index.
						var row = new NumberSynchroGridRow {
							FieldName = $"FromVolRow[{k}]",
							MinValue = 0,
							MaxValue = 20000,
							RowLabel = ("From " + GrapHelpUnitUnit.MovementStr(testUp, nextDir) + " Volume"),
							RowTooltip = ("Traffic from upstream " + GrapHelpUnitUnit.MovementStr(testUp, nextDir) + " for each destination."),
							Tag = GrapHelpUnitUnit.MovementBmpGlyphIdSVG(testUp, nextLaneGrp.mDestinationApproachId)
						};
						row.CellUpdateStyle += ReadonlyIfApproachTotal;
						rowLGs[k] = nextLaneGrp.mLaneGroupDirection;
						rowDs[k] = nextLaneGrp.mLaneGroupApproachId;
						rowIs[k] = nextLaneGrp.mLaneGroupNodeId;
						_codeCreatedRows.Add(row);
						PropertyGrid.Rows.Add(row);
						k++;
					}
					{
						var rowWt = new DecimalSynchroGridRow {
							FieldName = $"WtFactRow[{k}]",
							MinValue = 0,
							MaxValue = 300,
							DecimalPlaces = 2,
							RowLabel = ("From " + GrapHelpUnitUnit.MovementStr(testUp, nextDir) + " Weight"),
							RowTooltip = ("Weight Factor from " + GrapHelpUnitUnit.MovementStr(testUp, nextDir) + " to each destination."),
							Tag = -2
						};
						rowWt.CellUpdateStyle += DisableIfWeightTotal;
						rowWt.CellUpdateStyle += ReadonlyIfApproachTotal;
						rowLGs[k] = nextLaneGrp.mLaneGroupDirection;
						rowDs[k] = nextLaneGrp.mLaneGroupApproachId;
						rowIs[k] = nextLaneGrp.mLaneGroupNodeId;
						_codeCreatedRows.Add(rowWt);
						PropertyGrid.Rows.Add(rowWt);
						k++;
					}
				}

				// Each movement added exactly two rows, so halving the rows added gives the
				// movement count; k now points just past the last pair.
				rowNumLGs = (k - SynVolBalanceFrmUnit.rowFromVol1) / 2;
				// row from volume to sink
				rowVolBalance = k;

				thisNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
				((SynApproachsUnit.TSApproach)thisNode.mApproachs[PropFormApproachId]).CalcODVolFlows(true);
			} catch (Exception ex) {
				// Any failure during setup is reported as critical.
				CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "TVolumeBalance.Setup", TExceptionLevel.elCritical, "Main");
			}
		}

		// Link total: editable only in lane group columns
		protected void LinkTotalRowChangeStyle(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			if (e.ColumnData is PropFormViewModelBase && e.ColumnData is VolumeBalanceLaneGroupViewModel)
			{
				e.IsReadOnly = false;
				return;
			}
			e.IsReadOnly = true;
		}

		// Midblock weight: read only in the approach total column, disabled in both total columns
		protected void MidblockWtUpdateStyle(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			if (e.ColumnData is PropFormViewModelBase)
			{
				if (e.ColumnData is VolumeBalanceApproachTotalViewModel)
				{
					e.IsReadOnly = true;
				}
				else
				{
					e.IsReadOnly = false;
				}
				if (e.ColumnData is VolumeBalanceTotalViewModel || e.ColumnData is VolumeBalanceApproachTotalViewModel)
				{
					e.IsEnabled = false;
				}
				else
				{
					e.IsEnabled = true;
				}
				return;
			}
			return;
		}

		// Specific logic for read only Approach Totals
		protected void ReadonlyIfApproachTotal(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			if (e.ColumnData is PropFormViewModelBase && e.ColumnData is VolumeBalanceApproachTotalViewModel)
			{
				e.IsReadOnly = true;
				return;
			}
			e.IsReadOnly = false;
		}

		// Weights are disabled in the total and approach total columns
		protected void DisableIfWeightTotal(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			if (e.ColumnData is PropFormViewModelBase && !(e.ColumnData is VolumeBalanceTotalViewModel || e.ColumnData is VolumeBalanceApproachTotalViewModel))
			{
				e.IsEnabled = true;
				return;
			}
			e.IsEnabled = false;
		}

		protected override eChildWindow PropFormType()
		{
			return eChildWindow.cwVolBalance;
		}

		/// <summary>
		/// Cancelling skips loading and showing. Close runs either way, after ShowDialog returns or
		/// straight away.
		/// </summary>
		public void show(TSNetwork a_net, TSApproach apprch, Window owner)
		{
			string question = "In most cases Volume Balancing is not needed.\nVolume Balancing is normally only used on short links and inside freeway interchanges.";
			TMsgDlgType eType = TMsgDlgType.mtInformation;
			SetOf<TMsgDlgBtn> buttons = new SetOf<TMsgDlgBtn>();
			buttons.Add(TMsgDlgBtn.mbOK);
			buttons.Add(TMsgDlgBtn.mbCancel);
			MessageBoxResult answer = SynCustMessageUnitUnit.MessageDlgAsk(question, eType, buttons, 0, "VolBalance");
			if (answer == MessageBoxResult.OK)
			{
				PropFormProject = (TSProject)a_net.project;
				PropFormApproachId = apprch.mApproachId;
				// The form's node is the approach's mAppDestinNodeId, and Setup and DataChanged
				// look up this approach id on that node.
				PropFormNodeId = apprch.mAppDestinNodeId;
				UpdateData();
				ShowDialog(owner);
			}
			Close();
		}

		/// <summary>
		/// Closes the form.
		/// </summary>
		private void Close_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}

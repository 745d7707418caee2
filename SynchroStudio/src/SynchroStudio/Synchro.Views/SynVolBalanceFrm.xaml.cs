/*
 * Runs a dialog grid for balancing traffic volume on one approach of a node. The columns are
 * Total, Sink, the approach total and one column per lane group of the approach. The rows include
 * one volume row and one weight row for each movement at the next intersection along that approach
 * that turns into it. UpdateData calls Setup, which builds the columns, rows and the row and
 * column index arrays. It then calls DataChanged, which reads those arrays to compute the Up, Mid,
 * Tot and Sink totals before the grid is rebound, so Setup must run before DataChanged.
 */
using System;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System.Windows;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynVolBalanceFrm.xaml
    /// </summary>
    public partial class TVolumeBalance : PropertyForm
    {
        //Iterated Row Label Pos
        internal bool FocusInTimings;
        /// <summary>
        /// Number of volume/weight row pairs that Setup created, which is how many upstream lane
        /// groups DataChanged sums.
        /// </summary>
        internal int rowNumLGs;
        /// <summary>
        /// Row index just past the last row that Setup created, passed to each column view model in
        /// UpdateCollections.
        /// </summary>
        internal int rowVolBalance;
        /// <summary>
        /// Number of lane group columns after the three fixed columns, set by SetupColumnsD as
        /// Column - 3.
        /// </summary>
        internal int colNumLGs;
        /// <summary>
        /// Midblock volume computed by DataChanged: the larger of the approach's PercMidBlock share
        /// of the lane group total and the shortfall of that total over Up.
        /// </summary>
        public int Mid { get; private set; }
        /// <summary>
        /// Up + Mid, the total inflow that DataChanged balances against the lane group volumes.
        /// </summary>
        public int Tot { get; private set; }
        /// <summary>
        /// Sum of the volumes of the upstream lane groups on the "From ... Volume" rows.
        /// </summary>
        public int Up { get; private set; }
        /// <summary>
        /// Tot minus the sum of the approach's lane group volumes, which is the excess inflow that
        /// is not served by those lane groups.
        /// </summary>
        public int Sink { get; private set; }
        /// <summary>
        /// Per grid row, the direction of the lane group the row refers to; indexed by row number
        /// together with rowDs and rowIs, and read by GetRowLG.
        /// </summary>
        internal DirectionEnum[] rowLGs = new DirectionEnum[30];
        /// <summary>
        /// Per grid row, the approach id of that row's lane group.
        /// </summary>
        internal int[] rowDs = new int[30];
        /// <summary>
        /// Per grid row, the node id of that row's lane group.
        /// </summary>
        internal int[] rowIs = new int[30];
        /// <summary>
        /// Per column, the direction of that column's lane group; entries are written only from
        /// index 4 upward, because the first three columns are fixed.
        /// </summary>
        internal DirectionEnum[] colLGs = new DirectionEnum[15 + 1];

        /// <summary>
        /// Rows that Setup added in code. They are tracked so the next Setup can detach their
        /// events and remove them before it adds new rows, which keeps repeated UpdateData calls
        /// from duplicating rows.
        /// </summary>
        private System.Collections.Generic.List<SynchroStudio.Common.UI.Controls.SynchroGridRows.SynchroGridRow> _codeCreatedRows = new System.Collections.Generic.List<SynchroStudio.Common.UI.Controls.SynchroGridRows.SynchroGridRow>();

        public TVolumeBalance()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the form is created, initializes properties, sets up propertyGrid and defaults propFormProject/nodeId.
        /// </summary>
        public void FormCreate(Object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            ob = new SynchroGridPropViewModel<VolumeBalanceViewModel, PropFormGroupViewModel>(this, DataChanged);

            PropFormProject = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            // Clears the U-turn flags for approaches 1 to 9. While a flag is false, an unlaned
            // U-turn with zero volume gets no column in SetupColumnsD and no row in Setup.
            for (int apprchindex = 1; apprchindex <= 9; apprchindex++)
            {
                ob.ToAddUTurns[apprchindex] = false;
            }
            
            SetupGrid(PropertyGrid, false);
            // Node id 0 until show assigns the approach's destination node.
            PropFormNodeId = 0;
        }

        public void FormShow(Object Sender, RoutedEventArgs e)
        {
            PropertyGrid.Focus();
        }

        public void FormClose(Object Sender , System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Saves only on the transition to false, not on the transition to true.
            if (!(bool)e.NewValue)
            {
                SaveData();
            }
        }

        /// <summary>
        /// Resets the form to default weights. The sink weight factor and every existing lane group
        /// weight factor for destinations 1 to 9 go to 100, OD flows are recalculated, and the grid
        /// is rebuilt.
        /// </summary>
        public void DefaultClick(object Sender, RoutedEventArgs e)
        {
            int apid = 0;
            DirectionEnum apDir = DirectionEnum.LN_NONE;
            TSApproach approach = (TSApproach) ((TCNetwork)this.PropFormProject.ActiveNetwork).NetNode(PropFormNodeId).mApproachs[PropFormApproachId];

            for (apid = 1; apid <= 9; apid++)
            {
                approach.approachScenario.sinkWtFact[apid] = 100;

                // Walks every direction from LN_U_TURN to LN_RIGHT_TURN_2 by byte value;
                // directions with no lane group (null) are skipped.
                for (apDir = DirectionEnum.LN_U_TURN; (byte)apDir <= (byte)DirectionEnum.LN_RIGHT_TURN_2; apDir = (DirectionEnum)((byte)apDir + 1))
                {
                    if (approach.lngrps[(byte)apDir] != null)
                    {
                        approach.lngrps[(byte)apDir].laneGroupScenario.wtFact[apid] = 100;
                    }
                }
            }

            // Recomputes origin-destination flows from the new weights before UpdateData
            // redisplays them.
            approach.CalcODVolFlows(true);

            UpdateData();
        }

        public override void FormKeyDown(Object Sender, System.Windows.Input.KeyEventArgs e)
        {
            System.Windows.Controls.Control Sel = new System.Windows.Controls.Control();
            base.FormKeyDown(Sender, e);
            // Pressing A writes the focused control's type name and width to the project error
            // log; other keys only reach the base handler.
            if (e.Key == System.Windows.Input.Key.A)
            {
                Sel = System.Windows.Input.FocusManager.GetFocusedElement(this) as System.Windows.Controls.Control;
                if (Sel != null)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError("focus", Sel.GetType().Name);
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError("focus", "w:" + GrapHelpUnitUnit.dStr((Int32)Sel.Width));
                }
            }
        }

        /// <summary>
        /// Builds the grid columns for the current approach. Column 0 is Total, column 1 is Sink,
        /// column 2 is the approach total, and one column follows for each lane group in direction
        /// order. Columns beyond the last used one are removed.
        /// </summary>
        private void SetupColumnsD()
        {
            TCNode node = null;
            DirectionEnum apDir = DirectionEnum.LN_NONE;
            TCLaneGroup LnGrp;
            TCApproach approach;
            int Column = 0;
            int apId = 0;

            Column = 0;
            apId = PropFormApproachId;
            node = ((TCNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);

            // An approach with no adjacent node gets no columns; colNumLGs and colLGs keep the
            // values from the previous call.
            if (node.GetAdjacentNodeId(apId) == 0)
            {
                return;
            }
            approach = node.mApproachs[apId];

            this.ob.SetupTypedColumn<VolumeBalanceTotalViewModel>(Column, node, apId, DirectionEnum.LN_NONE, "Total", -1);
            (this.ob.ItemsSource[Column] as VolumeBalanceViewModel).Parent = this;
            Column = Column + 1;
            // Icon offsets shift approach ids above 5 down by one. For example, apId 4 maps to
            // start + 4, while both 5 and 6 map to start + 5.
            this.ob.SetupTypedColumn<VolumeBalanceSinkViewModel>(Column, node, apId, DirectionEnum.LN_NONE, "Sink", apId > 5 ? SynVolBalanceFrmUnit.SinkIconsStartIndex + apId - 1 : SynVolBalanceFrmUnit.SinkIconsStartIndex + apId);
            (this.ob.ItemsSource[Column] as VolumeBalanceViewModel).Parent = this;
            Column = Column + 1;
            this.ob.SetupTypedColumn<VolumeBalanceApproachTotalViewModel>(Column, node, apId, DirectionEnum.LN_NONE, GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[apId - 1] + "-Tot", apId > 5 ? SynVolBalanceFrmUnit.ApproachTotalIconsStartIndex + apId - 1 : SynVolBalanceFrmUnit.ApproachTotalIconsStartIndex + apId);
            (this.ob.ItemsSource[Column] as VolumeBalanceViewModel).Parent = this;
            Column = Column + 1;

            for (apDir = DirectionEnum.LN_U_TURN; apDir <= DirectionEnum.LN_RIGHT_TURN_2; apDir = apDir + 1)
            {
                LnGrp = approach.lngrps[(byte)apDir];
                if( LnGrp != null)
                {
                    // Skips a U-turn lane group only if it has zero specified volume, is not laned
                    // and its U-turn flag is not set; every other existing lane group gets a
                    // column.
                    if ((apDir == DirectionEnum.LN_U_TURN) && (LnGrp.GetVolSpec(new SetOf<sVolAdjustsEnum>(sVolAdjustsEnum.adjVolume)) == 0) && !approach.IsLaned(apDir) && !ob.ToAddUTurns[apId])
                    {
                        continue;
                    }
                    this.ob.SetupTypedColumn<VolumeBalanceLaneGroupViewModel>(Column, node, apId, apDir, GrapHelpUnitUnit.MovementStr(apId, apDir), GrapHelpUnitUnit.MovementBmpGlyphIdSVG(apId, LnGrp.mDestinationApproachId));
                    (this.ob.ItemsSource[Column] as VolumeBalanceViewModel).Parent = this;
                    Column = Column + 1;
                    // Column is incremented first, so the first lane group's direction is stored
                    // at index 4 and the indices stay in step with the col values that DataChanged
                    // passes to GetColLG.
                    colLGs[Column] = LnGrp.mLaneGroupDirection;
                }
            }
            colNumLGs = Column - 3;

            // Drops any columns left over from an earlier setup with more lane groups.
            this.ob.RemoveUnusedColumns(Column, 0);
        }

        protected override void Loaded() { }

        /// <summary>
        /// Recomputes the balance totals. For example, with a lane group total of 500, Up 400 and
        /// PercMidBlock 10: Mid = max(50, 100) = 100, Tot = 500 and Sink = 0. With Up 600: Mid =
        /// max(50, -100) = 50, Tot = 650 and Sink = 150.
        /// </summary>
        public override void DataChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            TCApproach approach = null;
            int tot = 0;
            int col = 0;
            int r = 1;

            approach = ((TCNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId).mApproachs[PropFormApproachId];

            tot = 0;
            // Sums the specified volume of each lane group column, starting at ColToVol1 and
            // covering colNumLGs columns.
            for (col = SynVolBalanceFrmUnit.ColToVol1; col <= SynVolBalanceFrmUnit.ColToVol1 + colNumLGs - 1; col++)
            {
                TSLaneGroup LnGrp = GetColLG(col);
                tot = tot + LnGrp.GetVolSpec(new SetOf<sVolAdjustsEnum>(sVolAdjustsEnum.adjVolume));
            }

            Up = 0;
            for (r = 0; r <= rowNumLGs - 1; r++)
            {
                // Volume rows sit at even offsets from rowFromVol1, and each one is followed by
                // its weight row, so r*2 skips the weight rows.
                TSLaneGroup LnGrp = GetRowLG((r * 2) + SynVolBalanceFrmUnit.rowFromVol1);
                Up = Up + LnGrp.GetVolSpec(new SetOf<sVolAdjustsEnum>(sVolAdjustsEnum.adjVolume));
            }

            // MulDiv takes the PercMidBlock percentage of tot. Math.Max keeps Mid at least tot -
            // Up, so that Tot never falls below tot and Sink is never negative.
            this.Mid = Math.Max(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.MulDiv(tot, approach.approachScenario.PercMidBlock, 100), tot - Up);
            this.Tot = Up + Mid;
            this.Sink = Tot - tot;
            ((TSApproach)(((TCNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId).mApproachs[PropFormApproachId])).CalcODVolFlows(true);

            // Pushes the new totals and flows into every column view model. rowVolBalance tells
            // each one where the code-created rows end.
            foreach (var item in ob.ItemsSource)
            {
                (item as VolumeBalanceViewModel).UpdateCollections(rowVolBalance);
            }
        }

        /// <summary>
        /// Resolves the lane group behind a grid row from the node, approach and direction that
        /// Setup stored for that row index.
        /// </summary>
        public TSLaneGroup GetRowLG(int r)
        {
            return (TSLaneGroup)(((TCNetwork)PropFormProject.ActiveNetwork).NetNode(rowIs[r]).GetLG(rowDs[r], rowLGs[r]));
        }

        /// <summary>
        /// Resolves a column's lane group on the current node and approach from the direction that
        /// SetupColumnsD stored for that column.
        /// </summary>
        public TSLaneGroup GetColLG(int r)
        {
            return (TSLaneGroup)(((TCNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId).GetLG(PropFormApproachId, colLGs[r]));
        }

        public void PropEnterGrid(Object Sender)
        {
            SaveData();
        }

        protected override void FormPrepare() { }

        /// <summary>
        /// Rebuilds columns and rows, recomputes totals, then rebinds and restyles the grid. It is
        /// called from show and after the weights are reset to defaults.
        /// </summary>
        public override void UpdateData()
        {
            Setup();
            DataChanged(this, null);
            this.PropertyGrid.ItemsSource = ob.ItemsSource;
            this.PropertyGrid.GroupItemsSource = ob.GroupItemsSource;
            ob.Refresh();
            PropertyGrid.RefreshCellStyles();
        }

        /// <summary>
        /// Builds the columns, tags the fixed upstream and midblock rows with icon indices, and
        /// then rebuilds the code-created rows. Each qualifying movement at the next intersection
        /// that leads into this approach gets a volume row and a weight row, and the lane group for
        /// both rows is recorded in rowLGs, rowDs and rowIs.
        /// </summary>
        public void Setup()
        {
            TCNode node;
            DirectionEnum apDir2 = DirectionEnum.LN_NONE;
            int r = 0;
            int nextApId = 0;
            TCNode node2;
            TSLaneGroup LnGrp;
            int ap;

            try
            {
                SetupColumnsD();
                // Uses the same approach-id shift as the column icons, so ids 5 and 6 map to the
                // same offset.
                this.PropertyGrid.Rows[SynVolBalanceFrmUnit.rowFromUp].Tag = PropFormApproachId > 5 ? SynVolBalanceFrmUnit.UpstreamIconsStartIndex + PropFormApproachId - 1 : SynVolBalanceFrmUnit.UpstreamIconsStartIndex + PropFormApproachId;
                this.PropertyGrid.Rows[SynVolBalanceFrmUnit.rowFromUpWt].Tag = -2;
                this.PropertyGrid.Rows[SynVolBalanceFrmUnit.rowMidblock].Tag = PropFormApproachId > 5 ? SynVolBalanceFrmUnit.MidblockIconsStartIndex + PropFormApproachId - 1 : SynVolBalanceFrmUnit.MidblockIconsStartIndex + PropFormApproachId;
                this.PropertyGrid.Rows[SynVolBalanceFrmUnit.rowMidblockWt].Tag = -2;
                node = ((TCNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
                // nextApId receives the approach id on the next intersection that leads back into
                // this one; the movements on the rows are the ones that go toward it.
                node2 = ((TCNetwork)PropFormProject.ActiveNetwork).NetNode(node.FindNextIntersection(PropFormApproachId, ref nextApId, true));
                
                if (node2 == null)
                {
                    // With no next intersection, the method returns before any rows are rebuilt,
                    // so the code-created rows and the row counters keep whatever the previous
                    // call left.
                    return;
                }
                
                r = SynVolBalanceFrmUnit.rowFromVol1;
                
                foreach (var row in this._codeCreatedRows)
                {
                    row.ClearEvents();
                    this.PropertyGrid.Rows.Remove(row);
                }

                this._codeCreatedRows.Clear();
                // Visits the eight positions counted from nextApId through LeftApproachByEights,
                // from 8 down to 1, which fixes the order of the rows in the grid.
                for (int col = 8; col >= 1; col += -1)
                {
                    ap = GrapHelpUnitUnit.LeftApproachByEights(nextApId, col);
                    // Positions without an adjacent node are skipped, as are approaches that have
                    // no movement toward nextApId.
                    if (node2.GetAdjacentNodeId(ap) != 0)
                    {
                        apDir2 = node2.mApproachs[ap].FindDirectionToApproach(nextApId);
                        if (apDir2 != DirectionEnum.LN_NONE)
                        {
                            LnGrp = (TSLaneGroup)(node2.GetLG(ap, apDir2));
                            // Same U-turn rule as the columns: a zero-volume, unlaned U-turn is
                            // left out unless this approach's U-turn flag is set.
                            if ((apDir2 != DirectionEnum.LN_U_TURN) || (LnGrp.laneGroupScenario.mLaneGroupVolume != 0) || node2.mApproachs[ap].IsLaned(apDir2) || ob.ToAddUTurns[PropFormApproachId])
                            {
                                var rowTraffUp = new SynchroStudio.Common.UI.Controls.SynchroGridRows.NumberSynchroGridRow()
                                {
                                    FieldName = $"FromVolRow[{r}]",
                                    MinValue = 0,
                                    MaxValue = 20000,
                                    RowLabel = "From " + GrapHelpUnitUnit.MovementStr(ap, apDir2) + " Volume",
                                    Tag = GrapHelpUnitUnit.MovementBmpGlyphIdSVG(ap, LnGrp.mDestinationApproachId)
                                };
                                rowTraffUp.CellUpdateStyle += ReadonlyIfApproachTotal;
                                rowTraffUp.RowTooltip = SynchroGridRowHelper.GetRowToolTip("Traffic from upstream " + GrapHelpUnitUnit.MovementStr(ap, apDir2) + " for each destination.", rowTraffUp);
                                // The volume row's index records its lane group so GetRowLG can
                                // find it.
                                rowLGs[r] = LnGrp.mLaneGroupDirection;
                                rowDs[r] = LnGrp.mLaneGroupApproachId;
                                rowIs[r] = LnGrp.mLaneGroupNodeId;
                                this._codeCreatedRows.Add(rowTraffUp);
                                this.PropertyGrid.Rows.Add(rowTraffUp);
                                r = r + 1;
                                // r has already moved on, so the weight row's FieldName and its
                                // stored lane group use the next index, which keeps the pairs at
                                // consecutive rows.
                                var rowWeightUp = new SynchroStudio.Common.UI.Controls.SynchroGridRows.DecimalSynchroGridRow()
                                {
                                    FieldName = $"WtFactRow[{r}]",
                                    MinValue = 0,
                                    MaxValue = 300,
                                    DecimalPlaces = 2,
                                    RowLabel = "From " + GrapHelpUnitUnit.MovementStr(ap, apDir2) + " Weight",
                                    Tag = -2
                                };

                                rowWeightUp.CellUpdateStyle += DisableIfWeightTotal;
                                rowWeightUp.CellUpdateStyle += ReadonlyIfApproachTotal;
                                rowWeightUp.RowTooltip = SynchroGridRowHelper.GetRowToolTip("Weight Factor from " + GrapHelpUnitUnit.MovementStr(ap, apDir2) + " to each destination.", rowWeightUp);
                                rowLGs[r] = LnGrp.mLaneGroupDirection;
                                rowDs[r] = LnGrp.mLaneGroupApproachId;
                                rowIs[r] = LnGrp.mLaneGroupNodeId;
                                this._codeCreatedRows.Add(rowWeightUp);
                                this.PropertyGrid.Rows.Add(rowWeightUp);
                                r = r + 1;
                            }
                        }
                    }
                }

                // Each included movement added exactly two rows, so halving the count gives the
                // number of upstream lane groups. For example, three movements give r =
                // rowFromVol1 + 6 and rowNumLGs = 3.
                this.rowNumLGs = (r - SynVolBalanceFrmUnit.rowFromVol1) / 2;
                this.rowVolBalance = r;
                node = ((TCNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
                ((TSApproach)(node.mApproachs[PropFormApproachId])).CalcODVolFlows(true);
            }
            catch ( Exception e )
            {
                // Any failure during setup is passed to the project's exception handling as an
                // error, attributed to TVolumeBalance.Setup.
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, e.Message, "TVolumeBalance.Setup", SynchroStudioCore.Common.SupportClasses.TExceptionLevel.elError, "Main");
            }
        }

        /// <summary>
        /// Makes only lane group columns editable; Total, Sink and approach-total cells are
        /// read-only.
        /// </summary>
        protected void LinkTotalRowChangeStyle(object sender, SynchroStudio.Common.UI.Controls.SynchroGridRows.SynchroGridUpdateStyleEventArgs e)
        {
            if (e.ColumnData is PropFormViewModelBase && (e.ColumnData is VolumeBalanceLaneGroupViewModel))
            {
                e.IsReadOnly = false;
            }
            else
            {
                e.IsReadOnly = true;
            }
        }

        /// <summary>
        /// The approach-total column is read-only. Total and approach-total cells are disabled.
        /// Cells whose column data is not a PropFormViewModelBase keep their style unchanged.
        /// </summary>
        protected void MidblockWtUpdateStyle(object sender, SynchroStudio.Common.UI.Controls.SynchroGridRows.SynchroGridUpdateStyleEventArgs e)
        {
            if (e.ColumnData is PropFormViewModelBase)
            {
                //approach total column should be readonly
                if (e.ColumnData is VolumeBalanceApproachTotalViewModel)
                    e.IsReadOnly = true;
                else
                    e.IsReadOnly = false;

                //total and approach total columns should not have any value
                if (e.ColumnData is VolumeBalanceTotalViewModel || e.ColumnData is VolumeBalanceApproachTotalViewModel)
                {
                    e.IsEnabled = false;
                }
                else
                {
                    e.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Attached to every code-created row, so the approach-total column cannot be edited on
        /// those rows.
        /// </summary>
        protected void ReadonlyIfApproachTotal(object sender, SynchroStudio.Common.UI.Controls.SynchroGridRows.SynchroGridUpdateStyleEventArgs e)
        {
            //approach total column should be readonly
            if (e.ColumnData is PropFormViewModelBase && e.ColumnData is VolumeBalanceApproachTotalViewModel)
            {
                e.IsReadOnly = true;
            }
            else
            {
                e.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Attached to the weight rows: the Total and approach-total columns are disabled, and so
        /// is any cell whose column data is not a PropFormViewModelBase.
        /// </summary>
        protected void DisableIfWeightTotal(object sender, SynchroStudio.Common.UI.Controls.SynchroGridRows.SynchroGridUpdateStyleEventArgs e)
        {
            //total and approach total columns should not have any value
            if (e.ColumnData is PropFormViewModelBase && !(e.ColumnData is VolumeBalanceTotalViewModel) && !(e.ColumnData is VolumeBalanceApproachTotalViewModel))
            {
                e.IsEnabled = true;
            }
            else
            {
                e.IsEnabled = false;
            }
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwVolBalance;
        }

        /// <summary>
        /// Asks the user to confirm first. On OK, the form is bound to the approach's destination
        /// node and approach id, filled and shown modally. The form is closed afterward whether or
        /// not the user confirmed.
        /// </summary>
        public void show(TSNetwork a_net, TSApproach apprch, System.Windows.Window owner)
        {
            string warningMsg = "In most cases Volume Balancing is not needed.\n" +
"Volume Balancing is normally only used on short links and inside freeway interchanges.";

            if (SynCustMessage.MessageDlgAsk(warningMsg, TMsgDlgType.mtInformation, new SetOf<TMsgDlgBtn>(TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel), 0, "VolBalance") == System.Windows.MessageBoxResult.OK)
            {
                PropFormProject = (TSProject)a_net.project;
                PropFormApproachId = apprch.mApproachId;
                PropFormNodeId = apprch.mAppDestinNodeId;
                UpdateData();
                this.ShowDialog(owner);
            }

            Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

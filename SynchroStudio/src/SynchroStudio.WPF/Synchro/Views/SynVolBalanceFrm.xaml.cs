/*
 * Implements a grid form that balances the traffic arriving on one approach of a node. Its columns
 * are the approach's lane groups plus Total, Sink and approach-total columns. Its rows are a fixed
 * header block plus a volume and weight row pair for each upstream movement at the next
 * intersection. show asks the user to confirm and sets the node and approach; UpdateData then
 * rebuilds columns and rows through Setup, recomputes Up, Mid, Tot and Sink in DataChanged, and
 * rebinds the grid. The key arrays rowLGs, rowDs, rowIs and colLGs are filled during setup and
 * read back by GetRowLG and GetColLG, so setup must run before DataChanged.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using static SynchroStudio.Synchro.Views.SynVolBalanceFrmUnit;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynVolBalanceFrm : PropertyForm
    {
        /// <summary>
        /// Balance figures recomputed by DataChanged: Up sums the upstream row volumes, Mid is the
        /// midblock share, Tot is Up + Mid, and Sink is the part of Tot not taken by the approach's
        /// lane groups.
        /// </summary>
        public int Mid { get; private set; } 
        public int Tot { get; private set; }
        public int Up { get; private set; }
        public int Sink { get; private set; }
        internal bool FocusInTimings;
        /// <summary>
        /// Number of upstream volume/weight row pairs built by Setup; DataChanged reads rows
        /// rowFromVol1, +2, +4 and so on for this many pairs.
        /// </summary>
        internal int rowNumLGs; 
        /// <summary>
        /// Grid index just past the last code-created row; passed to each column view model's
        /// UpdateCollections.
        /// </summary>
        internal int rowVolBalance;
        /// <summary>
        /// Number of lane-group columns built by SetupColumnsD; their directions sit in colLGs
        /// starting at slot ColToVol1.
        /// </summary>
        internal int colNumLGs;

        /// <summary>
        /// Rows added by Setup, kept so the next Setup can detach their events and remove them
        /// before building new ones.
        /// </summary>
        List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        /// <summary>
        /// Lane group key (direction, approach id, node id) indexed by grid row; at most eight
        /// upstream movements fill rows 5 to 20, which fits the 30 slots.
        /// </summary>
        internal DirectionEnum[] rowLGs = new DirectionEnum[30];
        internal int[] rowDs = new int[30];
        internal int[] rowIs = new int[30];
        /// <summary>
        /// Lane group direction per column slot; SetupColumnsD stores each direction after
        /// incrementing its counter, so the first lane-group column (grid column 3) lands in slot
        /// 4, matching ColToVol1.
        /// </summary>
        internal DirectionEnum[] colLGs = new DirectionEnum[16];

        public SynVolBalanceFrm()
        {
            InitializeComponent();
        }

        public void FormCreate(Object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);
            // DataChanged is handed to the view model as its change callback, so edits in the grid
            // recompute the balance.
            PropertyFormViewModel  = new SynchroGridPropViewModel<VolumeBalanceViewModel, PropFormGroupViewModel>(this, this.DataChanged);
            
            this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            // ToAddUTurns slots 1 to 9 start false, so U-turn columns and rows appear only if they
            // carry volume or are laned.
            for (int i = 1; i <= 9; i++)
            {
                PropertyFormViewModel!.ToAddUTurns[i] = false;              
            }

            this.SetupGrid(this.PropertyGrid, false);
            // Node id stays 0 until show sets the real node.
            this.PropFormNodeId = 0;
        }//end FormCreate

        public void FormShow(Object Sender, RoutedEventArgs e)
        {
            this.PropertyGrid.Focus();
        }//end FormShow

        public void FormClose(Object Sender, DependencyPropertyChangedEventArgs e)
        {
            // Saves only when the watched boolean property changes to false; a change to true does
            // nothing.
            if (!Convert.ToBoolean(e.NewValue))
            {
                this.SaveData();
            }
        }//end FormClose

        /// <summary>
        /// Resets slots 1 to 9 of the approach's sink weight and of each existing lane group's
        /// weight (directions 1 to 6) to 100. It then recomputes the origin-destination flows
        /// before rebuilding the grid, so the grid shows the new split.
        /// </summary>
        public void DefaultClick(Object Sender, RoutedEventArgs e)
        {
            int i = 0;
            DirectionEnum apDir=default;
            SynApproach apDest = (SynApproach)((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId).mApproachs[this.PropFormApproachId];
            for (i = 1; i <= 9; i++)
            {
                ((CoreApproach)apDest).approachScenario.sinkWtFact[i] = 100;
                for (apDir = (DirectionEnum)1; (int)apDir <= 6; apDir = (DirectionEnum)(byte)((byte)apDir + (byte)1))
                {
                    // Directions without a lane group are skipped.
                    if (((CoreApproach)apDest).lngrps[(int)(byte)apDir] != null)
                    {
                        ((CoreApproach)apDest).lngrps[(int)(byte)apDir].laneGroupScenario.wtFact[i] = 100;
                    }
                }

            }
            apDest.CalcODVolFlows(true);
            this.UpdateData();
        }//end DefaultClick

        /// <summary>
        /// Pressing A logs the focused control's type name and width to the project error log;
        /// other keys only reach the base handler.
        /// </summary>
        public override void FormKeyDown(Object Sender, KeyEventArgs e)
        {
            System.Windows.Controls.Control focusedControl = new System.Windows.Controls.Control();
            base.FormKeyDown(Sender, e);
            if (e.Key == Key.A)
            {
                focusedControl = FocusManager.GetFocusedElement(this) as System.Windows.Controls.Control;
                if ((focusedControl != null))
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError("focus", focusedControl.GetType().Name);
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError("focus", "w:" + GrapHelpUnitUnit.dStr((int)focusedControl.Width));
                }

            }

        }

        /// <summary>
        /// Builds the columns for the current approach: Total at 0, Sink at 1, approach total at 2,
        /// then one column per existing lane group in direction order 1 to 6. Columns left over
        /// from a previous build are removed.
        /// </summary>
        private void SetupColumnsD()
        {
            CoreNode apNode;
            DirectionEnum apDir=default;
            CoreLaneGroup apLaneg;
            CoreApproach apDest;
            int apNxt = 0;
            int firstData=0;
            firstData = 0;
            apNxt = this.PropFormApproachId;
            apNode = ((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(this.PropFormNodeId);
            // An approach with no adjacent node gets no columns at all.
            if (apNode.GetAdjacentNodeId(apNxt) == 0)
            {
                return;
            }
            apDest = apNode.mApproachs[apNxt];
            PropertyFormViewModel.SetupTypedColumn<VolumeBalanceTotalViewModel>(firstData, 
                ((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(PropFormNodeId), apNxt, default(DirectionEnum), "Total", -1);
            (PropertyFormViewModel.ItemsSource[firstData] as VolumeBalanceViewModel)!.Parent = this;
            firstData++;
            // Icon index shifts down by one above approach 5, e.g. approach 3 gives 113 + 3 = 116,
            // and approach 7 gives 113 + 7 - 1 = 119.
            PropertyFormViewModel.SetupTypedColumn<VolumeBalanceSinkViewModel>(firstData, 
                ((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(PropFormNodeId), apNxt, default(DirectionEnum), "Sink",
                (apNxt>5 ? SinkIconsStartIndex+apNxt-1 : SinkIconsStartIndex+apNxt));
            (PropertyFormViewModel.ItemsSource[firstData] as VolumeBalanceViewModel)!.Parent = this;
            firstData++;

            PropertyFormViewModel.SetupTypedColumn<VolumeBalanceApproachTotalViewModel>(firstData, 
                ((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(PropFormNodeId), apNxt, default(DirectionEnum), GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[apNxt - 1] + "-Tot", 
                (apNxt>5 ?  ApproachTotalIconsStartIndex+apNxt-1 : ApproachTotalIconsStartIndex+apNxt));
            (PropertyFormViewModel.ItemsSource[firstData] as VolumeBalanceViewModel)!.Parent = this;
            firstData++;
            for (apDir = (DirectionEnum)1; (int)apDir <= 6; apDir = (DirectionEnum)(byte)((byte)apDir + (byte)1))
            {
                apLaneg = apDest.lngrps[(int)(byte)apDir];
                if (apLaneg != null)
                {
                    // A U-turn column is kept only if it has input volume, is laned, or U-turns
                    // were requested for this approach.
                    if ((apDir == DirectionEnum.UTurn))
                    {
                        CoreLaneGroup laneGroup = apLaneg;
                        SetOf<sVolAdjustsEnum> volAdjusts = new SetOf<sVolAdjustsEnum>();
                        volAdjusts.Add(sVolAdjustsEnum.vaIn);
                        if ((laneGroup.GetVolSpec(volAdjusts) == 0) 
                            && !apDest.IsLaned(apDir) && !this.PropertyFormViewModel.ToAddUTurns[apNxt])
                        {
                            continue;
                        }
                    }

                    PropertyFormViewModel.SetupTypedColumn<VolumeBalanceLaneGroupViewModel>(firstData, 
                        ((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(PropFormNodeId), apNxt, apDir,
                        GrapHelpUnitUnit.MovementStr(apNxt, apDir),
                        GrapHelpUnitUnit.MovementBmpGlyphIdSVG(apNxt, apLaneg.mDestinationApproachId));
                    (PropertyFormViewModel.ItemsSource[firstData] as VolumeBalanceViewModel)!.Parent = this;
                    firstData++;
                    // Stored after the increment, so the slot is one past the column's grid index.
                    colLGs[firstData] = apLaneg.mLaneGroupDirection;
                }
            }
            // Three fixed columns precede the lane groups, e.g. four lane groups leave firstData
            // at 7 and colNumLGs at 4.
            colNumLGs = firstData - 3;
            PropertyFormViewModel.RemoveUnusedColumns(firstData, 0);
            
        }

        protected override void Loaded()
        {
        }

        /// <summary>
        /// CSum is the input volume of the lane-group columns and Up the input volume of the
        /// upstream rows. Mid is the larger of PercMidBlock percent of CSum and CSum - Up, so Tot
        /// never falls below CSum and Sink is never negative. Example: CSum 1000, PercMidBlock 10
        /// and Up 800 give Mid = max(100, 200) = 200, Tot 1000, Sink 0; with Up 1200 they give Mid
        /// 100, Tot 1300, Sink 300.
        /// </summary>
        public override  void DataChanged(Object sender, PropertyChangedEventArgs e)
        {
            CoreApproach apDest;
            int CSum = 0; int j = 0;
            apDest = ((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(this.PropFormNodeId).mApproachs[this.PropFormApproachId];
            CSum = 0;
            for (j = SynVolBalanceFrmUnit.ColToVol1; j <=SynVolBalanceFrmUnit.ColToVol1+ colNumLGs - 1; j++)
            {
                var lg = this.GetColLG(j);
                var volAdjusts = new SetOf<sVolAdjustsEnum>();
                volAdjusts.Add(sVolAdjustsEnum.vaIn);
                CSum += ((CoreLaneGroup)lg).GetVolSpec(volAdjusts);
            }
            Up = 0;
            for (j = 0; j <= rowNumLGs - 1; j++)
            {
                // Volume rows sit at 5, 7, 9 and so on; the weight row after each holds the same
                // lane group key, so only one row per pair is summed.
                var lg = this.GetRowLG(j*2+5);
                var volAdjusts = new SetOf<sVolAdjustsEnum>();
                volAdjusts.Add(sVolAdjustsEnum.vaIn);
                Up += ((CoreLaneGroup)lg).GetVolSpec(volAdjusts);
            }
            Mid = Math.Max(DelphiFunctions.MulDiv(CSum, ((CoreApproach)apDest).approachScenario.PercMidBlock, 100), CSum - Up);
            Tot = Up + Mid;
            Sink = Tot - CSum;
            ((SynApproach)((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId).mApproachs[this.PropFormApproachId]).CalcODVolFlows(true);

            // Runs after CalcODVolFlows, so each column view model refreshes its collections from
            // the recomputed flows.
            foreach (var item in PropertyFormViewModel.ItemsSource)
            {
                (item as VolumeBalanceViewModel)!.UpdateCollections(this.rowVolBalance);
            }
        }
        /// <summary>
        /// Looks up the upstream lane group recorded for grid row r at node rowIs[r]; only rows
        /// filled by Setup hold a valid key.
        /// </summary>
        public SynLaneGroup GetRowLG(int r)
        {
            return (SynLaneGroup)((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(rowIs[r]).GetLG(rowDs[r], rowLGs[r]);
        }
        /// <summary>
        /// Looks up this approach's lane group for column slot r through colLGs, whose lane-group
        /// slots start at ColToVol1.
        /// </summary>
        public SynLaneGroup GetColLG(int r)
        {
            return (SynLaneGroup)((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(this.PropFormNodeId).GetLG(this.PropFormApproachId, colLGs[r]);
        }


        public void PropEnterGrid(Object Sender)
        {
            this.SaveData();
        }


        protected override void FormPrepare()
        {

        }//end FormPrepare
        /// <summary>
        /// Order matters: Setup fills the key arrays that DataChanged reads, and the grid is
        /// rebound only after the view model holds the new columns and totals.
        /// </summary>
        public override void UpdateData()
        {
            this.Setup();
            this.DataChanged(this, null);
            this.PropertyGrid.ItemsSource = PropertyFormViewModel!.ItemsSource;
            this.PropertyGrid.GroupItemsSource = PropertyFormViewModel!.GroupItemsSource;
            PropertyFormViewModel.Refresh();
            this.PropertyGrid.RefreshCellStyles();
        }//end UpdateData()

        /// <summary>
        /// Rebuilds the grid: columns via SetupColumnsD, icon tags on the fixed upstream and
        /// midblock rows, then a volume row and a weight row for each movement at the upstream
        /// intersection that flows toward this approach. Any exception is passed to
        /// CommonExceptions.PrepareAndRaiseException as critical.
        /// </summary>
        public void Setup()
        {
            CoreNode apNode;
            DirectionEnum apDir = default;
            int rowIdx = 0;
            int apProh = 0;
            int apNxt = 0;
            CoreNode arNode;
            SynLaneGroup apLaneg;
            int Side = 0;

            try
            {
                SetupColumnsD();
                this.PropertyGrid.Rows[rowFromUp].Tag = (int?)((this.PropFormApproachId > 5) ? UpstreamIconsStartIndex+this.PropFormApproachId-1 : UpstreamIconsStartIndex+this.PropFormApproachId);
                this.PropertyGrid.Rows[rowFromUpWt].Tag = (int?)(-2);
                this.PropertyGrid.Rows[rowMidblock].Tag = (int?) ((this.PropFormApproachId > 5) ? MidblockIconsStartIndex+this.PropFormApproachId-1 : MidblockIconsStartIndex+this.PropFormApproachId);
                this.PropertyGrid.Rows[rowMidblockWt].Tag = (int?)(-2);
                apNode = ((CoreNetwork)this.PropFormProject!.ActiveNetwork!).NetNode(this.PropFormNodeId);
                // Side is filled by this call and is then used as the target approach when finding
                // each movement's direction at arNode.
                arNode = ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(apNode!.FindNextIntersection(this.PropFormApproachId, ref Side, true));
                // Without an upstream intersection, this returns before the rows from the previous
                // Setup are removed and before any row key is updated.
                if (arNode == null)
                {
                    return;
                }
                rowIdx = rowFromVol1;
                // Old rows are detached and removed first so repeated UpdateData calls do not
                // stack duplicate rows.
                foreach (var row in _codeCreatedRows)
                {
                    row.ClearEvents();
                    this.PropertyGrid.Rows.Remove((SynchroGridRow)row);
                }
                _codeCreatedRows.Clear();
                // Scans approach positions 8 down to 1 relative to Side; this order sets the row
                // order.
                for (apProh = 8; apProh >= 1; apProh--)
                {      
                   apNxt = GrapHelpUnitUnit.LeftApproachByEights(Side, apProh);
                    if (arNode!.GetAdjacentNodeId(apNxt) != 0)
                    {
                        apDir = arNode.mApproachs[apNxt].FindDirectionToApproach(Side);
                        // Direction 0 means that approach has no movement toward Side.
                        if ((int)apDir != 0)
                        {
                            apLaneg = (SynLaneGroup)arNode.GetLG(apNxt, apDir);
                            // U-turn rows follow the same rule as U-turn columns, but they test
                            // the lane group's stored volume.
                            if (((apDir != DirectionEnum.UTurn) || (((CoreLaneGroup)apLaneg).laneGroupScenario.mLaneGroupVolume != 0) 
                                || arNode!.mApproachs[apNxt].IsLaned(apDir) || this.PropertyFormViewModel.ToAddUTurns[this.PropFormApproachId]))
                            {
                                // FieldName carries the row's own grid index; volumes are limited
                                // to 0 to 20000.
                                NumberSynchroGridRow numberSynchroGridRow = new NumberSynchroGridRow()
                                {
                                    FieldName = $"FromVolRow[{rowIdx}]", 
                                    MinValue = 0, 
                                    MaxValue = 20000, 
                                    RowLabel = "From " + GrapHelpUnitUnit.MovementStr(apNxt, apDir) + " Volume",
                                    Tag = GrapHelpUnitUnit.MovementBmpGlyphIdSVG(apNxt, ((CoreLaneGroup)apLaneg).mDestinationApproachId)
                                };
                                numberSynchroGridRow.CellUpdateStyle += ReadonlyIfApproachTotal;
                                numberSynchroGridRow.RowTooltip = SynchroGridRowHelper.GetRowToolTip("Traffic from upstream " + GrapHelpUnitUnit.MovementStr(apNxt, apDir) + " for each destination.", numberSynchroGridRow);
                                // Both rows of a pair record the same lane group key, so GetRowLG
                                // works from either index.
                                rowLGs[rowIdx] = ((CoreLaneGroup)apLaneg).mLaneGroupDirection;
                                rowDs[rowIdx] = ((CoreLaneGroup)apLaneg).mLaneGroupApproachId;
                                rowIs[rowIdx] = ((CoreLaneGroup)apLaneg).mLaneGroupNodeId;
                                _codeCreatedRows.Add(numberSynchroGridRow);
                                this.PropertyGrid.Rows.Add((SynchroGridRow)numberSynchroGridRow);
                                rowIdx++;

                                // The weight row's FieldName uses the already incremented index,
                                // which is its own grid row; weights range 0 to 300 with two
                                // decimals.
                                DecimalSynchroGridRow decimalSynchroGridRow = new DecimalSynchroGridRow()
                                {
                                    FieldName = $"WtFactRow[{rowIdx}]", 
                                    MinValue = 0,
                                    MaxValue = 300, 
                                    DecimalPlaces = 2, 
                                    RowLabel = "From " + GrapHelpUnitUnit.MovementStr(apNxt, apDir) + " Weight",
                                    Tag = -2
                                };
                                decimalSynchroGridRow.CellUpdateStyle += DisableIfWeightTotal;
                                decimalSynchroGridRow.CellUpdateStyle += ReadonlyIfApproachTotal;
                                decimalSynchroGridRow.RowTooltip = SynchroGridRowHelper.GetRowToolTip("Weight Factor from " + GrapHelpUnitUnit.MovementStr(apNxt, apDir) + " to each destination.", decimalSynchroGridRow);
                                
                                rowLGs[rowIdx] = ((CoreLaneGroup)apLaneg).mLaneGroupDirection;
                                rowDs[rowIdx] = ((CoreLaneGroup)apLaneg).mLaneGroupApproachId;
                                rowIs[rowIdx] = ((CoreLaneGroup)apLaneg).mLaneGroupNodeId;
                                _codeCreatedRows.Add(decimalSynchroGridRow);
                                this.PropertyGrid.Rows.Add((SynchroGridRow)decimalSynchroGridRow);
                                rowIdx++;
                            }
                        }
                    }
                }
                // Rows come in pairs, e.g. three movements leave rowIdx at 11 and give rowNumLGs =
                // (11 - 5) / 2 = 3.
                rowNumLGs = (rowIdx - rowFromVol1) / 2;
                rowVolBalance = rowIdx;
                apNode = ((CoreNetwork)this.PropFormProject.ActiveNetwork!).NetNode(this.PropFormNodeId);
                ((SynApproach)apNode.mApproachs[this.PropFormApproachId]).CalcODVolFlows(true);
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel!, e.Message, "SynVolBalanceFrm.Setup", TExceptionLevel.Critical, "Main");
            }
        }

        /// <summary>
        /// Only lane-group columns are editable; every other column, including column data that is
        /// not a view model, is read-only.
        /// </summary>
        protected void LinkTotalRowChangeStyle(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if ((e.ColumnData is PropFormViewModelBase))
            {
                if (e.ColumnData is VolumeBalanceLaneGroupViewModel)
                {
                    e.IsReadOnly = false;
                    return;
                }
            }
            e.IsReadOnly = true;
           
        }
        /// <summary>
        /// The approach-total column is read-only, and Total and approach total are disabled; other
        /// view-model columns are editable and enabled. Column data that is not a
        /// PropFormViewModelBase leaves the style unchanged.
        /// </summary>
        protected void MidblockWtUpdateStyle(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if ((e.ColumnData is PropFormViewModelBase))
            {
                if ((e.ColumnData is VolumeBalanceApproachTotalViewModel))
                    e.IsReadOnly= true;
                else
                    e.IsReadOnly= false;
                if ((e.ColumnData is VolumeBalanceTotalViewModel)
                    || (e.ColumnData is VolumeBalanceApproachTotalViewModel))
                    e.IsEnabled = false;
                else
                {
                    e.IsEnabled = true;
                }
               
            }
           
        }
        /// <summary>
        /// Makes only the approach-total column read-only; all others, including column data that
        /// is not a view model, become editable.
        /// </summary>
        protected void ReadonlyIfApproachTotal(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if ((e.ColumnData is PropFormViewModelBase))
            {
                if ((e.ColumnData is VolumeBalanceApproachTotalViewModel))
                {
                    e.IsReadOnly = true;
                    return;
                }
            }
            e.IsReadOnly = false;
        }

        /// <summary>
        /// Disables the Total and approach-total columns and any cell whose column data is not a
        /// PropFormViewModelBase, and enables the rest. Weight rows attach this handler together
        /// with ReadonlyIfApproachTotal.
        /// </summary>
        protected void DisableIfWeightTotal(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if ((e.ColumnData is PropFormViewModelBase))
            {
                if ((e.ColumnData is VolumeBalanceTotalViewModel)
                    || (e.ColumnData is VolumeBalanceApproachTotalViewModel))
                {
                    e.IsEnabled= false;
                    return;
                }
                e.IsEnabled = true;
                return;
            }
            e.IsEnabled = false;
        }
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.wVolBalance;
        }

        /// <summary>
        /// Asks for confirmation first; on OK it points the form at the approach's destination node
        /// and approach id, rebuilds the grid and shows it modally. Close runs either way, after
        /// the dialog returns or at once on Cancel.
        /// </summary>
        public void show(SynchroStudioCore.Synchro.SynNetwork a_net, SynApproach apprch, Window owner)
        {
            var message = "In most cases Volume Balancing is not needed.\n" +
                "Volume Balancing is normally only used on short links and inside freeway interchanges.";
            var type = TMsgDlgType.mtInformation;
            var btns = new SetOf<TMsgDlgBtn>();
            btns.Add(TMsgDlgBtn.mbOK);
            btns.Add(TMsgDlgBtn.mbCancel);
            if (SynCustMessage.MessageDlgAsk(message, type, btns, 0, "VolBalance") == MessageBoxResult.OK)
            {
                this.PropFormProject = (SynProject)a_net.project;
                this.PropFormApproachId = ((CoreApproach)apprch).mApproachId;
                this.PropFormNodeId = apprch.mAppDestinNodeId;
                UpdateData();
                ShowDialog(owner);
            }

            Close();
        }//end TSynVolBalanceFrm.show

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }//end SynVolBalanceFrm
}

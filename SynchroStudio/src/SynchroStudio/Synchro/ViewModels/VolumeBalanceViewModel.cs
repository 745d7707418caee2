using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// One column of the volume balance window (TVolumeBalance; used by the window and
    /// VolumeBalanceApproachTotalViewModel): the values of the grid's rows, one per row index. Rows
    /// SynVolBalanceFrmUnit.rowTotal..rowFromUpWt are fixed; from rowFromVol1 on, each upstream movement has a volume
    /// row (r) and a weight row (r + 1), whose upstream lane group the window gives (Parent.GetRowLG). Weights and
    /// volumes index the upstream approach (5: mid-block), as the lane group's fromVol/wtFact do.
    /// </summary>
    public class VolumeBalanceViewModel : PropFormViewModel
    {
        /// <summary>
        /// The fixed rows exist from the start, so the row properties can index them before any
        /// UpdateCollections.
        /// </summary>
        protected readonly ObservableCollection<int> _ValuesPerRow =
            new ObservableCollection<int>(new int[SynVolBalanceFrmUnit.rowFromVol1]);

        /// <summary>
        /// This is true while the model fills the values, so WatchEdits does not take them for user
        /// edits.
        /// </summary>
        private bool _updating;

        public TVolumeBalance Parent { get; set; }

        public ObservableCollection<int> FromVolRow => _ValuesPerRow;
        public ObservableCollection<int> WtFactRow => _ValuesPerRow;

        public int LinkTotalRow
        {
            get => _ValuesPerRow[SynVolBalanceFrmUnit.rowTotal];
            set => _ValuesPerRow[SynVolBalanceFrmUnit.rowTotal] = value;
        }
        public int MidblockRow
        {
            get => _ValuesPerRow[SynVolBalanceFrmUnit.rowMidblock];
            set => _ValuesPerRow[SynVolBalanceFrmUnit.rowMidblock] = value;
        }
        public int MidblockWtRow
        {
            get => _ValuesPerRow[SynVolBalanceFrmUnit.rowMidblockWt];
            set => _ValuesPerRow[SynVolBalanceFrmUnit.rowMidblockWt] = value;
        }
        public int FromUpRow
        {
            get => _ValuesPerRow[SynVolBalanceFrmUnit.rowFromUp];
            set => _ValuesPerRow[SynVolBalanceFrmUnit.rowFromUp] = value;
        }
        public int FromUpWtRow
        {
            get => _ValuesPerRow[SynVolBalanceFrmUnit.rowFromUpWt];
            set => _ValuesPerRow[SynVolBalanceFrmUnit.rowFromUpWt] = value;
        }

        /// <summary>Sizes the values to the grid's rows and clears them; the columns then fill their rows.</summary>
        public virtual void UpdateCollections(int rowsCount)
        {
            // Resizing and clearing must not be reported as edits.
            _updating = true;
            try
            {
                // The size never drops below the fixed rows, even when the grid has fewer rows.
                int count = Math.Max(rowsCount, SynVolBalanceFrmUnit.rowFromVol1);
                while (_ValuesPerRow.Count > count)
                {
                    _ValuesPerRow.RemoveAt(_ValuesPerRow.Count - 1);
                }
                for (int i = 0; i < _ValuesPerRow.Count; i++)
                {
                    _ValuesPerRow[i] = 0;
                }
                while (_ValuesPerRow.Count < count)
                {
                    _ValuesPerRow.Add(0);
                }
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>Writes a row's value as the model gives it (no edit is reported).</summary>
        protected void SetRow(int r, int value)
        {
            _updating = true;
            try
            {
                // The collection grows as needed, so a row past the last UpdateCollections size
                // can still be written.
                while (_ValuesPerRow.Count <= r)
                {
                    _ValuesPerRow.Add(0);
                }
                _ValuesPerRow[r] = value;
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>The columns that take edits report the grid's changed cells through here.</summary>
        protected void WatchEdits(Action<int, int> rowEdited)
        {
            _ValuesPerRow.CollectionChanged += (sender, e) =>
            {
                // Only a single-cell Replace outside an update counts as an edit; the Adds and
                // Removes of resizing never do.
                if (!_updating && e.Action == NotifyCollectionChangedAction.Replace && e.NewItems?.Count == 1)
                {
                    rowEdited(e.NewStartingIndex, (int)e.NewItems[0]);
                    NotifyPropertyChanged("");
                }
            };
        }

        /// <summary>The upstream approach of a volume or weight row (0 before the movement rows).</summary>
        protected int RowApproachId(int r)
        {
            if (Parent == null || r < SynVolBalanceFrmUnit.rowFromVol1)
            {
                return 0;
            }
            // A weight row maps to its volume row: rowFromVol1 + 3 and rowFromVol1 + 2 both ask
            // GetRowLG(rowFromVol1 + 2).
            return Parent.GetRowLG(r - (r - SynVolBalanceFrmUnit.rowFromVol1) % 2)?.mLaneGroupApproachId ?? 0;
        }

        protected static bool IsWeightRow(int r)
        {
            // Weight rows are the odd offsets from rowFromVol1.
            return r >= SynVolBalanceFrmUnit.rowFromVol1 && (r - SynVolBalanceFrmUnit.rowFromVol1) % 2 == 1;
        }
    }

    /// <summary>The "Total" column: the link's traffic, mid-block and upstream parts, and each upstream movement's volume.</summary>
    public class VolumeBalanceTotalViewModel : VolumeBalanceViewModel
    {
        public override void UpdateCollections(int rowsCount)
        {
            base.UpdateCollections(rowsCount);
            if (Parent == null || Approach == null)
            {
                return;
            }
            SetRow(SynVolBalanceFrmUnit.rowTotal, Parent.Tot);
            SetRow(SynVolBalanceFrmUnit.rowMidblock, Parent.Mid);
            SetRow(SynVolBalanceFrmUnit.rowFromUp, Parent.Up);
            // Only volume rows are written; weight rows keep the 0 set by the base.
            for (int r = SynVolBalanceFrmUnit.rowFromVol1; r < rowsCount; r += 2)
            {
                SetRow(r, Parent.GetRowLG(r).GetVolSpec(new SetOf<sVolAdjustsEnum>(sVolAdjustsEnum.adjVolume)));
            }
        }
    }

    /// <summary>
    /// The "Sink" column: the traffic that leaves the link before the intersection (what arrives from each upstream
    /// movement and no lane group of the approach takes), with the sink's weight per upstream approach.
    /// </summary>
    public class VolumeBalanceSinkViewModel : VolumeBalanceViewModel
    {
        public VolumeBalanceSinkViewModel()
        {
            WatchEdits(RowEdited);
        }

        public override void UpdateCollections(int rowsCount)
        {
            base.UpdateCollections(rowsCount);
            if (Parent == null || Approach == null)
            {
                return;
            }
            SetRow(SynVolBalanceFrmUnit.rowTotal, Parent.Sink);
            // Index 5 is the mid-block weight.
            SetRow(SynVolBalanceFrmUnit.rowMidblockWt, Approach.approachScenario.sinkWtFact[5]);
            int fromUp = 0;
            for (int r = SynVolBalanceFrmUnit.rowFromVol1; r < rowsCount; r += 2)
            {
                int app = RowApproachId(r);
                int taken = 0;
                foreach (CoreLaneGroup lg in Approach.lngrps)
                {
                    if (lg != null)
                    {
                        taken += lg.laneGroupScenario.fromVol[app];
                    }
                }
                // The sink is what arrives from the movement minus what this approach's lane
                // groups take from that upstream approach, floored at 0. For example, 300 arriving
                // with 120 + 150 taken gives 30; 350 taken gives 0.
                int sink = Math.Max(0, Parent.GetRowLG(r).GetVolSpec(new SetOf<sVolAdjustsEnum>(sVolAdjustsEnum.adjVolume)) - taken);
                fromUp += sink;
                SetRow(r, sink);
                SetRow(r + 1, Approach.approachScenario.sinkWtFact[app]);
            }
            // fromUp is written after the loop, once every sink is summed.
            SetRow(SynVolBalanceFrmUnit.rowFromUp, fromUp);
        }

        private void RowEdited(int r, int value)
        {
            if (Approach == null)
            {
                return;
            }
            // Only weights are written back; edits to the sink volumes change nothing in the
            // model.
            if (r == SynVolBalanceFrmUnit.rowMidblockWt)
            {
                Approach.approachScenario.sinkWtFact[5] = value;
            }
            else if (IsWeightRow(r))
            {
                Approach.approachScenario.sinkWtFact[RowApproachId(r)] = value;
            }
        }
    }

    /// <summary>
    /// A lane group's column: its volume, the part that enters mid-block and the part from each upstream movement, with
    /// the lane group's weight per upstream approach. Editing the volume sets the lane group's volume; editing a weight
    /// sets it; editing a part from upstream scales that weight to give it (the window then balances the link again).
    /// </summary>
    public class VolumeBalanceLaneGroupViewModel : VolumeBalanceViewModel
    {
        public VolumeBalanceLaneGroupViewModel()
        {
            WatchEdits(RowEdited);
        }

        public override void UpdateCollections(int rowsCount)
        {
            base.UpdateCollections(rowsCount);
            if (LaneGroup == null)
            {
                return;
            }
            var scenario = LaneGroup.laneGroupScenario;
            SetRow(SynVolBalanceFrmUnit.rowTotal, LaneGroup.GetVolSpec(new SetOf<sVolAdjustsEnum>(sVolAdjustsEnum.adjVolume)));
            SetRow(SynVolBalanceFrmUnit.rowMidblock, scenario.fromVol[5]);
            SetRow(SynVolBalanceFrmUnit.rowMidblockWt, scenario.wtFact[5]);
            int fromUp = 0;
            for (int r = SynVolBalanceFrmUnit.rowFromVol1; r < rowsCount; r += 2)
            {
                int app = RowApproachId(r);
                fromUp += scenario.fromVol[app];
                SetRow(r, scenario.fromVol[app]);
                SetRow(r + 1, scenario.wtFact[app]);
            }
            SetRow(SynVolBalanceFrmUnit.rowFromUp, fromUp);
        }

        private void RowEdited(int r, int value)
        {
            if (LaneGroup == null)
            {
                return;
            }
            var scenario = LaneGroup.laneGroupScenario;
            if (r == SynVolBalanceFrmUnit.rowTotal)
            {
                // The total row sets the lane group's volume.
                LaneGroup.SetData(value, eLGItem.itVolume);
            }
            else if (r == SynVolBalanceFrmUnit.rowMidblockWt)
            {
                scenario.wtFact[5] = value;
            }
            else if (IsWeightRow(r))
            {
                scenario.wtFact[RowApproachId(r)] = value;
            }
            else if (r >= SynVolBalanceFrmUnit.rowFromVol1)
            {
                // The weight is scaled by the new part over the old: weight 100, part 40 edited to
                // 60 gives 150. Math.Round rounds halves to even, so 12.5 gives 12. A zero weight
                // counts as 100. With no part from upstream, a positive edit keeps that weight and
                // 0 clears it.
                int app = RowApproachId(r);
                int weight = scenario.wtFact[app] != 0 ? scenario.wtFact[app] : 100;
                scenario.wtFact[app] = scenario.fromVol[app] > 0
                    ? (int)Math.Round((double)weight * value / scenario.fromVol[app])
                    : (value > 0 ? weight : 0);
            }
        }
    }
}

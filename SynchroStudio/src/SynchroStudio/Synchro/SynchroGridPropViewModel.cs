/*
 * Builds and maintains the columns of a property grid for one node: one item view model per shown
 * movement and one group view model per shown approach, kept in two observable collections a view
 * can bind to. SetupColumns walks the approaches in report column order and decides which
 * movements the current form type shows. It fills existing view models in place by index, appends
 * new ones where needed and trims whatever is left over. SetupUTurnColumns later inserts or
 * removes only U-turn columns at their positions in that same order. Every view model created here
 * gets ItemPropertyChanged attached, which forwards changes to the constructor's callback and then
 * re-raises notification on all items.
 */
using log4net;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace SynchroStudio.Synchro
{
    /// <summary>
    /// TViewModel and TGroupViewModel are the concrete types created with new() for fresh columns
    /// and groups; the collections are typed to the base classes so SetupTypedColumn can place
    /// other subclasses in them.
    /// </summary>
    public class SynchroGridPropViewModel<TViewModel, TGroupViewModel> : ISynchroGridPropViewModel<TViewModel, TGroupViewModel>
        where TViewModel : PropFormViewModel, new()
        where TGroupViewModel : PropFormGroupViewModel, new()
    {
        /// <summary>
        /// Steers which movements SetupColumns and SetupUTurnColumns keep; it is read only during
        /// those calls, so a change shows up at the next setup.
        /// </summary>
        public SynChildFormUnit.eChildWindow SetupColumnsFormType { set; get; }
        /// <summary>
        /// Supplies the project given to every view model and the approach filter
        /// PropFormApproachId: zero or negative shows all approaches, a positive value only that
        /// approach.
        /// </summary>
        private NewPropForm _parent;
        /// <summary>
        /// Holds one entry per displayed movement, in the order SetupColumns visits them; entries
        /// are reused by index across calls rather than rebuilt.
        /// </summary>
        public ObservableCollection<PropFormViewModel> ItemsSource { private set; get; } = new ObservableCollection<PropFormViewModel>();
        public ObservableCollection<PropFormGroupViewModel> GroupItemsSource { private set; get; } = new ObservableCollection<PropFormGroupViewModel>();
        private PropertyChangedEventHandler _dataChangedCallback;
        /// <summary>
        /// Indexed by approach id; a true entry keeps that approach's U-turn column even when it
        /// has no volume and no lanes, so approach ids must stay below 12.
        /// </summary>
        public bool[] ToAddUTurns { get; } = new bool[12];

        public SynchroGridPropViewModel(NewPropForm parent, PropertyChangedEventHandler dataChangedCallback)
        {
            this._dataChangedCallback = dataChangedCallback;
            _parent = parent;
        }
        public void SetupColumns(Models.V12.Core.TCNode node)
        {
            // Each counter is both the next slot to fill and, at the end, the number of slots
            // used, which RemoveUnusedColumns uses as the cut-off.
            int itemIndex = 0, groupIndex = 0;
            Models.V12.Core.TCLaneGroup lngrp;
            Models.V12.Core.TCApproach approach;
            // Positions 1 to 9 are mapped through ReportColumnApproachId to give the column order;
            // approaches whose adjacent node id is 0 get no columns.
            for (int i = 1; i <= 9; i++)
            {
                var approachId = GrapHelpUnit.GrapHelpUnitUnit.ReportColumnApproachId(i);
                if (node.GetAdjacentNodeId(approachId) != 0)
                {
                    approach = node.mApproachs[approachId];
                    if (_parent.PropFormApproachId <= 0 || approachId == _parent.PropFormApproachId)
                    {
                        // On a node that is not an intersection, only the lane and simulate forms
                        // show anything: one through column and one group per approach. Other
                        // forms add neither, so such approaches are dropped by
                        // RemoveUnusedColumns.
                        if (!node.IsIntersection())
                        {
                            switch (SetupColumnsFormType)
                            {
                                case SynChildFormUnit.eChildWindow.cwLane:
                                case SynChildFormUnit.eChildWindow.cwSimulate:
                                    SetupColumn(itemIndex, node, approachId, GrapHelpUnit.DirectionEnum.LN_THRU, GrapHelpUnit.GrapHelpUnitUnit.MovementStr(approachId, GrapHelpUnit.DirectionEnum.LN_THRU), GrapHelpUnit.GrapHelpUnitUnit.MovementBmpGlyphIdSVG(approachId, (10 - approachId)));

                                    itemIndex++;

                                    SetupGroupColumn(groupIndex, node, approachId);

                                    groupIndex++;

                                    break;
                            }
                        }
                        else
                        {
                            // Walks directions in enum order from U-turn to right, using the byte
                            // value as the index into lngrps; directions with no lane group get no
                            // column and do not advance itemIndex.
                            for (var dir = GrapHelpUnit.DirectionEnum.LN_U_TURN; dir <= GrapHelpUnit.DirectionEnum.LN_RIGHT; dir++)
                            {
                                lngrp = approach.lngrps[(byte)dir];
                                if (lngrp != null)
                                {
                                    // Form types not named in this switch keep every existing lane
                                    // group.
                                    switch (SetupColumnsFormType)
                                    {
                                        // Show U-TURNS for Lane Configs, timing and simulation menus only if they exist in volume
                                        case SynChildFormUnit.eChildWindow.cwLane:
                                        case SynChildFormUnit.eChildWindow.cwCorridorEditor:
                                        case SynChildFormUnit.eChildWindow.cwTiming:
                                        case SynChildFormUnit.eChildWindow.cwSimulate:
                                            if (dir == GrapHelpUnit.DirectionEnum.LN_U_TURN)
                                            {
                                                // A U-turn is kept only if it has volume, is laned,
                                                // or is flagged in ToAddUTurns. The continue skips
                                                // both SetupColumn and the increment, so the
                                                // following columns move down one slot.
                                                if (lngrp.laneGroupScenario.mLaneGroupVolume == 0 && !approach.IsLaned(dir) && !ToAddUTurns[approachId])
                                                {
                                                    continue;
                                                }
                                            }
                                            break;
                                        // Always show lanes with lanes and prime direction in Signal Configuration
                                        case SynChildFormUnit.eChildWindow.cwDetector:
                                            // Lane groups with zero lanes are dropped unless they
                                            // are the approach's prime direction.
                                            if (lngrp.mLaneGroupLanesNumber == 0 && dir != approach.FindPrimeDirection())
                                            {
                                                continue;
                                            }
                                            break;
                                    }

                                    SetupColumn(itemIndex, node, approachId, dir, GrapHelpUnit.GrapHelpUnitUnit.MovementStr(approachId, dir), GrapHelpUnit.GrapHelpUnitUnit.MovementBmpGlyphIdSVG(approachId, lngrp.mDestinationApproachId));

                                    itemIndex++;
                                }
                            }

                            // One group is written per approach even if every direction of it was
                            // filtered out.
                            SetupGroupColumn(groupIndex, node, approachId);

                            groupIndex++;
                        }
                    }
                }
            }

            // Special columns, PED and HOLD
            if ((SetupColumnsFormType == SynChildFormUnit.eChildWindow.cwTiming) && (node is Models.V12.Core.TCSignal) && (_parent.PropFormApproachId == 0))
            {
                // PED and HOLD are appended after all movement columns, and only when the approach
                // filter is exactly 0; a negative filter shows all approaches but not these two.
                SetupColumn(itemIndex, node, GrapHelpUnit.GrapHelpUnitUnit.PedHoldApproachId(GrapHelpUnit.SIM_PedHoldEnum.PED_PHASE), GrapHelpUnit.DirectionEnum.LN_NONE, "PED", 4);
                itemIndex++;
                SetupColumn(itemIndex, node, GrapHelpUnit.GrapHelpUnitUnit.PedHoldApproachId(GrapHelpUnit.SIM_PedHoldEnum.HOLD_PHASE), GrapHelpUnit.DirectionEnum.LN_NONE, "HOLD", 13);
                itemIndex++;
            }

            // Example: if the previous call built 7 columns and this one 5, the items at indexes 5
            // and 6 are removed; groups are trimmed the same way.
            RemoveUnusedColumns(itemIndex, groupIndex);
        }
        
        /// <summary>
        /// Adjusts U-turn columns without rebuilding the grid. It walks the same order and filters
        /// as the intersection branch of SetupColumns, counting itemIndex for each column that
        /// method would keep, so ItemsSource is expected to match that layout already. Nodes that
        /// are not intersections, groups and PED/HOLD columns are left untouched.
        /// </summary>
        public void SetupUTurnColumns(Models.V12.Core.TCNode node)
        {
            int itemIndex = 0;
            Models.V12.Core.TCLaneGroup lngrp;
            Models.V12.Core.TCApproach approach;
            for (int i = 1; i <= 9; i++)
            {
                var approachId = GrapHelpUnit.GrapHelpUnitUnit.ReportColumnApproachId(i);
                if (node.GetAdjacentNodeId(approachId) != 0)
                {
                    approach = node.mApproachs[approachId];
                    if (_parent.PropFormApproachId <= 0 || approachId == _parent.PropFormApproachId)
                    {
                        if (node.IsIntersection())
                        {
                            for (var dir = GrapHelpUnit.DirectionEnum.LN_U_TURN; dir <= GrapHelpUnit.DirectionEnum.LN_RIGHT; dir++)
                            {
                                lngrp = approach.lngrps[(byte)dir];
                                if (lngrp != null)
                                {
                                    switch (SetupColumnsFormType)
                                    {
                                        // Show U-TURNS for Lane Configs, timing and simulation menus only if they exist in volume
                                        case SynChildFormUnit.eChildWindow.cwLane:
                                        case SynChildFormUnit.eChildWindow.cwCorridorEditor:
                                        case SynChildFormUnit.eChildWindow.cwTiming:
                                        case SynChildFormUnit.eChildWindow.cwSimulate:
                                            if (dir == GrapHelpUnit.DirectionEnum.LN_U_TURN)
                                            {
                                                // Same test as in SetupColumns, but without the
                                                // ToAddUTurns flag, which is checked below to choose
                                                // between removing and inserting.
                                                if (lngrp.laneGroupScenario.mLaneGroupVolume == 0 && !approach.IsLaned(dir))
                                                {
                                                    if (!ToAddUTurns[approachId])
                                                    {
                                                        // See if there is a viewModel for the uturn there and remove it
                                                        if (ItemsSource[itemIndex].Direction == GrapHelpUnit.DirectionEnum.LN_U_TURN)
                                                        {
                                                            ItemsSource[itemIndex].PropertyChanged -= ItemPropertyChanged;
                                                            ItemsSource.RemoveAt(itemIndex);
                                                        }
                                                        continue;
                                                    }
                                                    else
                                                    {
                                                        // See if there is already a ViewModel for the uturn and if so, don't overwrite it.
                                                        if (ItemsSource[itemIndex].Direction != GrapHelpUnit.DirectionEnum.LN_U_TURN)
                                                        {
                                                            // Insert a new uturn column into the itemIndex
                                                            ItemsSource.Insert(itemIndex, new TViewModel()
                                                            {
                                                                Project = _parent.PropFormProject,
                                                                Node = node,
                                                                ApproachId = approachId,
                                                                Direction = dir,
                                                                DirectionLabel = GrapHelpUnit.GrapHelpUnitUnit.MovementStr(approachId, dir),
                                                                MovementGlyphId = GrapHelpUnit.GrapHelpUnitUnit.MovementBmpGlyphIdSVG(approachId, lngrp.mDestinationApproachId)
                                                            });
                                                            // Combo values are filled before the handler is
                                                            // attached, so filling them does not reach the
                                                            // data-changed callback.
                                                            ItemsSource[itemIndex].UpdateAllDynamicComboValues();
                                                            ItemsSource[itemIndex].PropertyChanged += ItemPropertyChanged;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        // Always show lanes with lanes and prime direction in Signal Configuration
                                        case SynChildFormUnit.eChildWindow.cwDetector:
                                            if (lngrp.mLaneGroupLanesNumber == 0 && dir != approach.FindPrimeDirection())
                                            {
                                                continue;
                                            }
                                            break;
                                    }

                                    // U-turns that have volume or lanes were already placed by
                                    // SetupColumns, so they are counted here too and stay in
                                    // place.
                                    itemIndex++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-raises NotifyPropertyChanged on every item and group. Each item's handler is detached
        /// around the raise so the notification does not re-enter ItemPropertyChanged and call
        /// Refresh again without end; other subscribers still receive it.
        /// </summary>
        public void Refresh()
        {
            foreach (var item in ItemsSource)
            {
                item.PropertyChanged -= ItemPropertyChanged;
                item.NotifyPropertyChanged();
                item.PropertyChanged += ItemPropertyChanged;
            }

            foreach (var item in GroupItemsSource)
            {
                item.PropertyChanged -= ItemPropertyChanged;
                item.NotifyPropertyChanged();
                item.PropertyChanged += ItemPropertyChanged;
            }
        }
        /// <summary>
        /// If the slot does not exist yet, a new TViewModel is appended. Callers fill slots in
        /// order from 0, so the count then equals itemIndex. Otherwise the existing item's fields
        /// are overwritten, whatever its type, and its handler stays attached. Combo values are
        /// recomputed in both cases after the fields are set.
        /// </summary>
        public void SetupColumn(int itemIndex, Models.V12.Core.TCNode node, int approachId, GrapHelpUnit.DirectionEnum direction, string directionLabel, int glyphId)
        {
            if (ItemsSource.Count <= itemIndex)
            {
                var item = new TViewModel()
                {
                    Project = _parent.PropFormProject,
                    Node = node,
                    ApproachId = approachId,
                    Direction = direction,
                    DirectionLabel = directionLabel,
                    MovementGlyphId = glyphId
                };
                // Combo values are computed before the item is added and its handler attached, so
                // the grid never shows it half filled and no callback fires.
                item.UpdateAllDynamicComboValues();
                ItemsSource.Add(item);
                item.PropertyChanged += ItemPropertyChanged;
            }
            else
            {
                ItemsSource[itemIndex].Project = _parent.PropFormProject;
                ItemsSource[itemIndex].Node = node;
                ItemsSource[itemIndex].ApproachId = approachId;
                ItemsSource[itemIndex].Direction = direction;
                ItemsSource[itemIndex].DirectionLabel = directionLabel;
                ItemsSource[itemIndex].MovementGlyphId = glyphId;
                ItemsSource[itemIndex].UpdateAllDynamicComboValues();
            }
        }

        /// <summary>
        /// Works like SetupColumn but makes sure the slot holds a T: an existing item of another
        /// type is replaced by a fresh T at the same position, while an item already of type T is
        /// updated in place.
        /// </summary>
        public void SetupTypedColumn<T>(int itemIndex, Models.V12.Core.TCNode node, int approachId, GrapHelpUnit.DirectionEnum direction, string directionLabel, int glyphId)
            where T : PropFormViewModel, new()
        {
            if (ItemsSource.Count <= itemIndex || !(ItemsSource[itemIndex] is T))
            {
                var item = new T()
                {
                    Project = _parent.PropFormProject,
                    Node = node,
                    ApproachId = approachId,
                    Direction = direction,
                    DirectionLabel = directionLabel,
                    MovementGlyphId = glyphId
                };
                item.UpdateAllDynamicComboValues();
                if (ItemsSource.Count <= itemIndex)
                {
                    ItemsSource.Add(item);
                }
                else
                {
                    ItemsSource[itemIndex] = item;
                }
                item.PropertyChanged += ItemPropertyChanged;
            }
            else
            {
                ItemsSource[itemIndex].Project = _parent.PropFormProject;
                ItemsSource[itemIndex].Node = node;
                ItemsSource[itemIndex].ApproachId = approachId;
                ItemsSource[itemIndex].Direction = direction;
                ItemsSource[itemIndex].DirectionLabel = directionLabel;
                ItemsSource[itemIndex].MovementGlyphId = glyphId;
                ItemsSource[itemIndex].UpdateAllDynamicComboValues();
            }
        }

        /// <summary>
        /// Groups carry only project, node and approach and have no combo values to update; an
        /// existing group at the slot is reused, otherwise one is appended with the handler
        /// attached.
        /// </summary>
        public void SetupGroupColumn(int groupIndex, Models.V12.Core.TCNode node, int approachId)
        {
            if (GroupItemsSource.Count <= groupIndex)
            {
                var group = new TGroupViewModel()
                {
                    Project = _parent.PropFormProject,
                    Node = node,
                    ApproachId = approachId
                };
                GroupItemsSource.Add(group);
                group.PropertyChanged += ItemPropertyChanged;
            }
            else
            {
                GroupItemsSource[groupIndex].Project = _parent.PropFormProject;
                GroupItemsSource[groupIndex].Node = node;
                GroupItemsSource[groupIndex].ApproachId = approachId;
            }
        }

        /// <summary>
        /// Removes from the end so the indexes below stay valid, detaching each item's handler
        /// before removal; passing 0 empties a collection.
        /// </summary>
        public void RemoveUnusedColumns(int lastItemIndex, int lastGroupIndex)
        {
            while (ItemsSource.Count > lastItemIndex)
            {
                ItemsSource[ItemsSource.Count - 1].PropertyChanged -= ItemPropertyChanged;
                ItemsSource.RemoveAt(ItemsSource.Count - 1);
            }

            while(GroupItemsSource.Count > lastGroupIndex)
            {
                GroupItemsSource[GroupItemsSource.Count - 1].PropertyChanged -= ItemPropertyChanged;
                GroupItemsSource.RemoveAt(GroupItemsSource.Count - 1);
            }
        }

        /// <summary>
        /// Runs on any property change of any item or group: the sender and arguments go unchanged
        /// to the callback, then every item re-notifies so dependent cells in the grid update.
        /// </summary>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _dataChangedCallback?.Invoke(sender, e);

            Refresh();
        }
    }
}

/*
 * Builds and keeps up to date the entries of a property grid for one node: one entry per shown
 * movement in ItemsSource and one per approach in GroupItemsSource. SetupColumns walks the report
 * columns in a fixed order and uses SetupColumnsFormType to decide which movements to show. It
 * fills both lists by index through SetupColumn and SetupGroupColumn, which reuse existing entries
 * before appending, and RemoveUnusedColumns then trims the leftover tail. SetupUTurnColumns later
 * inserts or drops only U-turn entries and must follow the same walk. Each entry is subscribed to
 * ItemPropertyChanged, which passes edits to the owner's callback and then re-notifies every
 * entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System.Windows;
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// TViewModel and TGroupViewModel need parameterless constructors because entries are created
    /// with new() and then filled through object initializers.
    /// </summary>
    public class SynchroGridPropViewModel<TViewModel, TGroupViewModel> : ISynchroGridPropViewModel<TViewModel, TGroupViewModel>
        where TViewModel : PropFormViewModel, new()
        where TGroupViewModel : PropFormGroupViewModel, new()
    {
        /// <summary>
        /// Owning form, read for PropFormApproachId, which limits the grid to one approach when it
        /// is above zero, and for PropFormProject, which every entry is given.
        /// </summary>
        private PropertyForm _parent;
        /// <summary>
        /// Owner callback for edits; it may be null because it is invoked with ?. .
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler _dataChangedCallback;

        /// <summary>
        /// Selects the per-form filtering in SetupColumns and SetupUTurnColumns, so set it before
        /// calling them; form types not named in a switch get no filtering at intersections and no
        /// entries at all at other node kinds.
        /// </summary>
        public eChildWindow SetupColumnsFormType { get; set; }
        public ObservableCollection<PropFormViewModel> ItemsSource { get; private set; } = new();
        public ObservableCollection<PropFormGroupViewModel> GroupItemsSource { get; private set; } = new();
        /// <summary>
        /// Per-approach flags, indexed by approach id, that force a zero-volume unlaned U-turn to
        /// be shown; approach ids must stay below 12.
        /// </summary>
        public bool[] ToAddUTurns { get; } = new bool[12];

        public SynchroGridPropViewModel(PropertyForm parent, System.ComponentModel.PropertyChangedEventHandler dataChangedCallback)
        {
            this._dataChangedCallback = dataChangedCallback;
            this._parent = parent;
        }

        public void SetupColumns(CoreNode node)
        {
            CoreLaneGroup laneGroup;
            CoreApproach approach;

            // A null node leaves both lists untouched, including any entries from an earlier call.
            if (node == null)
            {
                return;
            }
            // Running write positions: entries before them are reused in place, and anything at or
            // after them is removed at the end.
            int itemIndex = 0;
            int groupIndex = 0;
            for (int colId = 1; colId <= 9; colId++)
            {
                // Columns 1 to 9 are mapped to approach ids, so the column order, not the approach
                // id order, fixes the order of the entries.
                int appId = GrapHelpUnitUnit.ReportColumnApproachId(colId);
                // An adjacent node id of zero means there is no approach on that side, so no
                // entries are made for it.
                if (node.GetAdjacentNodeId(appId) != 0)
                {
                    approach = node.mApproachs[appId];
                    // With an approach filter set, only that approach's movements and group entry
                    // are kept, and the counters do not advance for skipped approaches.
                    if (_parent.PropFormApproachId > 0 && appId != _parent.PropFormApproachId)
                        continue;

                    // Non-intersection nodes get one through movement per approach, and only on
                    // volume and LOS forms; the glyph destination is 10 - appId, so approach 2
                    // yields 8. Other form types add nothing for the approach, not even a group
                    // entry.
                    if (!node.IsIntersection())
                    {
                        switch (SetupColumnsFormType)
                        {
                            case eChildWindow.synfmRepVol:
                            case eChildWindow.synfmRepLOS:
                                SetupColumn(itemIndex, node, appId, DirectionEnum.LN_THRU, GrapHelpUnitUnit.MovementStr(appId, DirectionEnum.LN_THRU), GrapHelpUnitUnit.MovementBmpGlyphIdSVG(appId, 10 - appId));
                                itemIndex++;
                                SetupGroupColumn(groupIndex, node, appId);
                                groupIndex++;
                                break;
                        }
                        continue;
                    }
                    // Steps through directions by byte value from U-turn to the second right turn;
                    // SetupUTurnColumns relies on this same order.
                    for (DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir = (DirectionEnum)((byte)dir + 1))
                    {
                        laneGroup = approach.lngrps[(int)dir];
                        if (laneGroup == null)
                        {
                            continue;
                        }
                        switch (SetupColumnsFormType)
                        {
                            case eChildWindow.synfmRepVol:
                            case eChildWindow.synfmRepLOS:
                            case eChildWindow.synfmRepVal:
                            case eChildWindow.synfmRepConflict:
                            case eChildWindow.synfmRepSignalNetwork:
                                // A U-turn is hidden when it has no volume, is not laned and its
                                // approach has no ToAddUTurns flag; the continue moves on to the
                                // next direction, not just out of the switch.
                                if (dir == DirectionEnum.LN_U_TURN && laneGroup.laneGroupScenario.mLaneGroupVolume == 0 && !approach.IsLaned(dir) && !ToAddUTurns[appId])
                                    continue;
                                break;
                            case eChildWindow.synfmRepIntGeo:
                                // The geometry form drops lane groups that have no lanes, except
                                // the approach's prime direction, which is always shown.
                                if (laneGroup.mLaneGroupLanesNumber == 0 && dir != approach.FindPrimeDirection())
                                    continue;
                                break;
                        }
                        SetupColumn(itemIndex, node, appId, dir, GrapHelpUnitUnit.MovementStr(appId, dir), GrapHelpUnitUnit.MovementBmpGlyphIdSVG(appId, laneGroup.mDestinationApproachId));
                        itemIndex++;
                    }

                    // Each intersection approach that reaches this point gets one group entry,
                    // even if all of its movements were filtered out.
                    SetupGroupColumn(groupIndex, node, appId);
                    groupIndex++;
                }
            }
            // On the signal network form, a signal with no approach filter gets two extra PED and
            // HOLD entries after all movements, with approach ids from PedHoldApproachId and no
            // direction.
            if (SetupColumnsFormType == eChildWindow.synfmRepSignalNetwork && node is CoreSignal && _parent.PropFormApproachId == 0)
            {
                SetupColumn(itemIndex, node, GrapHelpUnitUnit.PedHoldApproachId(SIM_PedHoldEnum.PED_PHASE), DirectionEnum.LN_NONE, "PED", 4);
                itemIndex++;
                SetupColumn(itemIndex, node, GrapHelpUnitUnit.PedHoldApproachId(SIM_PedHoldEnum.HOLD_PHASE), DirectionEnum.LN_NONE, "HOLD", 13);
                itemIndex++;
            }
            // Drops entries left over from an earlier, larger setup so that both lists end exactly
            // at the counters.
            RemoveUnusedColumns(itemIndex, groupIndex);
        }

        /// <summary>
        /// Adds or removes only U-turn entries in an ItemsSource already built by SetupColumns,
        /// without rebuilding the other rows. It repeats the same approach and direction walk so
        /// that vI points at the slot a shown movement occupies. It does not touch group entries,
        /// PED and HOLD entries or non-intersection nodes, and node must not be null.
        /// </summary>
        public void SetupUTurnColumns(CoreNode node)
        {
            CoreLaneGroup laneGroup;
            CoreApproach approach;

            int vI = 0;
            for (int colId = 1; colId <= 9; colId++)
            {
                int appId = GrapHelpUnitUnit.ReportColumnApproachId(colId);
                if (node.GetAdjacentNodeId(appId) != 0)
                {
                    approach = node.mApproachs[appId];
                    if (_parent.PropFormApproachId > 0 && appId != _parent.PropFormApproachId)
                        continue;

                    if (node.IsIntersection())
                    {
                        for (DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir = (DirectionEnum)((byte)dir + 1))
                        {
                            laneGroup = approach.lngrps[(int)dir];
                            if (laneGroup == null)
                            {
                                continue;
                            }
                            switch (SetupColumnsFormType)
                            {
                                case eChildWindow.synfmRepVol:
                                case eChildWindow.synfmRepLOS:
                                case eChildWindow.synfmRepVal:
                                case eChildWindow.synfmRepConflict:
                                case eChildWindow.synfmRepSignalNetwork:
                                    // Only a U-turn with no volume and no lanes can be added or
                                    // removed here; any other shown movement was already placed by
                                    // SetupColumns and just advances vI below.
                                    if (!(dir == DirectionEnum.LN_U_TURN && laneGroup.laneGroupScenario.mLaneGroupVolume == 0 && !approach.IsLaned(dir)))
                                        break;

                                    // When the approach is not flagged, the U-turn entry is
                                    // removed if present, and vI stays put because the next entry
                                    // shifts into this slot.
                                    if (!ToAddUTurns[appId])
                                    {
                                        if (ItemsSource[vI].Direction == DirectionEnum.LN_U_TURN)
                                        {
                                            ItemsSource[vI].PropertyChanged -= ItemPropertyChanged;
                                            ItemsSource.RemoveAt(vI);
                                        }
                                        continue;
                                    }
                                    else if (ItemsSource[vI].Direction != DirectionEnum.LN_U_TURN)
                                    {
                                        // When the approach is flagged and its U-turn is missing,
                                        // a new entry goes into the U-turn's slot, and it is
                                        // subscribed only after its combo values are updated.
                                        ItemsSource.Insert(vI, new TViewModel()
                                        {
                                            Project = _parent.PropFormProject,
                                            Node = node,
                                            ApproachId = appId,
                                            Direction = dir,
                                            DirectionLabel = GrapHelpUnitUnit.MovementStr(appId, dir),
                                            MovementGlyphId = GrapHelpUnitUnit.MovementBmpGlyphIdSVG(appId, laneGroup.mDestinationApproachId)
                                        });
                                        ItemsSource[vI].UpdateAllDynamicComboValues();
                                        ItemsSource[vI].PropertyChanged += ItemPropertyChanged;
                                    }
                                    break;

                                case eChildWindow.synfmRepIntGeo:
                                    // Matches the geometry filter in SetupColumns so that skipped
                                    // lane groups do not use up an index.
                                    if (laneGroup.mLaneGroupLanesNumber == 0 && dir != approach.FindPrimeDirection())
                                        continue;
                                    break;
                            }

                            vI++;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Re-raises change notification on every entry in both lists. The handler is detached
        /// around each call so the notification does not reach ItemPropertyChanged, which would
        /// call Refresh again without end.
        /// </summary>
        public void Refresh()
        {
            foreach (var itemViewModel in ItemsSource)
            {
                itemViewModel.PropertyChanged -= ItemPropertyChanged;
                itemViewModel.NotifyPropertyChanged("");
                itemViewModel.PropertyChanged += ItemPropertyChanged;
            }

            foreach (var itemViewModel in GroupItemsSource)
            {
                itemViewModel.PropertyChanged -= ItemPropertyChanged;
                itemViewModel.NotifyPropertyChanged("");
                itemViewModel.PropertyChanged += ItemPropertyChanged;
            }
        }

        /// <summary>
        /// Reuses the entry at itemIndex when one exists and otherwise appends; when appending,
        /// itemIndex should equal Count because Add places the entry at the end.
        /// </summary>
        public void SetupColumn(int itemIndex, CoreNode node, int approachId, DirectionEnum direction, string directionLabel, int glyphId)
        {
            if (ItemsSource.Count <= itemIndex)
            {
                TViewModel evm = new TViewModel()
                {
                    Project = _parent.PropFormProject,
                    Node = node,
                    ApproachId = approachId,
                    Direction = direction,
                    DirectionLabel = directionLabel,
                    MovementGlyphId = glyphId
                };
                // A new entry gets its combo values and is added before it is subscribed, so
                // setting it up raises no data-changed callback.
                evm.UpdateAllDynamicComboValues();
                ItemsSource.Add(evm);
                evm.PropertyChanged += ItemPropertyChanged;
            }
            else
            {
                // A reused entry stays subscribed while these setters run, so any PropertyChanged
                // they raise, other than for ApproachId, reaches the callback and triggers
                // Refresh.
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
        /// Works like SetupColumn, but an existing entry whose runtime type is not T is replaced by
        /// a new T, which lets one grid mix entry types.
        /// </summary>
        public void SetupTypedColumn<T>(int itemIndex, CoreNode node, int approachId, DirectionEnum direction, string directionLabel, int glyphId) where T : PropFormViewModel, new()
        {
            if (ItemsSource.Count <= itemIndex || !(ItemsSource[itemIndex] is T))
            {
                T evm = new T()
                {
                    Project = _parent.PropFormProject,
                    Node = node,
                    ApproachId = approachId,
                    Direction = direction,
                    DirectionLabel = directionLabel,
                    MovementGlyphId = glyphId
                };
                evm.UpdateAllDynamicComboValues();
                if (ItemsSource.Count <= itemIndex)
                {
                    ItemsSource.Add(evm);
                }
                else
                {
                    // Replacing by index keeps the new entry at the old entry's position.
                    ItemsSource[itemIndex] = evm;
                }
                evm.PropertyChanged += ItemPropertyChanged;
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
        /// The per-approach counterpart of SetupColumn for GroupItemsSource; group entries get no
        /// combo refresh.
        /// </summary>
        public void SetupGroupColumn(int groupIndex, CoreNode node, int approachId)
        {
            if (GroupItemsSource.Count <= groupIndex)
            {
                TGroupViewModel evm = new TGroupViewModel()
                {
                    Project = _parent.PropFormProject,
                    Node = node,
                    ApproachId = approachId
                };
                GroupItemsSource.Add(evm);
                evm.PropertyChanged += ItemPropertyChanged;
            }
            else
            {
                GroupItemsSource[groupIndex].Project = _parent.PropFormProject;
                GroupItemsSource[groupIndex].Node = node;
                GroupItemsSource[groupIndex].ApproachId = approachId;
            }
        }

        /// <summary>
        /// The arguments are counts of entries to keep, not last indices. Entries are trimmed from
        /// the end and each is unsubscribed, so with 7 entries and lastItemIndex 5, indices 6 and
        /// then 5 are removed.
        /// </summary>
        public void RemoveUnusedColumns(int lastItemIndex, int lastGroupIndex)
        {
            while (ItemsSource.Count > lastItemIndex)
            {
                ItemsSource[ItemsSource.Count - 1].PropertyChanged -= ItemPropertyChanged;
                ItemsSource.RemoveAt(ItemsSource.Count - 1);
            }
            while (GroupItemsSource.Count > lastGroupIndex)
            {
                GroupItemsSource[GroupItemsSource.Count - 1].PropertyChanged -= ItemPropertyChanged;
                GroupItemsSource.RemoveAt(GroupItemsSource.Count - 1);
            }
        }

        /// <summary>
        /// Shared handler for every entry in both lists.
        /// </summary>
        private void ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // ApproachId changes are ignored, so reassigning an entry's approach during setup
            // triggers neither the callback nor a refresh.
            if (e.PropertyName == "ApproachId")
                return;

            _dataChangedCallback?.Invoke(sender, e);
            // After the callback, every entry is re-notified so that other cells can reflect the
            // edit.
            Refresh();
        }
    }
}

/*
 * Supplies the approach-total row of the volume balance grid, whose values are computed here from
 * the parent form's lane groups rather than entered by the user. UpdateCollections rebuilds the
 * inherited _ValuesPerRow list, and the row properties read fixed slots from it.
 */
using System;
using System.Collections.ObjectModel;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.ViewModels
{
    public class VolumeBalanceApproachTotalViewModel : VolumeBalanceViewModel
    {
        /// <summary>
        /// Both names expose the same inherited list, so bindings to either one see identical
        /// values.
        /// </summary>
        public ObservableCollection<int> FromVolRow => _ValuesPerRow;
        public ObservableCollection<int> WtFactRow => _ValuesPerRow;

        public int LinkTotalRow
        {
            get => Approach != null ? _ValuesPerRow[SynVolBalanceFrmUnit.rowTotal] : 0;
            // The empty setters discard edits, so the totals stay read-only to bindings; with no
            // Approach the getters return 0.
            set { }
        }
        public int MidblockRow
        {
            get => Approach != null ? _ValuesPerRow[SynVolBalanceFrmUnit.rowMidblock] : 0;
            set { }
        }
        public int MidblockWtRow
        {
            get => Approach != null ? _ValuesPerRow[SynVolBalanceFrmUnit.rowMidblockWt] : 0;
            set { }
        }
        public int FromUpRow
        {
            get => Approach != null ? _ValuesPerRow[SynVolBalanceFrmUnit.rowFromUp] : 0;
            set { }
        }


        /// <summary>
        /// Zeroes every slot, then for each lane-group column adds its from-volumes into the
        /// matching data rows. Data rows step by two from rowFromVol1 because spacer rows sit
        /// between them, and a short list gets a value plus a zero spacer appended. The fixed
        /// slots, such as rowTotal, must already exist. For example, two columns with 100 and 50
        /// from one row give 150 in that row.
        /// </summary>
        public override void UpdateCollections(int rowsCount)
        {
            if (Approach != null)
            {
                for (int i = 0; i < _ValuesPerRow.Count; i++)
                {
                    _ValuesPerRow[i] = 0;
                }
                for (int c = SynVolBalanceFrmUnit.ColToVol1; c <= SynVolBalanceFrmUnit.ColToVol1 + Parent.colNumLGs - 1; c++)
                {
                    CoreLaneGroup col = Parent.GetColLG(c);
                    int fromUp = 0;
                    for (int r = SynVolBalanceFrmUnit.rowFromVol1; r < rowsCount; r += 2)
                    { //There's an extra row below each actual data row.
                        CoreLaneGroup row = Parent.GetRowLG(r);
                        fromUp += col.laneGroupScenario.fromVol[row.mLaneGroupApproachId];
                        if (_ValuesPerRow.Count <= r)
                        {
                            _ValuesPerRow.Add(col.laneGroupScenario.fromVol[row.mLaneGroupApproachId]);
                            _ValuesPerRow.Add(0);
                        }
                        else
                        {
                            _ValuesPerRow[r] += col.laneGroupScenario.fromVol[row.mLaneGroupApproachId];
                        }
                    }
                    _ValuesPerRow[SynVolBalanceFrmUnit.rowFromUp] += fromUp;
                    // The midblock total uses index 5 of each column's fromVol.
                    _ValuesPerRow[SynVolBalanceFrmUnit.rowMidblock] += col.laneGroupScenario.fromVol[5];
                    // The link total adds each column's specified volume, computed with the
                    // noWtFact option.
                    _ValuesPerRow[SynVolBalanceFrmUnit.rowTotal] += col.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.noWtFact });
                }
            }
        }

        /// <summary>
        /// Does no work for this totals row.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            
        }
    }
}

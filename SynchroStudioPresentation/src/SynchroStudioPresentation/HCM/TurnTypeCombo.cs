using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM
{
    // The turn types a vehicle window's turn-type combo offers (the UpdateTurnTypeComboValues of the HCM 7th, 6th and
    // 2010 vehicle presenters): the left/U-turn list for a left lane group, the right-turn list for a right one, as
    // SynchroStudio's HCM7thAutoForm fills the same combo; a through lane group keeps what it has.
    public static class TurnTypeCombo
    {
        /// <summary>
        /// For a left, left-2 or U-turn lane group the combo gets the left/U-turn list, and for a
        /// right or right-2 one the right-turn list. Any other direction leaves the combo as it is.
        /// </summary>
        public static void Update(CoreLaneGroup laneGroup, ObservableCollection<ComboBoxStringItem> combo,
                                  List<ComboBoxStringItem> leftAndUTurnTypes, List<ComboBoxStringItem> rightTurnTypes)
        {
            if (laneGroup == null)
                return;
            DirectionEnum dir = laneGroup.mLaneGroupDirection;
            var types = new[] { DirectionEnum.LN_LEFT_TURN_2, DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_U_TURN }.Contains(dir) ? leftAndUTurnTypes
                : new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(dir) ? rightTurnTypes : null;
            // If the combo already holds the chosen list's first item, it is taken to hold that
            // list and is not refilled. Each list must have at least one item.
            if (types == null || combo.Contains(types[0]))
                return;
            combo.Clear();
            foreach (var turnType in types)
                combo.Add(turnType);
        }
    }
}

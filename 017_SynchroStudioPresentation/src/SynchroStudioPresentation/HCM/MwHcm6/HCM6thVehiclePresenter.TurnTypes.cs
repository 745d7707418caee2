using System.Linq;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    // UpdateTurnTypeComboValues (called by UpdateAllDynamicComboValues, declared nowhere in the presenter; written for mw-hcm6 as the 7th edition's): the turn
    // types the row's combo offers, the left/U-turn list for a left lane group, the right-turn list for a right one,
    // as 002's HCM7thAutoForm fills the same combo.
    public partial class HCM6thVehiclePresenter
    {
        public void UpdateTurnTypeComboValues()
        {
            if (LaneGroup == null)
                return;
            DirectionEnum dir = LaneGroup.mLaneGroupDirection;
            var types = new[] { DirectionEnum.LN_LEFT_TURN_2, DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_U_TURN }.Contains(dir) ? LeftAndUTurnTypes
                : new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(dir) ? RightTurnTypes : null;
            if (types == null || _turnTypeComboValues.Contains(types[0]))
                return;
            _turnTypeComboValues.Clear();
            foreach (var turnType in types)
                _turnTypeComboValues.Add(turnType);
        }
    }
}

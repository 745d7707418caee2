/*
 * Refreshes the turn-type combo's choices for this row's lane group from the left/U-turn and
 * right-turn type lists.
 */
namespace SynchroStudioPresentation.HCM.HCM2010
{
    // UpdateTurnTypeComboValues (called by UpdateAllDynamicComboValues).
    public partial class HCM2010VehiclePresenter
    {
        public void UpdateTurnTypeComboValues() => TurnTypeCombo.Update(LaneGroup, _turnTypeComboValues, LeftAndUTurnTypes, RightTurnTypes);
    }
}

namespace SynchroStudioPresentation.HCM.HCM7th
{
    // UpdateTurnTypeComboValues (called by UpdateAllDynamicComboValues): the turn types the row's combo offers
    // (TurnTypeCombo, shared by the 7th, 6th and 2010 vehicle presenters).
    public partial class HCM7thVehiclePresenter
    {
        /// <summary>
        /// Passes both static turn-type lists and the shared combo collection to
        /// TurnTypeCombo.Update.
        /// </summary>
        public void UpdateTurnTypeComboValues() => TurnTypeCombo.Update(LaneGroup, _turnTypeComboValues, LeftAndUTurnTypes, RightTurnTypes);
    }
}

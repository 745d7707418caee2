namespace SynchroStudioCore.Models.V12.Core
{
    // The phase unit's texts: the names of the recall modes, indexed by SIM_RecallTypeEnum (the phase and
    // overlap grids, the HCM forms' recall combos).
    public static class PhaseUnitUnit
    {
        /// <summary>
        /// The order must follow SIM_RecallTypeEnum's values; index 4, for example, gives "C-Max".
        /// </summary>
        public static readonly string[] RecallStrings = { "None", "Min", "Ped", "Max", "C-Max", "C-Min", "Varied" };
    }
}

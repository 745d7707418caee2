namespace SynchroStudioCore.Models.V12.Core
{
    // The reference (coordinated) phases of a time plan scenario: used by the ATMS staging model
    // (Splits_Expanded_Coord_Phase).
    public partial class TTimePlanScenario
    {
        /// <summary>Is the phase the reference phase of one of the rings (1..4)?</summary>
        public bool IsRefPhase(int phaseId)
        {
            for (int r = 1; r <= 4; r++)
            {
                // The phaseId > 0 test keeps phase 0 from matching a ring whose reference entry is
                // still 0.
                if (phaseId > 0 && mRingsRefPhaseIds[r] == phaseId)
                    return true;
            }
            return false;
        }
    }
}

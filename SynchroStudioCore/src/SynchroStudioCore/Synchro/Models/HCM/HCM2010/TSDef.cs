// The approach positions of the Delphi unit TSDef that HCM2010_SignalSupportGeneralInputs names the phase-2 direction
// by. The values are the model's approach ids (CoreApproach.APPROACH_WORLD_POINT_LABELS: NE, NB, NW, EB, PED, WB, SE,
// SB, SW = 1..9), as the 6th edition's reader tests them.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public static class TSDef
    {
        public enum eApproachPosition
        {
            NORTHEAST = 1,
            NORTH = 2,
            NORTHWEST = 3,
            EAST = 4,
            /// <summary>
            /// 5 is skipped: among the model's approach ids it is PED, which is not a direction.
            /// </summary>
            WEST = 6,
            SOUTHEAST = 7,
            SOUTH = 8,
            SOUTHWEST = 9
        }
    }

    // The position of a phase in its ring pair (timePlanScenario.mTimePlanPhasePosn): 1 leads, 2 lags, as the 6th/7th readers test it.
    public enum SIM_PhaseSequenceEnum
    {
        /// <summary>
        /// Renumbering breaks the readers, which test the raw values 1 and 2.
        /// </summary>
        PHASE_LEAD = 1,
        PHASE_LAG = 2
    }
}

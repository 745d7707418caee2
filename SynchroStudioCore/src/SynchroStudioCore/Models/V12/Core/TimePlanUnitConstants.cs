namespace SynchroStudioCore.Models.V12.Core
{
    // The time plan unit's constants, as TJSONTimePlanConverter names them: phases are numbered 1 to 32
    // (mTimePlanPhases[1..32]); the reference phases, rings, barriers and positions of a plan 1 to 4
    // (mRingsRefPhaseIds[1..4], mTimePlaneBarRingPosPhases[1..4, 1..4, 1..4]).
    public static class TimePlanUnit
    {
        public const int gMinPhase = 1;
        /// <summary>
        /// Taken from CoreTimePlan so this limit follows it; the phase arrays are sized 33 for ids
        /// 1..32.
        /// </summary>
        public const int gMaxPhase = CoreTimePlan.MAX_PHASE_ID;
        public const int RING_1 = 1;
        public const int BARRIER_2 = 4;
        public const int RING_1_POS = 1;
        public const int BARRIER_2_POS = 4;
        public const int MIN_CONTINUOUS_PHASE = 1;
        public const int MAX_CONTINUOUS_PHASE = 4;
    }

    // The common constants unit: a plan's rings are numbered 1 to 4 (mTimePlanPedHoldPhases[kind, 1..4]).
    public static class ConstantsUnit
    {
        /// <summary>
        /// Ring ids start at 1; index 0 of the ring arrays is unused.
        /// </summary>
        public const int gMinRingId = 1;
        public const int gMaxRingId = 4;
    }
}

/*
 * Pairs current and previous SIM_DynamicPhaseStateEnum detector call flags with gap, extend and
 * delay timers stored as shorts.
 */
using SimHistoryUnit;

namespace SimCIActuateUnit
{
    public struct DetectData
    {
        public SimHistoryUnit.SIM_DynamicPhaseStateEnum mDetectorCalls;       // vehicle dynamics
        public SimHistoryUnit.SIM_DynamicPhaseStateEnum mPrevDetectorCalls;       // vehicle dynamics
        public short GapTimer10;
        public short ExtendTimer10;
        public short DelayTimer10;
    }
}

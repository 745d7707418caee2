// The HCM movement numbers (NEMA 1..8 and the right turns 12, 14, 16, 18) that the HCM 7th signal support units
// switch on as (int)PhaseIndexOffsetEnum.PHASE_n.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public enum PhaseIndexOffsetEnum
    {
        PHASE_1 = 1,
        PHASE_2 = 2,
        PHASE_3 = 3,
        PHASE_4 = 4,
        PHASE_5 = 5,
        PHASE_6 = 6,
        PHASE_7 = 7,
        PHASE_8 = 8,
        /// <summary>
        /// Each right turn is 10 above its through phase (12 to 2, 14 to 4), which getAdjacentMvmt
        /// undoes by subtracting 10.
        /// </summary>
        PHASE_12 = 12,
        PHASE_14 = 14,
        PHASE_16 = 16,
        PHASE_18 = 18
    }
}

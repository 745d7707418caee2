/*
 * Declares two plain records for phase-swap and offset optimization state.
 */
namespace SynOptListUnit
{
    /// <summary>
    /// The array fields are null in a new struct and must be allocated before use.
    /// </summary>
    public struct TTimePlanSwapPhaseRecord
    {
        public int mSwapPhaseNumber;
        public int[] mSwapPhase1;
        public int[] mSwapPhase2;
        public int mCurSwapPhaseBits;
    }

    public struct TOffsetOptimizeRecord
    {
        public int mOptimizePhaseBits;
        public int mOffsetOptimizeRecordOffset;
        public int mOffsetOptimizeRecordDelay;
    }
}

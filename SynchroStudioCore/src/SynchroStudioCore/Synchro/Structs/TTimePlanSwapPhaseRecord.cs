/*
 * Holds the swap phase number, two unsized int phase arrays and the current swap phase bits.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct TTimePlanSwapPhaseRecord
    {
        public int mSwapPhaseNumber;
        public int[] mSwapPhase1;
        public int[] mSwapPhase2;
        public int mCurSwapPhaseBits;
    };
}

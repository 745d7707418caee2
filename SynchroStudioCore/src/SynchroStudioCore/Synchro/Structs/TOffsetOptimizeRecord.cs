/*
 * Three ints for one offset optimise entry: phase bits, offset and delay.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct TOffsetOptimizeRecord
    {
        public int mOptimizePhaseBits;
        public int mOffsetOptimizeRecordOffset;
        public int mOffsetOptimizeRecordDelay;
    };
}

/*
 * Plain mutable record pairing barrier, ring and phase indexes with a phase value.
 */
namespace SynchroCOMWrapper.Class
{
    public class RingAndBarrierPhase
    {
        public int barrierIndex; // Barrier Number
        public int ringIndex;
        public int phaseIndex;
        public int phaseValue;
    }
}

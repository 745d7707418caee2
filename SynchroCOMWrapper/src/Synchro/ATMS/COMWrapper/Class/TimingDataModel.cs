/*
 * Holds one phase value together with the barrier, ring and phase positions that locate it.
 */
using Synchro.ATMS.ControllerModel.SynchroIntegration;

namespace Synchro.ATMS.COMWrapper.Class
{
    public class RingAndBarrierPhase
    {
        public int barrierIndex;
        public int ringIndex;
        public int phaseIndex;
        public int phaseValue;
    }
}

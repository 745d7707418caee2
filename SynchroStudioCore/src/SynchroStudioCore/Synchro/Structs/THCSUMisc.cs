/*
 * Packed block of seventeen ints, 68 bytes. It holds lane, saturation, shared, storage, cycle,
 * speed, distance and platoon settings, and THCSUnsignal embeds two copies back to back.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    //-----------------------------------------------------------------------------
    //	THCSU
    //-----------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THCSUMisc
    {
        public int bLanes;
        public int SatRt;
        public int SatTh;
        public int SharedRt;
        public int SharedTh;
        public int FlaredStorage;
        public int cycle;
        public int speed;
        public int distance;
        public int PlatoonFlow;
        /// <summary>
        /// The L-suffixed and T-suffixed groups list their fields in different orders. Keep every
        /// position as it is, since field order sets the binary layout.
        /// </summary>
        public int arrivalTypeL;
        public int greenL; // green time lag phase
        public int SatFlowL;
        public int greenT; // green time for thru phase
        public int PlatoonFlowT;
        public int arrivalTypeT;
        public int SatFlowT;
    };
}

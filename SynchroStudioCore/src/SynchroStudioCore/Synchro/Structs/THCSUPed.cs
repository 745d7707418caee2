/*
 * Packed 32-byte block of four doubles of Ped data. THCSUnsignal holds four of these in PedData.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THCSUPed
    {
        public double Grade;
        public double PedLaneWidth;
        public double PedBlocked;
        public double PedSpeed;
    }
}

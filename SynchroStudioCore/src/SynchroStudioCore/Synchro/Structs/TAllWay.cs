/*
 * Packed 36-byte block with three int volumes followed by three doubles. Allocate the volumes
 * array at three entries.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TAllWay
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] volumes;

        public double PHF;
        public double FlowRate;
        public double PercentHV;
    }
}

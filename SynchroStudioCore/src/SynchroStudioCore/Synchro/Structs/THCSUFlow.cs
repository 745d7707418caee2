/*
 * Packed 24-byte block of three doubles. THCSUnsignal stores twelve of these in FlowData.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THCSUFlow
    {
        public double PHF;
        public double PropHV;
        public double FlowRate;
    }
}

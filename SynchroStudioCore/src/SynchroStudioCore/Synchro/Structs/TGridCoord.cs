/*
 * Packed pair of int grid coordinates, eight bytes. TGridRect overlays two of these on its edges.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TGridCoord
    {
        public  int X;
        public  int Y;
    }

}

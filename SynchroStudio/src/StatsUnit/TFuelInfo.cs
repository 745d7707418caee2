/*
 * Wraps a two-dimensional short grid that interop marshals inline as 2553 16-bit elements.
 */
using System.Runtime.InteropServices;

namespace StatsUnit
{
    public struct TFuelInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2553, ArraySubType = UnmanagedType.I2)]
        public short[,] dataItems;
    }
}

/*
 * Holds three fixed-length text fields for native interop. CharSet.Ansi makes each char marshal as
 * one byte, so each 31-element array takes 31 bytes, 93 bytes in all.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct HCSSignalsExtra
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] Intersec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] ProjectNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] CityState;
    }
}

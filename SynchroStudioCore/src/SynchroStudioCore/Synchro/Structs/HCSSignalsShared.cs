/*
 * Holds two parallel tables of twelve ints laid out back to back for native interop, 48 bytes
 * each. Allocate both arrays at twelve entries so the layout lines up.
 */
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct HCSSignalsShared
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] SharedLeft;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] SharedRight;
    }
}

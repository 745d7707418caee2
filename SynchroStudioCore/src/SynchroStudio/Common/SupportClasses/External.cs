using System;

// The Win32 file constant that DDXFFile compares the results of its DBufferedFile reads and writes with
// (HFILE_ERROR, (HFILE)-1 in WinBase.h: the call failed).
namespace SynchroStudio.Common.SupportClasses
{
    public static partial class External
    {
        /// <summary>
        /// -1 as a pointer-sized value, so it compares equal to the failure result in both 32- and
        /// 64-bit processes.
        /// </summary>
        public static readonly IntPtr HFILE_ERROR = new IntPtr(-1);
    }
}

/*
 * Declares two cdecl entry points in testbox_ci.dll, which is looked up under a SharedDLLs
 * subfolder, and keeps process-wide scheduler and last-paint tick state.
 */
using System.Runtime.InteropServices;

using DevExpress.Xpf.Dialogs;

using Microsoft.Win32;

using SynchroStudio.SimTraffic.DataModels;
using SynchroStudio.SimTraffic.Helpers;

using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Models
{
    /// <summary>
    /// TSimSchedulerModel
    /// </summary>
    public partial class SimSchedulerModel
    {
        [DllImport("SharedDLLs\\testbox_ci.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void testbox_run();

        /// <summary>
        /// The library is resolved on the first call, so a missing DLL throws DllNotFoundException
        /// at that point rather than at startup.
        /// </summary>
        [DllImport("SharedDLLs\\testbox_ci.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int testbox_ready(int currentSimTime, int simState);

        public static TScheduler gScheduler { get; set; }

        public static ulong gLastPaintTicks { get; set; }
    }
}

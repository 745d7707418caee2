/*
 * Declares the native SIGNAL_HCM2010 routine HCM_Signalized, which takes an HCM2010_SIGNAL_IN by
 * reference using cdecl and hands its int result straight back.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses
{
    public class HCM2010SignalSupportUnit
    {
        [DllImport(@"SIGNAL_HCM2010", EntryPoint = "HCM_Signalized", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HCM_Signalized(ref HCM2010_SIGNAL_IN State);
    }
}

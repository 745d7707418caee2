/*
 * Declares the native AWSC_HCM7th routine HCM_AllWayStopControl, which takes an HCM7th_AWSC_IN by
 * reference using the cdecl calling convention.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses
{
    public class HCM7thAWSCSupportUnit
    {
        [DllImport(@"AWSC_HCM7th", EntryPoint = "HCM_AllWayStopControl", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HCM_AllWayStopControl(ref HCM7th_AWSC_IN State);
    }
}

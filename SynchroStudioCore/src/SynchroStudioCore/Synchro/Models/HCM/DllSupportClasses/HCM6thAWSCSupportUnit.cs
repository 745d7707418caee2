/*
 * Declares the native AWSC_HCM6th routine HCM_AllWayStopControl, which takes an HCM6th_AWSC_IN by
 * reference using the cdecl calling convention.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses
{
    public class HCM6thAWSCSupportUnit
    {
        [DllImport(@"AWSC_HCM6th", EntryPoint = "HCM_AllWayStopControl", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HCM_AllWayStopControl(ref HCM6th_AWSC_IN State);
    }
}

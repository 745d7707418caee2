/*
 * Declares the native AWSC_HCM2010 routine HCM_AllWayStopControl, which takes an HCM2010_AWSC_IN
 * by reference using the cdecl calling convention.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses
{
    public class HCM2010AWSCSupportUnit
    {
        [DllImport(@"AWSC_HCM2010", EntryPoint = "HCM_AllWayStopControl", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HCM_AllWayStopControl(ref HCM2010_AWSC_IN State);
    }
}

/*
 * Wraps one intersection record for marshaling, together with its id, an int compliance flag and a
 * fixed 100-byte error message buffer.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_TWSC_IN
{
    public int concernedIntersectionID;
    public int isIntersectionCompliant;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)] public sbyte[] errorMessage;
    public HCM6th_IntersectionInformationT IntersectionInformation;
}

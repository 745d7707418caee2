/*
 * Sequential-layout input for native interop: an intersection ID, compliance kept as an int, a
 * 100-byte error message buffer, then the nested intersection record.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct HCM2010_AWSC_IN
    {
        public int concernedIntersectionID;
        public int isIntersectionCompliant;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public sbyte[] errorMessage;
        public HCM2010_IntersectionInformation IntersectionInformation;
    }
}

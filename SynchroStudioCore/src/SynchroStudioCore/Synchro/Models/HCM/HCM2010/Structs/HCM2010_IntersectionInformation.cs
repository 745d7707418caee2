/*
 * Sequential-layout intersection record for interop: threshold, alpha and analysis period,
 * approach count, node type, iteration count, capacity, delay and level of service, then ten
 * embedded approach records.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct HCM2010_IntersectionInformation
    {
        public double threshold;
        public double alpha;
        public double lenghtOfAnalysisPeriod;
        public int numberOfApproaches;
        public int nodeType;
        public int numberOfItererationsForConvergence;
        public int capacity; 
        public double controlDelay_intersection;
        /// <summary>
        /// With the default Ansi character set, this char marshals as a single byte.
        /// </summary>
        public char levelOfService_intersection;
        /// <summary>
        /// The ten approach records sit inline, so all 10 should be allocated before marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public HCM2010_ApproachInformation[] approachesAtIntersection;
    }
}

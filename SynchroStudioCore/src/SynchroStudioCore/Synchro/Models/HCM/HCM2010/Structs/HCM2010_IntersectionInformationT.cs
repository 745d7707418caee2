/*
 * Sequential-layout intersection record for the T variant: analysis period, approach count, node
 * type, vehicle length and pedestrian speed, movement-existence flags, an upstream-signal flag,
 * delay, then ten embedded approaches and four named major and minor approaches.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct HCM2010_IntersectionInformationT
    {
        public double lenghtOfAnalysisPeriod;
        public int numberOfApproaches;
        public int nodeType;
        public double vehicleLength;
        public double pedSpeed;
        /// <summary>
        /// 18 one-byte flags; I1 keeps each at one byte rather than the four-byte default for bool.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18, ArraySubType = UnmanagedType.I1)]
        public bool[] doesMovementExist;
        [MarshalAs(UnmanagedType.I1)]
        public bool isUpstreamSignalIncludedInAnalysis;
        public double controlDelay_intersection;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public HCM2010_ApproachInformationT[] approachesAtIntersection;
        /// <summary>
        /// The named approaches are stored separately after the array, so each adds a full approach
        /// record to the native size.
        /// </summary>
        public HCM2010_ApproachInformationT majorApproach1;
        public HCM2010_ApproachInformationT majorApproach2;
        public HCM2010_ApproachInformationT minorApproach1;
        public HCM2010_ApproachInformationT minorApproach2;
    }
}

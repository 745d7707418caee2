/*
 * Intersection-wide record for the variant nested in HCM7th_TWSC_IN. Analysis inputs come first,
 * then the computed intersection delay and the approach records, including four named major and
 * minor approaches.
 */
using System.Runtime.InteropServices;

namespace HCM7thAWSCNodeEdit
{
    public struct HCM7thIntersectionInformationT
    {
        public double lenghtOfAnalysisPeriod;
        public int numberOfApproaches;
        public int nodeType;
        public double vehicleLength;
        public double pedSpeed;
        /// <summary>
        /// Marshaled inline as 18 one-byte flags, one per movement slot.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18, ArraySubType = UnmanagedType.I1)]
        public bool[] doesMovementExist;
        [MarshalAs(UnmanagedType.I1)]
        public bool isUpstreamSignalIncludedInAnalysis;

        //Output Information
        public double controlDelay_intersection;
        /// <summary>
        /// Marshaled inline as exactly ten approach records, so the array must hold that many to
        /// fit the fixed buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public HCM7thApproachInformationT[] approachesAtIntersection;

        //Outputs to keep track of separate directions
        public HCM7thApproachInformationT majorApproach1;
        public HCM7thApproachInformationT majorApproach2;
        public HCM7thApproachInformationT minorApproach1;
        public HCM7thApproachInformationT minorApproach2;
    }
}

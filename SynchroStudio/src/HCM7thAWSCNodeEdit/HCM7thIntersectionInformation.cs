using System.Runtime.InteropServices;

namespace HCM7thAWSCNodeEdit
{
    public struct HCM7thIntersectionInformation
    {
        public double threshold;
        public double alpha;
        public double lenghtOfAnalysisPeriod;
        public int numberOfApproaches; //!< This can be changed at any point to be less than what you input. Ex. Input 4, and the second set of legs doesn't exist, just make this 2.
        public int nodeType; //!< 1 == Signal control, 0 == Electronic stop control.
        public int numberOfItererationsForConvergence; //!< How many loops were taken to get convergence.
        public int capacity;
        public double controlDelay_intersection;
        public char levelOfService_intersection;
        /// <summary>
        /// Ten slots are always reserved inline. Only the first numberOfApproaches count, as the
        /// comment above allows.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public HCM7thApproachInformation[] approachesAtIntersection;
    }
}

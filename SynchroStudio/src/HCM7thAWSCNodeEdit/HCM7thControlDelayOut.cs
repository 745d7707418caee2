/*
 * Declares the geometry group codes and a per-movement record whose name buffers are marshaled as
 * fixed five-byte arrays.
 */
using System.Runtime.InteropServices;

namespace HCM7thAWSCNodeEdit
{
    public enum HCM7thGeometryGroupCode
    {
        /// <summary>
        /// Values run 0 to 7 in declaration order, so 3a and 3b each take their own slot.
        /// </summary>
        GeometryGroup1 = 0,
        GeometryGroup2 = 1,
        GeometryGroup3a = 2,
        GeometryGroup3b = 3,
        GeometryGroup4a = 4,
        GeometryGroup4b = 5,
        GeometryGroup5 = 6,
        GeometryGroup6 = 7
    }
    public struct HCM7thMovementInformation
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;
        public int numberOfLanes;
        public int volume;
        public double peakHourFactor;
        public double growthRate;
        public int sharedCode;
        public double trafficInSharedLane;
        public int destinationNode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationApproachRecordName;
    }
}

/*
 * Holds one movement's inputs: lane count, volume, peak hour factor, growth rate, sharing code,
 * shared-lane traffic and destination. Names are fixed 5-byte buffers.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7th_MovementInformation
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

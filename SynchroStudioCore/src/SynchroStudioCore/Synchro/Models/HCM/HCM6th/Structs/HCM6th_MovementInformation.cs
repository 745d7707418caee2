/*
 * Holds one movement's inputs: lane count, volume, peak hour factor, growth rate, sharing code,
 * shared-lane traffic and destination. The names are fixed byte buffers sized by Globals.NUM_5.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_MovementInformation
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_5)]
    public sbyte[] recordName;
    public int numberOfLanes;
    public int volume;
    public double peakHourFactor;
    public double growthRate;
    public int sharedCode;
    public double trafficInSharedLane;
    public int destinationNode;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_5)]
    public sbyte[] destinationApproachRecordName;
}

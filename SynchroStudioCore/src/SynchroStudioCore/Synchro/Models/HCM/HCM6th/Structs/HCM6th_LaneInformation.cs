/*
 * Holds one lane's inputs (destination, flow rate, volume, turning and heavy-vehicle proportions)
 * and the values computed for it: headways, degree of utilization, capacity, service time, delay,
 * level of service and queue length.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_LaneInformation
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public sbyte[] recordName;
    public int destinationNodeID;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public sbyte[] destinationNodeApproachName;
    public double laneFlowRate;
    public int volume;
    public double proportionOfLeftTurningVehicles;
    public double proportionOfRightTurningVehicles;
    public double proportionOfThruVehicles;
    public double proportionOfHeavyVehicles;

    public double initialDepartureHeadway;
    /// <summary>
    /// Marshaled as one byte. Without I1 a bool would take four bytes and shift every later field.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    public bool flagForConvergence;

    public double saturationHeadwayAdjustment;
    public double computedDepartureHeadway;
    public double degreeOfUtilization;
    public double capacity;
    public double serviceTime;
    public double controlDelay;
    /// <summary>
    /// Under the default ANSI struct marshaling this char is a single byte.
    /// </summary>
    public char levelOfService_lane;
    public double queueLength;
}

/*
 * Holds one approach in a fixed unmanaged layout: counts, names of the opposing and conflicting
 * approaches, 8-entry per-movement tables, 80-entry movement-by-lane tables, and inline arrays of
 * movement and lane records. Field order, types and SizeConst values define the marshaled layout,
 * so they must not be reordered or resized on one side only.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7th_ApproachInformation
{
    public int numberOfLanes;
    public int numberOfMovements;
    /// <summary>
    /// A raw 5-byte name buffer rather than a string; the opposing and conflicting names below use
    /// the same width.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public sbyte[] recordName;
    public int signControl;
    public int GeometryGroupCode;
    public double controlDelay_approach;
    public char levelOfService_approach;

    public int numberOfLanes_Opposing;
    public int numberOfLanes_ConflictingLeft;
    public int numberOfLanes_ConflictingRight;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public sbyte[] ApproachRecordName_Opposing;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public sbyte[] ApproachRecordName_conflictingLeft;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public sbyte[] ApproachRecordName_conflictingRight;
    /// <summary>
    /// I1 makes each flag one byte instead of the default four-byte Boolean.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.I1)]
    public bool[] table_DoMovementsExistAtApproach;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public int[] table_SharedCode;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public int[] table_NumberOfLanes;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public double[] table_PeakHourFactor;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public double[] table_GrowthRate;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public double[] table_TrafficInSharedLane;
    /// <summary>
    /// 80 entries each, ten times the 8 slots of the per-movement tables.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80, ArraySubType = UnmanagedType.I1)]
    public bool[] table_Relationship_Movement_Lane;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
    public double[] table_Volumes_Movement_Lane;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80, ArraySubType = UnmanagedType.I1)]
    public bool[] table_PrimaryMovement_Lane;
    /// <summary>
    /// Sized as Globals.NUM_8 * Globals.NUM_5, so it holds that many fixed-width names end to end,
    /// each as wide as recordName.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_8 * Globals.NUM_5)] public sbyte[] sortedApproachesRecordNames;
    /// <summary>
    /// Nested records are marshaled inline, so their layouts add directly to the size of this
    /// struct.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public HCM7th_MovementInformation[] movementsAtIntersection;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_10)] public HCM7th_LaneInformation[] lanesAtIntersection;
}

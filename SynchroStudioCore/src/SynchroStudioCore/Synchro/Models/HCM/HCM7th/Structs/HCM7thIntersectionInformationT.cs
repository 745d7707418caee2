/*
 * Carries intersection-level inputs and the intersection control delay for the 7th-edition
 * T-suffixed records, with a movement-existence table sized by Globals.NUM_18 and a fixed array of
 * HCM7th_ApproachInformationT records.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7thIntersectionInformationT
{
    public double lenghtOfAnalysisPeriod;

    public int numberOfApproaches;
    public int nodeType;
    public double vehicleLength;
    public double pedSpeed;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_18, ArraySubType = UnmanagedType.I1)]
    public bool[] doesMovementExist;
    [MarshalAs(UnmanagedType.I1)]
    public bool isUpstreamSignalIncludedInAnalysis;

    public double controlDelay_intersection;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_10)]
    public HCM7th_ApproachInformationT[] approachesAtIntersection;

    /// <summary>
    /// Struct-typed fields stored by value, apart from approachesAtIntersection, so writing to one
    /// of these four does not update the array entry.
    /// </summary>
    public HCM7th_ApproachInformationT majorApproach1;
    public HCM7th_ApproachInformationT majorApproach2;
    public HCM7th_ApproachInformationT minorApproach1;
    public HCM7th_ApproachInformationT minorApproach2;
}

/*
 * Carries intersection-level inputs and the intersection control delay for the T-suffixed record
 * set, with a movement-existence table sized by Globals.NUM_18 and a fixed array of
 * HCM6thApproachInformationT records. One-byte I1 booleans keep the layout compact.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_IntersectionInformationT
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
    public HCM6thApproachInformationT[] approachesAtIntersection;

    /// <summary>
    /// Being struct-typed fields, these four are stored by value, apart from the entries of
    /// approachesAtIntersection, so writing to one does not update the array.
    /// </summary>
    public HCM6thApproachInformationT majorApproach1;
    public HCM6thApproachInformationT majorApproach2;
    public HCM6thApproachInformationT minorApproach1;
    public HCM6thApproachInformationT minorApproach2;
}

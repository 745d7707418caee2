/*
 * Holds intersection-wide inputs and results, then an inline fixed-length array of approach
 * records, so the whole intersection marshals as one contiguous block.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_IntersectionInformation
{
    public double threshold;
    public double alpha;
    public double lenghtOfAnalysisPeriod;
    public int numberOfApproaches;
    public int nodeType;

    public int numberOfItererationsForConvergence;
    public int capacity;
    public double controlDelay_intersection;
    /// <summary>
    /// With the default ANSI character set for structs, this char marshals as a single byte.
    /// </summary>
    public char levelOfService_intersection;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = Globals.NUM_10)]
    public HCM6th_ApproachInformation[] approachesAtIntersection;
}

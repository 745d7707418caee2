/*
 * Groups one roundabout leg: lane records, entry-lane count, approach case, leg flows, pedestrian
 * capacity adjustment, delay, level of service and the largest lane volume-to-capacity ratio.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7th_RoundaboutLeg
{
    /// <summary>
    /// This is a reference inside a struct, so copies of a leg share these lane records. It is null
    /// until it is assigned.
    /// </summary>
    public HCM7th_RoundaboutLane[] mRoundaboutLanes;
    public int mRoundaboutEntryLanes;
    public HCM7th_RoundaboutApproachCase mRoundaboutApproachCase;
    public int mLegAdjVehFlowRate;
    public int mLegPassCarFlowRate;
    public float mApproachVehFlowRate;
    public int mCirculatingFlowRate;
    public int mExitingFlowRate;
    public int mPedFlowRate;
    public float mPedCapacityAdjustment;
    public float mApproachDelay;
    public string mApproachLOS;
    public float mLegHeavyVehAdjustFactor;
    public float mMaxVolumeToCapacity;
}

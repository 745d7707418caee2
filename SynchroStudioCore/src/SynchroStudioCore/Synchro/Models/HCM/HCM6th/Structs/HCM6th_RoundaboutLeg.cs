/*
 * Groups one roundabout leg: its lane records, entry-lane count, approach case, leg flows,
 * pedestrian capacity adjustment, delay, level of service and the largest lane volume-to-capacity
 * ratio.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_RoundaboutLeg
{
    /// <summary>
    /// This array is a reference held inside a struct, so copies of a leg share the same lane
    /// records. It is null in a default-initialized leg.
    /// </summary>
    public HCM6th_RoundaboutLane[] mRoundaboutLanes;
    public int mRoundaboutEntryLanes;
    public HCM6th_RoundaboutApproachCase mRoundaboutApproachCase;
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

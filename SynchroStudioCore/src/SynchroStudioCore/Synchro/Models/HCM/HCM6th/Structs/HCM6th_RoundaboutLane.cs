/*
 * Holds per-lane roundabout values, from designated and assumed moves through flow rates,
 * capacities, volume-to-capacity ratio, delay, level of service and 95th-percentile queue. It has
 * no marshaling attributes and keeps the level of service as a managed string.
 */
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

public struct HCM6th_RoundaboutLane
{
    public byte mDesignatedMoves;
    public byte mAssumedMoves;
    public float mLaneUtilization;
    public float mLaneFlowRate;
    public int mPasCarFlowRate;
    public float mVehFlowRate;
    public float mPasCarCapacity;
    public float mVehCapacity;
    public float mVolumeToCapacity;
    public float mControlDelay;
    public string mLegLaneLOS;
    public float mLane95PercentileQueue;
    public float mLaneHeavyVehAdjustFactor;
}

/*
 * Holds bicycle-lane inputs for an approach (widths, parking, curb, through lanes, total vehicle
 * flow) and outputs such as delay, capacity, compliance and LOS score.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7th_Signal_BicycleLane
{
    public string mBicycleCompliance;
    public float mBicycleDelay;
    public int mBicycleEffGreenTime;
    public int mBicycleFlowRate;
    public int mBicycleLaneCapacity;
    public int mBicycleLaneWidth;
    public int mStripedParkingWidth;
    public string mBicycleLOS;
    public float mBicycleLOSScore;
    /// <summary>
    /// The only Overridable here; the other widths are plain ints.
    /// </summary>
    public Overridable mCrossStreetWidth;
    public bool mCurbIsPresent;
    public bool mOnStreetParking;
    public int mPavedShoulderWidth;
    public int mThroughLanesNumber;
    public int mThroughLaneWidth;
    public int mVehTotalFlowRate;
}

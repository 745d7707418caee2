namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7th_RoundaboutLane
{
    public byte mDesignatedMoves;
    public byte mAssumedMoves;
    public float mLaneUtilization;
    public float mLaneFlowRate;
    public double mFollowUpHeadway;
    public double mCriticalHeadway;
    public int mPasCarFlowRate;
    public float mVehFlowRate;
    public float mPasCarCapacity;
    public float mVehCapacity;
    public float mVolumeToCapacity;
    public float mControlDelay;
    public string mLegLaneLOS;
    public float mLane95PercentileQueue;
    public float mLaneHeavyVehAdjustFactor;

    /// <summary>
    /// Example: A = 4.5, B = 0.5 and a follow-up headway of 3.0 give 4.5 - 0.5 × 3.0 = 3.0.
    /// </summary>
    public double AIntercept; //Intercept value for the linear equation representing the critical gap (=A-B*follow-up headway)
    public double BSlope; //Coefficient of the multiplicative factor in the linear equation above.
    /// <summary>
    /// Same form: A = 1.2, B = 0.1 and follow-up 3.0 give 0.9.
    /// </summary>
    public double AInterceptFac; //Intercept value for the linear equation representing the follow-up factor (=A-B*follow-up headway)
    public double BSlopeFac; //Coefficient of the multiplicative factor in the follow-up factor equation.
}

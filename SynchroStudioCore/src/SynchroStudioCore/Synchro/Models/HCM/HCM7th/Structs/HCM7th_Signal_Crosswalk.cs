/*
 * Describes one crosswalk: its waiting areas and two corners, geometry, control type and phase,
 * walk time, the turning flows crossing it, vehicle speed, and the computed circulation area,
 * delay, compliance code, score and LOS.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

public struct HCM7th_Signal_Crosswalk
{
    /// <summary>
    /// A reference array inside a struct: copies of a crosswalk share it, and it is null until it
    /// is assigned.
    /// </summary>
    public HCM7th_Signal_CrosswalkWaitingArea[] mWaitingAreas;
    public HCM7th_Signal_Corner_Ptr mLeftCorner;
    public HCM7th_Signal_Corner_Ptr mRightCorner;
    public bool mCrosswalkIsClosed;
    /// <summary>
    /// Length, crossed vehicle-lane count and 85th-percentile speed are Overridable values, while
    /// the width is a plain int.
    /// </summary>
    public Overridable mCrosswalkLength;
    public int mCrosswalkWidth;
    public Overridable mCrossVehLanesNumber;

    public int mRTIslandsNumber;
    public int mCrosswalkControlType;
    public int mCrosswalkPhase;
    public int mEffectiveWalkTime;
    public int mWalkExitPermLTurnVehFlow;
    public int mWalkExitPermRTurnVehFlow;
    public int mWalkEnterRTORVehFlow;
    public Overridable mVeh85thPercentileSpeed;

    public float mPedCirculationArea;
    public char mPedCirculationAreaCode;
    public float mPedestrianDelay;
    /// <summary>
    /// The compliance code is a string, while the LOS and circulation-area code are single chars.
    /// </summary>
    public string mPedestrianComplianceCode;
    public float mPedestrianCrosswalkScore;
    public char mPedestrianCrosswalkLOS;
}

/* SIM structures */
namespace HCM6thPed
{
    /// <summary>
    /// Stores the geometry of one corner (sizes A and B and a radius) and its computed area and
    /// circulation results. The integer mRightApproachId links the corner to an approach.
    /// </summary>
    public struct HCM6th_SIM_Corner
    {
        public int mCornerSizeA;
        public int mCornerSizeB;
        public int mCornerRadius;
        /// <summary>
        /// The area uses SIM_Overridable, while the sizes and radius are plain ints.
        /// </summary>
        public GrapHelpUnit.SIM_Overridable mCornerArea;
        public int mRightApproachId;
        public float mCornerCirculationAreaPerPed;
        /// <summary>
        /// Quality of service is stored as one char, whereas compliance in the crosswalk struct is
        /// a string.
        /// </summary>
        public char mCornerQualityOfService;
        public int mSidewalkPedFlow;
    }

    /// <summary>
    /// Its left and right corners are HCM6th_SIM_Corner_Ptr fields rather than embedded
    /// HCM6th_SIM_Corner values.
    /// </summary>
    public struct HCM6th_SIM_Crosswalk
    {
        /// <summary>
        /// This array defaults to null and its length is not fixed by the struct, so check it
        /// before use.
        /// </summary>
        public HCM6th_SIM_CrosswalkWaitingArea[] mWaitingAreas;
        public HCM6th_SIM_Corner_Ptr mLeftCorner;
        public HCM6th_SIM_Corner_Ptr mRightCorner;
        public bool mCrosswalkIsClosed;
        public GrapHelpUnit.SIM_Overridable mCrosswalkLength;
        public int mCrosswalkWidth;
        public GrapHelpUnit.SIM_Overridable mCrossVehLanesNumber;
        public int mRTIslandsNumber;
        public int mCrosswalkControlType;
        public int mCrosswalkPhase;
        public int mEffectiveWalkTime;
        public int mWalkExitPermLTurnVehFlow;
        public int mWalkExitPermRTurnVehFlow;
        public int mWalkEnterRTORVehFlow;
        public GrapHelpUnit.SIM_Overridable mVeh85thPercentileSpeed;
        public float mPedCirculationArea;
        public char mPedCirculationAreaCode;
        public float mPedestrianDelay;
        public string mPedestrianComplianceCode;
        public float mPedestrianCrosswalkScore;
        public char mPedestrianCrosswalkLOS;
    }

    public struct HCM6th_SIM_CrosswalkWaitingArea
    {
        public int mLeavingPedFlow;
    }
}

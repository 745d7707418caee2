using GrapHelpUnit;

namespace HCM7thPed
{
    /// <summary>
    /// Corner inputs and results. mCornerArea is a SIM_Overridable, so the area can be entered by
    /// hand.
    /// </summary>
    public struct HCM7th_SIM_Corner
    {
        //input data
        public int mCornerSizeA;
        public int mCornerSizeB;
        public int mCornerRadius;
        public SIM_Overridable mCornerArea;
        public int mRightApproachId;    // corner side SW, SE, NE, NW
        // output data        
        public float mCornerCirculationAreaPerPed;
        public char mCornerQualityOfService; // 'A'... 'F', 'E'+, 'F'+
        public int mSidewalkPedFlow;
    };

    /// <summary>
    /// Single-field record; a crosswalk holds an array of these in mWaitingAreas.
    /// </summary>
    public struct HCM7th_SIM_CrosswalkWaitingArea
	{
		public int mLeavingPedFlow;
	}

	public struct HCM7th_SIM_Crosswalk
	{
		// output section
		public HCM7th_SIM_CrosswalkWaitingArea[] mWaitingAreas;
		public HCM7th_SIM_Corner_Ptr mLeftCorner;
		public HCM7th_SIM_Corner_Ptr mRightCorner;

		// input section
		public bool mCrosswalkIsClosed;    // control flag
		public SIM_Overridable mCrosswalkLength;  // in ft, is optional
		public int mCrosswalkWidth;
		/// <summary>
		/// The lane count is a SIM_Overridable like the length, so a hand-entered count can be
		/// kept.
		/// </summary>
		public SIM_Overridable mCrossVehLanesNumber;
		public int mRTIslandsNumber;
		// 0=Unsignalized; 1=Stop Sign; 2=Pedestrian Signal; 4=Actuated-Uncoord; 8=ACtuated-Sem;
		// 16= ACtuated-PedSem; 32=FullTraffic_Signal; 64=HighlyEnfr_Signal; 128=PedOnly_Signal
		public int mCrosswalkControlType;
		public int mCrosswalkPhase;     // green st, Ped&Bike feature is disabled
		public int mEffectiveWalkTime;
		public int mWalkExitPermLTurnVehFlow;
		public int mWalkExitPermRTurnVehFlow;
		public int mWalkEnterRTORVehFlow;   // right turn on red, veh/h
		public SIM_Overridable mVeh85thPercentileSpeed; // in mph

		// output section
        public float mPedCirculationArea;
        public char mPedCirculationAreaCode;
		public float mPedestrianDelay;
		public string mPedestrianComplianceCode;
		public float mPedestrianCrosswalkScore;
		public char mPedestrianCrosswalkLOS;    
	}
}

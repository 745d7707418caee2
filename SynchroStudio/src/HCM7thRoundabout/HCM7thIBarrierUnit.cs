namespace HCM7thRoundabout
{
	/// <summary>
	/// Per-lane record. Flow and capacity are carried both in passenger cars and in vehicles, so a
	/// change to one side of a pair leaves the other as it was.
	/// </summary>
	public struct HCM7th_SIM_RoundaboutLane
	{
        /// <summary>
        /// Both masks use the same one-byte movement encoding, so they can be compared bit for bit.
        /// </summary>
        public byte mDesignatedMoves;		// mvLT/Lt/TR/R/U movements
        public byte mAssumedMoves;		// mvLT/Lt/TR/R/U movements
		public float mLaneUtilization;	// input (Shared lanes)
		public float mLaneFlowRate;		// result, veh/h, Design Hour Volume (DHV)
		public double mFollowUpHeadway;  // result, tf, sec
		public double mCriticalHeadway; // result, tc, sec
		public int mPasCarFlowRate; // result, pc/h
		public float mVehFlowRate;	// result, veh/h, converted, Passenger car equivalent
		public float mPasCarCapacity;	// result, pc/h
		public float mVehCapacity;	// result, veh/h, converted, passenger car equivalent
		public float mVolumeToCapacity; // v/c ratio
		public float mControlDelay;	 // result, sec/veh
		public string mLegLaneLOS;     // result, per lane
		public float mLane95PercentileQueue; // result, veh
		public float mLaneHeavyVehAdjustFactor;
		/// <summary>
		/// AIntercept and BSlope are inputs. AInterceptFac and BSlopeFac are separate fields and
		/// are not derived from them here.
		/// </summary>
		public double AIntercept;   // tf & tc relationship coefficient, input
		public double BSlope;		// tf & tc relationship coefficient, input
		public double AInterceptFac;	// Red Book/Green Book
		public double BSlopeFac;		// Red Book/Green Book
	}

	/// <summary>
	/// Values are set explicitly, so stored numbers stay valid; 0 always means no case.
	/// </summary>
	public enum HCM7th_SIM_RoundaboutApproachCase
	{
		RB_NONE_CASE = 0,
        RB_L_TR_CASE = 1,    // one lane,  2,3,4 lanes
		RB_LT_TR_CASE = 2,       // 2 lanes
        RB_L_LTR_CASE = 3,   // 3 lanes     
		RB_LTR_R_CASE = 4       // 4 0r 3 lanes with bypass lane 
	}

	/// <summary>
	/// One roundabout leg: mRoundaboutEntryLanes is a count, and mRoundaboutLanes holds the
	/// per-lane records.
	/// </summary>
	public struct HCM7th_SIM_RoundaboutLeg
	{
		// approaches --> 4 legs, west(Eb), east(Wb), north(Sb), south(Nb)
		public HCM7th_SIM_RoundaboutLane[] mRoundaboutLanes;
		public int mRoundaboutEntryLanes;
		public HCM7th_SIM_RoundaboutApproachCase mRoundaboutApproachCase;

		public int mLegAdjVehFlowRate;	// result, converted 
		public int mLegPassCarFlowRate; // result, pc/h 
		public float mApproachVehFlowRate;     // result, veh/h, (pc -> veh conversion)    
		public int mCirculatingFlowRate;// result, veh/h (including bypass lanes), Design Hour Volume (DHV), 
		public int mExitingFlowRate;
		public int mPedFlowRate;		// result, veh/h, Design Hour Volume (DHV) 		
		public float mPedCapacityAdjustment;  // result
		public float mApproachDelay;		// result, sec/veh
		public string mApproachLOS;     // LOS grade per approach
		public float mLegHeavyVehAdjustFactor;
		public float mMaxVolumeToCapacity;
		
	}

    /// <summary>
    /// Left is 0 and right is 1; bypass is a third kind with its own code, 2.
    /// </summary>
    public enum HCM7th_SIM_RoundaboutLaneType
    {
        RB_LEFT_LANE=0,
        RB_RIGHT_LANE=1,
        RB_BYPASS_LANE=2
    }
}

using GrapHelpUnit;

namespace HCM7thBicycle
{
	/// <summary>
	/// Managed-only record: the strings carry no marshalling attributes. mCrossStreetWidth is a
	/// SIM_Overridable, so a hand-entered width can stand in place of the computed one.
	/// </summary>
	public struct HCM7th_SIM_BicycleLane
	{
		// result section - 
		public string mBicycleCompliance;			// text/message
        public float mBicycleDelay;					// result, sec
        public int mBicycleEffGreenTime;			// result
        public int mBicycleFlowRate;				// result, bvh
        public int mBicycleLaneCapacity;			// result, bvh
        public int mBicycleLaneWidth;				// result, ft
		public int mStripedParkingWidth;			// result, ft			
        public string mBicycleLOS;				    // LOS grade
		public float mBicycleLOSScore;				// LOS score

		// input section - 
		public SIM_Overridable mCrossStreetWidth;	// in ft, is optional
		public bool mCurbIsPresent;
		public bool mOnStreetParking;
		public int mPavedShoulderWidth;
        public int mThroughLanesNumber;
		public int mThroughLaneWidth;
		public int mVehTotalFlowRate;				// bvh        		
	}
}

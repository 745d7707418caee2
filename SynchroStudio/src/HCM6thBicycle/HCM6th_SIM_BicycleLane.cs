/*
 * Holds one bicycle lane's geometry inputs, including a striped parking width, together with flows
 * and computed delay, capacity, score and LOS. In a default instance the string fields
 * mBicycleCompliance and mBicycleLOS are null.
 */
namespace HCM6thBicycle
{
    public struct HCM6th_SIM_BicycleLane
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
        public GrapHelpUnit.SIM_Overridable mCrossStreetWidth;
        public bool mCurbIsPresent;
        public bool mOnStreetParking;
        public int mPavedShoulderWidth;
        public int mThroughLanesNumber;
        public int mThroughLaneWidth;
        public int mVehTotalFlowRate;
    }
}

/*
 * Groups the terms of a coordinatability calculation in one mutable value type: travel time, two
 * factors, storage, platoon, volume and cycle-length values, their adjustments and the resulting
 * factor, plus a no-coordination flag.
 */
namespace SynchroStudioCore.Synchro
{
    public struct CoordFactorInfo
    {
        public bool noCoordination;
        public int travelTime;
        public int coordFactor1;
        public int coordFactor2;
        public double storageSpace;
        public int platoonProportion;
        public int platoonAdjustment;
        public int mainStreetVolume;
        public int volumeAdjustment;
        public int cycleLength1;
        public int cycleLength2;
        public int combinedCycleLength;
        public int cycleLengthIncrease;
        public int cycleAdjustment;
        public int coordinatabilityFactor;
    }
}

namespace SynchroStudio.Graphics
{
    // The lane-change distances of one route step and lane of a vehicle (TVehicle.mRouteChangeLaneDistances); declared
    // nowhere in the first commit under this name (the old VehicleUnit layer calls it SIM_ChangeLaneDistances).
    public struct SimChangeLaneDistances
    {
        public int mPositioningDist;
        public int mPositMandDist;
        public int mStopBarMandatoryDist;
    }
}

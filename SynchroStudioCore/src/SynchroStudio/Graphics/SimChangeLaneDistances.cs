namespace SynchroStudio.Graphics
{
    // The lane-change distances of one route step and lane of a vehicle (TVehicle.mRouteChangeLaneDistances; the old
    // VehicleUnit layer calls it SIM_ChangeLaneDistances).
    public struct SimChangeLaneDistances
    {
        /// <summary>
        /// A value type: change an array element in place, because a copied local does not write
        /// back.
        /// </summary>
        public int mPositioningDist;
        public int mPositMandDist;
        public int mStopBarMandatoryDist;
    }
}

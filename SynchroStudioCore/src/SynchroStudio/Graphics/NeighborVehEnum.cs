using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // The slots of a vehicle's neighbour array (TVehicle.GetVehInFront, the 4-slot arrays of mRouteNeighborVehs). The
    // slots are SIM_NeighborVehType's: the vehicle ahead in the lane (the one that filters the distance), the vehicle
    // in the lane to the right, the vehicle in the lane to the left.
    public enum NeighborVehEnum
    {
        /// <summary>
        /// Tied to SIM_NeighborVehType so a slot index means the same in both; reordering that enum
        /// moves these slots.
        /// </summary>
        NV_INDEX_FLTRDIST = SIM_NeighborVehType.SIM_VEH_AHEAD,
        NV_INDEX_RIGHT = SIM_NeighborVehType.SIM_VEH_RIGHT,
        NV_INDEX_LEFT = SIM_NeighborVehType.SIM_VEH_LEFT
    }
}

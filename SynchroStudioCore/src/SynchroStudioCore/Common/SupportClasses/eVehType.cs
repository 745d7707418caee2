namespace SynchroStudioCore.Common.SupportClasses
{
    // SimTraffic's ten vehicle types by index (TVehicle.mVehicleType): the order of TVehicleTypes' default types Car1,
    // Car2, Truck SU, SemiTrk1, SemiTrk2, Truck DB, Bus, Carpool1, Carpool2 and the user's type.
    public enum eVehType
    {
        /// <summary>
        /// Values double as array indices, so their order and numbering must match the vehicle type
        /// list.
        /// </summary>
        vtPassCar = 0,
        vtLightTruck = 1,
        vtLightTruck2 = 2,
        vtHvyTruck = 3,
        vtMedTruck = 4,
        vtDblU = 5,
        vtBus = 6,
        vtLightCarPool = 7,
        vtHeavyCarPool = 8,
        vtUffVehStart = 9
    }
}

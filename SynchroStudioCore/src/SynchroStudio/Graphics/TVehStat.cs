using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // A vehicle's state as the vehicle info box shows it (TVehicle.GetVehStat, TVehInfoBox.DrawBox); the program's copy
    // of the old VehicleUnit layer's record, with the program's DirectionEnum and eVehFlags.
    public struct TVehStat
    {
        /// <summary>
        /// A struct holding arrays: a copy shares bApproved and turns_array with its source.
        /// </summary>
        public bool[] bApproved;
        public double dist;
        public int driverType;
        public int lane;
        public int mDestLane;
        public double mVehAccel;
        public eVehFlags mVehFlags;
        public double mVehSpeed;
        public int node;
        public int payment;
        public DirectionEnum[] turns_array;
        public int upNode;
        public int vehType;
    }
}

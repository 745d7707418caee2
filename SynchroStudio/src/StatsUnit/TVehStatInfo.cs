/*
 * Groups one vehicle's tick-prefixed values: current and maximum speed, distance moved,
 * acceleration and type, flags for waiting, entering, leaving a link or network and adding a stop,
 * then fuel, tickHC, tickCO and tickNOX.
 */
namespace StatsUnit
{
    public struct TVehStatInfo
    {
        public double tickVehCurSpeed;
        public double tickVehMaxSpeed;
        public double tickMovedDistance;
        public double tickVehAccel;
        public int tickVehType;
        public bool tickWaitToEnter;
        public bool tickExitLink;
        public bool tickJustEntered;
        public bool tickExitNet;
        public bool tickAddStop;
        public double tickFuel;
        public double tickHC;
        public double tickCO;
        public double tickNOX;

    }
}

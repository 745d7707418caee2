/*
 * Groups numeric results for one movement or group: volume, delay percentage, block delays, stops,
 * fuel, NOX, VOC and CO emissions, yellow cutoff, unserved vehicles, travel time and distance.
 */
namespace SynchroStudioCore.Synchro.DataModels
{
    public struct TOptMOEData
    {
        public int unVolume;
        public double delayPerc;
        public double Blockdelays;
        public int mMOEStops;
        public double fuel;
        public double NOX;
        public double VOC;
        public double CO;
        public double yellowCutoff;
        public double unservedVehs;
        public double travelTime;
        public double dist;
    }
}

/*
 * Bundles report values for one group of lanes: total volume, zone name, two queue figures kept as
 * text with matching notes, effective green, total split, phase text, a weight, lane count and
 * total delay.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels
{
    public struct TNonMOEData
    {
        public int LGTotalVolume;
        public string ZoneName;
        public string Queue50;
        public string Queue95;
        public string Queue50Note;
        public string Queue95Note;
        public double ActEffGr;
        public double TotalSplit;
        public string ProtPhase;
        public string PermPhase;
        public double WeightValue;
        public int nLanes;
        public double TotalDelayVPS;
    }
}

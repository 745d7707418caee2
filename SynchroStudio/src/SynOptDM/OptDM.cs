using System;

namespace SynOptDM
{
    /// <summary>
    /// String fields are null in a default instance, so reads need a null check.
    /// </summary>
    public struct TNonMOEData
    {
        public int LGTotalVolume;// : Integer;
        public string ZoneName;
        public string Queue50;//: ShortString;
        public string Queue95;//: ShortString;
        public string Queue50Note;//: ShortString;
        public string Queue95Note;//: ShortString;
        public double ActEffGr;// : Double;
        public double TotalSplit;// : Double;
        public string ProtPhase;//: ShortString;
        public string PermPhase;//: ShortString;
        public double WeightValue;// : Double;
        public int nLanes;// : integer;
        public double TotalDelayVPS;// : Double;
    }

    /// <summary>
    /// Every field is an int or a double, so copying this struct copies all of its data.
    /// </summary>
    public struct TOptMOEData
    {
        public int unVolume;// : INTEGER;
        public double delayPerc;//  : Double;
        public double Blockdelays;//  : Double;
        public int mMOEStops;// : INTEGER;
        public double fuel;//  : double;
        public double NOX;// : double;
        public double VOC;//  : double;
        public double CO;// : double;
        public double yellowCutoff;//  : Double;
        public double unservedVehs;//  : Double;
        public double travelTime;//  : Double;
        public double dist;// : double;
    }
}

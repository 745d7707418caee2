/*
 * Describes one movement from one node through another to a third: its approach, direction, delay,
 * time, distance, peak-hour-factored volume and a bend flag.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.DataModels.TIA.Structs
{
    public struct PossibleMovements
    {
        public long FromNode;
        public long ThruNode;
        public long ToNode;
        public long Appr;
        public DirectionEnum Move;
        public double delay;
        public double Time;
        public double Dist;
        public int PHFVol;
        public bool IsBend;
    }
}

/*
 * Describes one approach into a node: its IDs, distance and time from a source node, total volume,
 * and one flag per turning movement.
 */
namespace SynchroStudioCore.Synchro.DataModels.TIA.Structs
{
    public struct ApproachData
    {
        public bool HasLanes;
        public long NodeID;
        public long SourceNodeID;
        public long ApprID;
        public int Dist;
        public int Time;
        public int TotVol;
        public bool UTurn;
        public bool Left;
        public bool Left2;
        public bool Thru;
        public bool Right2;
        public bool Right;
    }
}

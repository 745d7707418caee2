/*
 * Records an external node's ID, whether it has lanes, and its distance and time from a source
 * node.
 */
namespace SynchroStudioCore.Synchro.DataModels.TIA.Structs
{
    public struct ExternalNodeData
    {
        public long NodeID;
        public bool HasLanes;
        public int Dist;
        public int Time;
        public long SourceNodeID;
    }
}

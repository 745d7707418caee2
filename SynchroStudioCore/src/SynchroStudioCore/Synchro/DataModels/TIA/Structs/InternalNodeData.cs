/*
 * Pairs an internal node ID with its approaches; copies of this struct share the same array.
 */
namespace SynchroStudioCore.Synchro.DataModels.TIA.Structs
{
    public struct InternalNodeData
    {
        public long NodeID;
        public ApproachData[] Approachs;
    }
}

/*
 * Holds a link between two nodes, stored as the from and to node ids.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct aLink
    {
        public int NodeFrom;
        public int NodeTo;
    }
}

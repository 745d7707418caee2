/*
 * Describes a directed link as a from-node number and a to-node number.
 */
namespace SynRoutingUnit
{
    public struct aLink
    {
        public int NodeFrom;
        public int NodeTo;
    }
}

/*
 * Byte-sized object type tags, OT_BASE = 0 through OT_ROUTE = 14; TSerializeInfo stores one as its
 * first byte.
 */
namespace SynchroStudio.Models.V10
{
    public enum eObjType : byte
    {
        OT_BASE,
        OT_END_FILE,
        OT_NET,
        OT_NODE,
        OT_INT,
        OT_APP,
        OT_LG,
        OT_BEND,
        OT_SIGNAL,
        OT_UNSIG,
        OT_PHASE,
        OT_TIME_PLAN,
        OT_DETECT_TEMPLATE,
        OT_BLOCK_INFO,
        OT_ROUTE
    }
}

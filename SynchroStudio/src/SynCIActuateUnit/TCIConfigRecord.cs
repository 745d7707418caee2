/*
 * Holds nde, typ and map alongside mCINodeId, mCIType and mCIMap, all as integers.
 */
namespace SynCIActuateUnit
{
    public struct TCIConfigRecord
    {
        public int nde;
        public int typ;
        public int map;
        public int mCINodeId;
        public int mCIType;
        public int mCIMap;
    }
}

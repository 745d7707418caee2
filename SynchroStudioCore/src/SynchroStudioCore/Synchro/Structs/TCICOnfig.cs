/*
 * Holds a configuration reply: active flags and arrays of TCIConfigRecord entries, each tying a
 * node id to a type and a map value. Both structs carry two sets of fields, short names and
 * m-prefixed names. Nothing in these types keeps the two sets in step, so readers and writers must
 * agree on which set they use.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    //-----------------------------------------------------------------------------
    //	CNetwork::CIConfigReply
    //-----------------------------------------------------------------------------
    public struct TCICOnfig
    {
        public bool bActive;
        public TCIConfigRecord[] recs;
        public bool mIsCIActive;
        public bool mIsRealTime;
        public TCIConfigRecord[] mCIConfigRecords;
    };


    //-----------------------------------------------------------------------------
    //	TCICOnfig => Comm32Reply.cpp TCIConfigRecord
    //-----------------------------------------------------------------------------
    public struct TCIConfigRecord
    {
        public int nde;
        public int typ;
        public int map;
        public int mCINodeId;
        public int mCIType;
        public int mCIMap;
    };

}

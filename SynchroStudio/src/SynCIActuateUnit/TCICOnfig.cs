/*
 * Holds two active flags, a real-time flag and two arrays of TCIConfigRecord entries.
 */
namespace SynCIActuateUnit
{
    public struct TCICOnfig
    {
        public bool bActive;
        public TCIConfigRecord[] recs;

        public bool mIsCIActive;
        public bool mIsRealTime;
        public TCIConfigRecord[] mCIConfigRecords;
    }
}

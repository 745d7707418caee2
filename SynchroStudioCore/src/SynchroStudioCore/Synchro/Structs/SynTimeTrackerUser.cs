/*
 * Holds one user's time entry. The date and time are kept as a string and durations as whole
 * seconds.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct SynTimeTrackerUser
    {
        public string mUserName;
        public string mOperation;
        public string mDateTime;
        public int mSessionSeconds;
        public int mTotalSeconds;
    };
}

using System;

namespace SynchroStudio.Graphics
{
    // The Dispose(bool) that TLink's Dispose calls: the link lets go of its lanes, its statistics and the vehicles of
    // its lists once.
    public partial class TLink
    {
        /// <summary>
        /// Runs only once: disposedValue makes a repeat call return at once. With disposing false,
        /// only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposedValue)
                return;
            if (disposing)
            {
                ClearVehList();
                mWaitingTopVehicles?.ClearVehList();
                mWaitingMidVehicles?.ClearVehList();
                mPendingVehList?.Clear();
                mApprovedVehList?.Clear();
                mPorkChopVehList?.Clear();
                // mLanesStatInfo is indexed by the same i, so it must be at least as long as
                // mLanes. Each slot is nulled after Dispose.
                for (int i = 0; i < mLanes.Length; i++)
                {
                    mLanes[i]?.Dispose();
                    mLanes[i] = null;
                    mLanesStatInfo[i]?.Dispose();
                    mLanesStatInfo[i] = null;
                }
                for (int i = 0; i < mDirectionsStatInfo.Length; i++)
                {
                    mDirectionsStatInfo[i]?.Dispose();
                    mDirectionsStatInfo[i] = null;
                }
            }
            disposedValue = true;
        }
    }
}

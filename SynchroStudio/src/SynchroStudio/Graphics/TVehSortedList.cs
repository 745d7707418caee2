namespace SynchroStudio.Graphics
{
    // The vehicles of a link, or of one of its entry queues, kept as a doubly linked list through the vehicles' own
    // mPrevVeh/mNextVeh. Add keeps the list sorted by the distance along the link (first = least mVehLinkDistance, the
    // order TVehicle checks after each move and the links walk when they look for the vehicle ahead or behind);
    // AddCreateTime keeps a queue of vehicles waiting to enter sorted by creation time (first = oldest).
    public class TVehSortedList
    {
        public TVehicle mFirstVeh;
        protected TVehicle mLastVeh;
        private int mVehCount;

        public TVehicle FirstSortedVeh()
        {
            return mFirstVeh;
        }

        public TVehicle LastSortedVeh()
        {
            return mLastVeh;
        }

        public int SortedListSize()
        {
            return mVehCount;
        }

        /// <summary>
        /// Walks back from the tail, so a vehicle whose distance equals existing ones goes behind
        /// them. The list must already be sorted by distance.
        /// </summary>
        public void Add(TVehicle veh)
        {
            TVehicle after = mLastVeh;
            while (after != null && after.mVehLinkDistance > veh.mVehLinkDistance)
                after = after.mPrevVeh;
            InsertAfter(after, veh);
        }

        public void AddCreateTime(TVehicle veh)
        {
            TVehicle after = mLastVeh;
            while (after != null && after.mVehCreateTime > veh.mVehCreateTime)
                after = after.mPrevVeh;
            InsertAfter(after, veh);
        }

        /// <summary>
        /// A vehicle with no predecessor that is not the head is treated as absent. Nothing changes
        /// and the count is not lowered.
        /// </summary>
        public void Remove(TVehicle veh)
        {
            if (veh == null || (veh != mFirstVeh && veh.mPrevVeh == null))
                return;
            if (veh.mPrevVeh != null)
                veh.mPrevVeh.mNextVeh = veh.mNextVeh;
            else
                mFirstVeh = veh.mNextVeh;
            if (veh.mNextVeh != null)
                veh.mNextVeh.mPrevVeh = veh.mPrevVeh;
            else
                mLastVeh = veh.mPrevVeh;
            veh.mPrevVeh = null;
            veh.mNextVeh = null;
            mVehCount--;
        }

        /// <summary>
        /// Each vehicle's links are nulled so that Remove and later inserts into another list see
        /// it as unlinked.
        /// </summary>
        public void ClearVehList()
        {
            TVehicle veh = mFirstVeh;
            while (veh != null)
            {
                TVehicle next = veh.mNextVeh;
                veh.mPrevVeh = null;
                veh.mNextVeh = null;
                veh = next;
            }
            mFirstVeh = null;
            mLastVeh = null;
            mVehCount = 0;
        }

        // Links veh in behind `after` (at the front of the list when after is null).
        private void InsertAfter(TVehicle after, TVehicle veh)
        {
            veh.mPrevVeh = after;
            veh.mNextVeh = after == null ? mFirstVeh : after.mNextVeh;
            if (veh.mNextVeh != null)
                veh.mNextVeh.mPrevVeh = veh;
            else
                mLastVeh = veh;
            if (after != null)
                after.mNextVeh = veh;
            else
                mFirstVeh = veh;
            mVehCount++;
        }
    }
}

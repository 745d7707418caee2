/*
 * Keeps a list of vehicle records in which adding, reading by index, removing, clearing and
 * growing each take the same lock object. Removing and clearing dispose any element that
 * implements IDisposable before dropping it. Dispose clears the list under that lock and zeroes
 * the mCriticalSection handle.
 */
using System;
using System.Collections.Generic;

using System.Security.Policy;

namespace SynchroStudio.Common.SupportClasses
{
    public class TVehInfoList : List<Object>, IDisposable
    {
        public TVehInfoList()
        {
            mCriticalSection = new IntPtr();
        }

        #region IDisposable Support
        private bool disposedValue = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }



        protected virtual void Dispose(bool disposing)
        {
            // Once disposedValue is set, later Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    lock (this.mCriticalSectionLock)
                    {
                        // Clear takes mCriticalSectionLock again; the C# lock is reentrant on the
                        // same thread, so this nested call does not block.
                        this.Clear();
                    }

                    mCriticalSection = IntPtr.Zero;
                }

                this.disposedValue = true;
            }
        }
        #endregion



        internal IntPtr mCriticalSection;


        // COM wrappers can't be bound to a critical section.  So an object is created to act as a load to lock against.
        internal object mCriticalSectionLock = new object();



        public void AddListVehInfo(int vehID, int veh_route_step, SynchroStudioCore.Common.SupportClasses.DirectionEnum lg)
        {

            lock (this.mCriticalSectionLock)
            {
                // Each new entry starts with no priority; the caller supplies only the id, route
                // step and direction.
                TVehInfo tveh = new TVehInfo();
                tveh.vehID = vehID;
                tveh.priority = SynchroStudioCore.Common.SupportClasses.SIM_PriorityEnum.NONE_PRIORITY;
                tveh.mVehRouteStep = veh_route_step;
                tveh.mVehDirection = lg;

                this.Add(tveh);
            }
        }



        #region overwrites



        public new void Remove(int t)
        {
            lock (this.mCriticalSectionLock)
            {
                // The element is disposed before its slot is nulled and removed, so it is no
                // longer reachable from the list afterwards.
                if (this[t] is IDisposable)
                {
                    ((IDisposable)this[t]).Dispose();
                }

                this[t] = null;
                base.RemoveAt(t);
            }
        }

        public TVehInfo GetListVehInfo(int ind)
        {
            TVehInfo tveh;
            lock (this.mCriticalSectionLock)
            {
                // The cast throws if the stored element is not a TVehInfo, and an index out of
                // range throws before the cast.
                tveh = (TVehInfo)this[ind];
            }

            return tveh;
        }

        public new void Grow()
        {
            int growBy;
            lock (this.mCriticalSectionLock)
            {
                // Capacity 100 grows by 50 to 150, capacity 16 to 63 grows by 32 (16 becomes 48),
                // and anything below 16 grows by 8 (0 becomes 8).
                if (this.Capacity >= 64)
                {
                    growBy = this.Capacity / 2;
                }
                else if (this.Capacity >= 16)
                {
                    growBy = 32;
                }
                else
                {
                    growBy = 8;
                }

                this.Capacity += growBy;
            }
        }

        public new void Clear()
        {
            lock (this.mCriticalSectionLock)
            {
                // Elements are disposed and nulled from last to first before the base list drops
                // them all.
                for (int x = this.Count - 1; x >= 0; x--)
                { 
                    if (this[x] is IDisposable)
                    {
                        ((IDisposable)this[x]).Dispose();
                    }

                    this[x] = null;
                }

                base.Clear();
            }

        }

        #endregion
    }
}

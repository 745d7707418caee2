/*
 * Holds one zone's name, index, best optimization result and lists of neighbor ids, neighbor
 * coordination factors and connected zone ids. It also picks the best neighbor coordination factor
 * below a cap. Dispose drops the list references, so the lists must not be used after it.
 */
using System;

using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro
{
    public class TZoneInfo : IDisposable
    {
        public int mZoneInfoIndex;

        public int mBestOptimizeIteration;

        public double mBestDelayScore;

        public TIntegerValuesList mNeighborZonesOptimizeIdList = new TIntegerValuesList();

        public TIntegerValuesList mNeighborZonesCoordFactorList = new TIntegerValuesList();

        public string mZoneName = string.Empty;

        public TIntegerValuesList mConnectedZonesIdsList = new TIntegerValuesList();

        public TZoneInfo()
        {
        }

        /// <summary>
        /// Returns the largest factor in the list that is above 0 and below max_coord_factor, or 0
        /// if there is none. For example, factors {3, 8, 5} with a cap of 8 give 5. Scanning
        /// backward does not change the result.
        /// </summary>
        public int ZoneInfoBestNeighborCoordFactor(int max_coord_factor)
        {
            var maxSoFar = 0;
            var n = 0;

            maxSoFar = 0;
            for (n = mNeighborZonesCoordFactorList.Count - 1; n >= 0; n--)
            {
                if ((mNeighborZonesCoordFactorList.GetListIntegerValue(n) <= maxSoFar) ||
                    (mNeighborZonesCoordFactorList.GetListIntegerValue(n) >= max_coord_factor)) continue;

                maxSoFar = mNeighborZonesCoordFactorList.GetListIntegerValue(n);
            }

            return maxSoFar;
        }

        /// <summary>
        /// Sets the name and index and replaces the initializer lists with fresh empty ones; the
        /// best iteration and delay score start at 0.
        /// </summary>
        public TZoneInfo(string nme, int id)
        {
            mZoneInfoIndex = id;
            mZoneName = nme;
            mNeighborZonesOptimizeIdList = new TIntegerValuesList();
            mNeighborZonesCoordFactorList = new TIntegerValuesList();
            mConnectedZonesIdsList = new TIntegerValuesList();
            mBestOptimizeIteration = 0;
            mBestDelayScore = 0;
        }

        #region IDisposable Support

        /// <summary>
        /// Makes any Dispose call after the first do nothing.
        /// </summary>
        private bool disposedValue; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    mNeighborZonesOptimizeIdList = null;

                    mNeighborZonesCoordFactorList = null;

                    mConnectedZonesIdsList = null;

                    mNeighborZonesOptimizeIdList = null;

                    mNeighborZonesCoordFactorList = null;

                    mConnectedZonesIdsList = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

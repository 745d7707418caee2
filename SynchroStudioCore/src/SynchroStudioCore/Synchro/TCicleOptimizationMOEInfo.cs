/*
 * Keeps a base TZoneMOEInfo plus a fixed-size table of TZoneMOEInfo entries that AddZoneMOEInfo
 * fills in order, tracking the count in mCicleOptimizeZonesNumber. Callers add zones, keep the
 * returned index, and later get entries by that index or find the index by zone name. clear and
 * Dispose both null every table slot, and clear also resets the counter so adding starts again at
 * slot 0.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynMOECalcUnit;
using System;

namespace SynchroStudioCore.Synchro
{
    #region TCicleOptimizationMOEInfo

    public class TCicleOptimizationMOEInfo : IDisposable
    {

        public TZoneMOEInfo mBaseZoneInfo = new TZoneMOEInfo();
        /// <summary>
        /// Number of filled slots in mZonesMoeInfos, which is also the index the next
        /// AddZoneMOEInfo writes to.
        /// </summary>
        public int mCicleOptimizeZonesNumber; 

        /// <summary>
        /// Sized MAX_NODE_ID + 1 so indexes 0 through MAX_NODE_ID are valid; intPIs has the same
        /// size but is only ever set to null here.
        /// </summary>
        public TZoneMOEInfo[] mZonesMoeInfos = new TZoneMOEInfo[GrapHelpUnitUnit.MAX_NODE_ID + 1];
        public TMOEIntPIStore[] intPIs = new TMOEIntPIStore[GrapHelpUnitUnit.MAX_NODE_ID + 1];

        #region Constructor

        public TCicleOptimizationMOEInfo()
        { 
            int it = 0;
            this.mBaseZoneInfo = new TZoneMOEInfo(string.Empty, 0);
            mCicleOptimizeZonesNumber = 0;

            for (it = 0; it <= GrapHelpUnitUnit.MAX_NODE_ID; it++)
            {
                this.mZonesMoeInfos[it] = null;
                this.intPIs[it] = null;
            }
        }

        #endregion

        #region IDisposable Support

        // To detect redundant calls
        private bool disposedValue = false;

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // Only the first Dispose call does any work; later calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    int i = 0;

                    for (i = 0; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                    {
                        this.mZonesMoeInfos[i] = null;
                        this.intPIs[i] = null;
                    }

                    this.mBaseZoneInfo = null;
                }


                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region 

        public void clear()
        {
            int i = 0;

            // The base entry is cleared in place and kept, unlike the table slots, which are set
            // to null.
            this.mBaseZoneInfo.ClearZoneMOEInfo();

            for (i = 0; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
            {
                this.mZonesMoeInfos[i] = null;
                this.intPIs[i] = null;
            }
            mCicleOptimizeZonesNumber = 0;
        }

        public int AddZoneMOEInfo(string zne, int cyc)
        {
            // Appends at the next free slot; with two zones already added, this writes slot 2 and
            // returns 2.
            this.mZonesMoeInfos[mCicleOptimizeZonesNumber] = new TZoneMOEInfo(zne, cyc);

            int k = mCicleOptimizeZonesNumber;
            mCicleOptimizeZonesNumber++;
            return k;
        }

        public TZoneMOEInfo GetZoneMOEInfo(int z)
        {
            new TZoneMOEInfo();

            // Returns null for any slot that AddZoneMOEInfo has not filled.
            return this.mZonesMoeInfos[z];
        }

        public int OptimizeZoneIdByName(string zne)
        {
            int ret = 0;
            int it = 0;

            ret = -1;
            // Scans only the filled slots and returns the first case-sensitive name match, or -1
            // if none matches.
            for (it = 0; it <= this.mCicleOptimizeZonesNumber - 1; it++)
            {
                if (this.mZonesMoeInfos[it].mMOEZoneName == zne)
                {
                    ret = it;
                    break;
                }
            }

            return ret;
        }

        #endregion 

    }

    #endregion 
}

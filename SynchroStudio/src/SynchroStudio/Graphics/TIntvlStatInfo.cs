/*
 * Accumulates one interval's traffic statistics for a link or the whole network: vehicle counts,
 * vehicle distance and time, delays, stops, fuel and emissions, queue reach and blocking. Within a
 * tick, BeginTick clears the per-tick flags, AddQueue and AddVehStatInfo add each vehicle's data,
 * and EndTick turns the flags into tick counters and closes a queue window every 1200 counted
 * ticks. BeginIntvl carries the previous interval's ending counts forward. AddIntvlStatInfo,
 * AddIntvlStatInfoVal and AddRun merge another instance, each with its own rule per field, and
 * divide scales summed totals down. The fields from mInitVehsNumber to endMark are read and
 * written as one binary block.
 */
using System;
using System.IO;
using System.Linq;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using StatsUnit;

namespace SynchroStudio.Graphics
{
    /// <summary>
    /// Fields are laid out in declaration order with 2-byte packing, and the file block spans
    /// mInitVehsNumber to endMark, so reordering, retyping or inserting fields in that range
    /// changes the bytes that ReadIntvlStatInfo and Write exchange.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 2)]
    public class TIntvlStatInfo
    {
        /// <summary>
					/// number of vehs at the beginning of the interval
					/// </summary>
					public Int32 mInitVehsNumber;
        /// <summary>
					/// number of vehs at the end (current, "in-flight") of the interval
					/// </summary>
					public Int32 mCurVehsNumber;
        /// <summary>
					/// number of vehs waiting to enter at the beginning of the interval
					/// </summary>
					public Int32 mInitWaitingToEnterVehsNumber;
        /// <summary>
					/// number of vehs waiting to enter at the end (current, "in-flight") of the interval
					/// </summary>
					public Int32 mWaitingToEnterVehsNumber;
        /// <summary>
					/// number of veh entered (finished wait to enter) during the interval
					/// </summary>
					public Int32 mEnteredVehsNumber;
        /// <summary>
					/// number of vehs exited (finished travel along the links) during the interval
					/// </summary>
					public Int32 mExitedVehsNumber;
        /// <summary>
					/// number of vehs entered in the network (on the first link of the entire network) during the interval
					/// </summary>
					public Int32 mEnteredNetVehNumber;
        /// <summary>
					/// number of vehs exited the network (on the last link of the entire network) during the interval
					/// </summary>
					public Int32 mExitedNetVehNumber;
        /// <summary>
					/// number of vehs served (enter or exit the link) during the interval
					/// </summary>
					public Int32 mServedVehsNumber;
        /// <summary>
					/// total vehicle miles travelled on the net amount all the vehs (in-flight + queueing/exited)
					/// </summary>
					public double mIntvlDist;
        /// <summary>
					/// total vehicle hours travelled on the net amount all the vehs (in-flight + queueing/exited)
					/// </summary>
					public double mIntvlTime;
        /// <summary>
					/// total vehicle hours travelled for the in-flight vehicles
					/// </summary>
					public double mIntvlOnLinkTime;
        /// <summary>
					/// total vehicle hours of slowness delay amount all the in-flight vehs
					/// </summary>
					public double mIntvlMaxSpeedDelay;
        /// <summary>
					/// total vehicle hours of waiting to enter delay amount all the in-flight vehs
					/// </summary>
					public double mIntvlWaitToEnterDelay;
        /// <summary>
					/// total vehicle hours of stop (stop =true if speed < 10 mph) delay amount all the in-flight vehs
					/// </summary>
					public double mIntvlStopDelay;
        /// <summary>
        /// Stop count and fuel and emission totals, summed from each vehicle's per-tick values in
        /// AddVehStatInfo.
        /// </summary>
        public int stops;
        public double fuel;
        public double HC;
        public double CO;
        public double NOx;
        /// <summary>
					/// time steps taken to collect the intvl statistics; units: tick
					/// </summary>
					public Int32 mIntvlStatInfoTimeCounted;
        /// <summary>
        /// linkDist is the upstream end that AddQueue tests for upstream blocking; merging copies
        /// it from the source rather than summing it.
        /// </summary>
        public Int32 linkDist;
        public Int32 linkDistPlus;
        /// <summary>
        /// maxQueue120 is the largest queue reach in the current 1200-tick window. numQueue120
        /// counts closed windows, and sumQueue120 and sumQueueSq120 hold the sum and the sum of
        /// squares of those window maxima.
        /// </summary>
        public Int32 maxQueue120;
        public Int32 numQueue120;
        public Int32 sumQueue120;
        public double sumQueueSq120;
        // *****End 2-byte Alignment block 1*****
        public Int32 maxQueue;
        /// <summary>
        /// upBlock and storeBlock count ticks in which upBlockNow or stBlockNow was set when
        /// EndTick ran. storeDist is the storage position that AddQueue checks; 0 turns that check
        /// off.
        /// </summary>
        public Int32 upBlock;
        public Int32 storeDist;
        public Int32 storeBlock;
        // *****Start 2-byte Alignment block 2*****
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
        public bool upBlockNow;
        /// <summary>
        /// Each bool is declared as a single one-byte value to fit the packed layout of the block.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
        public bool stBlockNow;
        /// <summary>
        /// A volume that AddIntvlStatInfo averages by ticks counted and that
        /// AddIntvlStatInfoVolWait uses to compute upPenalty.
        /// </summary>
        public double upstreamVol;
        // *****Start 2-byte Alignment block 3*****
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
        public bool upExternal;
        /// <summary>
        /// AddIntvlStatInfo also averages inputVol and storeVol by ticks counted; storeVol feeds
        /// storePenalty.
        /// </summary>
        public double inputVol;
        public double storeVol;
        /// <summary>
        /// Penalties recomputed in AddIntvlStatInfoVolWait from blocked ticks.
        /// </summary>
        public double storePenalty;
        public double upPenalty;
        /// <summary>
        /// Number of ticks in which occupiedNow was set when EndTick ran.
        /// </summary>
        public Int32 timeOccupied;
        // *****Start 2-byte Alignment block 4*****
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
        public bool occupiedNow;
        //*****End 2-byte Alignment block 4*****
        public Int32 endMark;

        /// <summary>
        /// Clear with its default argument zeroes the counts and totals, including the current
        /// on-link and waiting counts. The per-tick flags start out false by default.
        /// </summary>
        public TIntvlStatInfo()
        {
            //TIntvlStatInfo constructor, clear the values
            this.Clear();
        }

        //******************Private Functions*********************

        /// <summary>
        /// Calculate the number of vehicles served (exited plus the vehicles still on the link)
        /// </summary>
        private Int32 CalculateServedVehsNumber()
        {
            // Served is exits plus vehicles still on the link, so 7 exited and 3 on the link give
            // 10.
            return mExitedVehsNumber + mCurVehsNumber;
        }

        //********************Methods******************************
        //================================================
        public void AddIntvlStatInfo(TIntvlStatInfo si, Boolean bFirst)
        {
            //simulation interval
            if (bFirst)
                this.mInitVehsNumber = si.mInitVehsNumber;
            // Merges si as the next consecutive interval. bFirst keeps si's starting counts,
            // current and waiting counts take si's latest snapshot, and flow counts and totals are
            // summed.
            this.mCurVehsNumber = si.mCurVehsNumber;
            if (bFirst)
                this.mInitWaitingToEnterVehsNumber = si.mInitWaitingToEnterVehsNumber;
            this.mWaitingToEnterVehsNumber = si.mWaitingToEnterVehsNumber;
            this.mEnteredVehsNumber += si.mEnteredVehsNumber;
            this.mExitedVehsNumber += si.mExitedVehsNumber;
            this.mEnteredNetVehNumber += si.mEnteredNetVehNumber;
            this.mExitedNetVehNumber += si.mExitedNetVehNumber;
            // Recomputed from the summed exits and the latest on-link count instead of being
            // summed, so served vehicles still on the link are not counted twice.
            this.mServedVehsNumber = this.CalculateServedVehsNumber();
            this.mIntvlDist += si.mIntvlDist;
            this.mIntvlTime += si.mIntvlTime;
            this.mIntvlOnLinkTime += si.mIntvlOnLinkTime;
            this.mIntvlMaxSpeedDelay += si.mIntvlMaxSpeedDelay;
            this.mIntvlWaitToEnterDelay += si.mIntvlWaitToEnterDelay;
            this.mIntvlStopDelay += si.mIntvlStopDelay;
            this.stops += si.stops;
            this.fuel += si.fuel;
            this.HC += si.HC;
            this.CO += si.CO;
            this.NOx += si.NOx;
            //the following data are independent of time. 
            this.linkDist = si.linkDist;
            // Link distances describe the link, not the time span, so the latest value simply
            // replaces the old one.
            this.linkDistPlus = si.linkDistPlus;
            // The queue maximum over merged intervals is the larger of the two, not their sum.
            this.maxQueue = Math.Max(this.maxQueue, si.maxQueue);
            // The window sums are added here and their count numQueue120 is added at the end, so
            // sums and count stay paired.
            this.sumQueue120 += si.sumQueue120;
            this.sumQueueSq120 += si.sumQueueSq120;
            this.storeBlock += si.storeBlock;
            this.upBlock += si.upBlock;
            if (bFirst)
            {
                // The first interval sets the storage position, and its zeroed tick count gives
                // this object's old averaged values no weight below.
                this.storeDist = si.storeDist;
                this.mIntvlStatInfoTimeCounted = 0;
            }
            // This guard avoids dividing by zero when neither side has counted any ticks.
            if (this.mIntvlStatInfoTimeCounted + si.mIntvlStatInfoTimeCounted > 0)
            {
                // Tick-weighted average. For example, inputVol 100 over 300 ticks merged with 200
                // over 100 ticks gives (30000 + 20000) / 400 = 125.
                this.inputVol = ((this.inputVol * this.mIntvlStatInfoTimeCounted) + (si.inputVol * si.mIntvlStatInfoTimeCounted)) / (this.mIntvlStatInfoTimeCounted + si.mIntvlStatInfoTimeCounted);
                this.storeVol = ((this.storeVol * this.mIntvlStatInfoTimeCounted) + (si.storeVol * si.mIntvlStatInfoTimeCounted)) / (this.mIntvlStatInfoTimeCounted + si.mIntvlStatInfoTimeCounted);
                this.upstreamVol = ((this.upstreamVol * this.mIntvlStatInfoTimeCounted) + (si.upstreamVol * si.mIntvlStatInfoTimeCounted)) / (this.mIntvlStatInfoTimeCounted + si.mIntvlStatInfoTimeCounted);
                this.storePenalty = ((this.storePenalty * this.mIntvlStatInfoTimeCounted) + (si.storePenalty * si.mIntvlStatInfoTimeCounted)) / (this.mIntvlStatInfoTimeCounted + si.mIntvlStatInfoTimeCounted);
                this.upPenalty = ((this.upPenalty * this.mIntvlStatInfoTimeCounted) + (si.upPenalty * si.mIntvlStatInfoTimeCounted)) / (this.mIntvlStatInfoTimeCounted + si.mIntvlStatInfoTimeCounted);
            }
            this.timeOccupied += si.timeOccupied;
            // The tick count has to grow only after the averages, because they weight by the count
            // that existed before the merge.
            this.mIntvlStatInfoTimeCounted += si.mIntvlStatInfoTimeCounted;
            this.numQueue120 += si.numQueue120;
        }
        //================================================
        public void AddIntvlStatInfoVal(TIntvlStatInfo si, Boolean bAddExit)
        {
            Int32 ipath;
            //cost function

            this.mInitVehsNumber += si.mInitVehsNumber;
            // Sums si into a cost-function total. Unlike AddIntvlStatInfo, the starting and
            // current counts are summed here instead of copied.
            this.mCurVehsNumber += si.mCurVehsNumber;
            this.mInitWaitingToEnterVehsNumber += si.mInitWaitingToEnterVehsNumber;
            this.mWaitingToEnterVehsNumber += si.mWaitingToEnterVehsNumber;
            this.mEnteredVehsNumber += si.mEnteredVehsNumber;
            // bAddExit picks whether link exits or network exits are added to mExitedVehsNumber.
            if (bAddExit)
                this.mExitedVehsNumber += si.mExitedVehsNumber;
            else
                this.mExitedVehsNumber += si.mExitedNetVehNumber;
            this.mEnteredNetVehNumber += si.mEnteredNetVehNumber;
            this.mExitedNetVehNumber += si.mExitedNetVehNumber;
            this.mServedVehsNumber = this.CalculateServedVehsNumber();
            this.mIntvlDist += si.mIntvlDist;
            this.mIntvlTime += si.mIntvlTime;
            this.mIntvlOnLinkTime += si.mIntvlOnLinkTime;
            this.mIntvlMaxSpeedDelay += si.mIntvlMaxSpeedDelay;
            this.mIntvlWaitToEnterDelay += si.mIntvlWaitToEnterDelay;
            this.mIntvlStopDelay += si.mIntvlStopDelay;
            this.stops += si.stops;
            this.fuel += si.fuel;
            this.HC += si.HC;
            this.CO += si.CO;
            this.NOx += si.NOx;

            // Penalties and inputVol are summed here, and storeVol and upstreamVol are left
            // unchanged.
            this.storePenalty += si.storePenalty;
            this.upPenalty += si.upPenalty;

            this.inputVol += si.inputVol;
            // The tick count is copied from si, not summed.
            this.mIntvlStatInfoTimeCounted = si.mIntvlStatInfoTimeCounted;
            // linkDistPlus is summed here, while the other merges copy it.
            this.linkDistPlus += si.linkDistPlus;
        }
        //================================================
        public void AddIntvlStatInfoVolWait(Int32 vol, Int32 wait)
        {

            // Sets the current on-link and waiting counts directly, then refreshes served.
            this.mCurVehsNumber = vol;
            this.mWaitingToEnterVehsNumber = wait;
            this.mServedVehsNumber = this.CalculateServedVehsNumber();
            // Both penalties are reset, so a side with no blocked ticks ends at 0.
            this.upPenalty = 0;
            this.storePenalty = 0;
            // The upstream penalty applies only when some ticks were blocked and the upstream end
            // is not external. For example, upstreamVol 600, upBlock 30 and 300 ticks counted give
            // 60.
            if ((this.upBlock > 0) && !this.upExternal)
            {
                this.upPenalty = this.upstreamVol * this.upBlock / this.mIntvlStatInfoTimeCounted;
            }
            if (this.storeBlock > 0)
            {
                // Same proportion for storage: storeVol times the share of counted ticks that were
                // storage-blocked.
                this.storePenalty = this.storeVol * this.storeBlock / this.mIntvlStatInfoTimeCounted;
            }
        }
        //================================================
        public void AddQueue(double dist, double leng)
        {
            //add queue information 
            if ((dist + leng) > this.maxQueue)
            {
                // Queue reach is dist + leng, rounded. maxQueue holds the largest reach for the
                // interval, while maxQueue120 is reset at each 1200-tick window in EndTick.
                this.maxQueue = (Int32)Math.Round(dist + leng);
            }
            if ((dist + leng) > this.maxQueue120)
            {
                this.maxQueue120 = (Int32)Math.Round(dist + leng);
            }
            // Flags upstream blocking when the queue reaches within typLength of linkDist while
            // starting at or before it. For example, linkDist 500, typLength 25, dist 470 and leng
            // 10 give 480 ≥ 475, so the flag is set.
            if (((dist + leng) >= this.linkDist - SynchroDesktopSession.ProjectModel.ProjectParameters.typLength) && (dist <= this.linkDist))
            {
                this.upBlockNow = true;
            }


            // Same test against the storage position, skipped when storeDist is 0.
            if ((this.storeDist > 0) && ((dist + leng) >= this.storeDist - SynchroDesktopSession.ProjectModel.ProjectParameters.typLength) && (dist <= this.storeDist))
            {
                this.stBlockNow = true;
            }

        }

        //================================================
        public void AddRun(TIntvlStatInfo si)
        {
            // Sums another run field by field, including maxima, averages and tick counts, so
            // divide can later scale the total down. linkDist, linkDistPlus and storeDist take
            // si's values, and the per-tick flags are not copied.
            this.mInitVehsNumber += si.mInitVehsNumber;
            this.mCurVehsNumber += si.mCurVehsNumber;
            this.mInitWaitingToEnterVehsNumber += si.mInitWaitingToEnterVehsNumber;
            this.mWaitingToEnterVehsNumber += si.mWaitingToEnterVehsNumber;
            this.mEnteredVehsNumber += si.mEnteredVehsNumber;
            this.mExitedVehsNumber += si.mExitedVehsNumber;
            this.mEnteredNetVehNumber += si.mEnteredNetVehNumber;
            this.mExitedNetVehNumber += si.mExitedNetVehNumber;
            // Served is summed here, not recomputed from exits and on-link vehicles.
            this.mServedVehsNumber += si.mServedVehsNumber;
            this.mIntvlDist += si.mIntvlDist;
            this.mIntvlTime += si.mIntvlTime;

            this.mIntvlOnLinkTime += si.mIntvlOnLinkTime;
            this.mIntvlMaxSpeedDelay += si.mIntvlMaxSpeedDelay;
            this.mIntvlWaitToEnterDelay += si.mIntvlWaitToEnterDelay;
            this.mIntvlStopDelay += si.mIntvlStopDelay;
            this.stops += si.stops;
            this.fuel += si.fuel;
            this.HC += si.HC;
            this.CO += si.CO;
            this.NOx += si.NOx;
            this.linkDist = si.linkDist;
            this.linkDistPlus = si.linkDistPlus;
            // Unlike AddIntvlStatInfo, queue maxima are summed across runs.
            this.maxQueue += si.maxQueue;
            this.sumQueue120 += si.sumQueue120;
            this.sumQueueSq120 += si.sumQueueSq120;
            this.storeBlock += si.storeBlock;
            this.upBlock += si.upBlock;
            this.storeDist = si.storeDist;
            this.storeVol += si.storeVol;
            this.inputVol += si.inputVol;
            this.upstreamVol += si.upstreamVol;
            this.storePenalty += si.storePenalty;
            this.upPenalty += si.upPenalty;
            this.timeOccupied += si.timeOccupied;
            this.mIntvlStatInfoTimeCounted += si.mIntvlStatInfoTimeCounted;
            this.numQueue120 += si.numQueue120;
        }
        //================================================
        public void BeginIntvl(TIntvlStatInfo siPrev)
        {
            //new simulation interval, start from siPrev
            if (siPrev != null)
            {
                // The previous interval's ending on-link and waiting counts become both the start
                // and the current counts of this one. A null siPrev leaves the counts unchanged.
                this.mInitVehsNumber = siPrev.mCurVehsNumber;
                this.mCurVehsNumber = this.mInitVehsNumber;
                this.mInitWaitingToEnterVehsNumber = siPrev.mWaitingToEnterVehsNumber;
                this.mWaitingToEnterVehsNumber = this.mInitWaitingToEnterVehsNumber;
            }
        }


        //================================================
        public void BeginTick()
        {
            // Resets the per-tick flags that EndTick counts, so it must run before AddQueue for
            // the same tick.
            this.upBlockNow = false;
            this.stBlockNow = false;
            this.occupiedNow = false;
        }
        //================================================
        public void Clear(Boolean clearInitialStats = true)
        {
            //Clear all interval statistics
            //They are called when each interval starts. Cumulative data should be
            //stored into structures in DataStructures.cs
            if (clearInitialStats)
            {
                // Passing false keeps the current on-link and waiting counts while every other
                // statistic is zeroed.
                this.mCurVehsNumber = 0;
                this.mWaitingToEnterVehsNumber = 0;
            }
            // The starting counts are always zeroed. The per-tick flags are left to BeginTick.
            this.mInitVehsNumber = 0;
            this.mEnteredVehsNumber = 0;
            this.mExitedVehsNumber = 0;
            this.mInitWaitingToEnterVehsNumber = 0;
            this.mEnteredNetVehNumber = 0;
            this.mExitedNetVehNumber = 0;
            this.mServedVehsNumber = 0;
            this.mIntvlDist = 0;
            this.mIntvlTime = 0;
            this.mIntvlOnLinkTime = 0;
            this.mIntvlMaxSpeedDelay = 0;
            this.mIntvlWaitToEnterDelay = 0;
            this.mIntvlStopDelay = 0;
            this.stops = 0;
            this.fuel = 0;
            this.CO = 0;
            this.HC = 0;
            this.NOx = 0;
            // Zeroing the tick count also restarts the 1200-tick queue windows counted in EndTick.
            this.mIntvlStatInfoTimeCounted = 0;
            this.linkDist = 0;
            this.linkDistPlus = 0;
            this.numQueue120 = 0;
            this.maxQueue120 = 0;
            this.sumQueue120 = 0;
            this.sumQueueSq120 = 0;
            this.maxQueue = 0;
            this.storeDist = 0;
            this.storeBlock = 0;
            this.upBlock = 0;
            this.upstreamVol = 0;
            this.inputVol = 0;
            this.storeVol = 0;
            this.storePenalty = 0;
            this.upPenalty = 0;
            this.timeOccupied = 0;
        }
        //================================================
        public void divide(Int32 denom)
        {
            // Divides the accumulated values by denom. Integer fields are rounded with
            // Math.Round's default to-even rule, so 25 / 2 = 12.5 becomes 12. linkDist,
            // linkDistPlus, storeDist, maxQueue120 and the flags are not divided.
            this.mInitVehsNumber = (Int32)Math.Round((double)this.mInitVehsNumber / denom);
            this.mCurVehsNumber = (Int32)Math.Round((double)this.mCurVehsNumber / denom);
            this.mInitWaitingToEnterVehsNumber = (Int32)Math.Round((double)this.mInitWaitingToEnterVehsNumber / denom);
            this.mWaitingToEnterVehsNumber = (Int32)Math.Round((double)this.mWaitingToEnterVehsNumber / denom);
            this.mEnteredVehsNumber = (Int32)Math.Round((double)this.mEnteredVehsNumber / denom);
            this.mExitedVehsNumber = (Int32)Math.Round((double)this.mExitedVehsNumber / denom);
            this.mEnteredNetVehNumber = (Int32)Math.Round((double)this.mEnteredNetVehNumber / denom);
            this.mExitedNetVehNumber = (Int32)Math.Round((double)this.mExitedNetVehNumber / denom);
            this.mServedVehsNumber = (Int32)Math.Round((double)this.mServedVehsNumber / denom);
            this.mIntvlDist = this.mIntvlDist / denom;
            this.mIntvlTime = this.mIntvlTime / denom;

            this.mIntvlOnLinkTime = this.mIntvlOnLinkTime / denom;
            this.mIntvlMaxSpeedDelay = this.mIntvlMaxSpeedDelay / denom;
            this.mIntvlWaitToEnterDelay = this.mIntvlWaitToEnterDelay / denom;
            this.mIntvlStopDelay = this.mIntvlStopDelay / denom;
            this.stops = (Int32)Math.Round((double)this.stops / denom);
            this.fuel = this.fuel / denom;
            this.HC = this.HC / denom;
            this.CO = this.CO / denom;
            this.NOx = this.NOx / denom;

            this.maxQueue = (Int32)Math.Round((double)this.maxQueue / denom);
            this.sumQueue120 = (Int32)Math.Round((double)this.sumQueue120 / denom);
            // The sum of squares is a double but is still rounded to a whole number.
            this.sumQueueSq120 = Math.Round(this.sumQueueSq120 / denom);
            this.storeBlock = (Int32)Math.Round((double)this.storeBlock / denom);
            this.upBlock = (Int32)Math.Round((double)this.upBlock / denom);
            this.inputVol = this.inputVol / denom;
            this.storeVol = this.storeVol / denom;
            this.upstreamVol = this.upstreamVol / denom;
            this.storePenalty = this.storePenalty / denom;
            this.upPenalty = this.upPenalty / denom;
            this.timeOccupied = (Int32)Math.Round((double)this.timeOccupied / denom);
            // The tick count is also divided, so it stays consistent with the divided totals.
            this.mIntvlStatInfoTimeCounted = (Int32)Math.Round((double)this.mIntvlStatInfoTimeCounted / denom);
            this.numQueue120 = (Int32)Math.Round((double)this.numQueue120 / denom);
        }
        //================================================
        public void EndTick()
        {
            // Counts this tick, then adds the tick to each counter whose flag was raised during
            // it.
            this.mIntvlStatInfoTimeCounted += 1;
            if (this.upBlockNow)
            {
                this.upBlock += 1;
            }
            if (this.stBlockNow)
            {
                this.storeBlock += 1;
            }
            if (this.occupiedNow)
            {
                this.timeOccupied += 1;
            }

            // Closes a queue window every 1200 counted ticks. For example, at tick 1200 with
            // maxQueue120 = 80, numQueue120 gains 1, sumQueue120 gains 80, sumQueueSq120 gains
            // 6400 and the window maximum restarts at 0.
            if ((this.mIntvlStatInfoTimeCounted % 1200) == 0)
            {
                this.numQueue120 += 1;
                this.sumQueue120 += this.maxQueue120;
                // Multiplying by 1.0 first makes the square a double product, so a large queue
                // cannot overflow Int32.
                this.sumQueueSq120 += (double)1.0 * this.maxQueue120 * this.maxQueue120; //make double
                this.maxQueue120 = 0;
            }
        }
        //================================================
        public void IncrementIntvlVehicleNumber(bool bEnterWaiting)
        {
            // A vehicle joining the wait-to-enter queue only raises the waiting count. A vehicle
            // that actually enters is counted as entered and as on the link.
            if (bEnterWaiting)  //Entered waiting queue
                this.mWaitingToEnterVehsNumber += 1;
            else //Actually enter the network
            {
                this.mEnteredVehsNumber += 1;
                this.mCurVehsNumber += 1;
            }
        }
        //================================================        
        public void IntvlStatInfoMakeNet()
        {
            //from the perspective of the entire network
            this.mExitedVehsNumber = this.mExitedNetVehNumber;
            // Replaces the link-level entered and exited counts with the network-level ones and
            // recomputes served from them.
            this.mEnteredVehsNumber = this.mEnteredNetVehNumber;
            this.mServedVehsNumber = this.CalculateServedVehsNumber();
        }

        //================================================        
        public void ReadIntvlStatInfo(FileStream bf)
        {
            // The byte count covers the packed block from mInitVehsNumber to endMark with 2-byte
            // alignment, matching what Write produces.
            Int32 n = DelphiFunctions.GetByteSize(this.GetType(), 2, nameof(this.mInitVehsNumber), nameof(this.endMark));
            byte[] b = new byte[n];
            bf.Read(b, 0, n);
            // Fills the fields from the bytes just read.
            DelphiFunctions.ReadByteData(this, b, 2, nameof(this.mInitVehsNumber), nameof(this.endMark));
        }
        //================================================                
        public void Write(FileStream bf)
        {
            // Uses the same size and field range as ReadIntvlStatInfo, so a written record reads
            // back into the same fields.
            Int32 n = DelphiFunctions.GetByteSize(this.GetType(), 2, nameof(this.mInitVehsNumber), nameof(this.endMark));
            byte[] b = new byte[n];
            DelphiFunctions.WriteByteData(this, b, 2, nameof(this.mInitVehsNumber), nameof(this.endMark));
            bf.Write(b, 0, n);
        }

        //================================================        
        public void AddVehStatInfo(ref TVehStatInfo sti)
        {
            // Adds one vehicle's data for one tick; each call adds one tick to mIntvlTime.
            if (sti.tickExitNet)
            {
                this.mExitedNetVehNumber++;
            }
            if (sti.tickJustEntered) //this vehicle enters the net network
            {
                // A vehicle entering the network moves out of the waiting count and into the
                // on-link count.
                this.mWaitingToEnterVehsNumber--; //this vehicle no longer wait to enter the network
                this.mEnteredVehsNumber++;
                this.mEnteredNetVehNumber++;
                this.mCurVehsNumber++;
            }
            if (sti.tickExitLink)
            {
                this.mExitedVehsNumber++;
                this.mCurVehsNumber--;           //never decrease mServedVehsNumber;        
            }
            //Intervals
            this.mIntvlDist += sti.tickMovedDistance;
            // Each vehicle-tick counts one unit of time; mIntvlOnLinkTime excludes ticks spent
            // waiting to enter.
            this.mIntvlTime += 1;
            if (!sti.tickWaitToEnter)
                this.mIntvlOnLinkTime += 1;

            // A waiting vehicle's whole tick is wait delay, and its speed and acceleration are
            // zeroed in the caller's struct through ref.
            if (sti.tickWaitToEnter)
            {
                this.mIntvlWaitToEnterDelay += 1;
                sti.tickVehCurSpeed = 0;
                sti.tickVehAccel = 0;
            }
            else  //more achieveded delay information
            {
                // Speed delay per tick is 1 - speed/maxSpeed. A stopped vehicle adds 1, speed 10
                // with maximum 40 adds 0.75, and a speed at or above the maximum, or a
                // non-positive maximum, adds nothing.
                if (sti.tickVehCurSpeed <= 0)
                {
                    this.mIntvlMaxSpeedDelay += 1;
                }
                else if ((sti.tickVehCurSpeed >= sti.tickVehMaxSpeed) || (sti.tickVehMaxSpeed <= 0))  //safe guard, avoid zero division
                {
                }
                else
                {
                    this.mIntvlMaxSpeedDelay += (1 - (sti.tickVehCurSpeed / sti.tickVehMaxSpeed));
                }
                // Any tick below gStopMovingSpeed also counts as a full tick of stop delay.
                if (sti.tickVehCurSpeed < SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed)
                {
                    this.mIntvlStopDelay += 1;
                }
            }

            if (sti.tickAddStop)
                this.stops++;
            this.fuel += sti.tickFuel;
            this.HC += sti.tickHC;
            this.CO += sti.tickCO;
            this.NOx += sti.tickNOX;
        }
    }
}

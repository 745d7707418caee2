/*
 * Runs one slice of the per-cycle vehicle update on its own thread. Each time the scheduler's
 * start-cycle event fires, it walks the vehicles in the inclusive index range
 * mFirstVehIndex..mLastVehIndex of the scheduler's vehicle array. For each one it updates gap
 * times, then adds the vehicle to its down-lane list, and after the slice it sets the done-cycle
 * event. The same done event is also set when the loop ends or an exception escapes, so a waiter
 * on it is released either way.
 */
using System;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Helpers;

namespace SynchroStudioCore.SimTraffic
{
    public class TUpdateGapTimesThread : BaseThread
    {
        /// <summary>
        /// Inclusive start index into the scheduler's vehicle array; the bounds must be set before
        /// Execute runs and must lie inside the array.
        /// </summary>
        public int mFirstVehIndex;

        public int mLastVehIndex;

        public TUpdateGapTimesThread()
        {
        }

        public override void Execute()
        {
            int i = 0;
            try
            {
                while (IsAlive)
                {
                    // The one-second timeout lets the loop recheck IsAlive, so the thread can end
                    // even if no cycle ever starts.
                    if (SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mStartCycleEvent.WaitOne(1000))
                    {
                        for (i = mFirstVehIndex; i <= mLastVehIndex; i++)
                        {
                            // Empty slots in the vehicle array are skipped.
                            if (SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mNetworkVehArray[i] != null)
                            {
                                SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mNetworkVehArray[i].UpdateGapTimes(1);
                                SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mNetworkVehArray[i].AddToDownLaneList();
                            }
                        }
                        SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mDoneCycleEvent.Set();
                    }
                }
                // Reached only once IsAlive turns false; together with the finally block, a normal
                // exit sets the done event twice.
                SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mDoneCycleEvent.Set();
            }
            catch (DivideByZeroException)
            {
                HandleException();
            }
            catch (OverflowException)
            {
                HandleException();
            }
            catch (ArithmeticException)
            {
                HandleException();
            }
            catch
            {
                HandleException();
            }
            finally
            {
                // Runs after any exit, including one through a catch clause, so the done event is
                // still set after a failure.
                SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mDoneCycleEvent.Set();
            }
        }

        /// <summary>
        /// Every catch clause routes here; the base version does nothing, so exceptions are
        /// swallowed unless a subclass overrides it.
        /// </summary>
        protected virtual void HandleException()
        {
        }
    }
}

/*
 * Worker thread that advances one slice of the scheduler's shared vehicle array each time the
 * scheduler signals a step. In every loop it waits up to one second on mStartSimulateEvent, calls
 * Simulate on each non-null vehicle from mFirstVehIndex to mLastVehIndex inclusive, and then sets
 * mDoneSimulateEvent. The timeout makes the loop recheck IsAlive even when no start signal comes.
 * The done event is also set on exit and in finally, so a scheduler waiting on it is released
 * after an exception or shutdown. Every exception is routed to the overridable HandleException.
 */
using System;

using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Models;

namespace SynchroStudioCore.SimTraffic
{
    public class TSimulateThread : BaseThread
    {
        /// <summary>
        /// Inclusive bounds of this worker's slice of mNetworkVehArray; both must be valid indexes
        /// of that array.
        /// </summary>
        public int mFirstVehIndex;

        public int mLastVehIndex;

        public TSimulateThread() 
        {
        }

        public override void Execute()
        {
            int i = 0;

            try
            {
                while (this.IsAlive)
                {
                    if(SimSchedulerModel.gScheduler.mStartSimulateEvent.WaitOne(1000))
                    {
                      for (i = this.mFirstVehIndex; i <= this.mLastVehIndex; i++)
                      {
                        if (SimSchedulerModel.gScheduler.mNetworkVehArray[i] != null)
                        {
                            SimSchedulerModel.gScheduler.mNetworkVehArray[i].Simulate();
                        }
                      }
                      
                      // Tells the scheduler this slice has finished the current step.
                      SimSchedulerModel.gScheduler.mDoneSimulateEvent.Set();
                    }
                }

                SimSchedulerModel.gScheduler.mDoneSimulateEvent.Set();
            }
            catch(DivideByZeroException)
            {
                this.HandleException();
            }
            catch(OverflowException)
            {
                this.HandleException();
            }
            catch(ArithmeticException)
            {
                this.HandleException();
            }
            catch
            {
                this.HandleException();
            }
            finally
            {
                SimSchedulerModel.gScheduler.mDoneSimulateEvent.Set();
            }
        }

        /// <summary>
        /// Empty by default; subclasses override it to react to a failure inside the worker loop.
        /// </summary>
        protected virtual void HandleException()
        {

        }
    }
}

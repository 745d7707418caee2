/*
 * Each time the scheduler's start-cycle event is signaled, updates gap times and then calls
 * AddToDownLaneList for every non-null vehicle in this worker's inclusive index range, then sets
 * the done-cycle event. That event is also set on shutdown, after any exception and in finally, so
 * a waiting scheduler is not left blocked.
 */
using BaseThreadUnit;

namespace SimSchedulerUnit
{
	public class TUpdateGapTimesThread : BaseThread
	{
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
					// Waiting at most one second lets IsAlive be rechecked when no cycle starts.
					if (SimSchedulerUnitUnit.gScheduler.mStartCycleEvent.WaitOne(1000))
					{
						for (i = mFirstVehIndex; i <= mLastVehIndex; i++)
						{
							if (SimSchedulerUnitUnit.gScheduler.mNetworkVehArray[i] != null)
							{
								SimSchedulerUnitUnit.gScheduler.mNetworkVehArray[i].UpdateGapTimes(1);
								SimSchedulerUnitUnit.gScheduler.mNetworkVehArray[i].AddToDownLaneList();
							}
						}
						SimSchedulerUnitUnit.gScheduler.mDoneCycleEvent.Set();
					}
				}

				//Clean up before terminating, so the scheduler doesn't get hung waiting for the done event
				SimSchedulerUnitUnit.gScheduler.mDoneCycleEvent.Set();
			}
			catch (System.DivideByZeroException)
			{
				HandleException();
			}
			catch (System.OverflowException)
			{
				HandleException();
			}
			catch (System.ArithmeticException)
			{
				HandleException();
			}
			catch
			{
				HandleException();
			}
			finally
			{
				SimSchedulerUnitUnit.gScheduler.mDoneCycleEvent.Set();
			}
		}

		protected virtual void HandleException()
		{
			//Do nothing but can be overriden
		}
	}
}

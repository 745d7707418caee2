/*
 * Simulates one inclusive slice of the scheduler's shared vehicle array each time the start event
 * is signaled, then sets the done event. That event is also set on shutdown, after any exception
 * and in finally, so a waiting scheduler is not left blocked.
 */
using BaseThreadUnit;

namespace SimSchedulerUnit
{
	public class TSimulateThread : BaseThread
	{
		/// <summary>
		/// Inclusive bounds, set before Execute runs; for example 0 and 9 cover ten slots.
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
				while (IsAlive)
				{
					// The one-second timeout lets the loop recheck IsAlive.
					if (SimSchedulerUnitUnit.gScheduler.mStartSimulateEvent.WaitOne(1000))
					{
						for (i = mFirstVehIndex; i <= mLastVehIndex; i++)
						{
							if (SimSchedulerUnitUnit.gScheduler.mNetworkVehArray[i] != null)
							{
								SimSchedulerUnitUnit.gScheduler.mNetworkVehArray[i].Simulate();
							}
						}
						SimSchedulerUnitUnit.gScheduler.mDoneSimulateEvent.Set();
					}
				}

				//Clean up before terminating, so the scheduler doesn't get hung waiting for the done event
				SimSchedulerUnitUnit.gScheduler.mDoneSimulateEvent.Set();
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
				SimSchedulerUnitUnit.gScheduler.mDoneSimulateEvent.Set();
			}
		}

		protected virtual void HandleException()
		{
			//Do nothing but can be overriden
		}
	}
}

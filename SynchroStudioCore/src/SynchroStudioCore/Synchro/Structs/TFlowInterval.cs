/*
 * Pairs an interval start time with a vehicle flow rate; ToString prints both.
 */
namespace SynchroStudioCore.Synchro.Structs
{
	public struct TFlowInterval
	{
		public int mIntervalStartTime ;
		public int mIntervalVehFlowRate ;

        public override string ToString()
        {
            return string.Format($"StartTime: {mIntervalStartTime}; FlowRate: {mIntervalVehFlowRate}");
        }
    }
}

/*
 * Holds one flow interval, made of a start time and a vehicle flow rate, with a readable ToString.
 */
namespace SynArrivalUnit
{
    public struct TFlowInterval
    {
        public int mIntervalStartTime;
        public int mIntervalVehFlowRate;
        public override string ToString()
        {
            return $"StartTime: {mIntervalStartTime}; FlowRate: {mIntervalVehFlowRate}";
        }
    }
}

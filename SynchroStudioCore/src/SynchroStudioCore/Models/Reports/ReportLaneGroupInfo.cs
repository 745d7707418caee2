/*
 * Holds per-lane-group report figures: two delay records, blocking data, a stop count, fuel and an
 * array of queue values, each settable by report-building code.
 */
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Models.Reports
{
    public class ReportLaneGroupInfo
    {
        public DelayInfo     DelayInfo    { get; set; }
        public DelayInfo     DelayInfoAct { get; set; }
        public TBlockingInfo BlockingInfo { get; set; }
        public short         Stops        { get; set; }
        public double        Fuel         { get; set; }
        public int[]         Queues       { get; set; }
    }
}

namespace Synchro.TripGenerationData.Models
{
    /// <summary>
    /// A time period of the studies (e.g. the weekday PM peak hour). Two periods are the same when their ids are.
    /// </summary>
    public class TimePeriod
    {
        public string PeriodId { get; set; }
        public string PeriodName { get; set; }

        public override bool Equals(object obj)
        {
            return obj is TimePeriod other && other.PeriodId == PeriodId;
        }

        /// <summary>
        /// A null id hashes to 0, and two periods with null ids are equal.
        /// </summary>
        public override int GetHashCode() => PeriodId?.GetHashCode() ?? 0;

        public override string ToString() => PeriodName;
    }
}

namespace Synchro.TripGenerationData.Models
{
    /// <summary>
    /// The trips of a land use of a given size: by the average rate and by the fitted curve, total, entering and
    /// exiting, as the service writes them ("Not Available" when it has no rate or no equation).
    /// </summary>
    public class Trip
    {
        /// <summary>
        /// Compare against this text before parsing a value. A missing rate is not a number.
        /// </summary>
        public const string NotAvailable = "Not Available";

        public string AverageRate { get; set; }
        public string AverageTrips { get; set; }
        public string AverageEntryTrips { get; set; }
        public string AverageExitTrips { get; set; }
        public string FittedType { get; set; }
        public string FittedTrips { get; set; }
        public string FittedEntryTrips { get; set; }
        public string FittedExitTrips { get; set; }
        public string EntryDistribution { get; set; }
        public string ExitDistribution { get; set; }
    }
}

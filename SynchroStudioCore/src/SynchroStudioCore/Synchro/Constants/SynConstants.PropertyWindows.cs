namespace SynchroStudioCore.Synchro.Constants
{
    // The volume window's peak hour factor row tooltips: the factor is not applied (read-only) when the network's
    // analysis period is longer than 30 minutes.
    public static partial class SynConstants
    {
        public const string PHFToolTipReadOnly = "Read-only: Peak Hour Factor, not applied when the Analysis Period is more than 30 minutes";
        /// <summary>
        /// For example, 1000 per hour with a peak 15 minutes of 280 gives 1000 / (4 × 280) = 0.89.
        /// </summary>
        public const string PHFToolTipEditable = "Editable: Peak Hour Factor, hourly volume divided by four times the peak 15 minute volume";
    }
}

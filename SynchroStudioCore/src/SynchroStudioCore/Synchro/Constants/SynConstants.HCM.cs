// The SynConstants members that the HCM presenters read. SET_VALUE_TO_DEFAULT: the value a grid cell hands an
// Overridable when the user clears it (the presenters then store 0, "not overridden", as for an empty value); no
// model value is negative. MAX_HCM_TWSC_LANES: the HCM two-way-stop method takes at most three lanes on an approach
// (HCM7th_TWSCSupport's compliance messages). MAX_TWSC_PLATOON_RATIO: the proportion of time blocked by upstream
// platoons, in percent (the movement event handler shows proportionTimeBlockedByPlatoon × 100).
// PEAK_HOUR_FACTOR_MAX_INT: a PHF of 1.00 in hundredths (the lane groups' mPeakHourFactor); ANALYSIS_TIME_PHF_LIMIT:
// an analysis period of a full hour, whose volumes are the hour's as counted, so the presenters and reports show PHF
// 1.00 for it.
namespace SynchroStudioCore.Synchro.Constants
{
    public static partial class SynConstants
    {
        /// <summary>
        /// It is negative so no model value can be mistaken for it; the presenters store 0 in its
        /// place.
        /// </summary>
        public const int SET_VALUE_TO_DEFAULT = -1;
        public const int MAX_HCM_TWSC_LANES = 3;
        public const int MAX_TWSC_PLATOON_RATIO = 100;
        /// <summary>
        /// PHF times 100: a stored 92 is a PHF of 0.92.
        /// </summary>
        public const int PEAK_HOUR_FACTOR_MAX_INT = 100;
        /// <summary>
        /// In minutes: a 60-minute period shows PHF 1.00.
        /// </summary>
        public const int ANALYSIS_TIME_PHF_LIMIT = 60;
    }
}

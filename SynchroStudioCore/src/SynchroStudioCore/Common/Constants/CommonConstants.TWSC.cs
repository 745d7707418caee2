// The special values of the two-way-stop engines' results and the unit factors that the 2010/6th TWSC supports read.
// The values are the ones the 7th edition's support writes as literals (HCM7th_TWSCSupport: -1 "for dash", -2 volume
// exceeds capacity, 0 or below: nothing computed; median widths in tenths of a metre; analysis period in minutes, the
// engine's in hours).
namespace SynchroStudioCore.Common.Constants
{
    public partial class CommonConstants
    {
        public const int VALUE_NOT_APPLICABLE = -1;
        /// <summary>
        /// Both negative codes lie below FALLBACK_ERROR_VALUE, so one "0 or below" test catches all
        /// three.
        /// </summary>
        public const int EXCEEDS_CAPACITY_MAGIC_NUMBER = -2;
        public const int FALLBACK_ERROR_VALUE = 0;
        /// <summary>
        /// For example, 2.5 m times 10 gives 25 tenths.
        /// </summary>
        public const double MULTIPLIER_METER_TO_10THMETERS = 10.0;
        /// <summary>
        /// A 15-minute period divided by 60 gives 0.25 h.
        /// </summary>
        public const double CONVERT_MINUTE_TO_HOUR = 60.0;
    }
}

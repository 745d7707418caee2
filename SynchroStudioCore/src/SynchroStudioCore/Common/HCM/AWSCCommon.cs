using System;
using SynchroStudioCore.Common.Constants;

// The text of the all-way-stop engines' results. The engines leave a negative initial departure headway on a lane
// they could not compute and a negative control delay on an approach without one; the geometry group is the HCM's (0
// = group 1, 1 = 2, 2 = 3a, 3 = 3b, 4 = 4a, 5 = 4b, 6 = 5, 7 = 6; the structs' GeometryGroupCode comments).
namespace SynchroStudioCore.Common.HCM
{
    public static class AWSCCommon
    {
        public const double MAX_LANE_DELAY_SECONDS = 300.0;

        private static readonly string[] GeometryGroupNames = { "1", "2", "3a", "3b", "4a", "4b", "5", "6" };

        /// <summary>
        /// A negative headway marks a lane the engine could not compute, and then value is ignored.
        /// </summary>
        public static string CheckForNegHeadway(double headway, double value, int decimals, bool isLane = false)
        {
            if (headway < 0)
            {
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }
            string text = Math.Round(value, decimals, MidpointRounding.AwayFromZero).ToString();
            // The test uses the unrounded value. With 1 decimal, 312.46 gives the prefix plus
            // "312.5", and 300.04 gives the prefix plus "300.0".
            return isLane && value > MAX_LANE_DELAY_SECONDS ? CommonConstants.SYMBOL_DELAY_EXCEEDS_300_SECONDS + text : text;
        }

        public static string CheckForNegControlDelay(double delay, int decimals)
        {
            return delay < 0 ? CommonConstants.SYMBOL_DASH : Math.Round(delay, decimals, MidpointRounding.AwayFromZero).ToString();
        }

        public static string GetGeometryCodeString(int geometryGroupCode)
        {
            // Codes outside 0..7, negatives included, give a dash.
            return geometryGroupCode >= 0 && geometryGroupCode < GeometryGroupNames.Length ? GeometryGroupNames[geometryGroupCode] : CommonConstants.SYMBOL_DASH;
        }
    }
}

/*
 * Looks up HCM roundabout radius limits by circulating lane count, in feet and in meters. Each
 * method indexes a three-entry table at lanes - 1 and returns 0 when lanes is zero, negative or
 * above SynConstants.MAX_HCM_ROUNDABOUT_LANES, so a result of 0 means the count was out of range.
 * The feet and meter tables are separate literals, not converted from one another at run time.
 */
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioCore.Common.HCM
{
    public static class RoundaboutCommon
    {
        /// <summary>
        /// Example: lanes = 2 reads maxInsideRadii[1] = 283. The maximum shrinks as lanes grow:
        /// 291, 283, 275.
        /// </summary>
        public static int GetMaxInsideRadiusFeet(int lanes)
        {
            int insideRadius = 0;
            int[] maxInsideRadii = new[] { 291, 283, 275 };
            if (lanes > 0 && lanes <= SynConstants.MAX_HCM_ROUNDABOUT_LANES)
            {
                insideRadius = maxInsideRadii[lanes - 1];
            }

            return insideRadius;
        }

        public static float GetMaxInsideRadiusMeters(int lanes)
        {
            float insideRadius = 0;
            float[] maxInsideRadii = new[] { 87.5f, 85.1f, 82.6f };
            if (lanes > 0 && lanes <= SynConstants.MAX_HCM_ROUNDABOUT_LANES)
            {
                insideRadius = maxInsideRadii[lanes - 1];
            }

            return insideRadius;
        }

        /// <summary>
        /// This minimum grows with lanes: 1, 2 and 3 lanes give 15, 23 and 31.
        /// </summary>
        public static int GetMinOutsideRadiusFeet(int lanes)
        {
            int outsideRadius = 0;
            int[] maxOutsideRadii = new[] { 15, 23, 31 };
            if (lanes > 0 && lanes <= SynConstants.MAX_HCM_ROUNDABOUT_LANES)
            {
                outsideRadius = maxOutsideRadii[lanes - 1];
            }

            return outsideRadius;
        }

        public static float GetMinOutsideRadiusMeters(int lanes)
        {
            float outsideRadius = 0;
            float[] maxOutsideRadii = new[] { 4.5f, 6.9f, 9.4f };
            if (lanes > 0 && lanes <= SynConstants.MAX_HCM_ROUNDABOUT_LANES)
            {
                outsideRadius = maxOutsideRadii[lanes - 1];
            }

            return outsideRadius;
        }
    }
}

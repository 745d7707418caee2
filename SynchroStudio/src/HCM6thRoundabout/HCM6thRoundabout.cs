/*
 * Defines movement bit flags, lane names, percentages and headway defaults for roundabout
 * analysis.
 */
namespace HCM6thRoundabout {
    public class HCM6thRoundaboutUnit {
        /// <summary>
        /// Movement flags are distinct bits, so the sums below equal bitwise ORs: LT is 3, TR is 6
        /// and LTR is 7.
        /// </summary>
        public static readonly int HCM6th_RB_NONE_MOVE = 0;
        public static readonly int HCM6th_RB_L_MOVE = 1;
        public static readonly int HCM6th_RB_T_MOVE = 2;
        public static readonly int HCM6th_RB_R_MOVE = 4;
        public static readonly int HCM6th_RB_BYPASS_MOVE = 8;
        public static readonly int HCM6th_RB_LT_MOVE = HCM6th_RB_L_MOVE + HCM6th_RB_T_MOVE;
        public static readonly int HCM6th_RB_TR_MOVE = HCM6th_RB_T_MOVE + HCM6th_RB_R_MOVE;
        public static readonly int HCM6th_RB_LTR_MOVE = HCM6th_RB_L_MOVE + HCM6th_RB_T_MOVE + HCM6th_RB_R_MOVE;
        public static readonly double HCM6th_CASE_3_L_PERCENT = 0.47;
        public static readonly double HCM6th_CASE_4_L_PERCENT = 0.53;
        public static readonly double HCM6th_CASE_5_L_PERCENT = 0.47;
        public static readonly double HCM6th_VERY_SMALL_CONTROLLER_DELAY = 1e-05;
        public static readonly int HCM6th_DEFAULT_ROUNDABOUT_CRITICAL_HEADWAY = 5193;
        public static readonly int HCM6th_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY = 3186;
        /// <summary>
        /// Lane type names, indexed in the order Left, Right, Bypass.
        /// </summary>
        public static readonly string[] HCM6th_RB_LANE_TYPE_NAME = new string[] { "Left", "Right", "Bypass" };
    }
}

/*
 * Static constants for roundabout analysis: movement bit flags, fixed percentages, a tiny delay
 * value, default headway tables and lane type names, with no behavior of their own.
 */
namespace HCM2010Roundabout {
	public class HCM2010RoundaboutUnit {
		public static readonly int HCM2010_RB_NONE_MOVE = 0;
		/// <summary>
		/// Each single movement is a distinct power of two, so movements combine as bit flags; the
		/// sums below equal bitwise ORs, for example LTR = 1 + 2 + 4 = 7.
		/// </summary>
		public static readonly int HCM2010_RB_L_MOVE = 1;
		public static readonly int HCM2010_RB_T_MOVE = 2;
		public static readonly int HCM2010_RB_R_MOVE = 4;
		public static readonly int HCM2010_RB_BYPASS_MOVE = 8;
		public static readonly int HCM2010_RB_LT_MOVE = (HCM2010_RB_L_MOVE + HCM2010_RB_T_MOVE);
		public static readonly int HCM2010_RB_TR_MOVE = (HCM2010_RB_T_MOVE + HCM2010_RB_R_MOVE);
		public static readonly int HCM2010_RB_LTR_MOVE = ((HCM2010_RB_L_MOVE + HCM2010_RB_T_MOVE) + HCM2010_RB_R_MOVE);
		public static readonly double HCM2010_CASE_3_L_PERCENT = 0.47;
		public static readonly double HCM2010_CASE_4_L_PERCENT = 0.53;
		public static readonly double HCM2010_CASE_5_L_PERCENT = 0.47;
		public static readonly double HCM2010_VERY_SMALL_CONTROLLER_DELAY = 0.00001;
		/// <summary>
		/// A 2 by 2 by 2 table of integer defaults, indexed [i, j, k].
		/// </summary>
		public static readonly int[, ,] HCM2010_DEFAULT_ROUNDABOUT_CRITICAL_HEADWAYS = new int[,,] {
			{
				{
					5193,
					4113, },
				{
					5193,
					4293, }, },
			{
				{
					5193,
					4113, },
				{
					5193,
					4113, }, },
		};
		public static readonly int HCM2010_DEFAULT_ROUNDABOUT_CRITICAL_HEADWAY = 5193;
		public static readonly int HCM2010_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY = 3186;
		/// <summary>
		/// Three lane type names, indexed 0 to 2.
		/// </summary>
		public static readonly string[] HCM2010_RB_LANE_TYPE_NAME = new string[] {
			"Left",
			"Right",
			"Bypass",
		};
	}
}

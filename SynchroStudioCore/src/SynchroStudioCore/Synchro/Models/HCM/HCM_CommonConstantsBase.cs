// The HCM constants that the roundabout engines and their presenters/report writers read, with the
// values their callers imply.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public partial class HCM_CommonConstantsBase
    {
        // Moves of a roundabout entry lane (bit set); a right-turn bypass lane carries the bypass move.
        public const byte HCM_RB_NONE_MOVE = 0;
        /// <summary>
        /// The moves are powers of two so that a lane's moves combine with OR: L|T|R is 7 and T|R
        /// is 6. The bypass bit 8 stays apart from the turns.
        /// </summary>
        public const byte HCM_RB_L_MOVE = 1;
        public const byte HCM_RB_T_MOVE = 2;
        public const byte HCM_RB_R_MOVE = 4;
        public const byte HCM_RB_BYPASS_MOVE = 8;

        // Names of the lanes of a roundabout leg, by lane type (left, right, bypass).
        public static readonly string[] HCM_RB_LANE_TYPE_NAME = { "Left", "Right", "Bypass" };

        // Legs of a roundabout (approach ids 1..9) and lanes of a leg (left, right, bypass).
        public const int HCM_RB_MAX_LEGS = 10;
        /// <summary>
        /// Lane order is left 0, right 1, bypass 2, the same order as HCM_RB_LANE_TYPE_NAME and the
        /// RB_* indexes of HCM_RoundaboutBase.
        /// </summary>
        public const int HCM_RB_LANES_PER_LEG = 3;

        // HCM 2010 follow-up headway of a roundabout entry (ms), 3600/1130 s; the approach keeps the user's
        // follow-up headway as its difference from this.
        public const int HCM_DEFAULT_ROUNDABOUT_FOLLOWUP_HEADWAY = 3186;

        // A value not defined (an approach id, a slot or an index that does not exist).
        public const int HCM_NOT_DEFINED = -1;

        // The four local approach slots of the HCM signalized structs, named by the phase of their through
        // movement, in anticlockwise order from the eastbound approach (EB 2, NB 8, WB 6, SB 4).
        public const int HCM_INDEX_OF_APPROACH_WITH_PHASE_2 = 1;
        /// <summary>
        /// Slots count from 1, so the last slot equals HCM_MAX_LOCAL_APPROACHES.
        /// </summary>
        public const int HCM_INDEX_OF_APPROACH_WITH_PHASE_8 = 2;
        public const int HCM_INDEX_OF_APPROACH_WITH_PHASE_6 = 3;
        public const int HCM_INDEX_OF_APPROACH_WITH_PHASE_4 = 4;
        public const int HCM_MAX_LOCAL_APPROACHES = 4;

        // A roundabout entry takes at most two lanes and crosses at most two circulating lanes (HCM chapter 22).
        public const int HCM_RB_MAX_ENTRY_LANES = 2;
        /// <summary>
        /// The roundabout engine clamps entry and circulating lanes to these limits, and
        /// IsValidHCMRoundabout rejects nodes that exceed them.
        /// </summary>
        public const int HCM_RB_MAX_CIRCULATING_LANES = 2;
    }
}

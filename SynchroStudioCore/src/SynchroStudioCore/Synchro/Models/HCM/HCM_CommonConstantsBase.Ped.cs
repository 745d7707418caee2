// The pedestrian constants that the HCM 2010/6th/7th signalized pedestrian units read. The values are those of SynchroStudio's
// edition units (HCM7thPedUnit, HCM6thPedUnit, HCM2010PedUnit), which agree: waiting space per pedestrian 5 ft²,
// average time a pedestrian takes through a corner 4 s, space taken by vehicles 40 ft², minimum space 0.1 ft², walk
// shown 4.0 s into the flashing don't walk (tenths), the crosswalk control types 1-4, default crosswalk width 12 ft
// and waiting area 9 ft (tenths).
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public partial class HCM_CommonConstantsBase
    {
        public static readonly double HCM_WAITING_PED_AREA = 5.0;
        public static readonly double HCM_AVARAGE_CIRCULATION_TIME = 4.0;
        public static readonly int HCM_VEH_OCCUPIED_PED_SPACE = 40;
        public static readonly double HCM_MINUTE_PED_AREA = 0.1;
        /// <summary>
        /// 40 is 4.0 s in tenths, not a count of seconds.
        /// </summary>
        public static readonly int HCM_WALK_ON_DONT_WALK_TIME = 40;
        /// <summary>
        /// These values index HCM_PED_CONTROL_STRINGS directly, so renumbering them shifts the
        /// names shown.
        /// </summary>
        public static readonly int HCM_PED_ACTUATED = 1;
        public static readonly int HCM_PED_PRETIMED = 2;
        public static readonly int HCM_PED_ACTUATED_REST_IN_WALK = 3;
        public static readonly int HCM_PED_NO_SIGNAL_HEAD = 4;
        /// <summary>
        /// These two are in tenths of a foot (120 is 12 ft), unlike the area constants above, which
        /// are plain ft².
        /// </summary>
        public static readonly int HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F = 120;
        public static readonly int HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F = 90;
    }
}

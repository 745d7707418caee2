/*
 * Holds shared read-only values: default simulation sizes, pedestrian timing and area figures, and
 * integer codes for pedestrian signal control with their display labels.
 */
using System.Diagnostics.CodeAnalysis;

namespace HCM6thPed
{
    public class HCM6thPedUnit
    {
        public HCM6thPedUnit()
        {
        }

        public static readonly int HCM6th_SIM_DEFAULT_CRASSWALK_WIDTH_F = 120;
        public static readonly int HCM6th_SIM_DEFAULT_WAITING_AREA_SIZE_F = 90;
        public static readonly int HCM6th_WALK_ON_DONT_WALK_TIME = 40;
        public static readonly double HCM6th_WAITING_PED_AREA = 5.0;
        public static readonly double HCM6th_AVARAGE_CIRCULATION_TIME = 4.0;
        public static readonly int HCM6th_VEH_OCCUPIED_PED_SPACE = 40;
        public static readonly double HCM6th_MINUTE_PED_AREA = 0.1;

        /// <summary>
        /// The control codes run 0 to 4 and each one indexes HCM6th_PED_CONTROL_STRINGS, so
        /// HCM6th_PED_PRETIMED (2) shows as "Pretimed".
        /// </summary>
        public static readonly int HCM6th_PED_NONE_CONTROL = 0;
        public static readonly int HCM6th_PED_ACTUATED = 1;
        public static readonly int HCM6th_PED_PRETIMED = 2;
        public static readonly int HCM6th_PED_ACTUATED_REST_IN_WALK = 3;
        public static readonly int HCM6th_PED_NO_SIGNAL_HEAD = 4;
        /// <summary>
        /// The label order must follow the code values above.
        /// </summary>
        public static readonly string[] HCM6th_PED_CONTROL_STRINGS = new string[] { "None", "Actuated", "Pretimed", "Act+Rest", "No signal" };

    };

}

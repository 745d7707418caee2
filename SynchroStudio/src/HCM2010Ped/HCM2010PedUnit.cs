namespace HCM2010Ped
{
    public class HCM2010PedUnit
    {
        #region constants
        /// <summary>
        /// These are static readonly rather than const, so their values are set once when the type
        /// is initialized and are read at run time by code that uses them.
        /// </summary>
        public static readonly int HCM2010_DEFAULT_PED_SPEED_F = 40;
        public static readonly int HCM2010_DEFAULT_PED_SPEED_M = 120;

        public static readonly int HCM2010_SIM_DEFAULT_CRASSWALK_WIDTH_F = 120;

        public static readonly int HCM2010_SIM_DEFAULT_WAITING_AREA_SIZE_F = 90;
        public static readonly int HCM2010_WALK_ON_DONT_WALK_TIME = 40;
        public static readonly double HCM2010_WAITING_PED_AREA = 5.0;
        public static readonly double HCM2010_AVARAGE_CIRCULATION_TIME = 4.0;


        public static readonly int HCM2010_VEH_OCCUPIED_PED_SPACE = 40;
        public static readonly double HCM2010_MINUTE_PED_AREA = 0.1;

        /// <summary>
        /// The five control codes run 0 to 4 in the same order as HCM2010_PED_CONTROL_STRINGS, so
        /// using a code as an index gives its label; for example, 3 gives "Act+Rest".
        /// </summary>
        public static readonly int HCM2010_PED_NONE_CONTROL = 0;
        public static readonly int HCM2010_PED_ACTUATED = 1;
        public static readonly int HCM2010_PED_PRETIMED = 2;
        public static readonly int HCM2010_PED_ACTUATED_REST_IN_WALK = 3;
        public static readonly int HCM2010_PED_NO_SIGNAL_HEAD = 4;
        public static readonly string[] HCM2010_PED_CONTROL_STRINGS = { "None", "Actuated", "Pretimed", "Act+Rest", "No signal" };

        #endregion
        /// <summary>
        /// All members are static, so an instance carries no state of its own.
        /// </summary>
        public HCM2010PedUnit()
        {
        }
    }
}

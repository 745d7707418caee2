/*
 * Holds shared static read-only settings: a table mapping a two-by-five index pair to sets of
 * simulated traffic signal states, plus several integer values.
 */
namespace SignalUnit
{
    public class SignalUnitUnit
    {
        public static readonly int SECOND_VEH_SNEAK_WAIT_REDUCE = 5;
        /// <summary>
        /// Row 0 holds protected signals and row 1 permitted ones. In each row, columns 0 to 2 hold
        /// green, yellow and red, column 3 an empty set, and column 4 the not-applicable signal.
        /// For example, [1,1] yields the set holding only permitted yellow.
        /// </summary>
        public static readonly AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>[,] PRETIMED_TO_TRAFFIC_SIGNALS = new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>[2,5] {{ new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>()
    { SimSignalsBoxUnit.SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL }, new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>() { SimSignalsBoxUnit.SIM_TrafficSignalEnum.PROT_YELLOW_TRAFFIC_SIGNAL }, new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>() { SimSignalsBoxUnit.SIM_TrafficSignalEnum.PROT_RED_TRAFFIC_SIGNAL }, new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>(), new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>()
    { SimSignalsBoxUnit.SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL } }, { new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>()
    { SimSignalsBoxUnit.SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL }, new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>() { SimSignalsBoxUnit.SIM_TrafficSignalEnum.PERM_YELLOW_TRAFFIC_SIGNAL }, new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>() { SimSignalsBoxUnit.SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL }, new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>(), new AdditionalClasses.SetOf<SimSignalsBoxUnit.SIM_TrafficSignalEnum>()
    { SimSignalsBoxUnit.SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL } }};

        public static readonly int setBack = 60;
        public static readonly int minAhead = 200;
        public static readonly int targetAhead = 400;
    }
}

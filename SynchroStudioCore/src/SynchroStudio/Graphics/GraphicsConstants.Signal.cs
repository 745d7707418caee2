using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // The signalized node's constants (TSignalized; the values of SignalUnit).
    public static partial class GraphicsConstants
    {
        // where a signal arm's pole stands: set back from the far curb, at least / ideally this far past the stop bar
        public static readonly int setBack = 60;
        /// <summary>
        /// The pole stands at least 200 past the stop bar and ideally 400, which is twice the
        /// minimum.
        /// </summary>
        public static readonly int minAhead = 200;
        public static readonly int targetAhead = 400;
        public static readonly int SECOND_VEH_SNEAK_WAIT_REDUCE = 5;

        // [protected/permitted, indication (green, yellow, red, blank, NA)]: the signal a pretimed phase gives its movement
        public static readonly SetOf<SIM_TrafficSignalEnum>[,] PRETIMED_TO_TRAFFIC_SIGNALS =
        {
            {
                new SetOf<SIM_TrafficSignalEnum>(SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL),
                new SetOf<SIM_TrafficSignalEnum>(SIM_TrafficSignalEnum.PROT_YELLOW_TRAFFIC_SIGNAL),
                new SetOf<SIM_TrafficSignalEnum>(SIM_TrafficSignalEnum.PROT_RED_TRAFFIC_SIGNAL),
                new SetOf<SIM_TrafficSignalEnum>(),
                new SetOf<SIM_TrafficSignalEnum>(SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL)
            },
            {
                new SetOf<SIM_TrafficSignalEnum>(SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL),
                new SetOf<SIM_TrafficSignalEnum>(SIM_TrafficSignalEnum.PERM_YELLOW_TRAFFIC_SIGNAL),
                new SetOf<SIM_TrafficSignalEnum>(SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL),
                new SetOf<SIM_TrafficSignalEnum>(),
                new SetOf<SIM_TrafficSignalEnum>(SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL)
            }
        };
    }

    // The map settings' terrain item whose size TSignalized draws and picks its signal arms with (item 9, signals).
    public enum eNetTerrainItems
    {
        /// <summary>
        /// Fixed at 9 to match the map settings' item number; any other value would draw and pick
        /// with another item's size.
        /// </summary>
        ntNodeLaneWidth = 9
    }
}

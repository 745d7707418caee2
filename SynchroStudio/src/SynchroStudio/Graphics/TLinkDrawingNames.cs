namespace SynchroStudio.Graphics
{
    // The names TLink's drawing gives to the map's terrain items and layers (the network manager's
    // mNetTerrainItemsSizes/-Visible and mLayers, indexed 0 background, 1 street names, 2 node numbers, 3 lane lines,
    // 4 stop bars, 5 curbs, 6 crosswalks, 7 medians, 8 detectors, 9 signals, 10 signs, 11 buildings, 12 link arrows,
    // 13 bus stops, 14 other), with the indexes the LinkUnit copies of the same drawing code use.
    public enum TerrainItems
    {
        /// <summary>
        /// Each value is a position in the manager's terrain-item and layer arrays, not a flag, so
        /// renumbering one makes the drawing code address a different item.
        /// </summary>
        Background = 0,
        LaneInternalLines = 4,
        LinkName = 6,
        MainStopPole = 12,
        StopYieldSign = 13,
    }

    public enum NetTerrainItems
    {
        LaneMarking = 4,
        Stopbar = 5,
        StreetName = 6,
        LaneArrow = 8,
        Curve = 9,
        LoopDetector = 10,
    }

    public enum NetLayers
    {
        Median = 4,
        Stopbar = 5,
        LaneArrow = 8,
        PedRec = 9,
    }

    // The approach's right channel (CoreApproach.mRightChannelType: 1 yield, 3 stop, as CommonConstants'
    // RIGHT_CHANNEL_TYPE_*), as the link's signs read it.
    public static class LinkRightCurbType
    {
        public const byte rtYield = 1;
        public const byte rtSeparateRightChannelWithDisplaceAndYield = 3;
    }

    /// <summary>
    /// Byte-backed so it compares directly with the byte constants of LinkRightCurbType;
    /// cYieldControl has the same value as rtYield.
    /// </summary>
    public enum SIM_ChannelTypeEnum : byte
    {
        cYieldControl = 1,
    }
}

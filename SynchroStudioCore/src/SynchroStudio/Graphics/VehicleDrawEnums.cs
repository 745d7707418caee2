namespace SynchroStudio.Graphics
{
    // Indexes the vehicle drawing reads the map settings with (TVehicle reads gNetManager.msVehColors and
    // mNetTerrainItemsSizes with them).

    // The vehicle colours (msVehColors[painting/printing, colour]): 1..12 the colours of the movements, driver and vehicle
    // types; from 13 on the user's colours, the first of which draws every vehicle when they are shown in a single colour.
    public enum eVehColors
    {
        /// <summary>
        /// The user's n-th colour is VC_USER + n - 1.
        /// </summary>
        VC_USER = 13
    }

    // The map text items a label is sized by (mNetTerrainItemsSizes[item]): a vehicle's id is labelled at the size of
    // the node numbers (terrain item 2).
    public enum NetTextBasics
    {
        NET_IL_SIGID_BASE = 2
    }
}

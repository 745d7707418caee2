using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // The scene parts of the network manager that need no WPF type (used as `gNetManager.mLayers[i]`,
    // `mStreetNameTextStyle`, `mDiagramTextStyle`, `mElevationsList`, `Scheduler.ClearLayers`). The graphical nodes
    // and links draw into the layers of the scene being made: one layer per terrain item (i = the item: its colour,
    // visibility and size in the map settings), made by SetupLayers (SynchroStudio, NetManagerScene) in the scene; the
    // elevations list holds the elevations the network is drawn at.
    public partial class TNetworkManager
    {
        /// <summary>
        /// Indexed by terrain item number (0..14); the entries stay null until SetupLayers fills
        /// them.
        /// </summary>
        public ListNode[] mLayers = new ListNode[SIM_NUM_TERRAIN_ITEMS];
        public ListNode mStreetNameTextStyle;
        public ListNode mDiagramTextStyle;
        public TIntegerValuesList mElevationsList = new TIntegerValuesList();

        // The layers and text styles of the scene last made are let go (the scene is drawn; its items keep their layers).
        public void ClearLayers()
        {
            // Only the references are dropped; the array keeps its length, so item indices stay
            // valid for the next SetupLayers.
            for (int i = 0; i < mLayers.Length; i++)
            {
                mLayers[i] = null;
            }
            mStreetNameTextStyle = null;
            mDiagramTextStyle = null;
        }
    }
}

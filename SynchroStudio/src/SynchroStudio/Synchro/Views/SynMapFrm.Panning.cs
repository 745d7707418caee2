// The map window's handler of its panel's panning (`MapPanel1.OnNetworkPanning = MapPanel1NetworkPanning`).
using viewBase;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
    {
        // The view was panned by (aDx, aDy) pixels at the same scale: the map is painted again at its new place;
        // painting centres the live background map on the new view, so it moves with the network.
        private void MapPanel1NetworkPanning(object aSender, int aDx, int aDy)
        {
            // A zero move changes nothing on screen, so the repaint is skipped.
            if (aDx == 0 && aDy == 0)
            {
                return;
            }
            // The panel is flagged invalid before PaintMap runs, so the paint sees it as needing a
            // redraw.
            MapPanel1.Invalid = true;
            PaintMap();
        }
    }
}

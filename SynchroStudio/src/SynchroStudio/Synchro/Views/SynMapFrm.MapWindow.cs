// Members of the map window that its pieces call and none of them holds.
using System.IO;
using SharpDX.DirectWrite;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using viewBase;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
    {
        // The panel's events to the window's handlers (the Delphi form's panel events), set by the constructor.
        private void ConnectMapPanel()
        {
            // Each handler is assigned, not added with +=, so calling this again replaces the
            // handlers instead of doubling them. The constructor runs it after
            // InitializeComponent, once MapPanel1 exists.
            MapPanel1.OnFindExts = MapPanel1FindExts;
            MapPanel1.OnZoomMap = MapPanel1ZoomMap;
            MapPanel1.OnMapMouseDown = MapPanel1MouseDown;
            MapPanel1.OnLineStatus = MapPanel1LineStatus;
            MapPanel1.OnXORHighlights = MapPanel1XORHighLights;
            MapPanel1.OnRubber = MapPanel1Rubber;
            MapPanel1.OnSetStatus = MapPanel1SetStatus;
            MapPanel1.OnShowCoords = MapPanel1ShowCoords;
            MapPanel1.OnCheckHotSpot = MapPanel1CheckHotSpot;
            MapPanel1.OnMapDblClick = Image1DblClick;
        }

        // The main window's multiple selection becomes the map's (highlighted as a multi-selection).
        public void SetIMulti(TIntegerValuesList aNodeIds)
        {
            // The order of these steps matters. The multi-set is copied first, then the single
            // node selection is cleared and the mode set, and only then is the repaint run, so it
            // draws from the new state.
            imultiSels.Assign(aNodeIds);
            SelectedNodeID = 0;
            mapSel = eMapSel.msMulti;
            PaintHighlightsAndFinishDraw();
        }

        // The main window passes the map its keys while a side form has the focus: the map panel's own keys (arrows
        // scroll, +/- zoom, Esc ends a tool); the other keys stay the side form's.
        public void SideFormKeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            MapPanel1.CheckKeyDown(Sender, ref e);
        }

        // The intersection list's choice: the map centred on the node, at the same scale.
        public void ZoomToInt(int nodeId)
        {
            CoreNode node = GetNet().NetNode(nodeId);
            // An id with no node in the current network leaves the view unchanged.
            if (node == null)
            {
                return;
            }
            // Only the centre is passed, so the scale stays the same. The background is
            // invalidated because its position changed.
            MapPanel1.ZoomCenter(node.mCNodePoint);
            InvalidateBackground(true);
        }

        // The main window's Map Settings: the settings window for the network shown, then the map drawn anew.
        public void MapSetting(System.Windows.Window owner)
        {
            var settings = new SynMapsetFrm { Owner = owner };
            settings.Show(this, GetNet());
            InvalidateBackground(true);
        }

        // A point clicked inside a node is taken as that node's point (links start and end on nodes).
        private void AdjustPoint(ref PointInfo pt)
        {
            int nodeId = GetNet().NodeInPoint(pt);
            // Ids of 0 or below are taken as no node. The second test also skips an id that has no
            // node object.
            if (nodeId > 0 && GetNet().NetNode(nodeId) != null)
            {
                pt = GetNet().NetNode(nodeId).mCNodePoint;
            }
        }

        // The printed map's title and description: the project's file and the scenario shown.
        private string GetMapFormCaption()
        {
            string fileName = GetNet().project.FileName;
            // A null or empty file name gives just "Map". Otherwise only the file part is used, so
            // "C:\nets\a.syn" becomes "Map - a.syn".
            return string.IsNullOrEmpty(fileName) ? "Map" : "Map - " + Path.GetFileName(fileName);
        }

        private string GetMapFormDescription()
        {
            return SynMainFrmModel.frmSynchroMain.DoGetProjectFileName();
        }

        // The Bing copyright line under a printed live map, at the picture's lower-left corner (as PaintMap on screen).
        internal static void PrintBingCopyrights(Direct2DImage output_canvas, TPrinterObject printer_object)
        {
            using (var layout = new TextLayout(output_canvas.DirectWriteFactory, GrapHelpUnitUnit.BING_COPYRIGHT_STRING,
                output_canvas.GetFont(new FontParameters("Arial", false, false, (float)GrapHelpUnitUnit.BING_TEXT_SIZE)),
                float.PositiveInfinity, float.PositiveInfinity))
            {
                layout.TextAlignment = TextAlignment.Leading;
                // The top edge is placed so the text's bottom sits on the image's bottom. With a
                // 1000-pixel-high image and a 20-pixel layout, the text is drawn at y = 980. The
                // infinite width keeps the text on one line.
                float top = (float)(printer_object.mImagePrintPixelSize.Y - layout.Metrics.Height);
                output_canvas.D2dContext.DrawTextLayout(new RawVector2(0f, top), layout,
                    output_canvas.GetBrush(ColorExtensions.IntToColor(GrapHelpUnitUnit.BING_TEXT_COLOR)));
            }
        }
    }

    // The rows and views the map window's node info button opens in the screen detail: the properties row of
    // the screen, the link or the approach view.
    public enum eScreenRow
    {
        Properties
    }

    public enum eViewportIndex
    {
        vpdLink,
        vpdApproach
    }

    // The status colours the map window passes to the main window's SetStatus (a Delphi TColor): None, the
    // status bar's plain (black) text.
    public static class SIM
    {
        public const int None = 0;
    }
}

/*
 * Draws temporary drag feedback on the map panel's Direct2D canvas while a node, a street-name
 * label or a volume diagram is being moved, and prints the map with an optional live background
 * bitmap. The node-move helpers redraw a line from the mouse point to each neighbour node. The
 * label and diagram helpers share drag state across calls: the first call hit-tests the shape
 * under the mouse and records the mouse's starting station along the link, and later calls turn
 * the mouse's movement along the link into a new clamped relative station. Every effect drawing is
 * wrapped in BeginDrawEffects and FinishDrawEffects inside try/finally. PrintMap paints the
 * terrain, back objects, network scene and diagrams with world coordinates scaled by ten, and
 * PrintLiveBackground draws the live map bitmap, falling back to a screen capture if the user
 * agrees.
 */
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PathGeometry = SharpDX.Direct2D1.PathGeometry;
using TextAlignment = SharpDX.DirectWrite.TextAlignment;

using viewBase;
namespace SynchroStudio.Synchro.Views;

public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
{
    private void DrawLineXOR2(
        WorldInfo wi,
        LineInfo li,
        bool bDoZero)
    {
        // Pen width is seven eighths of the link width, scaled from world to output units;
        // multiplying before the single integer division keeps precision, e.g. widLink 16, mul 1,
        // div 2 gives 16*7*1/(2*8) = 7.
        int penWidth = ((CoreNetwork)this.GetNet()).widLink * 7 * wi.mWorldToOutputMul / (wi.mWorldToOutputDiv * 8);
        // bDoZero forces a 1-pixel pen regardless of zoom.
        if (bDoZero)
            penWidth = 1;
        // The colour depends on whether the live background is on; both branches set the same pen
        // size.
        if (this.MapPanel1.LiveBackgroundEnabled)
        {
            wi.mWorldOutputHandle.penColor = ColorConstants.EFFECT3_COLOR;
            wi.mWorldOutputHandle.penSize = (float)penWidth;
        }
        else
        {
            wi.mWorldOutputHandle.penColor = ColorConstants.EFFECT2_COLOR;
            wi.mWorldOutputHandle.penSize = (float)penWidth;
        }
        // The canvas must be assigned before BeginDrawEffects, since every later call goes through
        // this handle.
        wi.mWorldOutputHandle.canvas = this.MapPanel1.direct2DCanvas;
        // The finally block makes sure FinishDrawEffects runs even if drawing throws, so the
        // canvas is never left in effects mode.
        try
        {
            wi.mWorldOutputHandle.canvas.BeginDrawEffects();
            // Round caps make the ends of consecutive rubber-band segments meet smoothly at the
            // dragged point.
            wi.mWorldOutputHandle.penStyle.StartCap = CapStyle.Round;
            wi.mWorldOutputHandle.penStyle.EndCap = CapStyle.Round;
            if (this.MapPanel1.LiveBackgroundEnabled)
            {
                this.MapPanel1.mMapPanelImage.Opacity = 0.0;
                this.MapPanel1.mMapPanelImage.Opacity = 1.0;
            }
            // DrawWorldLine draws using the pen colour, size and caps set on wi.mWorldOutputHandle
            // above.
            LineCalcGraphics.DrawWorldLine(wi, li);
        }
        finally
        {
            wi.mWorldOutputHandle.canvas.FinishDrawEffects();
        }
    }

    /// <summary>
    /// Draws one rubber-band line from the current mouse point (liAdding end point) to each
    /// neighbour of the node being moved.
    /// </summary>
    private void DrawMoveLinesXOR2(WorldInfo wi, LineInfo liAdding)
    {
        int mMoveNodeId = this.mMoveNodeId;
        // liWork is reused for every neighbour; its start stays at the mouse point and only its
        // end is rewritten each pass.
        LineInfo liWork = new LineInfo();
        liWork.x1 = liAdding.x2;
        liWork.y1 = liAdding.y2;
        CoreNode coreNode1 = ((CoreNetwork)this.GetNet()).NetNode(mMoveNodeId);
        // Directions 1 to 9 are scanned and an adjacent id of 0 means no neighbour in that
        // direction, so it is skipped.
        for (int direction = 1; direction <= 9; ++direction)
        {
            int adjacentNodeId = coreNode1.GetAdjacentNodeId(direction);
            if (adjacentNodeId != 0)
            {
                CoreNode coreNode2 = ((CoreNetwork)this.GetNet()).NetNode(adjacentNodeId);
                liWork.x2 = coreNode2.mCNodePoint.x;
                liWork.y2 = coreNode2.mCNodePoint.y;
                // When the moved node is an intersection and the neighbour is neither an
                // intersection nor a bend, the neighbour is shifted by the same offset as the
                // dragged node. For example, with the node at (100,100), the mouse at (130,90) and
                // the neighbour at (200,100), the line ends at (230,90).
                if (!coreNode2.IsIntersectionOrBend() && ((CoreNetwork)this.GetNet()).NetNode(this.mMoveNodeId).IsIntersection())
                {
                    liWork.x2 = liWork.x2 + liWork.x1 - ((CoreNetwork)this.GetNet()).NetNode(this.mMoveNodeId).mCNodePoint.x;
                    liWork.y2 = liWork.y2 + liWork.y1 - ((CoreNetwork)this.GetNet()).NetNode(this.mMoveNodeId).mCNodePoint.y;
                }
                // Called after both end points are set, because liWork is passed by ref and used
                // by the draw call that follows.
                linecalc6Unit.CalcLineInfo(ref liWork);
                this.DrawLineXOR2(wi, liWork, false);
            }
        }
    }

    /// <summary>
    /// Drag feedback for a street-name label. While not yet dragging, it locates the label and
    /// enters drag mode only if the mouse lies in the label's bounding box. While dragging, it
    /// moves the label along its link and stores the result in mNewNameRelStation. In both cases it
    /// then fills the label's quadrilateral.
    /// </summary>
    private void DrawMoveStreetNameXOR(WorldInfo wi, LineInfo liAdding)
    {
        int mSelectedApproachId = this.mSelectedApproachId;
        TNode gnetManagerNode = NetManagerHelper.gNetManager.mNodes[this.SelectedNodeID];
        TLink nodeLink = gnetManagerNode.mNodeLinks[this.mSelectedApproachId];
        int lApproachId;
        TLink tlink;
        string aNextStreetName = string.Empty;
        PointInfo aOrigin = new PointInfo();
        int aOriginAngle = 0;
        PointInfo[] aCorners = new PointInfo[4];
        RawVector2[] outXPoints = new RawVector2[4];
        // The first call passes -1.0 to FindNameCoords, while later calls pass the dragged
        // relative station.
        if (!this.mInDragStreetNameMode)
        {
            // If the selected approach link has no name placement, the label is looked for on the
            // reverse link of the adjacent node. If neither link has one, nothing is drawn.
            if (!nodeLink.FindNameCoords(ref aNextStreetName, ref aOrigin, ref aOriginAngle, ref aCorners, ref this.mStreetNameIsReverse, -1.0))
            {
                TNode reverseNode = NetManagerHelper.gNetManager.mNodes[gnetManagerNode.mCoreNode.GetAdjacentNodeId(mSelectedApproachId)];
                lApproachId = nodeLink.mLinkApproach.mReverseApproachId;
                tlink = reverseNode.GetLink(lApproachId);
                if (tlink == null || !tlink.FindNameCoords(ref aNextStreetName, ref aOrigin, ref aOriginAngle, ref aCorners, ref this.mStreetNameIsReverse, -1.0))
                    return;
                // The starting station and the choice of link are remembered, so later drag calls
                // measure movement from this point on the same link.
                this.mInitialMouseLinkStation = tlink.GetStraightLinkStation(liAdding.p2);
                this.mStreetNameOnReverceLink = true;
            }
            else
            {
                this.mInitialMouseLinkStation = nodeLink.GetStraightLinkStation(liAdding.p2);
                this.mStreetNameOnReverceLink = false;
            }
            // The axis-aligned bounding box of the four label corners is used as the hit area. The
            // corners are in tenths of world units, so each bound is divided by 10 before
            // comparing with the mouse point.
            int minX = aCorners[0].x;
            minX = Math.Min(minX, aCorners[1].x);
            minX = Math.Min(minX, aCorners[2].x);
            minX = Math.Min(minX, aCorners[3].x);
            int maxX = aCorners[0].x;
            maxX = Math.Max(maxX, aCorners[1].x);
            maxX = Math.Max(maxX, aCorners[2].x);
            maxX = Math.Max(maxX, aCorners[3].x);
            int minY = aCorners[0].y;
            minY = Math.Min(minY, aCorners[1].y);
            minY = Math.Min(minY, aCorners[2].y);
            minY = Math.Min(minY, aCorners[3].y);
            int maxY = aCorners[0].y;
            maxY = Math.Max(maxY, aCorners[1].y);
            maxY = Math.Max(maxY, aCorners[2].y);
            maxY = Math.Max(maxY, aCorners[3].y);
            if (liAdding.x2 >= minX / 10 && liAdding.x2 <= maxX / 10 && liAdding.y2 >= minY / 10 && liAdding.y2 <= maxY / 10)
                this.mInDragStreetNameMode = true;
        }
        else
        {
            // mStreetNameOnReverceLink, set on the first call, decides which link the drag is
            // measured against.
            if (this.mStreetNameOnReverceLink)
            {
                TNode reverseNode = NetManagerHelper.gNetManager.mNodes[gnetManagerNode.mCoreNode.GetAdjacentNodeId(mSelectedApproachId)];
                lApproachId = nodeLink.mLinkApproach.mReverseApproachId;
                tlink = reverseNode.GetLink(lApproachId);
                if (tlink == null)
                    return;
                // A zero or negative link length gives no movement, which avoids dividing by zero.
                int straightLinkLength = tlink.GetStraightLinkLength();
                double stationDelta;
                if (straightLinkLength <= 0)
                    stationDelta = 0.0;
                else
                    stationDelta = (double)((tlink.GetStraightLinkStation(liAdding.p2) - this.mInitialMouseLinkStation) * 10) / (double)straightLinkLength;
                // The new relative station is the stored station plus the mouse movement as a
                // fraction of link length, clamped to [-0.5, 0.5]. For example, a length of 1000
                // and a movement of 20 stations give 20*10/1000 = 0.2; from a stored 0.1 this
                // gives 0.3, and from 0.4 it gives 0.6, which is clamped to 0.5.
                this.mNewNameRelStation = tlink.mLinkApproach.StreetNameRelStation() + stationDelta;
                if (this.mNewNameRelStation < -0.5)
                    this.mNewNameRelStation = -0.5;
                if (this.mNewNameRelStation > 0.5)
                    this.mNewNameRelStation = 0.5;
                // The corners are recomputed at the new station; if no placement is found, the
                // call returns without drawing.
                if (!tlink.FindNameCoords(ref aNextStreetName, ref aOrigin, ref aOriginAngle, ref aCorners, ref this.mStreetNameIsReverse, this.mNewNameRelStation))
                    return;
            }
            else
            {
                // Same computation as the reverse-link branch, but against the selected approach
                // link.
                int straightLinkLength = nodeLink.GetStraightLinkLength();
                double stationDelta;
                if (straightLinkLength <= 0)
                    stationDelta = 0.0;
                else
                    stationDelta = (double)((nodeLink.GetStraightLinkStation(liAdding.p2) - this.mInitialMouseLinkStation) * 10) / (double)straightLinkLength;
                this.mNewNameRelStation = nodeLink.mLinkApproach.StreetNameRelStation() + stationDelta;
                if (this.mNewNameRelStation < -0.5)
                    this.mNewNameRelStation = -0.5;
                if (this.mNewNameRelStation > 0.5)
                    this.mNewNameRelStation = 0.5;
                if (!nodeLink.FindNameCoords(ref aNextStreetName, ref aOrigin, ref aOriginAngle, ref aCorners, ref this.mStreetNameIsReverse, this.mNewNameRelStation))
                    return;
            }
        }
        // The image opacity is set to 0 before BeginDrawEffects and back to 1 after it; keep this
        // order when changing the drawing sequence.
        if (this.MapPanel1.LiveBackgroundEnabled)
            this.MapPanel1.mMapPanelImage.Opacity = 0.0;
        wi.mWorldOutputHandle.canvas = this.MapPanel1.direct2DCanvas;
        try
        {
            wi.mWorldOutputHandle.canvas.BeginDrawEffects();
            if (this.MapPanel1.LiveBackgroundEnabled)
                this.MapPanel1.mMapPanelImage.Opacity = 1.0;
            // The corners are converted from tenths of world units to output coordinates.
            outXPoints[0].X = LineCalcGraphics.WorldToOutputX(wi, aCorners[0].x / 10);
            outXPoints[1].X = LineCalcGraphics.WorldToOutputX(wi, aCorners[1].x / 10);
            outXPoints[2].X = LineCalcGraphics.WorldToOutputX(wi, aCorners[2].x / 10);
            outXPoints[3].X = LineCalcGraphics.WorldToOutputX(wi, aCorners[3].x / 10);
            outXPoints[0].Y = LineCalcGraphics.WorldToOutputY(wi, aCorners[0].y / 10);
            outXPoints[1].Y = LineCalcGraphics.WorldToOutputY(wi, aCorners[1].y / 10);
            outXPoints[2].Y = LineCalcGraphics.WorldToOutputY(wi, aCorners[2].y / 10);
            outXPoints[3].Y = LineCalcGraphics.WorldToOutputY(wi, aCorners[3].y / 10);
            // The four points form one closed, filled figure. The geometry and sink are disposed
            // by the using blocks once the fill is issued.
            using (PathGeometry pathGeometry = new PathGeometry(wi.mWorldOutputHandle.canvas.D2dFactory))
            {
                using (GeometrySink geometrySink = pathGeometry.Open())
                {
                    geometrySink.BeginFigure(outXPoints[0], FigureBegin.Filled);
                    geometrySink.AddLines(outXPoints);
                    geometrySink.EndFigure(FigureEnd.Closed);
                    geometrySink.Close();
                }
                wi.mWorldOutputHandle.canvas.D2dContext.FillGeometry(pathGeometry, wi.mWorldOutputHandle.canvas.GetBrush(ColorConstants.EFFECT1_COLOR));
            }
        }
        finally
        {
            wi.mWorldOutputHandle.canvas.FinishDrawEffects();
        }
    }

    /// <summary>
    /// Drag feedback for a volume diagram. It follows the same two-phase pattern as the street-name
    /// drag, but only for a SynApproach link that has a VolDiagram, and its relative station is
    /// clamped to [0, 1].
    /// </summary>
    private void DrawMoveVolDiagramXOR(WorldInfo wi, LineInfo liAdding)
    {
        TLink nodeLink = NetManagerHelper.gNetManager.mNodes[this.SelectedNodeID].mNodeLinks[this.mSelectedApproachId];
        if (!(nodeLink.mLinkApproach is SynApproach) || nodeLink.VolDiagram == null)
            return;
        SynApproach mLinkApproach = (SynApproach)nodeLink.mLinkApproach;
        PointInfo[] aCorners = new PointInfo[4];
        RawVector2[] outXPoints = new RawVector2[4];
        bool bDiagramSide = false;
        // First call: the starting station is recorded before the hit test, and drag mode starts
        // only if the mouse lies in the diagram polygon's bounding box, given in tenths of world
        // units.
        if (!this.mInDragVolDiagramMode)
        {
            this.mInitialMouseLinkStation = nodeLink.GetStraightLinkStation(liAdding.p2);
            LineInfo volDiagramLineInfo = nodeLink.FindVolDiagramLineInfo(ref bDiagramSide, -1.0);
            int volDiagramOffsetDr = nodeLink.VolDiagram.GetVolDiagramOffsetDr(bDiagramSide, mLinkApproach.mVolDiagramSwitchPosition);
            nodeLink.VolDiagram.GetVolDiagramPolygon(volDiagramLineInfo, volDiagramOffsetDr, ref aCorners);
            int minX = aCorners[0].x;
            minX = Math.Min(minX, aCorners[1].x);
            minX = Math.Min(minX, aCorners[2].x);
            minX = Math.Min(minX, aCorners[3].x);
            int maxX = aCorners[0].x;
            maxX = Math.Max(maxX, aCorners[1].x);
            maxX = Math.Max(maxX, aCorners[2].x);
            maxX = Math.Max(maxX, aCorners[3].x);
            int minY = aCorners[0].y;
            minY = Math.Min(minY, aCorners[1].y);
            minY = Math.Min(minY, aCorners[2].y);
            minY = Math.Min(minY, aCorners[3].y);
            int maxY = aCorners[0].y;
            maxY = Math.Max(maxY, aCorners[1].y);
            maxY = Math.Max(maxY, aCorners[2].y);
            maxY = Math.Max(maxY, aCorners[3].y);
            if (liAdding.x2 >= minX / 10 && liAdding.x2 <= maxX / 10 && liAdding.y2 >= minY / 10 && liAdding.y2 <= maxY / 10)
                this.mInDragVolDiagramMode = true;
        }
        else
        {
            int straightLinkLength = nodeLink.GetStraightLinkLength();
            // Mouse movement is subtracted here, the opposite sign from the street-name drag. For
            // example, a length of 500 and a movement of 25 give a delta of 0.5; from a stored 0.7
            // this gives 0.2, and a result below 0 is clamped to 0.
            double stationDelta = straightLinkLength <= 0 ? 0.0 : (double)((nodeLink.GetStraightLinkStation(liAdding.p2) - this.mInitialMouseLinkStation) * 10) / (double)straightLinkLength;
            this.mNewVolDiagramRelStation = nodeLink.mLinkApproach.mVolDiagramRelStation - stationDelta;
            if (this.mNewVolDiagramRelStation < 0.0)
                this.mNewVolDiagramRelStation = 0.0;
            if (this.mNewVolDiagramRelStation > 1.0)
                this.mNewVolDiagramRelStation = 1.0;
            // The polygon is rebuilt at the new station so the filled shape follows the mouse.
            LineInfo volDiagramLineInfo = nodeLink.FindVolDiagramLineInfo(ref bDiagramSide, this.mNewVolDiagramRelStation);
            int volDiagramOffsetDr = nodeLink.VolDiagram.GetVolDiagramOffsetDr(bDiagramSide, mLinkApproach.mVolDiagramSwitchPosition);
            nodeLink.VolDiagram.GetVolDiagramPolygon(volDiagramLineInfo, volDiagramOffsetDr, ref aCorners);
        }
        if (this.MapPanel1.LiveBackgroundEnabled)
            this.MapPanel1.mMapPanelImage.Opacity = 0.0;
        wi.mWorldOutputHandle.canvas = this.MapPanel1.direct2DCanvas;
        try
        {
            wi.mWorldOutputHandle.canvas.BeginDrawEffects();
            if (this.MapPanel1.LiveBackgroundEnabled)
                this.MapPanel1.mMapPanelImage.Opacity = 1.0;
            outXPoints[0].X = LineCalcGraphics.WorldToOutputX(wi, aCorners[0].x / 10);
            outXPoints[1].X = LineCalcGraphics.WorldToOutputX(wi, aCorners[1].x / 10);
            outXPoints[2].X = LineCalcGraphics.WorldToOutputX(wi, aCorners[2].x / 10);
            outXPoints[3].X = LineCalcGraphics.WorldToOutputX(wi, aCorners[3].x / 10);
            outXPoints[0].Y = LineCalcGraphics.WorldToOutputY(wi, aCorners[0].y / 10);
            outXPoints[1].Y = LineCalcGraphics.WorldToOutputY(wi, aCorners[1].y / 10);
            outXPoints[2].Y = LineCalcGraphics.WorldToOutputY(wi, aCorners[2].y / 10);
            outXPoints[3].Y = LineCalcGraphics.WorldToOutputY(wi, aCorners[3].y / 10);
            using (PathGeometry pathGeometry = new PathGeometry(wi.mWorldOutputHandle.canvas.D2dFactory))
            {
                using (GeometrySink geometrySink = pathGeometry.Open())
                {
                    geometrySink.BeginFigure(outXPoints[0], FigureBegin.Filled);
                    geometrySink.AddLines(outXPoints);
                    geometrySink.EndFigure(FigureEnd.Closed);
                    geometrySink.Close();
                }
                wi.mWorldOutputHandle.canvas.D2dContext.FillGeometry(pathGeometry, wi.mWorldOutputHandle.canvas.GetBrush(ColorConstants.EFFECT1_COLOR));
            }
        }
        finally
        {
            wi.mWorldOutputHandle.canvas.FinishDrawEffects();
        }
    }

    /// <summary>
    /// Marks the map panel for repaint. Optionally, it first clears the net manager's scene
    /// (bRedraw) or the volume diagram (bRedoGrid), so they are rebuilt on the next paint or print.
    /// </summary>
    private void InvalidateBackground(bool bRedraw = false, bool bRedoGrid = false)
    {
        if (bRedraw)
            NetManagerHelper.gNetManager.ClearScene();
        if (bRedoGrid)
            this._volDiagram.Clear();
        this.MapPanel1.Invalid = true;
    }

    /// <summary>
    /// Renders the whole map onto a print canvas in this order: terrain fill, back objects, network
    /// scene, volume diagram, then an optional watermark. Each layer paints over the ones before
    /// it.
    /// </summary>
    private void PrintMap(
        Direct2DImage output_canvas,
        WorldInfo wi,
        TPrinterObject printer_object)
    {
        SynNetwork cnetwork = this.GetNet();
        // The solid terrain fill is skipped when the live background is on or the terrain colour
        // is white. It covers the print rectangle measured from its own origin.
        if (!this.MapPanel1.LiveBackgroundEnabled && NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 0].IntToColor() != Colors.White)
        {
            RawRectangleF rect;
            rect.Left = 0.0f;
            rect.Right = (float)(printer_object.mImagePrintRect.Right - printer_object.mImagePrintRect.Left);
            rect.Top = 0.0f;
            rect.Bottom = (float)(printer_object.mImagePrintRect.Bottom - printer_object.mImagePrintRect.Top);
            output_canvas.D2dContext.FillRectangle(rect, output_canvas.GetBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 0].IntToColor()));
        }
        // Back objects get the project folder with a trailing backslash, or an empty string when
        // the project has no file name yet.
        output_canvas.PaintBackObjList(((CoreNetwork)cnetwork).project.mNetBackObjList, wi, ((CoreNetwork)cnetwork).mIsMetric, string.IsNullOrEmpty(((CoreNetwork)cnetwork).project.FileName) ? "" : Path.GetDirectoryName(((CoreNetwork)cnetwork).project.FileName) + "\\", ((CoreNetwork)cnetwork).project.BackgroundMapType == eBackgroundMapType.bmtLive, NetManagerHelper.gNetManager.mNetTerrainBitmapVisible, ref this.mIsUsingBing, SynchroDesktopSession.ProjectModel.BackObjectsManager as WPFBackObjectsManager);
        // Scenes are rebuilt only when the network scene or the diagram is missing.
        if (NetManagerHelper.gNetManager.NetworkScene == null || !this._volDiagram.IsDiagramCreated)
        {
            SetOf<NetworkChangeEnumsSetEnum> rebuildFlags = new SetOf<NetworkChangeEnumsSetEnum>();
            rebuildFlags.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD);
            rebuildFlags.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE);
            rebuildFlags.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_DET_TEMP);
            rebuildFlags.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_SCENARIO_HEADER);
            // The network's changed flags are combined with the four rebuild flags through the
            // set's * operator. A non-empty result triggers a full terrain rebuild; otherwise only
            // a partial rebuild is done.
            if (((CoreNetwork)cnetwork).networkScenario.mNetworkChangedFlags * rebuildFlags != new SetOf<NetworkChangeEnumsSetEnum>())
                NetManagerHelper.gNetManager.MakeTerrainFromNetwork(false);
            else
                NetManagerHelper.gNetManager.MakePartialNetwork();
        }
        Scene mapScene = new Scene();
        NetManagerHelper.gNetManager.MakeNetworkScene(mapScene, true);
        this._volDiagram.MakeDiagramScene(cnetwork);
        WorldInfo printWi = wi;
        // Both the divisor and the world extents are multiplied by 10, so coordinates ten times
        // larger map to the same output positions. For example, mWorldLeft 123 becomes 1230 and
        // the divisor 2 becomes 20.
        printWi.mWorldToOutputDiv = printWi.mWorldToOutputDiv * 10;
        printWi.mWorldLeft = (int)Math.Round(Convert.ToDouble(wi.mWorldLeft * 10), MidpointRounding.ToEven);
        printWi.mWorldRight = (int)Math.Round(Convert.ToDouble(wi.mWorldRight * 10), MidpointRounding.ToEven);
        printWi.mWorldTop = (int)Math.Round(Convert.ToDouble(wi.mWorldTop * 10), MidpointRounding.ToEven);
        printWi.mWorldBottom = (int)Math.Round(Convert.ToDouble(wi.mWorldBottom * 10), MidpointRounding.ToEven);
        bool mAddMapNamesInCover = false;
        NetManagerHelper.gNetManager.SetFarLayers(mapScene, mAddMapNamesInCover);
        mapScene.PaintScene(printWi, output_canvas, 13, Colors.Transparent);
        if (this._volDiagram.IsDiagramCreated)
            this._volDiagram.Paint(printWi, output_canvas, 13, Colors.Transparent);
        // Education and student modes stamp a watermark at (48,48), with a white rectangle sized
        // to the text metrics drawn behind it.
        if (LicensingUnit.gAppMode == eAppMode.amEducation || LicensingUnit.gAppMode == eAppMode.amStudent)
        {
            using (TextLayout textLayout = new TextLayout(output_canvas.DirectWriteFactory, "Educational Use Only", output_canvas.GetFont(new FontParameters("Arial", false, false, 30f)), float.PositiveInfinity, float.PositiveInfinity))
            {
                textLayout.TextAlignment = TextAlignment.Leading;
                RawRectangleF rect;
                rect.Left = 48f;
                rect.Top = 48f;
                rect.Right = rect.Left + textLayout.Metrics.Width;
                rect.Bottom = rect.Top + textLayout.Metrics.Height;
                output_canvas.D2dContext.FillRectangle(rect, output_canvas.GetBrush(Colors.White));
                output_canvas.D2dContext.DrawTextLayout(new RawVector2(rect.Left, rect.Top), textLayout, output_canvas.GetBrush(8421504.IntToColor()));
            }
        }
    }

    /// <summary>
    /// Draws the live map background onto the print canvas, stretched to the full print pixel size.
    /// It does nothing when the live background is off.
    /// </summary>
    private void PrintLiveBackground(
        Direct2DImage output_canvas,
        WorldInfo wi,
        TPrinterObject printer_object)
    {
        if (!this.MapPanel1.LiveBackgroundEnabled)
            return;
        int size1;
        int size2;
        // Fixed scale uses the printed screen size. The fit modes keep one panel dimension and
        // derive the other from the print pixel aspect ratio; for example, a panel height of 600
        // with print pixels 2400x1800 gives a width of 600*2400/1800 = 800. Any other mode
        // requests 0x0.
        switch (printer_object.mPrintInfo.mMapScale)
        {
            case eMapScale.msFixed:
                size1 = (int)printer_object.mImagePrintScreenSize.X;
                size2 = (int)printer_object.mImagePrintScreenSize.Y;
                break;
            case eMapScale.msFitVert:
                size2 = (int)this.MapPanel1.mMapPanelImage.Height;
                size1 = DelphiFunctions.MulDiv((int)this.MapPanel1.mMapPanelImage.Height, (int)printer_object.mImagePrintPixelSize.X, (int)printer_object.mImagePrintPixelSize.Y);
                break;
            case eMapScale.msFitHorz:
                size1 = (int)this.MapPanel1.mMapPanelImage.Width;
                size2 = DelphiFunctions.MulDiv((int)this.MapPanel1.mMapPanelImage.Width, (int)printer_object.mImagePrintPixelSize.Y, (int)printer_object.mImagePrintPixelSize.X);
                break;
            default:
                size2 = 0;
                size1 = 0;
                break;
        }
        BitmapSource bitmapSource = this.MapPanel1.RenderLiveMapAsBitmap(size1, size2, !((CoreNetwork)this.GetNet()).project.LiveBingLabelInvisible);
        if (bitmapSource != null)
        {
            RawRectangleF rect = new RawRectangleF()
            {
                Left = 0.0f,
                Top = 0.0f,
                Right = (float)printer_object.mImagePrintPixelSize.X,
                Bottom = (float)printer_object.mImagePrintPixelSize.Y
            };
            using (Bitmap1 direct2dBitmap = output_canvas.WPFToDirect2DBitmap(bitmapSource))
                output_canvas.D2dContext.DrawBitmap(direct2dBitmap, rect, 1f, BitmapInterpolationMode.Linear);
            bitmapSource = null;
        }
        else
        {
            string message = "Unable to connect to Bing services for printout, would you like to use the cached Bing map background?";
            if (!CommonConfirmationUnit.ShowConfirmation(SynMainFrmModel.frmSynchroMain, message))
                return;
            this.PrintLiveBackgroundFromScreen(output_canvas, wi, printer_object);
        }
    }

    /// <summary>
    /// Fallback that captures the on-screen live background and places it on the print canvas
    /// according to the map scale mode.
    /// </summary>
    private void PrintLiveBackgroundFromScreen(
        Direct2DImage output_canvas,
        WorldInfo wi,
        TPrinterObject printer_object)
    {
        DpiScale dpi = VisualTreeHelper.GetDpi(this);
        if (!this.MapPanel1.LiveBackgroundEnabled)
            return;
        // The panel size is multiplied by the DPI scale to capture at device pixels; for example,
        // a width of 800 at a scale of 1.5 gives 1200.
        BitmapSource bmp = this.MapPanel1.CreateBitmapFromLiveBackground((int)(this.MapPanel1.mMapPanelImage.Width * dpi.DpiScaleX), (int)(this.MapPanel1.mMapPanelImage.Height * dpi.DpiScaleY));
        if (bmp == null)
            return;
        RawRectangleF rect = new RawRectangleF();
        // Fixed scale centres the capture at its own size. The fit modes stretch it to the full
        // print height or width, scale the other side by the bitmap's aspect ratio and centre it;
        // for example, a 1200x900 capture on a 3000x1800 print gives a width of 2400 spanning 300
        // to 2700. Any other mode leaves the rectangle all zeros.
        switch (printer_object.mPrintInfo.mMapScale)
        {
            case eMapScale.msFixed:
                rect.Left = (float)Math.Round((printer_object.mImagePrintScreenSize.X - bmp.Width) / 2.0, MidpointRounding.ToEven);
                rect.Top = (float)Math.Round((printer_object.mImagePrintScreenSize.Y - bmp.Height) / 2.0, MidpointRounding.ToEven);
                rect.Right = rect.Left + (float)bmp.Width;
                rect.Bottom = rect.Top + (float)bmp.Height;
                break;
            case eMapScale.msFitVert:
                rect.Left = (float)Math.Round((printer_object.mImagePrintPixelSize.X - bmp.Width / bmp.Height * printer_object.mImagePrintPixelSize.Y) / 2.0, MidpointRounding.ToEven);
                rect.Top = 0.0f;
                rect.Right = (float)Math.Round((printer_object.mImagePrintPixelSize.X + bmp.Width / bmp.Height * printer_object.mImagePrintPixelSize.Y) / 2.0, MidpointRounding.ToEven);
                rect.Bottom = (float)printer_object.mImagePrintPixelSize.Y;
                break;
            case eMapScale.msFitHorz:
                rect.Left = 0.0f;
                rect.Top = (float)Math.Round((printer_object.mImagePrintPixelSize.Y - bmp.Height / bmp.Width * printer_object.mImagePrintPixelSize.X) / 2.0, MidpointRounding.ToEven);
                rect.Right = (float)printer_object.mImagePrintPixelSize.X;
                rect.Bottom = (float)Math.Round((printer_object.mImagePrintPixelSize.Y + bmp.Height / bmp.Width * printer_object.mImagePrintPixelSize.X) / 2.0, MidpointRounding.ToEven);
                break;
        }
        using (Bitmap1 direct2dBitmap = output_canvas.WPFToDirect2DBitmap(bmp))
            output_canvas.D2dContext.DrawBitmap(direct2dBitmap, rect, 1f, BitmapInterpolationMode.Linear);
        bmp = null;
    }
}

/*
 * Batches filled vehicle polygons per color into Direct2D path geometries. Polygon skips polygons
 * whose bounds miss the world window, maps points to screen and appends a closed figure to that
 * color's geometry. Draw closes, fills and disposes each geometry, filling black last so it covers
 * the others; all Polygon calls must precede Draw.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using SharpDX;
using SharpDX.DXGI;
using SharpDX.Direct2D1;
using SharpDX.Direct3D;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common.SupportClasses;
using static SynchroStudioCore.Common.SupportClasses.DelphiFunctions;
using static System.Math;
using SynchroStudioCore.Common.SupportClasses;


namespace SynchroStudio.Graphics
{
    public class VehicleGeometryCache
    {
        private WorldInfo _mCanvasWorldInfo;
        private Dictionary<System.Windows.Media.Color, GeometryAndContext> _vehicleGeometries = new Dictionary<System.Windows.Media.Color, GeometryAndContext>();
        public VehicleGeometryCache(WorldInfo wi)
        {
            _mCanvasWorldInfo = wi;
        }

        public void Draw()
        {
            // nonBlackGeometry holds the black entry, deferred until every other color is filled.
            KeyValuePair<System.Windows.Media.Color, GeometryAndContext>? nonBlackGeometry = null;
            foreach (var kvp in _vehicleGeometries)
            {
                if (kvp.Key != System.Windows.Media.Colors.Black)
                {
                    // A Direct2D geometry sink must be closed before the geometry is filled.
                    kvp.Value.StreamContext.Close();
                    _mCanvasWorldInfo.mWorldOutputHandle.canvas.D2dContext.FillGeometry(kvp.Value.StreamGeometry, _mCanvasWorldInfo.mWorldOutputHandle.canvas.GetBrush(kvp.Key));
                    kvp.Value.Dispose();
                }
                else
                {
                    nonBlackGeometry = kvp;
                }
            }
            if (nonBlackGeometry != null)
            {
                var kvp = nonBlackGeometry.Value;
                kvp.Value.StreamContext.Close();
                _mCanvasWorldInfo.mWorldOutputHandle.canvas.D2dContext.FillGeometry(kvp.Value.StreamGeometry, _mCanvasWorldInfo.mWorldOutputHandle.canvas.GetBrush(kvp.Key));
                kvp.Value.Dispose();
            }
        }

        /// <summary>
        /// Returns false and adds nothing when PtInBounds rejects the points. An empty array is
        /// rejected, so apts[0] is never read for it.
        /// </summary>
        public bool Polygon(PointInfo[] pts, System.Windows.Media.Color color)
        {
            bool result = false;
            var apts = new RawVector2[pts.Length];

            result = false;
            if (!PtInBounds(pts, 0, pts.Length))
            {
                return result;
            }
            for (int k = 0; k < pts.Length; k++)
            {
                apts[k].X = (float)(CanvasWorldToScreenX(pts[k].x));
                apts[k].Y = (float)(CanvasWorldToScreenY(pts[k].y));
            }
            GeometryAndContext geoAndStreamContext;
            if (!_vehicleGeometries.TryGetValue(color, out geoAndStreamContext))
            {
                geoAndStreamContext = new GeometryAndContext(_mCanvasWorldInfo.mWorldOutputHandle.canvas.D2dFactory);
                _vehicleGeometries.Add(color, geoAndStreamContext);

            }
            // AddLines repeats apts[0], a zero-length first segment, and Closed joins back to the
            // start.
            geoAndStreamContext.StreamContext.BeginFigure(apts[0], FigureBegin.Filled);
            geoAndStreamContext.StreamContext.AddLines(apts);
            geoAndStreamContext.StreamContext.EndFigure(FigureEnd.Closed);

            result = true;
            return result;
        }

        /// <summary>
        /// Sets one bit per window edge when any point is on its inner side. 15 means the bounding
        /// box overlaps the window even if no point lies inside.
        /// </summary>
        private bool PtInBounds(PointInfo[] pts, int st, int nPts)
        {
            bool result = false;
            int k = 0;
            int flag = 0;
            result = false;
            flag = 0;
            k = st;
            while (k <= st + nPts - 1)
            {
                if (pts[k].x >= _mCanvasWorldInfo.mWorldLeft)
                {
                    flag |= 1;
                }

                if (pts[k].x <= _mCanvasWorldInfo.mWorldRight)
                {
                    flag |= 2;
                }

                if (pts[k].y <= _mCanvasWorldInfo.mWorldTop)
                {
                    flag |= 4;
                }

                if (pts[k].y >= _mCanvasWorldInfo.mWorldBottom)
                {
                    flag |= 8;
                }

                k++;
            }

            if (flag == 15)
            {
                result = true;
            }

            return result;
        }

        private int CanvasWorldToScreenX(int x)
        {
            return MulDiv(x - _mCanvasWorldInfo.mWorldLeft, _mCanvasWorldInfo.mWorldToOutputMul, _mCanvasWorldInfo.mWorldToOutputDiv);
        }

        /// <summary>
        /// World y grows upward, so screen y is measured down from mWorldTop.
        /// </summary>
        private int CanvasWorldToScreenY(int y)
        {
            return MulDiv(_mCanvasWorldInfo.mWorldTop - y, _mCanvasWorldInfo.mWorldToOutputMul, _mCanvasWorldInfo.mWorldToOutputDiv);
        }
    }
}

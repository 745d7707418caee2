/*
 * Holds a vehicle or pedestrian outline as polygons whose corners come from one shared point
 * table. That table and its index ranges are filled either by Clear with built-in defaults or by
 * ReadFromFile from a keyword stream. To draw, each range of points is scaled from the shape's own
 * width/length grid to real size, placed by station and offset along a line, rounded at flagged
 * corners, and added to a Scene, a VehicleGeometryCache or a SimCanvas. The Draw methods add the
 * body polygons first, then the signal polygons whose flags are set.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudioCore.Common.Structs; using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Windows;

namespace SimVehShapesUnit
{
    public class TVehicleShape
    {
        /// <summary>
        /// Number of entries in use in the three mShape arrays, at most 10; each entry names a
        /// start index into mPoints, a point count and a color, where -1 means the color is taken
        /// at draw time.
        /// </summary>
        internal int nShapes;
        /// <summary>
        /// width and length are the size of the grid that mPoints is written in; drawing divides by
        /// them to scale points to the real vehicle or pedestrian size.
        /// </summary>
        internal int width;
        internal int length;

        internal int[] mShapeIndex = new int[10];
        internal int[] mShapePoints = new int[10];
        internal int[] mShapeColors = new int[10];

        /// <summary>
        /// Three signal groups, each with up to 4 polygons: group 0 is drawn with the bLeft flag, 1
        /// with bRight and 2 with bBreak; nSignals holds how many polygons each group uses.
        /// </summary>
        internal int[] nSignals = new int[3];
        internal int[,] SignalIndex = new int[3, 4];
        internal int[,] nSignalPoints = new int[3, 4];

        /// <summary>
        /// Shared pool of corner points for both body shapes and signals, with mRounds as the
        /// parallel per-point rounding radius in grid units, where 0 means a sharp corner.
        /// </summary>
        internal Point[] mPoints = new Point[100];
        internal int[] mRounds = new int[100];
        /// <summary>
        /// AddPoly and AddPolyDynamic cast this to TVehTypeInfo, so vehicle drawing needs an
        /// instance built with the owner constructor.
        /// </summary>
        internal object owner = new object();

        #region ' --- MISC: PRIVATE METHODS ------------------------------------

        /// <summary>
        /// Leaves every count and the grid size at zero and does not call Clear, so nothing is
        /// drawn until the fields are filled.
        /// </summary>
        public TVehicleShape()
        {
        }

        /// <summary>
        /// Points are measured back from the front: station = frntSta - X * length10 / length and
        /// offset = -width10/2 + Y * width10 / width. With width 6 and width10 60, Y = 3 gives
        /// offset 0, which is the middle of the vehicle.
        /// </summary>
        private void AddPoly(int pt1, int nPts, int clr, Scene img, ref TDrawInfo di)
        {
            int nc = 0;
            StationInfoF sta = new StationInfoF();
            int pt = 0;
            PointInfoF ptf = new PointInfoF();
            PointInfo[] draw = new PointInfo[100];
            TVehTypeInfo tvt = (TVehTypeInfo)(owner);

            for (pt = pt1; pt <= pt1 + nPts - 1; pt++)
            {
                sta.station = di.frntSta - mPoints[pt].X * tvt.length10 / length;
                sta.offset = -tvt.width10 / 2.0 + mPoints[pt].Y * tvt.width10 / width;
                LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, sta, ref ptf);
                LineCalcFloatUnitUnit.IntPoint(ptf, ref draw[pt - pt1]);
            }

            nc = nPts;
            // Corners are visited from last to first, so if roundCorner adds points and grows nc,
            // the corners still to be visited keep their indexes. Radii are scaled by
            // width10/width, the same as the offsets.
            for (pt = nPts - 1; pt >= 0; pt += -1)
            {
                if (mRounds[pt + pt1] > 0)
                {
                    SimVehShapesHelper.roundCorner(ref draw, pt, DelphiFunctions.MulDiv(mRounds[pt + pt1], tvt.width10, width), ref nc);
                }
            }

            img.AddPolygon(null, clr, draw, nc);
        }

        /// <summary>
        /// Same transform and rounding as AddPoly, but the result goes to a geometry cache instead
        /// of a Scene.
        /// </summary>
        private void AddPolyDynamic(int pt1, int nPts, int clr, SynchroStudio.Graphics.VehicleGeometryCache img, ref TDrawInfo di)
        {
            int nc = 0;
            StationInfoF sta = new StationInfoF();
            int pt = 0;
            PointInfoF ptf = new PointInfoF();
            PointInfo[] draw = new PointInfo[100];
            TVehTypeInfo tvt = (TVehTypeInfo)(owner);

            for (pt = pt1; pt <= pt1 + nPts - 1; pt++)
            {
                sta.station = di.frntSta - mPoints[pt].X * tvt.length10 / length;
                sta.offset = -tvt.width10 / 2.0 + mPoints[pt].Y * tvt.width10 / width;
                LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, sta, ref ptf);
                LineCalcFloatUnitUnit.IntPoint(ptf, ref draw[pt - pt1]);
            }

            nc = nPts;
            for (pt = nPts - 1; pt >= 0; pt += -1)
            {
                if (mRounds[pt + pt1] > 0)
                {
                    SimVehShapesHelper.roundCorner(ref draw, pt, DelphiFunctions.MulDiv(mRounds[pt + pt1], tvt.width10, width), ref nc);
                }
            }

            // Polygon takes no count, so only the nc points in use are copied into an array of
            // exact length.
            PointInfo[] truncated = new PointInfo[nc];
            Array.Copy(draw, truncated, nc);
            img.Polygon(truncated, ColorExtensions.IntToColor(clr));
        }

        /// <summary>
        /// Truncates a declared point count and clamps it to between 0 and the slots left after
        /// first. For example, 7.9 with first = 98 gives min(7, 2) = 2, and a negative value gives
        /// 0.
        /// </summary>
        private int PointCount(double value, int first)
        {
            return Math.Max(0, Math.Min((int)value, mPoints.Length - first));
        }


        #endregion ' ---------------------------------------------------------
        public TVehicleShape(object a_owner)
        {
            this.owner = a_owner;
            this.Clear();
        }

        /// <summary>
        /// Default shape on a 6 by 16 grid: one 4-point body at index 0 with color -1, then each
        /// signal group st gets two 4-point polygons at 4 + st*8 and 8 + st*8. That uses points 4
        /// to 27, so 28 points are loaded from the default tables, and only the four body corners
        /// are rounded.
        /// </summary>
        public void Clear()
        {
            int pt = 0;
            int st = 0;

            width = 6;
            length = 16;

            nShapes = 1;
            mShapeIndex[0] = 0;
            mShapePoints[0] = 4;
            mShapeColors[0] = -1;

            for (st = 0; st <= 2; st++)
            {
                nSignals[st] = 2;
                SignalIndex[st, 0] = 4 + st * 8;
                nSignalPoints[st, 0] = 4;
                SignalIndex[st, 1] = 8 + st * 8;
                nSignalPoints[st, 1] = 4;
            }

            for (pt = 0; pt <= 27; pt++)
            {
                mPoints[pt].X = SimVehShapesHelper.defX[pt];
                mPoints[pt].Y = SimVehShapesHelper.defY[pt];
                mRounds[pt] = 0;
                if (pt < 4) mRounds[pt] = 1;
            }
        }

        /// <summary>
        /// Reads keyword lines until an "end" brings the begin depth to 0 or below, or until a
        /// blank first token appears outside any begin. Shape and signal lines take the current
        /// point count as their start index, so their "point" lines must come after them. Entries
        /// beyond the array sizes are skipped, and points left over from earlier loads are not
        /// cleared.
        /// </summary>
        public void ReadFromFile(System.IO.FileStream strm)
        {
            int pt = 0;
            int bg = 0;
            string[] str = new string[20];

            pt = 0;
            nShapes = 0;
            nSignals[0] = 0;
            nSignals[1] = 0;
            nSignals[2] = 0;
            bg = 0;
            while (strm.Position < strm.Length)
            {
                TNetworkManager.parseLine(ref str, strm);
                if (string.Compare(str[0], "begin", StringComparison.OrdinalIgnoreCase) == 0) { bg++; }
                else if (string.Compare(str[0], "end", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    bg--;
                    if (bg <= 0) { break; }
                }
                else if (string.Compare(str[0], "width", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    width = GrapHelpUnitUnit.GetLong(str[1], 1, -9999, 9999, out _);
                }
                else if (string.Compare(str[0], "length", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    length = GrapHelpUnitUnit.GetLong(str[1], 1, -9999, 9999, out _);
                }
                else if (string.Compare(str[0], "shape", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // continue goes straight back to the stream check, so when the table is full
                    // the blank-line test at the end of the loop is skipped for this line.
                    if (nShapes >= mShapeIndex.Length) { continue; }
                    mShapeIndex[nShapes] = pt;
                    mShapePoints[nShapes] = PointCount(GrapHelpUnitUnit.dVal(str[1]), pt);
                    // A negative red value stores -1, so this shape uses the color supplied at
                    // draw time.
                    if (GrapHelpUnitUnit.dVal(str[2]) < 0)
                    {
                        mShapeColors[nShapes] = -1;
                    }
                    else
                    {
                        mShapeColors[nShapes] = ColorExtensions.ColorToInt(System.Windows.Media.Color.FromRgb((byte)GrapHelpUnitUnit.dVal(str[2]), (byte)GrapHelpUnitUnit.dVal(str[3]), (byte)GrapHelpUnitUnit.dVal(str[4])));
                    }
                    nShapes++;
                }
                else if (string.Compare(str[0], "point", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (pt >= mPoints.Length) { continue; }
                    mPoints[pt].X = GrapHelpUnitUnit.GetLong(str[1], 1, -9999, 9999, out _);
                    mPoints[pt].Y = GrapHelpUnitUnit.GetLong(str[2], 1, -9999, 9999, out _);
                    mRounds[pt] = GrapHelpUnitUnit.GetLong(str[3], 1, -9999, 9999, out _);
                    pt++;
                }
                else if (string.Compare(str[0], "lsignal", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (nSignals[0] >= SignalIndex.GetLength(1)) { continue; }
                    SignalIndex[0, nSignals[0]] = pt;
                    nSignalPoints[0, nSignals[0]] = PointCount(GrapHelpUnitUnit.dVal(str[1]), pt);
                    nSignals[0]++;
                }
                else if (string.Compare(str[0], "rsignal", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (nSignals[1] >= SignalIndex.GetLength(1)) { continue; }
                    SignalIndex[1, nSignals[1]] = pt;
                    nSignalPoints[1, nSignals[1]] = PointCount(GrapHelpUnitUnit.dVal(str[1]), pt);
                    nSignals[1]++;
                }
                else if (string.Compare(str[0], "break", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (nSignals[2] >= SignalIndex.GetLength(1)) { continue; }
                    SignalIndex[2, nSignals[2]] = pt;
                    nSignalPoints[2, nSignals[2]] = PointCount(GrapHelpUnitUnit.dVal(str[1]), pt);
                    nSignals[2]++;
                }
                // A blank line ends reading only when no begin block is open; inside a block it is
                // ignored.
                if ((str[0] == string.Empty) && (bg == 0)) { break; }
            }
        }

        public void copy(TVehicleShape src)
        {
            DelphiFunctions.FieldsMove(this, src, "nShapes", "owner");
        }

        /// <summary>
        /// Pedestrian points are placed on the line from pi.pts[0] to pi.pts[1] with the axes
        /// swapped compared with vehicles. X becomes the offset, scaled to 2*gPedOffset over
        /// length, and Y becomes the station, scaled to gPedOffset over width. With length 16 and
        /// gPedOffset 10, X = 8 gives offset 10.
        /// </summary>
        public void AddPolyPed(int pt1, int nPts, int clr, Scene img, ref TPedInfo pi)
        {
            PointInfoF ptf = new PointInfoF();
            LineInfoF li = new LineInfoF();
            int nc = 0;
            StationInfoF sta = new StationInfoF();
            int pt = 0;
            PointInfo[] draw = new PointInfo[100];
            li.p1 = pi.pts[0];
            li.p2 = pi.pts[1];
            LineCalcFloatUnitUnit.CalcLineInfoF(ref li);
            for (pt = pt1; pt <= pt1 + nPts - 1; pt++)
            {
                sta.offset = DelphiFunctions.MulDiv((int)mPoints[pt].X, SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset * 2, length);
                sta.station = DelphiFunctions.MulDiv((int)mPoints[pt].Y, SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset, width);
                LineCalcFloatUnitUnit.StationOffsetToPointF(li, sta, ref ptf);
                LineCalcFloatUnitUnit.IntPoint(ptf, ref draw[pt - pt1]);
            }
            nc = nPts;
            for (pt = nPts - 1; pt >= 0; pt += -1)
            {
                if (mRounds[pt + pt1] > 0)
                {
                    // Radii use the same gPedOffset/width scale as the station, so rounding
                    // matches the pedestrian size instead of the vehicle type.
                    SimVehShapesHelper.roundCorner(ref draw, pt, DelphiFunctions.MulDiv(mRounds[pt + pt1], SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset, width), ref nc);
                }
            }
            img.AddPolygon(null, clr, draw, nc);
        }

        public void AddPolyPedDynamic(int pt1, int nPts, int clr, SimCanvas img, ref TPedInfo pi)
        {
            PointInfoF ptf = new PointInfoF();
            LineInfoF li = new LineInfoF();
            int nc = 0;
            StationInfoF sta = new StationInfoF();
            int pt = 0;
            PointInfo[] draw = new PointInfo[100];
            li.p1 = pi.pts[0];
            li.p2 = pi.pts[1];
            LineCalcFloatUnitUnit.CalcLineInfoF(ref li);
            for (pt = pt1; pt <= pt1 + nPts - 1; pt++)
            {
                sta.offset = DelphiFunctions.MulDiv((int)mPoints[pt].X, SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset * 2, length);
                sta.station = DelphiFunctions.MulDiv((int)mPoints[pt].Y, SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset, width);
                LineCalcFloatUnitUnit.StationOffsetToPointF(li, sta, ref ptf);
                LineCalcFloatUnitUnit.IntPoint(ptf, ref draw[pt - pt1]);
            }
            nc = nPts;
            for (pt = nPts - 1; pt >= 0; pt += -1)
            {
                if (mRounds[pt + pt1] > 0)
                {
                    SimVehShapesHelper.roundCorner(ref draw, pt, DelphiFunctions.MulDiv(mRounds[pt + pt1], SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset, width), ref nc);
                }
            }
            // Unlike AddPolyDynamic, this passes the whole buffer together with nc instead of a
            // copy cut to length.
            img.Polygon(draw, nc, ColorExtensions.IntToColor(clr));
        }

        public void DrawPed(Scene img, ref TPedInfo pi, SIM_PaintingPrinting prn)
        {
            int cr = 0;
            int st = 0;

            for (st = 0; st <= nShapes - 1; st++)
            {
                cr = mShapeColors[st];
                if (cr < 0)
                {
                    // Shapes without their own color take the palette entry chosen by the
                    // painting/printing mode.
                    cr = NetManagerHelper.gNetManager.msVehColors[(int)prn, 12];
                }
                AddPolyPed(mShapeIndex[st], mShapePoints[st], cr, img, ref pi);
            }
        }

        public void DrawPedDynamic(SimCanvas img, ref TPedInfo pi, SIM_PaintingPrinting prn)
        {
            int cr = 0;
            int st = 0;

            for (st = 0; st <= nShapes - 1; st++)
            {
                cr = mShapeColors[st];
                if (cr < 0)
                {
                    cr = NetManagerHelper.gNetManager.msVehColors[(int)prn, 12];
                }
                AddPolyPedDynamic(mShapeIndex[st], mShapePoints[st], cr, img, ref pi);
            }
        }

        public void Draw(Scene img, ref TDrawInfo di, bool bFlash)
        {
            int sgnl = 0;
            int cr = 0;
            int st = 0;

            for (st = 0; st <= nShapes - 1; st++)
            {
                cr = mShapeColors[st];
                if (cr < 0)
                    cr = di.color;
                AddPoly(mShapeIndex[st], mShapePoints[st], cr, img, ref di);
            }

            // Signal polygons are added after every body polygon, so they come later in the scene
            // than the body.
            for (sgnl = 0; sgnl <= 2; sgnl++)
            {
                // Groups 0 and 1 need both bFlash and their direction flag, while group 2 depends
                // only on di.bBreak and ignores bFlash.
                if (sgnl == 0) { if (!bFlash) continue; if (!di.bLeft) continue; }
                else if (sgnl == 1) { if (!bFlash) continue; if (!di.bRight) continue; }
                else { if (!di.bBreak) continue; }

                cr = NetManagerHelper.gNetManager.msVehColors[0, 11];
                // Groups 0 and 1 share one palette color; group 2 is always red.
                if (sgnl == 2) cr = ColorExtensions.ColorToInt(System.Windows.Media.Colors.Red);
                for (st = 0; st <= nSignals[sgnl] - 1; st++)
                {
                    AddPoly(SignalIndex[sgnl, st], nSignalPoints[sgnl, st], cr, img, ref di);
                }
            }
        }

        /// <summary>
        /// Same selection and order as Draw, with each polygon sent through AddPolyDynamic to the
        /// geometry cache.
        /// </summary>
        public void DrawDynamic(SynchroStudio.Graphics.VehicleGeometryCache img, ref TDrawInfo di, bool bFlash)
        {
            int sgnl = 0;
            int cr = 0;
            int st = 0;

            for (st = 0; st <= nShapes - 1; st++)
            {
                cr = mShapeColors[st];
                if (cr < 0)
                    cr = di.color;
                AddPolyDynamic(mShapeIndex[st], mShapePoints[st], cr, img, ref di);
            }

            for (sgnl = 0; sgnl <= 2; sgnl++)
            {
                if (sgnl == 0) { if (!bFlash) continue; if (!di.bLeft) continue; }
                else if (sgnl == 1) { if (!bFlash) continue; if (!di.bRight) continue; }
                else { if (!di.bBreak) continue; }

                cr = NetManagerHelper.gNetManager.msVehColors[0, 11];
                if (sgnl == 2) cr = ColorExtensions.ColorToInt(System.Windows.Media.Colors.Red);
                for (st = 0; st <= nSignals[sgnl] - 1; st++)
                {
                    AddPolyDynamic(SignalIndex[sgnl, st], nSignalPoints[sgnl, st], cr, img, ref di);
                }
            }
        }
    }
}

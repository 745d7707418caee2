//---------------------------------------------------------------------------
using System;
using System.Collections.Generic;
using static AdditionalClasses.DelphiFunctions;
using linecalc6;
using static linecalc6.linecalc6Unit;
using DXFUnit;
using CanvasUnit;
using System.Windows.Media;

//---------------------------------------------------------------------------
namespace dxfEntsUnit
{
    /// <summary>
    /// A polyline entity whose vertices are DVertex items in vertList. It reads its DXF POLYLINE
    /// header in ProcessData and its vertices in ProcessZeroGroup, and writes the same record form
    /// back. It paints either as plain 50-point polyline chunks or, when bComplex is set, segment
    /// by segment with per-vertex width, color and arc bulges.
    /// </summary>
    public class DPolyline : SIM_SceneListItem
    {
        /// <summary>
        /// Linked list of DVertex items in drawing order. Every paint, extents, translate and write
        /// method walks it from mFirstListItem through GetNext.
        /// </summary>
        public SIM_List vertList;
        /// <summary>
        /// Width for every segment whose vertex width is 0, in the same integer precision units as
        /// the coordinates.
        /// </summary>
        public int nDefaultWidth;
        /// <summary>
        /// When true, painting adds a segment from the last vertex back to the first, and DXF
        /// output sets bit 1 of group 70.
        /// </summary>
        public bool bClosed;
        /// <summary>
        /// Sends painting to PaintEx/PaintTransEx instead of the simple chunked paint.
        /// ProcessZeroGroup sets it when a vertex has a color other than the entity color, a
        /// nonzero bulge, or a nonzero width other than nDefaultWidth.
        /// </summary>
        public bool bComplex;
        //-------------------------------------------------
        public void AddVertex(PointInfo pt)
        {
            (new DVertex() { ptVert = pt }).AddSelfToList(ref vertList);
        }
        //-------------------------------------------------
        public static DPolyline Create2(SIM_ListItem lay, int clr, PointInfo[] pts, int nPts, int wid, bool a_bClosed)
        {
            return new DPolyline(lay, clr, pts, nPts, wid, a_bClosed);
        }
        //-------------------------------------------------
        public DPolyline(SIM_ListItem lay, int clr, PointInfo[] pts, int nPts, int wid, bool a_bClosed)
        {
            // pts is read only up to index nPts - 1, so it must hold at least nPts points. An nPts
            // of 0 or less gives an empty vertex list.
            SetColor(clr);
            this.pLayer = (DLayer)lay;
            this.nDefaultWidth = wid;
            for (int a = 0; a <= nPts - 1; a++)
                (new DVertex() { ptVert = pts[a] }).AddSelfToList(ref vertList);
            bClosed = a_bClosed;
        }
        //-------------------------------------------------
        public DPolyline()
        {
            // Starts with an empty vertex list, so a polyline read from DXF has no vertices until
            // ProcessZeroGroup fills vertList.
            vertList.mFirstListItem = null;
            vertList.mLastListItem = null;
            nDefaultWidth = 0;
            bClosed = false;
            bComplex = false;
        }
        //-------------------------------------------------
        public override bool Paint(SIM_Canvas canv)
        {
            int a;
            // Fixed 50-slot buffer; longer polylines are drawn as consecutive chunks.
            PointInfo[] pts = new PointInfo[50];
            Color linecolor = System.Windows.Media.Colors.Transparent;

            // Only PaintEx can honor per-vertex color, width and bulge, so complex polylines are
            // handed to it whole.
            if (bComplex)
                return PaintEx(canv);

            a = 0;
            linecolor = IntToColor(GetColor());
            for (DVertex pVert = (DVertex)vertList.mFirstListItem; pVert != null; pVert = (DVertex)pVert.GetNext())
            {
                pVert.GetPoint(ref pts[a]);
                a++;
                // When the buffer is full, the chunk is drawn and its last point is copied into
                // slot 0, so the next chunk starts where this one ended and no gap appears.
                // Example with 120 vertices: vertices 0-49 draw first, then 49-98, and 98-119
                // remain (a = 22) for the final draw.
                if (a == 50)
                {
                    canv.Polyline(pts, a, nDefaultWidth, linecolor);
                    pts[0] = pts[49];
                    a = 1;
                }
            }
            // After the loop a is at most 49, because it resets to 1 whenever it reaches 50, so
            // slot a is free for the closing copy of the first vertex.
            if (bClosed)
            {
                DVertex pVert = (DVertex)vertList.mFirstListItem;
                if (pVert != null) pVert.GetPoint(ref pts[a]);
                a++;
            }
            // An empty list or a single leftover point draws nothing.
            if (a > 1)
                canv.Polyline(pts, a, nDefaultWidth, linecolor);
            return true;
        }
        //-------------------------------------------------
        public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
        {
            int a;
            PointInfo[] pts = new PointInfo[50];
            PointInfo savedpt = new PointInfo();
            Color linecolor = System.Windows.Media.Colors.Transparent;

            // Complex polylines go to PaintTransEx for the same reason as in Paint.
            if (bComplex)
                return PaintTransEx(canv, rTrans);

            a = 0;
            linecolor = IntToColor(GetColor());
            for (DVertex pVert = (DVertex)vertList.mFirstListItem; pVert != null; pVert = (DVertex)pVert.GetNext())
            {
                pVert.GetPoint(ref pts[a]);
                a++;
                if (a == 50)
                {
                    // TranslatePoints converts the buffer in place. The last point is therefore
                    // kept untranslated and put into slot 0 of the next chunk; otherwise that
                    // point would be translated twice.
                    savedpt = pts[49];
                    rTrans.TranslatePoints(ref pts, a);
                    canv.Polyline(pts, a, nDefaultWidth, linecolor);
                    pts[0] = savedpt;
                    a = 1;
                }
            }
            if (bClosed)
            {
                DVertex pVert = (DVertex)vertList.mFirstListItem;
                if (pVert != null) pVert.GetPoint(ref pts[a]);
                a++;
            }
            if (a > 1)
            {
                // Translation is applied only here and at each full chunk, to exactly the a points
                // being drawn.
                rTrans.TranslatePoints(ref pts, a);
                canv.Polyline(pts, a, nDefaultWidth, linecolor);
            }
            return true;
        }
        //-------------------------------------------------
        public bool PaintEx(SIM_Canvas canv)
        {
            // Breaks the vertices into runs. A run of straight segments sharing one width and
            // color is drawn as one polyline, and a vertex with a bulge is drawn as an arc to the
            // following vertex. nWid and nLineColor hold the attributes of the run being
            // collected.
            int a;
            PointInfo[] pts = new PointInfo[50];
            Color linecolor = System.Windows.Media.Colors.Transparent;
            DVertex pVert;
            int nWid;
            int nEntColor;
            int nLineColor;
            int nBulge;
            bool bSplit;
            PointInfo center = new PointInfo();
            LineInfo li = new LineInfo();
            bool bLast;
            int nRadius;
            int nCalcCtrMess;
            int dX, dY;

            a = 0;
            pVert = (DVertex)vertList.mFirstListItem;
            nWid = nDefaultWidth;
            nEntColor = GetColor();
            nLineColor = nEntColor;
            linecolor = IntToColor(nLineColor);
            for (; pVert != null; pVert = (DVertex)pVert.GetNext())
            {
                pVert.GetPoint(ref pts[a]);
                a++;
                bSplit = false;

                // A split happens when the buffer fills, or this vertex changes the width, changes
                // the color, or starts an arc. A width of 0 means inherit, so it never forces a
                // split by itself.
                if (a == 50)
                {
                    bSplit = true;
                }
                else if (pVert.GetWidth() != nWid && pVert.GetWidth() != 0)
                {
                    bSplit = true;
                }
                else if (pVert.GetColor() != nLineColor)
                {
                    bSplit = true;
                }
                else if (pVert.GetBulge10000() != 0)
                {
                    bSplit = true;
                }
                if (bSplit)
                {
                    // The run ending at this vertex is drawn with the old width and color. This
                    // vertex then becomes pts[0] of the next run, so the segments stay joined.
                    if (a > 1)
                    {
                        canv.Polyline(pts, a, nWid, linecolor);
                        pts[0] = pts[a - 1];
                        a = 1;
                    }
                    // From here the vertex's own attributes apply to the segments it starts. A
                    // color of -2 takes the entity color, and a width of 0 takes nDefaultWidth.
                    nLineColor = pVert.GetColor();
                    if (nLineColor == -2)
                        nLineColor = GetColor();
                    nWid = pVert.GetWidth();
                    if (nWid == 0)
                        nWid = nDefaultWidth;
                    linecolor = IntToColor(nLineColor);
                    // In the arc case pts[0] is always the bulge vertex: either the flush above
                    // just moved it there, or a was 1 and it was stored there directly. The
                    // following vertex is then read into pts[1].
                    if (pVert.GetBulge10000() != 0)
                    {
                        nBulge = pVert.GetBulge10000();
                        DVertex pNext = (DVertex)pVert.GetNext();
                        bLast = false;
                        // The last vertex has an arc to draw only if the polyline is closed. That
                        // arc runs back to the first vertex, and painting ends after it.
                        if (pNext == null)
                        {
                            bLast = true;
                            if (bClosed)
                            {
                                pNext = (DVertex)vertList.mFirstListItem;
                            }
                            else
                            {
                                return true;  //We're at the end, but this shouldn't have a bulge
                            }
                        }

                        pNext.GetPoint(ref pts[a]);

                        // nBulge is the DXF bulge B times 10000, and the two MulDiv calls give
                        // -1000 * (1/B - B) / 2. With the /2000 below, the center lies on the
                        // chord's perpendicular bisector, chord * (1/B - B) / 4 from the midpoint.
                        // Example: B = 1 (nBulge 10000) gives 0, a half circle centered on the
                        // midpoint.
                        nCalcCtrMess = -(MulDiv(1000, 5000, nBulge) - MulDiv(1000, nBulge, 20000));
                        dX = pts[1].x - pts[0].x;
                        dY = pts[1].y - pts[0].y;
                        // Offsets the chord midpoint along the perpendicular vector (dY, -dX).
                        // Example: pts[0] = (0,0), pts[1] = (1000,0) and nBulge 5000 give
                        // nCalcCtrMess -750 and a center of (500, 375); the radius found below is
                        // then 625.
                        center.x = pts[0].x + dX / 2 + MulDiv(dY, nCalcCtrMess, (2000));
                        center.y = pts[0].y + dY / 2 - MulDiv(dX, nCalcCtrMess, (2000));

                        li.x1 = pts[0].x;
                        li.y1 = pts[0].y;
                        li.x2 = center.x;
                        li.y2 = center.y;

                        // The radius is the distance from the arc's start to the center, read from
                        // LineInfo.length. If CalcLineInfo returns false, no arc is drawn, but the
                        // run still restarts.
                        if (CalcLineInfo(ref li))
                        {
                            nRadius = li.length;
                            // The sign of the radius passes the bulge direction to Arc; pts
                            // supplies the arc's start and end points.
                            if (nBulge < 0)
                                canv.Arc(ref center, -nRadius, nWid, linecolor, pts);
                            else
                                canv.Arc(ref center, nRadius, nWid, linecolor, pts);

                        }
                        if (bLast)
                            return true;
                        // The next vertex starts a fresh run at slot 0, because the arc already
                        // ends there.
                        a = 0;
                    }
                }
            }
            // Adds the straight closing segment; a closing arc has already returned above.
            if (bClosed)
            {
                pVert = (DVertex)vertList.mFirstListItem;
                if (pVert != null)
                {
                    pVert.GetPoint(ref pts[a]);
                    a++;
                }
            }
            if (a > 1)
                canv.Polyline(pts, a, nDefaultWidth, linecolor);

            return true;
        }
        //-------------------------------------------------
        public bool PaintTransEx(SIM_Canvas canv, DTranslator rTrans)
        {
            // Uses the same run splitting and bulge geometry as PaintEx. All geometry is computed
            // in untranslated units and converted by rTrans only just before each draw call.
            int a;
            PointInfo[] pts = new PointInfo[50];
            PointInfo saved = new PointInfo();
            Color linecolor = System.Windows.Media.Colors.Transparent;
            DVertex pVert;
            DVertex pNext;
            int nWid;
            int nEntColor;
            int nLineColor;
            int nBulge;
            bool bSplit;
            // The center is a one-element array so it can go through the same TranslatePoints call
            // as the point buffer.
            PointInfo[] center = new PointInfo[1];
            LineInfo li = new LineInfo();
            bool bLast;
            int nRadius;
            int nCalcCtrMess;
            int dX, dY;

            a = 0;
            pVert = (DVertex)vertList.mFirstListItem;
            nWid = nDefaultWidth;
            nEntColor = GetColor();
            nLineColor = nEntColor;
            linecolor = IntToColor(nLineColor);
            for (; pVert != null; pVert = (DVertex)pVert.GetNext())
            {
                pVert.GetPoint(ref pts[a]);
                a++;
                bSplit = false;

                if (a == 50)
                {
                    bSplit = true;
                }
                else if (pVert.GetWidth() != nWid && pVert.GetWidth() != 0)
                {
                    bSplit = true;
                }
                else if (pVert.GetColor() != nLineColor)
                {
                    bSplit = true;
                }
                else if (pVert.GetBulge10000() != 0)
                {
                    bSplit = true;
                }
                if (bSplit)
                {
                    if (a > 1)
                    {
                        // Kept untranslated, as in PaintTrans, because the buffer is converted in
                        // place just below.
                        saved = pts[a - 1];
                        rTrans.TranslatePoints(ref pts, a);
                        canv.Polyline(pts, a, nWid, linecolor);
                        pts[0] = saved;
                        a = 1;
                    }
                    nLineColor = pVert.GetColor();
                    if (nLineColor == -2)
                        nLineColor = GetColor();
                    nWid = pVert.GetWidth();
                    if (nWid == 0)
                        nWid = nDefaultWidth;
                    linecolor = IntToColor(nLineColor);
                    if (pVert.GetBulge10000() != 0)
                    {
                        nBulge = pVert.GetBulge10000();
                        pNext = (DVertex)pVert.GetNext();
                        bLast = false;
                        if (pNext == null)
                        {
                            bLast = true;
                            if (bClosed)
                            {
                                pNext = (DVertex)vertList.mFirstListItem;
                            }
                            else
                            {
                                return true;  //We're at the end, but this shouldn't have a bulge
                            }
                        }

                        pNext.GetPoint(ref pts[a]);

                        nCalcCtrMess = -(MulDiv(1000, 5000, nBulge) - MulDiv(1000, nBulge, 20000));
                        dX = pts[1].x - pts[0].x;
                        dY = pts[1].y - pts[0].y;
                        center[0].x = pts[0].x + dX / 2 + MulDiv(dY, nCalcCtrMess, (2000));
                        center[0].y = pts[0].y + dY / 2 - MulDiv(dX, nCalcCtrMess, (2000));

                        li.x1 = pts[0].x;
                        li.y1 = pts[0].y;
                        li.x2 = center[0].x;
                        li.y2 = center[0].y;


                        if (CalcLineInfo(ref li))
                        {
                            nRadius = li.length;
                            // Only pts[0], pts[1] and the center are converted here. The radius
                            // was measured in untranslated units, so it is scaled separately
                            // through TranslateRadius.
                            rTrans.TranslatePoints(ref pts, 2);
                            rTrans.TranslatePoints(ref center, 1);
                            rTrans.TranslateRadius(ref nRadius);
                            if (nBulge < 0)
                                canv.Arc(ref center[0], (-nRadius), nWid, linecolor, pts);
                            else
                                canv.Arc(ref center[0], (nRadius), nWid, linecolor, pts);
                        }
                        if (bLast)
                            return true;
                        a = 0; // Start new line segment;
                    }
                }
            }
            if (bClosed)
            {
                pVert = (DVertex)vertList.mFirstListItem;
                if (pVert != null)
                {
                    pVert.GetPoint(ref pts[a]);
                    a++;
                }
            }
            if (a > 1)
            {
                rTrans.TranslatePoints(ref pts, a);
                canv.Polyline(pts, a, nDefaultWidth, linecolor);
            }
            return true;
        }
        //-------------------------------------------------
        public override void FindExtents(ref RectInfo rri)
        {

            // Only widens rri to cover each vertex point, so the caller must supply a starting
            // extent.
            for (DVertex vert = (DVertex)vertList.mFirstListItem; vert != null; vert = (DVertex)vert.GetNext())
            {
                vert.FindExtents(ref rri);
            }
        }
        //-------------------------------------------------
        public override void Translate(ref PointInfo pi)
        {
            // Shifts every vertex by the offset pi.
            for (DVertex vert = (DVertex)vertList.mFirstListItem; vert != null; vert = (DVertex)vert.GetNext())
            {
                vert.Translate(ref pi);
            }
        }
        //-------------------------------------------------
        public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
        {
            int nPoly = 1;
            int nPoly2 = 0;

            // Writes the class, layer and color groups that all entities share, before the
            // polyline's own groups.
            DXFWriteClassLayCol(dfile);

            // Group 66 set to 1 signals that VERTEX records follow. Groups 10, 20 and 30 carry the
            // header point, written as zero.
            dfile.WriteCode(66);
            dfile.WriteInt(nPoly);
            dfile.WriteCode(10);
            dfile.WriteFloat(0.0);
            dfile.WriteCode(20);
            dfile.WriteFloat(0.0);
            dfile.WriteCode(30);
            dfile.WriteFloat(0.0);
            // Group 70 is written only for a closed polyline, with bit 1 set.
            if (bClosed)
                nPoly2 = 1;
            if (nPoly2 > 0)
            {
                dfile.WriteCode(70);
                dfile.WriteInt(nPoly2);
            }
            if (vertList.mFirstListItem != null)
                for (DVertex pVert = (DVertex)vertList.mFirstListItem; pVert != null; pVert = (DVertex)pVert.GetNext())
                    pVert.DXFWrite(img, dfile);
            // SEQEND ends the vertex sequence; ProcessZeroGroup stops on the same marker when
            // reading.
            dfile.WriteCode(0);
            dfile.WriteString("SEQEND");
            return true;
        }

        //-------------------------------------------------
        public override string GetClass()
        {
            return "POLYLINE";
        }
        //-------------------------------------------------
        public override char GetEntType()
        {
            return 'p';
        }
        //-------------------------------------------------
        public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            // Called for each group code of the POLYLINE header; codes not listed here are
            // ignored.
            switch (nGroup)
            {
                case 40:
                    // The group 40 value is converted to an integer using the scene precision.
                    nDefaultWidth = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                // Only bit 1 is tested. A zero or missing group 70 leaves bClosed unchanged.
                case 70:
                    if ((varnt.GetInt() & 1) != 0)
                    {
                        bClosed = true;
                    }
                    break;
            }
        }

        //-------------------------------------------------
        public override void ProcessZeroGroup(SIM_BackScene img, DDXFFile dfile, string szBuffer)
        {

            // Called with the name of each following 0-group record. SEQEND closes the polyline
            // with nothing more to read.
            if (string.Compare(szBuffer, "SEQEND") == 0)
                return;

                if (string.Compare(szBuffer, "VERTEX") == 0)
                {
                    // Backup steps back so that DXFReadEnts also reads this VERTEX record. It then
                    // reads vertex entities into vertList until SEQEND.
                    dfile.Backup();
                    img.DXFReadEnts(dfile, ref vertList, "SEQEND");
                // Scans the vertices and sets bComplex at the first one that needs per-vertex
                // painting. If none does, the simple chunked paint is kept.
                DVertex pVert = (DVertex)vertList.mFirstListItem;
                int nColor = 0;
                int nWidth;
                
                nColor = GetColor();
                while (pVert != null)
                {
                    // Compares the raw vertex color with the entity color, so any other value,
                    // including -2, marks the polyline as complex.
                    if (pVert.GetColor() != nColor)
                    {
                        bComplex = true;
                        return; //There is at least one line segment color that is different than the polyline color
                    }
                    if (pVert.GetBulge10000() != 0)
                    {
                        bComplex = true;
                        return;
                    }
                    // A width of 0 means the vertex inherits nDefaultWidth and does not count as a
                    // difference.
                    nWidth = pVert.GetWidth();
                    if (nWidth != 0 && nWidth != nDefaultWidth)
                    {
                        bComplex = true;
                        return;
                    }
                    pVert = (DVertex)pVert.GetNext();
                }
                return;
                }
                // Any other record is not part of this polyline, so it is pushed back for the
                // caller to read.
                dfile.Backup();
        }
        //-------------------------------------------------
        public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
        {
            int k = 0;
            // The field order here must match ReadBinary: base data, closed flag, complex flag,
            // default width, then the vertices.
            base.WriteBinary(img, pFile);
            pFile.WriteSmallInt(Convert.ToInt32(bClosed));
            pFile.WriteSmallInt(Convert.ToInt32(bComplex));
            img.Write16or32(pFile, ref nDefaultWidth);
            k = 0;
            for (DVertex v = (DVertex)vertList.mFirstListItem; v != null; v = (DVertex)v.GetNext())
            {
                v.WriteBinary(img, pFile);
            }
            pFile.WriteSmallInt(k);
        }
        //-------------------------------------------------
        public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
        {
            int k = 0;
            base.ReadBinary(img, pFile);
            pFile.ReadSmallInt(ref k);
            bClosed = Convert.ToBoolean(k);
            pFile.ReadSmallInt(ref k);
            bComplex = Convert.ToBoolean(k);
            // The scene's ReadSection reads the vertex records back into vertList.
            img.Read16or32(pFile, ref nDefaultWidth);
            img.ReadSection(pFile, ref vertList);
        }
    }

    //***********************************************************
    public class DLWPolyline : DPolyline
    {
        //-------------------------------------------------
        public DLWPolyline()
        {
        }
        //-------------------------------------------------
        public DLWPolyline(SIM_ListItem lay, int clr, PointInfo[] pts, int nPts, int wid, bool a_bClosed) : base(lay, clr, pts, nPts, wid, a_bClosed)
        {
        }
        //-------------------------------------------------
        public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            // LWPOLYLINE data carries its vertices inline, so vertices are built here from group
            // codes rather than through ProcessZeroGroup.
            DVertex vert;

            switch (nGroup)
            {
                // Each group 10 starts a new vertex holding the x value. Its y keeps its default
                // until the matching group 20 arrives.
                case 10:
                    vert = new DVertex();
                    vert.AddSelfToList(ref vertList);
                    vert.ptVert.x = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 20:
                    // Group 20 sets y on the most recently added vertex; a group 20 seen before
                    // any group 10 is dropped.
                    vert = (DVertex)vertList.mLastListItem;
                    if (vert != null)
                        vert.ptVert.y = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                default:
                    // Other groups, such as 40 for width and 70 for flags, are handled as for
                    // POLYLINE.
                    base.ProcessData(img, dfile, nGroup, varnt);
                    break;
            }
        }

    }

    //***********************************************************
    public class DPolygon : DPolyline
    {
        public bool bBezier;
        //-------------------------------------------------
        public DPolygon()
        {
            // A polygon built by this constructor, as when read from a file, starts closed.
            bClosed = true;
        }
        //-------------------------------------------------
        public static DPolygon Create2(SIM_ListItem lay, int clr, PointInfo[] pts, int nPts)
        {
            return new DPolygon(lay, clr, pts, nPts);
        }
        //-------------------------------------------------
        public DPolygon(SIM_ListItem lay, int clr, PointInfo[] pts, int nPts)
        {
            SetColor(clr);
            this.pLayer = (DLayer)lay;
            // Copies vertices the same way as the polyline constructor; no default width is set.
            for (int a = 0; a <= nPts - 1; a++)
                (new DVertex() { ptVert = pts[a] }).AddSelfToList(ref vertList);
        }
        //-------------------------------------------------
        public override bool Paint(SIM_Canvas canv)
        {
            int a;
            List<PointInfo> pts = new List<PointInfo>();
            Color linecolor = System.Windows.Media.Colors.Transparent;

            a = 0;
            linecolor = IntToColor(GetColor());

            // Collects at most 1000 vertex points, and a counts them, so at least two are needed
            // to draw.
            for (DVertex pVert = (DVertex)vertList.mFirstListItem; pVert != null && a != 1000; a++, pVert = (DVertex)pVert.GetNext())
            {
                pts.Add(pVert.ptVert);
            }
            if (a > 1)
            {
                // The whole point list goes to the canvas in one call, without the 50-point
                // chunking used for polylines.
                canv.Polygon(pts.ToArray(), linecolor);
            }
            return true;
        }
        //-------------------------------------------------
        public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
        {
            int a;
            List<PointInfo> pts = new List<PointInfo>(); 
            Color linecolor = System.Windows.Media.Colors.Transparent;

            a = 0;
            linecolor = IntToColor(GetColor());

            // On this path collection stops at 200 vertices.
            for (DVertex pVert = (DVertex)vertList.mFirstListItem; pVert != null && a != 200; a++, pVert = (DVertex)pVert.GetNext())
            {
                pts.Add(pVert.ptVert);
            }
            if (a > 1)
            {
                PointInfo[] pArray = pts.ToArray();
                // Translates the copied array, so the stored vertices stay in untranslated units.
                rTrans.TranslatePoints(ref pArray, a);
                canv.Polygon(pArray, linecolor);
            }
            return true;
        }
        //-------------------------------------------------
        public override string GetClass()
        {
            return "POLYGON";
        }
        //-------------------------------------------------
        public override char GetEntType()
        {
            return 'P';
        }
    }

    //***********************************************************
    public class DPath : SIM_SceneListItem
    {
        /// <summary>
        /// WPF geometry drawn as the figure; both paint methods skip drawing when it is null.
        /// </summary>
        private PathGeometry _figure;
        /// <summary>
        /// Placement point in scene units; it is passed to the canvas along with the scale and
        /// angle, unchanged.
        /// </summary>
        private PointInfo _placementPoint;
        private double _figureScale;
        private int _angle;

        //-------------------------------------------------
        public DPath()
        {
        }
        //-------------------------------------------------
        public static DPath Create2(SIM_ListItem lay, Int32 clr, PathGeometry figure, double figureScale, int angle, PointInfo placementPoint)
        {
            return new DPath(lay, clr, figure, figureScale, angle, placementPoint);
        }
        //-------------------------------------------------
        public DPath(SIM_ListItem lay, Int32 clr, PathGeometry figure, double figureScale, int angle, PointInfo placementPoint)
        {
            SetColor(clr);
            this.pLayer = (DLayer)lay;
            this._figure = figure;
            this._placementPoint = placementPoint;
            this._angle = angle;
            this._figureScale = figureScale;
        }
        //-------------------------------------------------
        public override bool Paint(SIM_Canvas canv)
        {
            Color linecolor = IntToColor(GetColor());

            if (_figure != null)
            {
                // Passing null as the translator draws without view translation; PaintTrans passes
                // rTrans in this slot instead.
                canv.Path(_figure, _placementPoint, linecolor, _figureScale, _angle, null);
            }
            return true;
        }
        //-------------------------------------------------
        public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
        {
            Color linecolor = IntToColor(GetColor());

            if (_figure != null)
            {
                canv.Path(_figure, _placementPoint, linecolor, _figureScale, _angle, rTrans);
            }
            return true;
        }
        //-------------------------------------------------
        public override string GetClass()
        {
            // A path has no DXF class name or type letter, so calling either method throws.
            throw new NotSupportedException();
        }
        //-------------------------------------------------
        public override char GetEntType()
        {
            throw new NotSupportedException();
        }
        //-------------------------------------------------
    }

    //***********************************************************
    public class DVertex : SIM_SceneListItem
    {
        /// <summary>
        /// Position in integer precision units: the scale GetIntWithPrecision applies when reading,
        /// and DXFWrite divides out again.
        /// </summary>
        public PointInfo ptVert;
        /// <summary>
        /// Width of the segment that starts at this vertex; 0 means the polyline's nDefaultWidth
        /// applies.
        /// </summary>
        public int nWidth;
        /// <summary>
        /// DXF bulge times 10000; 0 means a straight segment, and the sign picks the side the arc
        /// bends to.
        /// </summary>
        public int nBulge10000;
        //-------------------------------------------------
        public DVertex()
        {
            nWidth = 0;
            nBulge10000 = 0;
        }
        //-------------------------------------------------
        public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
        {

            DXFWriteClassLayCol(dfile);

            dfile.WriteCode(10);
            // Converts back from integer units. Example: with a precision multiplier of 1000, x =
            // 12345 is written as 12.345.
            dfile.WriteFloat((double)ptVert.x / (double)img.GetPrecMult());
            dfile.WriteCode(20);
            dfile.WriteFloat((double)ptVert.y / (double)img.GetPrecMult());
            dfile.WriteCode(30);
            dfile.WriteFloat(0.0);
            // The width is written as both start width (40) and end width (41); a width of 0
            // writes neither.
            if (nWidth > 0)
            {
                dfile.WriteCode(40);
                dfile.WriteFloat((double)nWidth / (double)img.GetPrecMult());
                dfile.WriteCode(41);
                dfile.WriteFloat((double)nWidth / (double)img.GetPrecMult());
            }
            if (nBulge10000 != 0)
            {
                dfile.WriteCode(42);
                dfile.WriteFloat((double)nBulge10000 / (double)(10000));
            }
            return true;
        }
        //-------------------------------------------------
        public override string GetClass()
        {
            return "VERTEX";
        }
        //-------------------------------------------------
        public override char GetEntType()
        {
            return 'v';
        }
        //-------------------------------------------------
        public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            switch (nGroup)
            {
                case 10:
                    ptVert.x = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 20:
                    ptVert.y = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 42:
                    // Reads the bulge to 4 decimal places, so 0.5 becomes 5000. Values below 300
                    // in magnitude (|bulge| < 0.03) are treated as straight.
                    nBulge10000 = varnt.GetIntWithPrecision(4);
                    if (Math.Abs(nBulge10000) < 300)
                        nBulge10000 = 0;
                    break;
                case 40:
                    nWidth = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
            }
        }
        //-------------------------------------------------
        public void GetPoint(ref PointInfo pt)
        {
            pt = ptVert;

        }
        //-------------------------------------------------
        public int GetBulge10000()
        {
            return nBulge10000;
        }
        //-------------------------------------------------
        public int GetWidth()
        {
            return nWidth;
        }
        //-------------------------------------------------
        public override void FindExtents(ref RectInfo rri)
        {
            // Extends rri to this vertex; L and b hold the smallest x and y, and r and t the
            // largest.
            if (rri.L > ptVert.x) rri.L = ptVert.x;
            if (rri.b > ptVert.y) rri.b = ptVert.y;
            if (rri.r < ptVert.x) rri.r = ptVert.x;
            if (rri.t < ptVert.y) rri.t = ptVert.y;
        }
        //-------------------------------------------------
        public override void Translate(ref PointInfo pi)
        {
            ptVert.x += pi.x;
            ptVert.y += pi.y;
        }
        //-------------------------------------------------
        public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
        {
            // Clamps the bulge to ±20000 (bulge ±2) before writing. The field itself is changed,
            // not only the written copy.
            if (nBulge10000 > 20000)
                nBulge10000 = 20000;
            if (nBulge10000 < -20000)
                nBulge10000 = -20000;
            // The order must match ReadBinary: base data, point, width, bulge.
            base.WriteBinary(img, pFile);
            pFile.WriteStruct(ptVert);
            img.Write16or32(pFile, ref nWidth);
            pFile.WriteSmallInt(nBulge10000);
        }
        //-------------------------------------------------
        public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
        {
            base.ReadBinary(img, pFile);
            img.ReadPoints(pFile, out ptVert);
            img.Read16or32(pFile, ref nWidth);
            pFile.ReadSmallInt(ref nBulge10000);
        }
    }

    //***********************************************************
    public class DSolid : SIM_SceneListItem
    {
        /// <summary>
        /// Corners in DXF order: groups 10/20 set index 0, up to groups 13/23 for index 3.
        /// </summary>
        public PointInfo[] ptVerts = new PointInfo[4];
        //-------------------------------------------------
        public DSolid()
        {
        }
        //-------------------------------------------------
        public static DSolid Create2(DLayer pLay, PointInfo[] a_pts)
        {
            return new DSolid(pLay, a_pts);
        }
        //-------------------------------------------------
        public DSolid(DLayer pLay, PointInfo[] a_pts)
        {
            // a_pts must hold at least four points, and only the first four are copied. The color
            // is not set here.
            ptVerts[0] = a_pts[0];
            ptVerts[1] = a_pts[1];
            ptVerts[2] = a_pts[2];
            ptVerts[3] = a_pts[3];
            this.pLayer = pLay;
        }
        //-------------------------------------------------
        public override bool Paint(SIM_Canvas canv)
        {
            return canv.Quad(ptVerts, IntToColor(GetColor()));
        }
        //-------------------------------------------------
        public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
        {
            PointInfo[] pts = new PointInfo[4];

            // Works on a copy, so translating leaves the stored corners unchanged.
            Array.Copy(ptVerts, pts, 4);
            rTrans.TranslatePoints(ref pts, 4);

            return canv.Quad(pts, IntToColor(GetColor()));
        }
        //-------------------------------------------------
        public override void FindExtents(ref RectInfo rri)
        {

            // Uses the same min/max widening as DVertex.FindExtents, applied to all four corners.
            for (int i = 0; i <= 3; i++)
            {
                if (rri.L > ptVerts[i].x) rri.L = ptVerts[i].x;
                if (rri.b > ptVerts[i].y) rri.b = ptVerts[i].y;
                if (rri.r < ptVerts[i].x) rri.r = ptVerts[i].x;
                if (rri.t < ptVerts[i].y) rri.t = ptVerts[i].y;
            }
        }
        //-------------------------------------------------
        public override void Translate(ref PointInfo pi)
        {
            this.ptVerts[0].x += pi.x;
            this.ptVerts[0].y += pi.y;
            this.ptVerts[1].x += pi.x;
            this.ptVerts[1].y += pi.y;
            this.ptVerts[2].x += pi.x;
            this.ptVerts[2].y += pi.y;
            this.ptVerts[3].x += pi.x;
            this.ptVerts[3].y += pi.y;
        }
        //-------------------------------------------------
        public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
        {
            DXFWriteClassLayCol(dfile);

            for (int i = 0; i <= 3; i++)
            {
                // Group codes are offset by the corner index, so corner 2 writes 12, 22 and 32; z
                // is always written as 0.
                dfile.WriteCode(10 + i);
                dfile.WriteFloat((double)ptVerts[i].x / (double)img.GetPrecMult());
                dfile.WriteCode(20 + i);
                dfile.WriteFloat((double)ptVerts[i].y / (double)img.GetPrecMult());
                dfile.WriteCode(30 + i);
                dfile.WriteFloat(0.0);
            }

            return true;
        }
        //-------------------------------------------------
        public override string GetClass()
        {
            return "SOLID";
        }
        //-------------------------------------------------
        public override char GetEntType()
        {
            return 's';
        }
        //-------------------------------------------------
        public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            // The group code picks the corner: 12 sets ptVerts[2].x and 23 sets ptVerts[3].y.
            // Other codes, including z, are ignored.
            if (nGroup >= 10 && nGroup <= 13)
                ptVerts[nGroup - 10].x = varnt.GetIntWithPrecision(img.GetPrec());
            else if (nGroup >= 20 && nGroup <= 23)
                ptVerts[nGroup - 20].y = varnt.GetIntWithPrecision(img.GetPrec());
        }
        //-------------------------------------------------
        public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
        {
            base.WriteBinary(img, pFile);
            // Writes all four corners in order; ReadBinary reads them back with a count of 4.
            foreach (PointInfo pt in ptVerts)
            {
                pFile.WriteStruct(pt);
            }
        }
        //-------------------------------------------------
        public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
        {
            base.ReadBinary(img, pFile);
            img.ReadPoints(pFile, out ptVerts, 4);
        }
        //-------------------------------------------------
    }
}

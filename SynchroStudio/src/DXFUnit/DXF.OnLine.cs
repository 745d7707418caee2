/*
 * Loads and saves a scene as DXF text, and imports polylines from a shapefile. DXFIn scans
 * top-level group 0 records and hands each named section to the header, tables, blocks or entities
 * reader. Those readers route entity and table records through DXFReadEnts, which builds the
 * matching object and lets it consume its own groups. DXFOut writes the same sections back from
 * the layer, style, block and entity lists. Coordinates are kept as integers in units of
 * 1/nPrecMult, where nPrecMult is 10 raised to the chosen precision. Block definitions are the
 * exception: both reading and writing switch to precision 0, then restore the previous precision.
 */
using sysglobl;
using System;
using System.Windows.Media;
using AdditionalClasses;
using DXFUnit.ShpAPI129;
using CanvasUnit;
using dxfEntsUnit;
using DXFUnit;
using DHeapUnit;
using linecalc6;

namespace DXFUnit
{
    public class SIM_BackScene : SIM_Scene
    {
        /// <summary>
        /// Number of decimal digits kept in the stored integer coordinates. It is set by DXFIn or
        /// DXFOut and forced to 0 while block definitions are read or written.
        /// </summary>
        protected int mSceneCoorPrecision;
        /// <summary>
        /// Cached s_Power10 value for mSceneCoorPrecision. Entities divide by it when writing, so
        /// it must be updated every time mSceneCoorPrecision changes.
        /// </summary>
        protected int nPrecMult;

        public SIM_BackScene() : base()
        { }

        /// <summary>
        /// Returns -1 if the file cannot be opened, and otherwise 0 after reaching the EOF record
        /// or the end of the file. Sections other than the four recognised ones are skipped group
        /// by group, because only SECTION and EOF records are acted on here.
        /// </summary>
        public int DXFIn(string szFile, int a_nPrec)
        {
            DDXFFile dfile = new DDXFFile();
            if (dfile.OpenRead(szFile) != 0)
            {
                int numberfunctioncall = (-1);
                dfile.Dispose();
                return numberfunctioncall;
            }

            // a_nPrec indexes s_Power10, so it must be 0 to 4. For example, 2 gives nPrecMult 100.
            mSceneCoorPrecision = a_nPrec;
            nPrecMult = DXFUnitUnit.s_Power10[mSceneCoorPrecision];

            DVariant varnt = new DVariant();

            // The extent is cleared before reading, so only $EXTMIN/$EXTMAX values found in this
            // file set bits in mSceneExtentKnownFlag.
            mSceneExtentKnownFlag = 0;
            mSceneKnownExtent.L = 0;
            mSceneKnownExtent.r = 0;
            mSceneKnownExtent.t = 0;
            mSceneKnownExtent.b = 0;

            while (!dfile.IsEOF())
            {
                // ReadVariantGroup returns the group code. Only group 0 records name sections or
                // the end marker, so every other group is skipped at this level.
                if (dfile.ReadVariantGroup(varnt) != 0)
                {
                    continue;
                }

                if (String.Compare(varnt.pchr(), "SECTION") == 0) // do section
                {
                    // A section name must follow as group 2; otherwise the record is ignored and
                    // scanning resumes.
                    if (dfile.ReadVariantGroup(varnt) != 2)
                    {
                        continue;
                    }

                    if (String.Compare(varnt.pchr(), "HEADER") == 0)
                    {
                        DXFReadHeader(dfile);
                    }
                    else
                        if (String.Compare(varnt.pchr(), "TABLES") == 0)
                    {
                        DXFReadTables(dfile);
                    }
                    else
                            if (String.Compare(varnt.pchr(), "BLOCKS") == 0)
                    {
                        DXFReadBlocks(dfile);
                    }
                    else
                                if (String.Compare(varnt.pchr(), "ENTITIES") == 0)
                    {
                        // Top-level entities go into the scene item list, and the reader stops at
                        // the ENDSEC that closes this section.
                        DXFReadEnts(dfile, ref mSceneItemsList, "ENDSEC");
                    }
                }
                else
                    if (String.Compare(varnt.pchr(), "EOF") == 0)
                {
                    break;
                }
            }

            dfile.Dispose();
            varnt = null;
            return 0;
        }

        /// <summary>
        /// Writes the HEADER, TABLES, BLOCKS and ENTITIES sections in that order, and returns -1
        /// only if the file cannot be opened. Each record writes itself through DXFWrite, which
        /// reads the precision multiplier back from this scene. For that reason the precision
        /// fields are set before anything is written.
        /// </summary>
        public int DXFOut(string szFile, int a_nPrec)
        {
            DDXFFile dfile;
            SIM_SceneListItem pel;
            int nRecCnt = 0;
            int mTempPrec = 0;
            dfile = new DDXFFile();
            if (dfile.OpenWrite(szFile) != 0)
            {
                dfile.Dispose();
                return (-1);
            }

            mSceneCoorPrecision = a_nPrec;
            nPrecMult = DXFUnitUnit.s_Power10[mSceneCoorPrecision];

            // The header carries only the version variable; no extents are written.
            dfile.WriteCode(0); dfile.WriteString("SECTION");
            dfile.WriteCode(2); dfile.WriteString("HEADER");

            dfile.WriteCode(9); dfile.WriteString("$ACADVER");
            dfile.WriteCode(1); dfile.WriteString("AC1009");
            dfile.WriteCode(0); dfile.WriteString("ENDSEC");

            dfile.WriteCode(0); dfile.WriteString("SECTION");
            dfile.WriteCode(2); dfile.WriteString("TABLES");
            // A table is emitted only when its list is non-empty. The list is walked twice: first
            // to count records for the group 70 entry count that precedes them, then to write each
            // one.
            if (mSceneLayerList.mFirstListItem != null)
            {
                dfile.WriteCode(0); dfile.WriteString("TABLE");
                dfile.WriteCode(2); dfile.WriteString("LAYER");
                pel = (DLayer)mSceneLayerList.mFirstListItem;
                nRecCnt = 0;
                while (pel != null)
                {
                    nRecCnt++;
                    pel = (DLayer)pel.GetNext();
                }

                dfile.WriteCode(70); dfile.WriteInt(nRecCnt);
                pel = (DLayer)mSceneLayerList.mFirstListItem;
                while (pel != null)
                {
                    pel.DXFWrite(this, dfile);
                    pel = (DLayer)pel.GetNext();
                }

                dfile.WriteCode(0); dfile.WriteString("ENDTAB");
            }

            // Text styles follow the same count-then-write pattern as layers.
            if (mSceneTextStylesList.mFirstListItem != null)
            {
                dfile.WriteCode(0); dfile.WriteString("TABLE");
                dfile.WriteCode(2); dfile.WriteString("STYLE");
                pel = (SIM_SceneListItem)mSceneTextStylesList.mFirstListItem;
                nRecCnt = 0;
                while (pel != null)
                {
                    nRecCnt++;
                    pel = (SIM_SceneListItem)pel.GetNext();
                }

                dfile.WriteCode(70); dfile.WriteInt(nRecCnt);
                pel = (SIM_SceneListItem)mSceneTextStylesList.mFirstListItem;
                while (pel != null)
                {
                    pel.DXFWrite(this, dfile);
                    pel = (SIM_SceneListItem)pel.GetNext();
                }

                dfile.WriteCode(0); dfile.WriteString("ENDTAB");
            }

            dfile.WriteCode(0); dfile.WriteString("ENDSEC");

            // Block definitions are written at precision 0 with multiplier 1, matching how
            // DXFReadBlocks reads them. The saved precision is restored before the entities
            // section, so top-level coordinates are scaled again.
            mTempPrec = mSceneCoorPrecision;
            mSceneCoorPrecision = 0;
            nPrecMult = 1;
            dfile.WriteCode(0); dfile.WriteString("SECTION");
            dfile.WriteCode(2); dfile.WriteString("BLOCKS");
            pel = (SIM_SceneListItem)FirstBlock();
            while (pel != null)
            {
                pel.DXFWrite(this, dfile);
                pel = (SIM_SceneListItem)pel.GetNext();
            }

            dfile.WriteCode(0); dfile.WriteString("ENDSEC");
            mSceneCoorPrecision = mTempPrec;
            nPrecMult = DXFUnitUnit.s_Power10[mSceneCoorPrecision];

            dfile.WriteCode(0); dfile.WriteString("SECTION");
            dfile.WriteCode(2); dfile.WriteString("ENTITIES");
            pel = (SIM_SceneListItem)FirstSceneItem();
            while (pel != null)
            {
                pel.DXFWrite(this, dfile);
                pel = (SIM_SceneListItem)pel.GetNext();
            }

            dfile.WriteCode(0); dfile.WriteString("ENDSEC");

            dfile.WriteCode(0); dfile.WriteString("EOF");

            dfile.Dispose();

            return 0;
        }

        /// <summary>
        /// Opens a shapefile through the SHP* wrapper functions and sets the known scene extent
        /// from the file bounds. Each readable shape becomes a DPolyline on a layer named GIS with
        /// the given colour. Returns -1 if the file cannot be opened, and otherwise 0.
        /// </summary>
        public int GISIn(String szFile, int scale, Color color)
        {
            bool accept;
            DPolyline dpoly;
            IntPtr hSHP;
            int nShapeType = 0, numEnts = 0;
            Double[] LowerBound = new Double[4], UpperBound = new Double[4];
            SIM_ListItem pLay;
            PointInfo pt = default(PointInfo), precPtTemp = default(PointInfo);
            IntPtr hShape;
            ShpObject psShape = default(ShpObject);

            int j = 0, k = 0;

            hSHP = ShpAPI129Unit.SHPOpen(szFile, "rb");
            if (hSHP == IntPtr.Zero)
            {
                return (-1);
            }
            ShpAPI129Unit.SHPGetInfo(hSHP, ref numEnts, ref nShapeType, LowerBound, UpperBound);
            // Bounds are multiplied by the integer scale and rounded half to even; index 0 holds X
            // and index 1 holds Y. For example, with scale 1 a lower X of 2.5 becomes 2, and 3.5
            // becomes 4.
            mSceneKnownExtent.L = (int)Math.Round(Convert.ToDouble(LowerBound[0] * scale), MidpointRounding.ToEven);
            mSceneKnownExtent.r = (int)Math.Round(Convert.ToDouble(UpperBound[0] * scale), MidpointRounding.ToEven);
            mSceneKnownExtent.b = (int)Math.Round(Convert.ToDouble(LowerBound[1] * scale), MidpointRounding.ToEven);
            mSceneKnownExtent.t = (int)Math.Round(Convert.ToDouble(UpperBound[1] * scale), MidpointRounding.ToEven);
            // 15 sets all four bits (left 1, bottom 2, right 4, top 8). These are the same bits
            // DXFReadHeader sets one at a time.
            mSceneExtentKnownFlag = 15;

            pLay = CreateAddLayer("GIS", DelphiFunctions.ColorToInt(color));

            for (j = 0; j <= numEnts - 1; j++)
            {
                // Each shape is read as a native object that must be released with
                // SHPDestroyObject. Null handles are skipped, and shapes lacking either coordinate
                // array are released and skipped.
                hShape = ShpAPI129Unit.SHPReadObject(hSHP, j);
                if (hShape == IntPtr.Zero)
                {
                    continue;
                }
                // The native structure is marshalled into a managed ShpObject so its vertex count
                // and array pointers can be read.
                psShape = System.Runtime.InteropServices.Marshal.PtrToStructure<ShpObject>(hShape);
                if (psShape.padfX == IntPtr.Zero || psShape.padfY == IntPtr.Zero)
                {
                    ShpAPI129Unit.SHPDestroyObject(hShape);
                    continue;
                }

                // The polyline joins the scene before its vertices are filled in.
                dpoly = new DPolyline();
                dpoly.SetLayer((DLayer)pLay);
                AddImageEntity(dpoly);

                Double[] padfX = new Double[psShape.nVertices],
                    padfY = new Double[psShape.nVertices];
                // Copies the native X and Y arrays into managed buffers of nVertices doubles each.
                System.Runtime.InteropServices.Marshal.Copy(psShape.padfX, padfX, 0, padfX.Length);
                System.Runtime.InteropServices.Marshal.Copy(psShape.padfY, padfY, 0, padfY.Length);

                for (k = 0; k <= psShape.nVertices - 1; k++)
                {
                    pt.x = (int)Math.Round(Convert.ToDouble(padfX[k] * scale), MidpointRounding.ToEven);
                    pt.y = (int)Math.Round(Convert.ToDouble(padfY[k] * scale), MidpointRounding.ToEven);
                    pt.z = 0;
                    accept = true;
                    // Interior vertices within a Manhattan distance of 2 of the last accepted
                    // vertex are dropped; the first and last vertices are always kept. For
                    // example, after (100,100) is accepted, (101,101) gives 1+1=2 and is skipped,
                    // but (102,101) gives 3 and is added.
                    if (k > 0 && k < psShape.nVertices - 1 &&
                        Math.Abs(pt.x - precPtTemp.x) + Math.Abs(pt.y - precPtTemp.y) <= 2)
                    {
                        accept = false;
                    }

                    if (accept)
                    {
                        dpoly.AddVertex(pt);
                        precPtTemp = pt;
                    }
                }

                // The native shape object is released on every iteration; the file handle is
                // closed once, after the loop.
                ShpAPI129Unit.SHPDestroyObject(hShape);
            }

            ShpAPI129Unit.SHPClose(hSHP);
            return 0;
        }

        /// <summary>
        /// Reads records until end of file or a group 0 record whose text equals szEndMarker. An
        /// object is created for each recognised type name and appended to el, and the method
        /// always returns true. Unrecognised names leave pel null, so the groups that follow them
        /// are skipped by the non-zero check.
        /// </summary>
        public bool DXFReadEnts(DDXFFile dfile, ref SIM_List el, string szEndMarker)
        {
            DVariant varnt = new DVariant();
            SIM_SceneListItem pel = null;

            while (!dfile.IsEOF())
            {
                if (dfile.ReadVariantGroup(varnt) != 0)
                {
                    continue;
                }

                pel = null;

                // The current heap is set before any constructor runs, because constructors such
                // as DLayer's allocate their name string from DHeapUnitUnit.curHeap.
                DHeapUnitUnit.curHeap = GetHeap();

                // The first character narrows the string comparisons. LAYER and STYLE are also
                // recognised here, which lets DXFReadTables reuse this method for table records.
                switch (varnt.pchr()[0])
                {
                    case 'L':
                        if (String.Compare(varnt.pchr(), "LINE") == 0)
                        {
                            pel = new DLine();
                        }
                        else
                            if (String.Compare(varnt.pchr(), "LAYER") == 0)
                        {
                            pel = new DLayer();
                        }
                        else
                                if (String.Compare(varnt.pchr(), "LWPOLYLINE") == 0)
                        {
                            pel = new DLWPolyline();
                        }

                        break;

                    case 'I':
                        if (String.Compare(varnt.pchr(), "INSERT") == 0)
                        {
                            pel = new DInsert();
                        }

                        break;

                    case 'T':
                        if (String.Compare(varnt.pchr(), "TEXT") == 0)
                        {
                            pel = new DText(this);
                        }

                        break;

                    case 'C':
                        if (String.Compare(varnt.pchr(), "CIRCLE") == 0)
                        {
                            pel = new DCircle();
                        }

                        break;

                    case 'P':
                        if (String.Compare(varnt.pchr(), "POLYLINE") == 0)
                        {
                            pel = new DPolyline();
                        }
                        else
                            if (String.Compare(varnt.pchr(), "POLYGON") == 0)
                        {
                            pel = new DPolygon();
                        }

                        break;

                    case 'S':
                        if (String.Compare(varnt.pchr(), "SOLID") == 0)
                        {
                            pel = new DSolid();
                        }
                        else
                            if (String.Compare(varnt.pchr(), "STYLE") == 0)
                        {
                            pel = new DTextStyle();
                        }

                        break;

                    case 'V':
                        if (String.Compare(varnt.pchr(), "VERTEX") == 0)
                        {
                            pel = new DVertex();
                        }

                        break;

                    case 'A':
                        if (String.Compare(varnt.pchr(), "ATTRIB") == 0)
                        {
                            pel = new DAttrib(this);
                        }
                        else
                            if (String.Compare(varnt.pchr(), "ATTDEF") == 0)
                        {
                            pel = new DAttdef(this);
                        }
                        else
                                if (String.Compare(varnt.pchr(), "ARC") == 0)
                        {
                            pel = new DArc();
                        }

                        break;

                    case 'B':
                        if (String.Compare(varnt.pchr(), "BLOCK") == 0)
                        {
                            pel = new DBlock();
                        }
                        else
                            if (String.Compare(varnt.pchr(), "BEZIER") == 0)
                        {
                            pel = new DBezier();
                        }

                        break;
                }

                // The end marker is checked after the switch. ENDSEC and ENDTAB begin with E,
                // which no case matches, so pel is still null when the loop exits.
                if (String.Compare(varnt.pchr(), szEndMarker) == 0)
                {
                    break;
                }

                if (pel != null)
                {
                    // ReadDXF consumes the object's groups up to the next group 0 record and
                    // pushes that record back. The next pass of this loop therefore sees the
                    // following type name.
                    pel.ReadDXF(this, dfile);
                }

                if (pel != null)
                {
                    pel.AddSelfToList(ref el);
                }
            }

            varnt = null;
            return true;
        }

        public int GetPrec()
        {
            return mSceneCoorPrecision;
        }

        public int GetPrecMult()
        {
            return nPrecMult;
        }


        /// <summary>
        /// Block contents are read into the block list at precision 0 with multiplier 1. The
        /// previous precision and its multiplier are then restored for the entities section.
        /// </summary>
        protected int DXFReadBlocks(DDXFFile dfile)
        {
            int mTempPrec = mSceneCoorPrecision;
            mSceneCoorPrecision = 0;
            nPrecMult = 1;
            DXFReadEnts(dfile, ref mSceneBlocksList, "ENDSEC");
            mSceneCoorPrecision = mTempPrec;
            nPrecMult = DXFUnitUnit.s_Power10[mSceneCoorPrecision];
            return 0;
        }

        /// <summary>
        /// Scans header groups until ENDSEC, using only $EXTMIN and $EXTMAX. For each, group 10
        /// fills the X bound and group 20 the Y bound, setting bits 1 and 2 for the minimum and 4
        /// and 8 for the maximum. The flag therefore reaches 15 only when all four values were
        /// present.
        /// </summary>
        protected int DXFReadHeader(DDXFFile dfile)
        {
            int res = 0;
            DVariant varnt = new DVariant();

            while (!dfile.IsEOF())
            {
                res = dfile.ReadVariantGroup(varnt);
                if (res == 0)
                {
                    if (String.Compare(varnt.szBuffer, "ENDSEC") == 0)
                    {
                        break;
                    }
                }
                else
                    if (res == 9)
                {
                    if (String.Compare(varnt.szBuffer, "$EXTMIN") == 0)
                    {
                        while (!dfile.IsEOF())
                        {
                            res = dfile.ReadVariantGroup(varnt);
                            if (res == 10)
                            {
                                mSceneKnownExtent.L = varnt.GetIntWithPrecision(mSceneCoorPrecision);
                                mSceneExtentKnownFlag |= 1;
                            }
                            else
                                if (res == 20)
                            {
                                mSceneKnownExtent.b = varnt.GetIntWithPrecision(mSceneCoorPrecision);
                                mSceneExtentKnownFlag |= 2;
                            }
                            else
                                    if (res == 0 || res == 9)
                            {
                                // The next variable (group 9) or record (group 0) ends this
                                // variable's values. Backup returns that group to the stream so
                                // the enclosing loop reads it again.
                                dfile.Backup();
                                break;
                            }
                        }
                    }

                    if (String.Compare(varnt.szBuffer, "$EXTMAX") == 0)
                    {
                        while (!dfile.IsEOF())
                        {
                            res = dfile.ReadVariantGroup(varnt);
                            if (res == 10)
                            {
                                mSceneKnownExtent.r = varnt.GetIntWithPrecision(mSceneCoorPrecision);
                                mSceneExtentKnownFlag |= 4;
                            }
                            else
                                if (res == 20)
                            {
                                mSceneKnownExtent.t = varnt.GetIntWithPrecision(mSceneCoorPrecision);
                                mSceneExtentKnownFlag |= 8;
                            }
                            else
                                    if (res == 0 || res == 9)
                            {
                                dfile.Backup();
                                break;
                            }
                        }
                    }
                }
            }

            varnt = null;
            return 0;
        }

        /// <summary>
        /// Walks the tables section until ENDSEC. A TABLE record followed by a group 2 name of
        /// LAYER or STYLE is read, up to ENDTAB, into the layer or text style list. Other tables
        /// are skipped group by group.
        /// </summary>
        protected int DXFReadTables(DDXFFile dfile)
        {
            DVariant varnt = new DVariant();

            while (!dfile.IsEOF())
            {
                if (dfile.ReadVariantGroup(varnt) == 0)
                {
                    if (String.Compare(varnt.szBuffer, "ENDSEC") == 0)
                    {
                        break;
                    }

                    if (String.Compare(varnt.szBuffer, "TABLE") == 0)
                    {
                        if (dfile.ReadVariantGroup(varnt) == 2)
                        {
                            if (String.Compare(varnt.szBuffer, "LAYER") == 0)
                            {
                                DXFReadEnts(dfile, ref mSceneLayerList, "ENDTAB");
                            }

                            if (String.Compare(varnt.szBuffer, "STYLE") == 0)
                            {
                                DXFReadEnts(dfile, ref mSceneTextStylesList, "ENDTAB");
                            }
                        }
                    }
                }
            }

            varnt = null;
            return 0;
        }
    }
}

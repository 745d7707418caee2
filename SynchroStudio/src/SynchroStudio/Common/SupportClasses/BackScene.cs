/*
 * Reads and writes a scene's layers, text styles, blocks and entities as DXF, and imports
 * shapefile geometry as polylines. DXFIn walks the top-level sections and hands each one to a
 * section reader. Every reader funnels into DXFReadEnts, which picks an item class from each
 * record name and lets that item read its own groups. The coordinate precision and its multiplier
 * are shared state that DXFIn and DXFOut set, and that items reach through GetPrec and
 * GetPrecMult. Both methods switch the precision to zero around block definitions and restore it
 * afterwards. The known extent and its flag bits are filled from the DXF header or shapefile
 * bounds, and ScaleAndMove transforms the extent along with the items.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Synchro.Structs;
using System;
using System.Runtime.InteropServices;
using DXFUnit;

namespace SynchroStudio.Common.SupportClasses;

public class BackScene : Scene
{
    /// <summary>
    /// Precision passed to DVariant.GetIntWithPrecision when coordinates become integers, and the
    /// index into DXFUnitUnit.s_Power10, so it must stay within that table's range.
    /// </summary>
    protected int mSceneCoorPrecision;

    /// <summary>
    /// Kept in step with mSceneCoorPrecision: it holds s_Power10 for the current precision, and is
    /// 1 while block definitions are read or written at precision 0.
    /// </summary>
    protected int nPrecMult;

    /// <summary>
    /// Returns -1 only when the file cannot be opened and 0 otherwise, so malformed content is not
    /// reported; ReadVariantGroup's return value is used as the group code.
    /// </summary>
    public int DXFIn(string szFile, int a_nPrec)
    {
        var objDDXFFile = new DDXFFile();
        if (objDDXFFile.OpenRead(szFile) != 0)
        {
            int result = -1;
            objDDXFFile.Dispose();
            return result;
        }

        mSceneCoorPrecision = a_nPrec;
        nPrecMult = DXFUnitUnit.s_Power10[mSceneCoorPrecision];
        var variant = new DVariant();
        // The extent is cleared before parsing; DXFReadHeader sets flag bit 1 for L, 2 for b, 4
        // for r and 8 for t, so 15 means all four bounds came from $EXTMIN and $EXTMAX.
        mSceneExtentKnownFlag = 0;
        mSceneKnownExtent.L = 0;
        mSceneKnownExtent.r = 0;
        mSceneKnownExtent.t = 0;
        mSceneKnownExtent.b = 0;
        while (!objDDXFFile.IsEOF())
        {
            // Only code-0 groups can start or end a section, so every other group at this level is
            // skipped.
            if (objDDXFFile.ReadVariantGroup(variant) != 0)
            {
                continue;
            }

            if (string.Compare(variant.pchr(), "SECTION") == 0)
            {
                // The section name must follow as a code-2 group; if it does not, that group has
                // already been consumed and scanning simply resumes.
                if (objDDXFFile.ReadVariantGroup(variant) != 2)
                {
                    continue;
                }

                if (string.Compare(variant.pchr(), "HEADER") == 0)
                {
                    this.DXFReadHeader(objDDXFFile);
                }
                else if (string.Compare(variant.pchr(), "TABLES") == 0)
                {
                    this.DXFReadTables(objDDXFFile);
                }
                else if (string.Compare(variant.pchr(), "BLOCKS") == 0)
                {
                    this.DXFReadBlocks(objDDXFFile);
                }
                else if (string.Compare(variant.pchr(), "ENTITIES") == 0)
                {
                    // Entities go straight into the scene item list until ENDSEC; sections not
                    // named here are skipped one group at a time by this loop.
                    this.DXFReadEnts(objDDXFFile, ref this.mSceneItemsList, "ENDSEC");
                }
            }
            else if (string.Compare(variant.pchr(), "EOF") == 0)
            {
                // An EOF record ends parsing even if data follows it; reaching the end of the
                // stream ends it too.
                break;
            }
        }

        objDDXFFile.Dispose();
        variant = null;
        return 0;
    }

    /// <summary>
    /// Writes a minimal DXF whose header holds only $ACADVER, then the LAYER and STYLE tables, the
    /// blocks and the entities, and ends with EOF; returns -1 only if the file cannot be opened for
    /// writing.
    /// </summary>
    public int DXFOut(string szFile, int a_nPrec)
    {
        DDXFFile objDDXFFile = new DDXFFile();
        if (objDDXFFile.OpenWrite(szFile) != 0)
        {
            objDDXFFile.Dispose();
            return -1;
        }

        mSceneCoorPrecision = a_nPrec;
        nPrecMult = DXFUnitUnit.s_Power10[mSceneCoorPrecision];
        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("SECTION");
        objDDXFFile.WriteCode(2);
        objDDXFFile.WriteString("HEADER");
        objDDXFFile.WriteCode(9);
        objDDXFFile.WriteString("$ACADVER");
        objDDXFFile.WriteCode(1);
        objDDXFFile.WriteString("AC1009");
        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("ENDSEC");
        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("SECTION");
        objDDXFFile.WriteCode(2);
        objDDXFFile.WriteString("TABLES");
        // Each table is walked twice because the group-70 entry count must be written before any
        // table entry.
        int count = 0;
        // An empty list writes no table at all, so the TABLES section can end up empty.
        if (mSceneLayerList.mFirstListItem != null)
        {
            objDDXFFile.WriteCode(0);
            objDDXFFile.WriteString("TABLE");
            objDDXFFile.WriteCode(2);
            objDDXFFile.WriteString("LAYER");
            // Every item in the layer list must be a DLayer, or the cast throws
            // InvalidCastException.
            SceneListItem objSceneListItem = (DLayer)mSceneLayerList.mFirstListItem;
            count = 0;
            while (objSceneListItem != null)
            {
                count++;
                objSceneListItem = (DLayer)objSceneListItem.GetNext();
            }

            objDDXFFile.WriteCode(70);
            objDDXFFile.WriteInt(count);
            objSceneListItem = (DLayer)mSceneLayerList.mFirstListItem;
            while (objSceneListItem != null)
            {
                objSceneListItem.DXFWrite(this, objDDXFFile);
                objSceneListItem = (DLayer)objSceneListItem.GetNext();
            }

            objDDXFFile.WriteCode(0);
            objDDXFFile.WriteString("ENDTAB");
        }

        if (mSceneTextStylesList.mFirstListItem != null)
        {
            objDDXFFile.WriteCode(0);
            objDDXFFile.WriteString("TABLE");
            objDDXFFile.WriteCode(2);
            objDDXFFile.WriteString("STYLE");
            SceneListItem objSceneListItem = (SceneListItem)mSceneTextStylesList.mFirstListItem;
            count = 0;
            while (objSceneListItem != null)
            {
                count++;
                objSceneListItem = (SceneListItem)objSceneListItem.GetNext();
            }

            objDDXFFile.WriteCode(70);
            objDDXFFile.WriteInt(count);
            objSceneListItem = (SceneListItem)mSceneTextStylesList.mFirstListItem;
            while (objSceneListItem != null)
            {
                objSceneListItem.DXFWrite(this, objDDXFFile);
                objSceneListItem = (SceneListItem)objSceneListItem.GetNext();
            }

            objDDXFFile.WriteCode(0);
            objDDXFFile.WriteString("ENDTAB");
        }

        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("ENDSEC");
        // Blocks are written at precision 0 with multiplier 1, the same setting DXFReadBlocks uses
        // when reading them back, and the caller's precision is restored before the entities are
        // written.
        int savedPrecision = mSceneCoorPrecision;
        mSceneCoorPrecision = 0;
        nPrecMult = 1;
        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("SECTION");
        objDDXFFile.WriteCode(2);
        objDDXFFile.WriteString("BLOCKS");
        SceneListItem blockItem = (SceneListItem)FirstBlock();
        while (blockItem != null)
        {
            blockItem.DXFWrite(this, objDDXFFile);
            blockItem = (SceneListItem)blockItem.GetNext();
        }

        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("ENDSEC");
        mSceneCoorPrecision = savedPrecision;
        nPrecMult = DXFUnitUnit.s_Power10[mSceneCoorPrecision];
        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("SECTION");
        objDDXFFile.WriteCode(2);
        objDDXFFile.WriteString("ENTITIES");
        SceneListItem entityItem = (SceneListItem)FirstSceneItem();
        while (entityItem != null)
        {
            entityItem.DXFWrite(this, objDDXFFile);
            entityItem = (SceneListItem)entityItem.GetNext();
        }

        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("ENDSEC");
        objDDXFFile.WriteCode(0);
        objDDXFFile.WriteString("EOF");
        objDDXFFile.Dispose();
        return 0;
    }

    /// <summary>
    /// Each shapefile record becomes one DPolyline on a layer named GIS in the given color, with
    /// its vertices in file order; coordinates are multiplied by scale and rounded half to even.
    /// Returns -1 if the shapefile cannot be opened and 0 otherwise.
    /// </summary>
    public int GISIn(string szFile, int scale, SynchroColor color)
    {
        bool addVertex = false;
        DPolyline objDPolyline = null;
        int nEntities = 0;
        int shapeType = 0;
        double[] padfMinBound = new double[4];
        double[] padfMaxBound = new double[4];
        IntPtr hSHP = ShpAPI129Unit.SHPOpen(szFile, "rb");
        if (hSHP == IntPtr.Zero)
        {
            return -1;
        }

        // Index 0 of the bound arrays is X and index 1 is Y. For example, a minimum X of 12.345
        // with scale 100 gives 1234.5, which rounds to even as 1234.
        ShpAPI129Unit.SHPGetInfo(hSHP, ref nEntities, ref shapeType, padfMinBound, padfMaxBound);
        this.mSceneKnownExtent.L = (int)Math.Round(Convert.ToDouble(padfMinBound[0] * (double)scale), MidpointRounding.ToEven);
        this.mSceneKnownExtent.r = (int)Math.Round(Convert.ToDouble(padfMaxBound[0] * (double)scale), MidpointRounding.ToEven);
        this.mSceneKnownExtent.b = (int)Math.Round(Convert.ToDouble(padfMinBound[1] * (double)scale), MidpointRounding.ToEven);
        this.mSceneKnownExtent.t = (int)Math.Round(Convert.ToDouble(padfMaxBound[1] * (double)scale), MidpointRounding.ToEven);
        // All four flag bits are set because the shapefile bounds supply every side of the extent.
        this.mSceneExtentKnownFlag = 15;
        ListNode gisLayer = this.CreateAddLayer("GIS", color.ToInt());
        for (int i = 0; i <= nEntities - 1; i++)
        {
            IntPtr shapeHandle = ShpAPI129Unit.SHPReadObject(hSHP, i);
            if (shapeHandle == IntPtr.Zero)
            {
                continue;
            }
            // Only the record header is marshalled here, to get the vertex count and the native
            // coordinate arrays; the native memory stays allocated until SHPDestroyObject.
            var shpObject = Marshal.PtrToStructure<ShpObject>(shapeHandle);
            // Records without coordinate arrays are freed and skipped, so they produce no
            // polyline.
            if (shpObject.padfX == IntPtr.Zero || shpObject.padfY == IntPtr.Zero)
            {
                ShpAPI129Unit.SHPDestroyObject(shapeHandle);
                continue;
            }
            objDPolyline = new DPolyline();
            objDPolyline.SetLayer((DLayer)gisLayer);
            // The polyline is added to the scene before its vertices are filled in.
            this.AddImageEntity(objDPolyline);
            var xCoords = new double[shpObject.nVertices];
            var yCoords = new double[shpObject.nVertices];
            Marshal.Copy(shpObject.padfX, xCoords, 0, xCoords.Length);
            Marshal.Copy(shpObject.padfY, yCoords, 0, yCoords.Length);
            PointInfo pointInfo = default;
            PointInfo lastPoint = default;
            for (int j = 0; j <= shpObject.nVertices - 1; j++)
            {
                pointInfo.x = (int)Math.Round(Convert.ToDouble(xCoords[j] * (double)scale), MidpointRounding.ToEven);
                pointInfo.y = (int)Math.Round(Convert.ToDouble(yCoords[j] * (double)scale), MidpointRounding.ToEven);
                pointInfo.z = 0;
                addVertex = true;
                // Interior vertices are dropped when their Manhattan distance to the last kept
                // vertex is at most 2 units, and the first and last vertices are always kept.
                // Starting from (100,100), a point at (101,101) (distance 2) is dropped, while
                // (102,101) (distance 3) is kept. Because lastPoint moves only on a kept vertex, a
                // run of tiny steps adds up until it passes the limit.
                if (j > 0 && j < shpObject.nVertices - 1 && Math.Abs(pointInfo.x - lastPoint.x) + Math.Abs(pointInfo.y - lastPoint.y) <= 2)
                {
                    addVertex = false;
                }

                if (addVertex)
                {
                    objDPolyline.AddVertex(pointInfo);
                    lastPoint = pointInfo;
                }
            }

            ShpAPI129Unit.SHPDestroyObject(shapeHandle);
        }

        ShpAPI129Unit.SHPClose(hSHP);
        return 0;
    }

    /// <summary>
    /// Serves entities, blocks, layers and styles alike, appending every recognised record to el
    /// until a code-0 group equal to szEndMarker appears or the stream ends; it always returns
    /// true.
    /// </summary>
    public bool DXFReadEnts(DDXFFile dfile, ref LinkedList el, string szEndMarker)
    {
        DVariant objDVariant = new DVariant();
        while (!dfile.IsEOF())
        {
            if (dfile.ReadVariantGroup(objDVariant) != 0)
            {
                continue;
            }

            SceneListItem tempEnt = null;
            // The first letter narrows the exact name comparisons. Unrecognised names, including
            // the E-initial end markers, leave tempEnt null, so their data groups are skipped by
            // the code-0 filter above.
            switch (objDVariant.pchr()[0])
            {
                case 'L':
                    if (string.Compare(objDVariant.pchr(), "LINE") == 0)
                    {
                        tempEnt = new DLine();
                    }
                    else if (string.Compare(objDVariant.pchr(), "LAYER") == 0)
                    {
                        tempEnt = new DLayer();
                    }
                    else if (string.Compare(objDVariant.pchr(), "LWPOLYLINE") == 0)
                    {
                        tempEnt = new DLWPolyline();
                    }

                    break;
                case 'I':
                    if (string.Compare(objDVariant.pchr(), "INSERT") == 0)
                    {
                        tempEnt = new DInsert();
                    }

                    break;
                case 'T':
                    if (string.Compare(objDVariant.pchr(), "TEXT") == 0)
                    {
                        tempEnt = new DText(this);
                    }

                    break;
                case 'C':
                    if (string.Compare(objDVariant.pchr(), "CIRCLE") == 0)
                    {
                        tempEnt = new DCircle();
                    }

                    break;
                case 'P':
                    if (string.Compare(objDVariant.pchr(), "POLYLINE") == 0)
                    {
                        tempEnt = new DPolyline();
                    }
                    else if (string.Compare(objDVariant.pchr(), "POLYGON") == 0)
                    {
                        tempEnt = new DPolygon();
                    }

                    break;
                case 'S':
                    if (string.Compare(objDVariant.pchr(), "SOLID") == 0)
                    {
                        tempEnt = new DSolid();
                    }
                    else if (string.Compare(objDVariant.pchr(), "STYLE") == 0)
                    {
                        tempEnt = new DTextStyle();
                    }

                    break;
                case 'V':
                    if (string.Compare(objDVariant.pchr(), "VERTEX") == 0)
                    {
                        tempEnt = new DVertex();
                    }

                    break;
                case 'A':
                    if (string.Compare(objDVariant.pchr(), "ATTRIB") == 0)
                    {
                        tempEnt = new DAttrib(this);
                    }
                    else if (string.Compare(objDVariant.pchr(), "ATTDEF") == 0)
                    {
                        tempEnt = new DAttdef(this);
                    }
                    else if (string.Compare(objDVariant.pchr(), "ARC") == 0)
                    {
                        tempEnt = new DArc();
                    }

                    break;
                case 'B':
                    if (string.Compare(objDVariant.pchr(), "BLOCK") == 0)
                    {
                        tempEnt = new DBlock();
                    }
                    else if (string.Compare(objDVariant.pchr(), "BEZIER") == 0)
                    {
                        tempEnt = new DBezier();
                    }

                    break;
            }

            // The marker is checked after the name lookup, which is harmless because ENDSEC and
            // ENDTAB match no case.
            if (string.Compare(objDVariant.pchr(), szEndMarker) == 0)
            {
                break;
            }

            if (tempEnt != null)
            {
                // The new item consumes its own groups from the file and can read the scene's
                // precision through this, so the loop resumes at the next record.
                tempEnt.ReadDXF(this, dfile);
                tempEnt.AddSelfToList(ref el);
            }
        }

        objDVariant = null;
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
    /// Block definitions are read at precision 0 with multiplier 1, and the previous precision is
    /// restored afterwards; blocks go into mSceneBlocksList rather than the scene item list.
    /// </summary>
    protected int DXFReadBlocks(DDXFFile dfile)
    {
        int savedPrecision = mSceneCoorPrecision;
        mSceneCoorPrecision = 0;
        nPrecMult = 1;
        DXFReadEnts(dfile, ref mSceneBlocksList, "ENDSEC");
        mSceneCoorPrecision = savedPrecision;
        nPrecMult = DXFUnitUnit.s_Power10[mSceneCoorPrecision];
        return 0;
    }

    /// <summary>
    /// Only $EXTMIN and $EXTMAX are used from the header: group 10 holds X and group 20 holds Y,
    /// both converted at the current precision. All other variables are skipped until ENDSEC.
    /// </summary>
    protected int DXFReadHeader(DDXFFile dfile)
    {
        int groupCode = 0;
        var variant = new DVariant();
        while (!dfile.IsEOF())
        {
            groupCode = dfile.ReadVariantGroup(variant);
            if (groupCode == 0)
            {
                if (string.Compare(variant.szBuffer, "ENDSEC") == 0)
                {
                    break;
                }
            }
            else
            {
                if (groupCode != 9)
                {
                    continue;
                }

                if (string.Compare(variant.szBuffer, "$EXTMIN") == 0)
                {
                    while (!dfile.IsEOF())
                    {
                        groupCode = dfile.ReadVariantGroup(variant);
                        if (groupCode == 10)
                        {
                            mSceneKnownExtent.L = variant.GetIntWithPrecision(mSceneCoorPrecision);
                            mSceneExtentKnownFlag |= 1;
                            continue;
                        }

                        if (groupCode == 20)
                        {
                            mSceneKnownExtent.b = variant.GetIntWithPrecision(mSceneCoorPrecision);
                            mSceneExtentKnownFlag |= 2;
                            continue;
                        }

                        // Other groups, such as a Z value, are skipped; a code-0 or code-9 group
                        // belongs to the next record or variable.
                        if (groupCode != 0 && groupCode != 9)
                        {
                            continue;
                        }

                        // Backup puts that group back so the outer loop reads it again and can
                        // still see the next variable or ENDSEC.
                        dfile.Backup();
                        break;
                    }
                }

                // A variable that is not $EXTMAX sends control back to the outer loop; the loop
                // below follows the same pattern for the maximum corner.
                if (string.Compare(variant.szBuffer, "$EXTMAX") != 0)
                {
                    continue;
                }

                while (!dfile.IsEOF())
                {
                    groupCode = dfile.ReadVariantGroup(variant);
                    if (groupCode == 10)
                    {
                        mSceneKnownExtent.r = variant.GetIntWithPrecision(mSceneCoorPrecision);
                        mSceneExtentKnownFlag |= 4;
                    }
                    else if (groupCode == 20)
                    {
                        mSceneKnownExtent.t = variant.GetIntWithPrecision(mSceneCoorPrecision);
                        mSceneExtentKnownFlag |= 8;
                    }
                    else if (groupCode == 0 || groupCode == 9)
                    {
                        dfile.Backup();
                        break;
                    }
                }
            }
        }

        variant = null;
        return 0;
    }

    /// <summary>
    /// Only LAYER and STYLE tables are loaded, into mSceneLayerList and mSceneTextStylesList, each
    /// read up to its ENDTAB; other tables are passed over group by group.
    /// </summary>
    protected int DXFReadTables(DDXFFile dfile)
    {
        var variant = new DVariant();
        while (!dfile.IsEOF())
        {
            if (dfile.ReadVariantGroup(variant) != 0)
            {
                continue;
            }

            if (string.Compare(variant.szBuffer, "ENDSEC") == 0)
            {
                break;
            }

            // The second ReadVariantGroup runs only for a TABLE record, because || short-circuits,
            // and it consumes the table's code-2 name group.
            if (string.Compare(variant.szBuffer, "TABLE") != 0 || dfile.ReadVariantGroup(variant) != 2)
            {
                continue;
            }

            if (string.Compare(variant.szBuffer, "LAYER") == 0)
            {
                DXFReadEnts(dfile, ref mSceneLayerList, "ENDTAB");
            }

            if (string.Compare(variant.szBuffer, "STYLE") == 0)
            {
                DXFReadEnts(dfile, ref mSceneTextStylesList, "ENDTAB");
            }
        }

        variant = null;
        return 0;
    }

    /// <summary>
    /// Scales visible items in the background and scene lists about scalePoint and then translates
    /// them by offset; hidden items are left unchanged.
    /// </summary>
    public void ScaleAndMove(double scale, PointInfo scalePoint, PointInfo offset)
    {
        var legacyScene = (SceneListItem)FirstBackgroundItem();
        while (legacyScene != null)
        {
            if (legacyScene.IsVisible())
            {
                legacyScene.Scale(scale, scalePoint);
                legacyScene.Translate(offset);
            }

            legacyScene = (SceneListItem)legacyScene.GetNext();
        }

        legacyScene = (SceneListItem)FirstSceneItem();
        while (legacyScene != null)
        {
            if (legacyScene.IsVisible())
            {
                legacyScene.Scale(scale, scalePoint);
                legacyScene.Translate(offset);
            }

            legacyScene = (SceneListItem)legacyScene.GetNext();
        }

        // The extent is transformed regardless of visibility or of which flag bits are set, using
        // x*scale + (1-scale)*px + offset with truncating int casts. For example, with scale 2, px
        // 10, L 20 and offset.x 5, L becomes 40 - 10 + 5 = 35.
        var objPointInfo = new PointInfo();
        objPointInfo.x = (int)((1.0 - scale) * (double)scalePoint.x);
        objPointInfo.y = (int)((1.0 - scale) * (double)scalePoint.y);
        mSceneKnownExtent.t = (int)(mSceneKnownExtent.t * scale) + objPointInfo.y + offset.y;
        mSceneKnownExtent.b = (int)(mSceneKnownExtent.b * scale) + objPointInfo.y + offset.y;
        mSceneKnownExtent.L = (int)(mSceneKnownExtent.L * scale) + objPointInfo.x + offset.x;
        mSceneKnownExtent.r = (int)(mSceneKnownExtent.r * scale) + objPointInfo.x + offset.x;
    }
}

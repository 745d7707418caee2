/*
 * Models block definitions, block insertions, attributes and text styles for a scene. A block
 * holds its own entity list, and an insertion places that block with a scale, an angle and its own
 * attribute values. Each class reads itself from DXF group codes through ProcessData and
 * ProcessZeroGroup, writes DXF through DXFWrite, and saves and loads a binary form through
 * WriteBinary and ReadBinary in a fixed field order. Coordinates are held as integers scaled by
 * the scene precision and are divided by GetPrecMult when written to DXF. A DInsert draws its
 * block's shared entities through a DTranslator built from its insert point, scale and angle,
 * while its attributes are stored already placed.
 */
using System;
using DXFUnit;


namespace dxfEntsUnit
{
    using linecalc6;
    using CanvasUnit;

    using System.Windows.Media;

    /// <summary>
    /// Attribute definition: the template a block carries for each attribute. DInsert.AddAtt builds
    /// placed DAttrib objects from it, and it shares all fields and the binary layout with DAttrib.
    /// </summary>
    public class DAttdef : DAttrib
    {
        public DAttdef(SIM_Scene img) : base(img)
        {
        }

        public static DAttdef Create2(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, ref PointInfo a_rpi, int a_nHeight, int a_nAngle, string a_strTag)
        {
            return new DAttdef(a_pLay, a_szText, a_pStyle, ref a_rpi, a_nHeight, a_nAngle, a_strTag);
        }
        public DAttdef(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, ref PointInfo a_rpi, int a_nHeight, int a_nAngle, string a_strTag) : base(a_pLay, a_szText, a_pStyle, ref a_rpi, a_nHeight, a_nAngle, a_strTag)
        {
        }

        /// <summary>
        /// Returning false without drawing means an attribute definition inside a block is not
        /// drawn when the block is painted through an insert; the insert's own attributes are drawn
        /// instead.
        /// </summary>
        public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
        {
            return false;
        }

        /// <summary>
        /// Writes the same groups as DAttrib.DXFWrite plus group 3, and both group 3 and group 2
        /// carry the tag.
        /// </summary>
        public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
        {
            this.DXFWriteClassLayCol(dfile);
            dfile.WriteCode(10);
            // Coordinates and height are integers scaled by the scene precision, so dividing by
            // GetPrecMult gives drawing units; for example 1250 with a multiplier of 100 writes
            // 12.5.
            dfile.WriteFloat((double)this.ptStart.x / (double)img.GetPrecMult());
            dfile.WriteCode(20);
            dfile.WriteFloat((double)this.ptStart.y / (double)img.GetPrecMult());
            dfile.WriteCode(30);
            dfile.WriteFloat(0.0);
            dfile.WriteCode(40);
            dfile.WriteFloat((double)this.nHeight / (double)img.GetPrecMult());
            dfile.WriteCode(1);
            dfile.WriteString(this.strText.Data());
            dfile.WriteCode(3);
            dfile.WriteString(this.strTag.Data());
            dfile.WriteCode(2);
            dfile.WriteString(this.strTag.Data());
            dfile.WriteCode(50);
            dfile.WriteFloat((double)this.nAngle);
            dfile.WriteCode(7);
            dfile.WriteString(this.pStyle.GetName());
            dfile.WriteCode(70);
            dfile.WriteInt(0);
            // nAlign packs two alignment codes: the low four bits go to group 72 and the rest to
            // group 74; for example nAlign 33 writes 1 to group 72 and 2 to group 74.
            dfile.WriteCode(72);
            dfile.WriteInt(this.nAlign & 15);
            dfile.WriteCode(74);
            dfile.WriteInt(this.nAlign / 16);

            // Any non-zero alignment also writes the second alignment point, and the start point
            // is reused for it.
            if (this.nAlign > 0)
            {
                dfile.WriteCode(11);
                dfile.WriteFloat((double)this.ptStart.x / (double)img.GetPrecMult());
                dfile.WriteCode(21);
                dfile.WriteFloat((double)this.ptStart.y / (double)img.GetPrecMult());
                dfile.WriteCode(31);
                dfile.WriteFloat(0.0);

            }

            return true;
        }

        public override string GetClass()
        {
            return "ATTDEF";
        }
        public override char GetEntType()
        {
            return 'A';
        }

        /// <summary>
        /// Binary layout after the DText fields is the invisible flag as a small int, then the tag;
        /// ReadBinary must read them back in exactly this order.
        /// </summary>
        public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
        {
            base.WriteBinary(img, pFile);
            pFile.WriteSmallInt(Convert.ToInt32(this.bInvis));
            pFile.WriteString(this.strTag.Data(), this.strTag.length());
        }

        public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
        {
            int n = 0;
            base.ReadBinary(img, pFile);
            pFile.ReadSmallInt(ref n);
            this.bInvis = Convert.ToBoolean(n);
            pFile.ReadDString(ref this.strTag, img.GetHeap());
        }
    }

    /// <summary>
    /// Block definition: a named list of entities stored relative to its base point, plus their
    /// cached extents. DInsert objects refer to it and draw its entities through a translator.
    /// </summary>
    public class DBlock : SIM_SceneListItem
    {
        internal DString strName;
        /// <summary>
        /// Base point. While reading DXF the entities are shifted by its negative, so it becomes
        /// the block origin.
        /// </summary>
        internal PointInfo ptInsert;
        internal SIM_List entList;
        /// <summary>
        /// Bounding box of the visible entities in block coordinates, read by DInsert.FindExtents.
        /// </summary>
        internal RectInfo riExtents;

        /// <summary>
        /// Starts with an empty entity list, made by nulling both ends, and an empty name on the
        /// current heap.
        /// </summary>
        public DBlock()
        {
            entList.mFirstListItem = null;
            entList.mLastListItem = null;
            strName = new DString(DHeapUnit.DHeapUnitUnit.curHeap, string.Empty);
        }
        public static DBlock Create2(DLayer a_pLayer, string szName)
        {
            return new DBlock(a_pLayer, szName);
        }
        public DBlock(DLayer a_pLayer, string szName)
        {
            entList.mFirstListItem = null;
            entList.mLastListItem = null;
            strName = new DString(DHeapUnit.DHeapUnitUnit.curHeap, szName);
            pLayer = a_pLayer;
        }
        /// <summary>
        /// Writes the BLOCK header, then every entity in list order, then the closing ENDBLK
        /// record.
        /// </summary>
        public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
        {
            int n = 0;
            SIM_SceneListItem pic = new SIM_SceneListItem();
            this.DXFWriteClassLayCol(dfile);
            dfile.WriteCode(2);
            dfile.WriteString(GetName());
            n = 0;
            // Bit 2 of the group 70 flag is set only when the block has entities; an empty block
            // writes 0.
            if (entList.mFirstListItem != null)
            {
                n |= 2;
            }
            dfile.WriteCode(70);
            dfile.WriteInt(n);
            dfile.WriteCode(10);
            dfile.WriteFloat((double)ptInsert.x / (double)img.GetPrecMult());
            dfile.WriteCode(20);
            dfile.WriteFloat((double)ptInsert.y / (double)img.GetPrecMult());
            dfile.WriteCode(30);
            dfile.WriteFloat(0.0);
            if (entList.mFirstListItem != null)
            {
                for (pic = (SIM_SceneListItem)entList.mFirstListItem; pic != null; pic = (SIM_SceneListItem)pic.GetNext())
                {
                    pic.DXFWrite(img, dfile);
                }
            }
            // ENDBLK is written even for an empty block, and it is the marker ProcessZeroGroup
            // reads up to.
            dfile.WriteCode(0);
            dfile.WriteString("ENDBLK");
            return true;
        }
        /// <summary>
        /// Recomputes the extents from visible entities only, starting from a fresh RectInfo rather
        /// than the sentinel rectangle used in ProcessZeroGroup.
        /// </summary>
        public void CalcExts()
        {
            riExtents = new RectInfo();
            for (SIM_SceneListItem pic = (SIM_SceneListItem)entList.mFirstListItem; pic != null; pic = (SIM_SceneListItem)pic.GetNext())
            {
                if (pic.IsVisible())
                {
                    pic.FindExtents(ref riExtents);
                }

            }
        }
        public string GetName()
        {
            return (strName.Data());
        }
        public SIM_SceneListItem GetFirstEnt()
        {
            return (SIM_SceneListItem)entList.mFirstListItem;
        }
        public RectInfo GetExtents()
        {
            return riExtents;
        }
        /// <summary>
        /// Null entities are ignored; any other entity appends itself to this block's list through
        /// AddSelfToList.
        /// </summary>
        public void AddEnt(SIM_SceneListItem pEnt)
        {
            if (pEnt != null)
            {
                pEnt.AddSelfToList(ref entList);
            }

        }
        /// <summary>
        /// Returns the attribute definition at a zero-based index that counts only DAttdef entries
        /// in list order, so other entities use up no index. With two definitions, nAtt 1 returns
        /// the second, nAtt 2 returns null, and any negative index returns the first.
        /// </summary>
        public DAttdef GetAttdef(int nAtt)
        {
            for (SIM_SceneListItem pic = (SIM_SceneListItem)entList.mFirstListItem; pic != null; pic = (SIM_SceneListItem)pic.GetNext())
            {
                if (pic is DAttdef)
                {
                    nAtt--;
                    if (nAtt < 0)
                    {
                        return (DAttdef)pic;
                    }

                }

            }
            return null;
        }
        public override string GetClass()
        {
            return "BLOCK";
        }
        public override char GetEntType()
        {
            return 'b';
        }

        /// <summary>
        /// Only groups 10 and 20 (the base point, scaled by the scene precision) and group 2 (the
        /// name) are kept; every other group is ignored.
        /// </summary>
        public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            switch (nGroup)
            {
                case 10:
                    this.ptInsert.x = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 20:
                    this.ptInsert.y = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 2:
                    this.strName.SetStr(img.GetHeap(), varnt.szBuffer);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Called for the next group-0 record after the block header. Any record other than ENDBLK
        /// is the first entity, so the reader is backed up one record and DXFReadEnts reads every
        /// entity into entList until ENDBLK.
        /// </summary>
        public override void ProcessZeroGroup(SIM_BackScene img, DDXFFile dfile, string szBuffer)
        {
            SIM_SceneListItem pEnt;
            PointInfo DiffPt = new PointInfo();
            DiffPt = new PointInfo();
            if (string.Compare(szBuffer, "ENDBLK") != 0)
            {
                dfile.Backup();
                img.DXFReadEnts(dfile, ref this.entList, "ENDBLK");
                // Entities are moved by minus the base point so the base point becomes the block
                // origin; for a base point of (100, 50), an entity point at (120, 70) becomes (20,
                // 20). Only visible entities are moved.
                if (ptInsert.x != 0 || ptInsert.y != 0)
                {
                    DiffPt.x = -ptInsert.x;
                    DiffPt.y = -ptInsert.y;
                    for (pEnt = (SIM_SceneListItem)entList.mFirstListItem; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
                    {
                        if (pEnt.IsVisible())
                        {
                            pEnt.Translate(ref DiffPt);
                        }
                    }
                }
                // Extents start as an inverted sentinel rectangle, so the first visible entity
                // sets all four edges.
                this.riExtents.L = Int32.MaxValue - 15;
                this.riExtents.b = Int32.MaxValue - 15;
                this.riExtents.r = -(Int32.MaxValue - 15);
                this.riExtents.t = -(Int32.MaxValue - 15);
                for (pEnt = (SIM_SceneListItem)entList.mFirstListItem; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
                {
                    if (pEnt.IsVisible())
                    {
                        pEnt.FindExtents(ref riExtents);
                    }
                }
                // If no visible entity moved the left edge, the sentinel is still in place, and it
                // is replaced by a fresh RectInfo rather than left inverted.
                if (this.riExtents.L == Int32.MaxValue - 15)
                {
                    this.riExtents = new RectInfo();
                }
            }
        }

        /// <summary>
        /// Binary layout after the base fields: name, base point, extents, each entity's own record
        /// in list order, then a small int of 0.
        /// </summary>
        public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
        {
            int nEnts = 0;
            base.WriteBinary(img, pFile);
            pFile.WriteString(strName.Data(), strName.length());
            pFile.WriteStruct<PointInfo>(ptInsert);
            pFile.WriteStruct<RectInfo>(riExtents);
            nEnts = 0;
            for (SIM_SceneListItem pEnt = (SIM_SceneListItem)entList.mFirstListItem; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
            {
                pEnt.WriteBinary(img, pFile);
            }
            pFile.WriteSmallInt(nEnts);
        }

        /// <summary>
        /// Reads the fields in the same order WriteBinary writes them; the scene's ReadSection
        /// fills entList from the entity section.
        /// </summary>
        public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
        {
            base.ReadBinary(img, pFile);
            pFile.ReadDString(ref strName, img.GetHeap());
            img.ReadPoints(pFile, out ptInsert);
            img.ReadPoints(pFile, out riExtents);
            img.ReadSection(pFile, ref entList);
        }
    }

    /// <summary>
    /// Attribute: a text entity that also carries a tag and an invisible flag; DInsert keeps these
    /// in its attribute list.
    /// </summary>
    public class DAttrib : DText
    {
        protected bool bInvis;
        protected DString strTag;

        public DAttrib(SIM_Scene img) : base(img)
        {
            this.bInvis = false;
            this.strTag = new DString(DHeapUnit.DHeapUnitUnit.curHeap, string.Empty);
		}
        
        public static DAttrib Create2(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, ref PointInfo a_rpi, int a_nHeight, int a_nAngle, string a_strTag)
        {
            return new DAttrib(a_pLay, a_szText, a_pStyle, ref a_rpi, a_nHeight, a_nAngle, a_strTag);
        }
        /// <summary>
        /// The text is built with a fixed 0 and Colors.Transparent for the last two DText
        /// arguments, and the tag is copied onto the current heap.
        /// </summary>
        public DAttrib(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, ref PointInfo a_rpi, int a_nHeight, int a_nAngle, string a_strTag) : base(a_pLay, a_szText, a_pStyle, a_rpi, a_nHeight, a_nAngle, 0, Colors.Transparent)
        {
            this.bInvis = false;
            this.strTag = new DString(DHeapUnit.DHeapUnitUnit.curHeap, a_strTag);
        }

        /// <summary>
        /// Writes the position, height, text, tag, angle and style groups with zero Z values and a
        /// group 70 value of 0, then the alignment groups.
        /// </summary>
        public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
        {
            this.DXFWriteClassLayCol(dfile);
            dfile.WriteCode(10);
            dfile.WriteFloat((double)this.ptStart.x / (double)img.GetPrecMult());
            dfile.WriteCode(20);
            dfile.WriteFloat((double)this.ptStart.y / (double)img.GetPrecMult());
            dfile.WriteCode(30);
            dfile.WriteFloat(0.0);
            dfile.WriteCode(40);
            dfile.WriteFloat((double)this.nHeight / (double)img.GetPrecMult());
            dfile.WriteCode(1);
            dfile.WriteString(this.strText.Data());
            dfile.WriteCode(2);
            dfile.WriteString(this.strTag.Data());
            dfile.WriteCode(50);
            dfile.WriteFloat((double)this.nAngle);
            dfile.WriteCode(7);
            dfile.WriteString(this.pStyle.GetName());
            dfile.WriteCode(70);
            dfile.WriteInt(0);
            dfile.WriteCode(72);
            dfile.WriteInt(this.nAlign & 15);
            dfile.WriteCode(74);
            dfile.WriteInt(this.nAlign / 16);

            if (this.nAlign > 0)
            {
                dfile.WriteCode(11);
                dfile.WriteFloat((double)this.ptStart.x / (double)img.GetPrecMult());
                dfile.WriteCode(21);
                dfile.WriteFloat((double)this.ptStart.y / (double)img.GetPrecMult());
                dfile.WriteCode(31);
                dfile.WriteFloat(0.0);
            }
            return true;
        }

        public override string GetClass()
		{
			return("ATTRIB");
		}

        public override char GetEntType()
        {
            return '@';
        }

        /// <summary>
        /// Group 2 sets the tag, and bit 1 of group 70 marks the attribute invisible; the flag is
        /// only ever set here, never cleared. Every other group falls through to DText, so
        /// position, height, text and style are read there.
        /// </summary>
        public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            switch (nGroup)
            {
                case 2:
                    this.strTag.SetStr(img.GetHeap(), varnt.szBuffer);
                    break;
                case 70:
                    if ((varnt.GetInt() & 1) > 0)
                    {
                        this.bInvis = true;
                    }
                    break;
                default:
                    base.ProcessData(img, dfile, nGroup, varnt);
                    break;
            }
        }

        /// <summary>
        /// Invisible attributes report false whatever the base visibility says. That keeps them out
        /// of painting, extent gathering and block translation, which all check IsVisible.
        /// </summary>
        public override bool IsVisible()
        {
            if (this.bInvis)
            {
                return false;
            }
            else
            {
                return base.IsVisible();
            }
        }

        public string GetTag()
        {
            return this.strTag.Data();
        }

        /// <summary>
        /// Same layout as DAttdef: the DText fields, the invisible flag as a small int, then the
        /// tag.
        /// </summary>
        public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
        {
            base.WriteBinary(img, pFile);
            pFile.WriteSmallInt(Convert.ToInt32(this.bInvis));
            pFile.WriteString(this.strTag.Data(), this.strTag.length());
        }

        public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
        {
            int n = 0;
            base.ReadBinary(img, pFile);
            pFile.ReadSmallInt(ref n);
            this.bInvis = Convert.ToBoolean(n);
            pFile.ReadDString(ref this.strTag, img.GetHeap());
        }

    }

    /// <summary>
    /// Block insertion: places the shared block entities at an insert point with a scale in
    /// hundredths and an angle, and owns a list of attribute values held in drawing coordinates.
    /// </summary>
    public class DInsert : SIM_SceneListItem

    {
        /// <summary>
        /// May be null; painting then returns false, FindExtents uses a fresh rectangle, and DXF
        /// and binary writing store an empty name.
        /// </summary>
        internal DBlock pBlock;
        internal PointInfo ptInsert;
        internal int nScale100;
        internal int nAngle;
        /// <summary>
        /// Attribute values owned by this insert, stored already placed rather than in block
        /// coordinates.
        /// </summary>
        internal SIM_List attList;

        public DInsert()
        {
            this.pBlock = null;
            this.nScale100 = 100;
            this.nAngle = 0;
            attList.mFirstListItem = null;
            attList.mFirstListItem = null;
        }
        public static DInsert Create2(DLayer a_pLayer, PointInfo rPI, DBlock a_pBlock)
        {
            return new DInsert(a_pLayer, rPI, a_pBlock);
        }
        public DInsert(DLayer a_pLayer, PointInfo rPI, DBlock a_pBlock)
        {
            ptInsert = rPI;
            pBlock = a_pBlock;
            pLayer = a_pLayer;
            nScale100 = 100;
            nAngle = 0;
            attList.mFirstListItem = null;
            attList.mFirstListItem = null;
        }
        /// <summary>
        /// Builds the attribute for definition index nAtt. The definition's insert point, height
        /// and angle go through a translator made from this insert's scale, point and angle, so the
        /// new DAttrib is stored already placed. It takes this insert's layer and the definition's
        /// style and tag, and is appended to attList. Returns null when the block has no definition
        /// at that index; pBlock must be set before calling.
        /// </summary>
        public DAttrib AddAtt(SIM_Scene img, string szAtt, int nAtt)
        {
            DAttdef pAtt;
            PointInfo[] ppi = new PointInfo[1];
            int nH = 0;
            int nA = 0;
            pAtt = pBlock.GetAttdef(nAtt);
            if (pAtt == null)
            {
                return null;
            }
            DTranslator rTran = new DTranslator(nScale100, ptInsert, nAngle, null);
            ppi[0] = pAtt.GetInsertPt();
            rTran.TranslatePoints(ref ppi, 1);
            nH = pAtt.GetHeight();
            rTran.TranslateRadius(ref nH);
            nA = pAtt.GetAngle();
            rTran.TranslateAngle(ref nA);
            DAttrib pAttrib = DAttrib.Create2(GetLayer(), szAtt, pAtt.GetStyle(), ref ppi[0], nH, nA, pAtt.GetTag());
            pAttrib.AddSelfToList(ref attList);
            return pAttrib;
        }
        public override string GetClass()
        {
            return "INSERT";
        }
        public override char GetEntType()
        {
            return 'i';
        }

        /// <summary>
        /// Groups 10 and 20 give the insert point, group 2 looks the block up by name through the
        /// scene, 41 gives the scale and 50 the angle as a whole number; all others, including 42,
        /// are ignored.
        /// </summary>
        public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            switch (nGroup)
            {
                case 10:
                    this.ptInsert.x = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 20:
                    this.ptInsert.y = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 2:
                    this.pBlock = img.GetBlock(varnt.szBuffer);
                    break;
                case 41:
                    // The extra 2 added to the precision matches the hundredths held in nScale100.
                    this.nScale100 = varnt.GetIntWithPrecision(2 + img.GetPrec());
                    break;
                case 50:
                    this.nAngle = varnt.GetInt();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// After the insert's own groups, an ATTRIB record starts the attribute sequence, so the
        /// reader is backed up and DXFReadEnts reads records into attList until SEQEND. Any other
        /// record is backed up unread, leaving it for the caller to read as the next entity.
        /// </summary>
        public override void ProcessZeroGroup(SIM_BackScene img, DDXFFile dfile, string szBuffer)
        {

            if (string.Compare(szBuffer, "SEQEND") != 0)
            {
                if (string.Compare(szBuffer, "ATTRIB") == 0)
                {
                    dfile.Backup();
                    img.DXFReadEnts(dfile, ref attList, "SEQEND");
                }
                else
                {
                    dfile.Backup();

                }
            }
        }

        /// <summary>
        /// Merges the block's extents, placed by this insert's transform, into rri; rri is only
        /// ever widened.
        /// </summary>
        public override void FindExtents(ref RectInfo rri)
        {
            RectInfo ri = new RectInfo();
            int nPs = 0;
            int i = 0;
            PointInfo[] ppi = new PointInfo[4];

            if (pBlock != null)
            {
                ri = pBlock.GetExtents();
            }
            else
            {
                ri = new RectInfo();
            }

            // Two opposite corners are enough when the angle is a multiple of 90, because the
            // transformed diagonal is still a diagonal of the box. Any other angle needs all four
            // corners; at 45 degrees, for example, the extreme points come from the two corners
            // off that diagonal.
            ppi[0].x = ri.L;
            ppi[0].y = ri.t;
            ppi[1].x = ri.r;
            ppi[1].y = ri.b;
            nPs = 2;

            if (nAngle % 90 != 0)
            {
                ppi[2].x = ri.L;
                ppi[2].y = ri.b;
                ppi[3].x = ri.r;
                ppi[3].y = ri.t;
                nPs = 4;
            }
            
            DTranslator rTran = new DTranslator(nScale100, ptInsert, nAngle, null);

            rTran.TranslatePoints(ref ppi, nPs);

            // Minimum and maximum are taken point by point, so it does not matter which
            // transformed corner ends up on the left or at the top.
            for (i = 0; i <= nPs - 1; i++)
            {
                if (rri.L > ppi[i].x)
                {
                    rri.L = ppi[i].x;
                }
                if (rri.b > ppi[i].y)
                {
                    rri.b = ppi[i].y;
                }
                if (rri.r < ppi[i].x)
                {
                    rri.r = ppi[i].x;
                }
                if (rri.t < ppi[i].y)
                {
                    rri.t = ppi[i].y;
                }

            }

        }

        /// <summary>
        /// Draws the block's visible entities through a translator built from this insert alone. It
        /// then draws the visible attributes with plain Paint, since they already hold placed
        /// coordinates. Returns false, with nothing drawn, when no block is set.
        /// </summary>
        public override bool Paint(SIM_Canvas canv)
        {
            SIM_SceneListItem pEnt;

            if (pBlock == null)
            {
                return false;
            }

            DTranslator rTran = new DTranslator(nScale100, ptInsert, nAngle, null);

            pEnt = pBlock.GetFirstEnt();
            for (; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
            {
                if (pEnt.IsVisible())
                {
                    pEnt.PaintTrans(canv, rTran);
                }
            }

            pEnt = (SIM_SceneListItem)attList.mFirstListItem;
            for (; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
            {
                if (pEnt.IsVisible())
                {
                    pEnt.Paint(canv);
                }

            }
            rTran = null;

            return true;
        }

        /// <summary>
        /// Used when this insert sits inside another block's list. The new translator is built on
        /// rTrans, where Paint passes null, so nested block entities get both placements.
        /// Attributes are drawn with the outer rTrans only, because their positions already include
        /// this insert's own placement.
        /// </summary>
        public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
        {
            SIM_SceneListItem pEnt;
            if (this.pBlock == null)
            {
                return false;
            }

            DTranslator rTran = new DTranslator(nScale100, ptInsert, nAngle, rTrans);

            pEnt = this.pBlock.GetFirstEnt();
            for (; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
            {
                if (pEnt.IsVisible())
                {
                    pEnt.PaintTrans(canv, rTran);
                }
            }

            pEnt = (SIM_SceneListItem)attList.mFirstListItem;
            for (; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
            {
                if (pEnt.IsVisible())
                {
                    pEnt.PaintTrans(canv, rTrans);
                }

            }

            rTran = null;

            return true;
        }

        /// <summary>
        /// Only the insert point moves: the shared block entities stay in block coordinates, and
        /// the attributes in attList are not moved by this call.
        /// </summary>
        public override void Translate(ref PointInfo pi)
        {
            this.ptInsert.x += pi.x;
            this.ptInsert.y += pi.y;
        }

        /// <summary>
        /// Group 66 is written, with 1, only when attributes follow. The block name is empty when
        /// none is set, and the same scale goes to both group 41 and group 42.
        /// </summary>
        public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
        {
            int nFl = 0;
            SIM_SceneListItem pEnt;
            this.DXFWriteClassLayCol(dfile);
            if (this.attList.mFirstListItem != null)
            {
                nFl = 1;
                dfile.WriteCode(66);
                dfile.WriteInt(nFl);
            }

            dfile.WriteCode(2);
            dfile.WriteString(this.pBlock != null ? this.pBlock.GetName() : string.Empty);
            dfile.WriteCode(10);
            dfile.WriteFloat((double)this.ptInsert.x / (double)img.GetPrecMult());
            dfile.WriteCode(20);
            dfile.WriteFloat((double)this.ptInsert.y / (double)img.GetPrecMult());
            dfile.WriteCode(30);
            dfile.WriteFloat(0.0);
            dfile.WriteCode(41);
            dfile.WriteFloat((double)this.nScale100 / (double)(100 * img.GetPrecMult()));
            dfile.WriteCode(42);
            dfile.WriteFloat((double)this.nScale100 / (double)(100 * img.GetPrecMult()));
            dfile.WriteCode(50);
            dfile.WriteFloat((double)this.nAngle);

            if (this.attList.mFirstListItem != null)
            {
                for (pEnt = (SIM_SceneListItem)this.attList.mFirstListItem; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
                {
                    pEnt.DXFWrite(img, dfile);
                }
            }

            // SEQEND closes the record even when the insert has no attributes.
            dfile.WriteCode(0);
            dfile.WriteString("SEQEND");

            return true;
        }
        
        /// <summary>
        /// An insert whose scale magnitude exceeds 32000 writes nothing at all, not even the base
        /// fields. Otherwise the layout is: base fields, block name, insert point, scale through
        /// Write16or32, angle as a small int, each attribute's record, then a small int of 0.
        /// </summary>
        public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
        {
            int nEnts = 0;
            if (Math.Abs(this.nScale100) > 32000)
            {
                return;
            }
            base.WriteBinary(img, pFile);

            if (this.pBlock != null)
            {
                pFile.WriteStr(this.pBlock.GetName());
            }
            else
            {
                pFile.WriteString(string.Empty, 0);
            }

            pFile.WriteStruct<PointInfo>(this.ptInsert);
            img.Write16or32(pFile, ref this.nScale100);
            pFile.WriteSmallInt(this.nAngle);
            nEnts = 0;
            for (SIM_SceneListItem pEnt = (SIM_SceneListItem)this.attList.mFirstListItem; pEnt != null; pEnt = (SIM_SceneListItem)pEnt.GetNext())
            {
                pEnt.WriteBinary(img, pFile);
            }
            pFile.WriteSmallInt(nEnts);
        }

        /// <summary>
        /// Reads in WriteBinary's order and turns the stored name back into a block through the
        /// scene's GetBlock, the same lookup used for DXF group 2.
        /// </summary>
        public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
        {
            string szBlock = string.Empty;
            base.ReadBinary(img, pFile);

            pFile.ReadString(ref szBlock);
            this.pBlock = img.GetBlock(szBlock);
            img.ReadPoints(pFile, out this.ptInsert);
            img.Read16or32(pFile, ref this.nScale100);
            pFile.ReadSmallInt(ref this.nAngle);
            img.ReadSection(pFile, ref this.attList);

        }

    }

    /// <summary>
    /// Text style: a name, height, font name and italic and bold flags. These are read from and
    /// written to STYLE records, and GetFontDefn copies them out.
    /// </summary>
    public class DTextStyle : SIM_SceneListItem
    {
        internal DString strName;
        internal int nSize;
        internal DString strFont;
        internal bool bItal;
        internal bool bBold;

        public string GetName()
        {
            return strName.Data();
        }
        public DTextStyle()
        {
            strName = new DString(DHeapUnit.DHeapUnitUnit.curHeap, string.Empty);
            strFont = new DString(DHeapUnit.DHeapUnitUnit.curHeap, string.Empty);
            nSize = 0;
            bItal = false;
            bBold = false;
        }

        public static DTextStyle Create2(string szName, int nHeight, string szFont, bool a_bItal, bool a_bBold)
        {
            return new DTextStyle(szName, nHeight, szFont, a_bItal, a_bBold);
        }
        public DTextStyle(string szName, int nHeight, string szFont, bool a_bItal, bool a_bBold)
        {
            strName = new DString(DHeapUnit.DHeapUnitUnit.curHeap, szName);
            strFont = new DString(DHeapUnit.DHeapUnitUnit.curHeap, szFont);
            nSize = nHeight;
            bItal = a_bItal;
            bBold = a_bBold;
        }
        public override string GetClass()
        {
            return "STYLE";
        }
        public override char GetEntType()
        {
            return 'y';
        }
        /// <summary>
        /// Writes its own group 0 from GetClass instead of calling DXFWriteClassLayCol, which the
        /// other classes here use.
        /// </summary>
        public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
        {
            int rAngle = 0;
            dfile.WriteCode(0);
            dfile.WriteString(GetClass());
            dfile.WriteCode(2);
            dfile.WriteString(GetName());
            dfile.WriteCode(70);
            dfile.WriteInt(0);
            dfile.WriteCode(40);
            dfile.WriteFloat((double)nSize / (double)img.GetPrecMult());
            dfile.WriteCode(41);
            dfile.WriteFloat(1.0);
            // Italic is written as an oblique angle of 10 in group 50; on reading, any positive
            // group 50 sets italic.
            if (bItal)
            {
                rAngle = 10;
            }
            dfile.WriteCode(50);
            dfile.WriteFloat(rAngle);
            dfile.WriteCode(71);
            dfile.WriteInt(0);
            // A zero size writes 10.0 to group 42 instead of zero.
            if (nSize != 0)
            {
                dfile.WriteCode(42);
                dfile.WriteFloat((double)nSize / (double)img.GetPrecMult());
            }
            else
            {
                dfile.WriteCode(42);
                dfile.WriteFloat(10.0);
            }
            // Only the font name arial is tested, ignoring case: arial maps to romans, or romand
            // when bold, and any other font maps to romanc, or romant when bold.
            dfile.WriteCode(3);
            if (string.Compare(strFont.Data(), "arial", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                if (!bBold)
                {
                    dfile.WriteString("romans");
                }
                else
                {
                    dfile.WriteString("romand");
                }
            }
            else
            {
                if (!bBold)
                {
                    dfile.WriteString("romanc");
                }
                else
                {
                    dfile.WriteString("romant");
                }
            }
            dfile.WriteCode(4);
            dfile.WriteString(string.Empty);
            return true;
        }
        /// <summary>
        /// Group 3 font file names are mapped back to fonts. Romant, romanc, italict and italicc
        /// give times new roman, and the two italic names also set italic. Romand sets bold, and
        /// every other name, romans included, gives arial. Flags are only set here, never cleared.
        /// </summary>
        public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            bool bTimes = false;
            switch (nGroup)
            {
                case 2:
                    this.strName.SetStr(img.GetHeap(), varnt.szBuffer);
                    break;
                case 3:
                    bTimes = false;
                    if (string.Compare(varnt.szBuffer, "romand", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        bBold = true;
                    }
                    else if (string.Compare(varnt.szBuffer, "romant", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        bTimes = true;
                    }
                    else if (string.Compare(varnt.szBuffer, "italict", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        bTimes = true;
                        this.bItal = true;
                    }
                    else if (string.Compare(varnt.szBuffer, "romanc", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        bTimes = true;
                    }
                    else if (string.Compare(varnt.szBuffer, "italicc", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        bTimes = true;
                        this.bItal = true;
                    }
                    if (bTimes)
                    {
                        this.strFont.SetStr(img.GetHeap(), "times new roman");
                    }
                    else
                    {
                        this.strFont.SetStr(img.GetHeap(), "arial");
                    }
                    break;
                case 40:
                    this.nSize = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 50:
                    if (varnt.GetInt() > 0)
                    {
                        this.bItal = true;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Copies the height, font name and flags into the caller's font definition and leaves its
        /// other fields as they are.
        /// </summary>
        public void GetFontDefn(ref DFontDefn font)
        {
            font.nHeight = this.nSize;
            font.szFontName = this.strFont.Data();
            font.bItal = this.bItal;
            font.bBold = this.bBold;
        }

        public int GetHeight()
        {
            return this.nSize;
        }

        /// <summary>
        /// Binary layout after the base fields: name, font, size through Write16or32, then italic
        /// and bold as small ints; ReadBinary reads them in the same order.
        /// </summary>
        public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
        {
            base.WriteBinary(img, pFile);
            pFile.WriteString(strName.Data(), strName.length());
            pFile.WriteString(strFont.Data(), strFont.length());
            img.Write16or32(pFile, ref nSize);
            pFile.WriteSmallInt(Convert.ToInt32(bItal));
            pFile.WriteSmallInt(Convert.ToInt32(bBold));
        }

        public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
        {
            int n = 0;
            base.ReadBinary(img, pFile);
            pFile.ReadDString(ref strName, img.GetHeap());
            pFile.ReadDString(ref strFont, img.GetHeap());
            img.Read16or32(pFile, ref nSize);
            pFile.ReadSmallInt(ref n);
            bItal = Convert.ToBoolean(n);
            pFile.ReadSmallInt(ref n);
            bBold = Convert.ToBoolean(n);
        }
    }

}

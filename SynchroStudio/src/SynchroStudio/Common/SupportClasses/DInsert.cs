/*
 * Represents a placed copy of a block: an insertion point, a rotation in whole degrees, an integer
 * scale, and a list of attribute entities that belong to this insert. The block's own entities are
 * never copied. Paint, PaintTrans and FindExtents run them through a DTranslator built from the
 * scale, point and angle. Attributes are positioned once, when AddAtt creates them, and are then
 * drawn with at most the parent's transform. DXF input arrives through ProcessData for each group
 * code and ProcessZeroGroup for the records that follow. DXFWrite, WriteBinary and ReadBinary
 * serialize the same fields in fixed orders.
 */
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
public class DInsert : SceneListItem
 {
   /// <summary>
   /// Attributes of this insert, held in drawing coordinates rather than block coordinates; filled
   /// by AddAtt, by ProcessZeroGroup while reading DXF, and by ReadBinary.
   /// </summary>
   internal LinkedList attList;

    /// <summary>
    /// Rotation in whole degrees; a DXF value is truncated toward zero, so 45.7 becomes 45.
    /// </summary>
    internal int nAngle;
    /// <summary>
    /// Scale kept as an integer with extra precision; DXFWrite divides it by 100 times the scene's
    /// precision multiplier, so the constructors' value of 100 means a factor of 1 when that
    /// multiplier is 1.
    /// </summary>
    internal int nScale100;
    /// <summary>
    /// Block definition whose entities are drawn. When null, Paint, PaintTrans and DXFWrite return
    /// false and FindExtents uses an empty rectangle.
    /// </summary>
    internal DBlock pBlock;
    /// <summary>
    /// Insertion point in the scene's integer units; DXFWrite divides it by the scene's precision
    /// multiplier to get drawing units.
    /// </summary>
    internal PointInfo ptInsert;
       

    /// <summary>
    /// Creates an insert with no block, unit scale and zero rotation; the layer and insertion point
    /// are not set here.
    /// </summary>
    public DInsert
    ()
    {
         pBlock = null;
        nScale100 = 100;
        nAngle = 0;
        attList.mFirstListItem = null;
        attList.mFirstListItem = null;
    }


    /// <summary>
    /// Places block a_pBlock on layer a_pLayer at rPI with unit scale and no rotation.
    /// </summary>
    public DInsert
    (DLayer a_pLayer, PointInfo rPI, DBlock a_pBlock)
    {
        ptInsert = rPI;
        pBlock = a_pBlock;
        pLayer = a_pLayer;
        nScale100 = 100;
        nAngle = 0;
        attList.mFirstListItem = null;
        attList.mFirstListItem = null;
    }


    public static DInsert Create2
    (DLayer a_pLayer, PointInfo rPI, DBlock a_pBlock)
    {
        return new DInsert(a_pLayer, rPI, a_pBlock);
    }


    /// <summary>
    /// Creates an attribute from the block's attribute definition number nAtt, appends it to
    /// attList, and returns it. Returns null when the block has no such definition. The
    /// definition's insert point, height and angle are mapped through this insert's transform, so
    /// the new attribute already sits in drawing space, with szAtt as its text.
    /// </summary>
    public DAttrib AddAtt
    (Scene img, string szAtt, int nAtt)
    {
        DAttdef ad;
        PointInfo[] pt = new PointInfo[1];
        int nRadius = 0;
        // This local shadows the field: the field (this.nAngle) feeds the translator, while the
        // local receives the attribute's own angle.
        int nAngle = 0;
 
        ad = pBlock.GetAttdef(nAtt);
        if (ad == null)
             return null;
        DTranslator trans = new DTranslator(nScale100,
            ptInsert, this.nAngle);
        pt[0] = ad.GetInsertPt();
        trans.TranslatePoints(ref pt, 1);

        nRadius = ad.GetHeight();
        // The text height goes through TranslateRadius so that it follows the insert's scale.
        trans.TranslateRadius
        (ref nRadius);

        nAngle = ad.GetAngle();
        // The definition's angle is adjusted by the insert's rotation through the translator.
        trans.TranslateAngle
        (ref nAngle);

        DAttrib pAtt = DAttrib.Create2(GetLayer(), szAtt, 
            ad.GetStyle(), ref pt[0],
            nRadius, nAngle, ad.GetTag());
        // Once in attList, the attribute is painted, scaled and written together with this insert.
        pAtt.AddSelfToList(ref attList);

        return pAtt;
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
    /// Applies one DXF group value: 10 and 20 are the insertion x and y, 2 the block name, 41 the x
    /// scale, 50 the rotation, and 230 the extrusion z. Other codes, including 42 (y scale) and 30
    /// (z), are ignored, so only one scale factor is kept.
    /// </summary>
    public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
            switch (nGroup)
            {
                case 10:
                    {
                        ptInsert.x = varnt.GetIntWithPrecision(img.GetPrec());
                        break;
                    }
                case 20:
                    {
                        ptInsert.y = varnt.GetIntWithPrecision(img.GetPrec());
                        break;
                    }
                case 2:
                    {
                        // The block is resolved by name through the scene at the moment this group
                        // is read.
                        pBlock = (DBlock)img.GetBlock(varnt.szBuffer);
                        break;
                    }
                case 41:
                    {
                        // Scale is read with a precision two higher than coordinates, matching the
                        // extra factor of 100 that DXFWrite divides out.
                        nScale100 = varnt.GetIntWithPrecision
                        (2 + img.GetPrec());
                        break;
                    }
                case 50:
                    {
                        nAngle = (int)varnt.GetDouble();
                        break;
                    }
                case 230:
                    {
                        // This negates the x already read, so it only takes effect when group 10
                        // comes before group 230.
                        if (varnt.GetIntWithPrecision
                        (img.GetPrec()) == -1)
                        {
                            ptInsert.x = -ptInsert.x;
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
    }

    /// <summary>
    /// Handles each group-0 record that follows the insert's data. An ATTRIB record is pushed back
    /// and read again, with the records after it, into attList until SEQEND. Any other record is
    /// pushed back so the caller reads it as the next entity. A SEQEND is left consumed.
    /// </summary>
    public override void ProcessZeroGroup(BackScene img, DDXFFile dfile, string szBuffer)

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
    /// Widens rri to cover this insert; rri must already hold a rectangle, because it is only ever
    /// enlarged. Here b is the low y edge and t the high y edge.
    /// </summary>
    public override void FindExtents(ref RectInfo rri)


    {
        RectInfo bri;
        bri = new RectInfo();
        int np = 0;
        int i = 0;

        PointInfo[] pt = new PointInfo[4];

        if (pBlock != null)
        {
            bri = pBlock.GetExtents();
        }
        else
        {
            bri = new RectInfo();
        }
        pt[0].x = bri.L;
        pt[0].y = bri.t;

        pt[1].x = bri.r;
        pt[1].y = bri.b;
        np = 2;

        // At a multiple of 90 degrees, the two diagonal corners already taken still map to
        // opposite corners of an axis-aligned box. At any other angle, such as 45, the other
        // diagonal supplies two of the extremes, so all four corners are needed.
        if ((nAngle) % 90 != 0)
        {
            pt[2].x = bri.L;
            pt[2].y = bri.b;

            pt[3].x = bri.r;
            pt[3].y = bri.t;
            np = 4;
        }

        DTranslator trans = new DTranslator(nScale100,
            ptInsert, nAngle);

        trans.TranslatePoints(ref pt, np);
        {
            int stop = np - 1;
            for (int _i = 0; _i <= stop; _i++)
            {
                i = _i;
                if (rri.L > pt[i].x)
                {
                    rri.L = pt[i].x;
                }

                if (rri.b > pt[i].y)
                {
                    rri.b = pt[i].y;
                }

                if (rri.r < pt[i].x)
                {
                    rri.r = pt[i].x;
                }

                if (rri.t < pt[i].y)
                {
                    rri.t = pt[i].y;
                }
            }
        }
    }

    /// <summary>
    /// Draws the block's visible entities through this insert's transform, then the visible
    /// attributes untransformed, because AddAtt already placed them. Returns false and draws
    /// nothing when there is no block.
    /// </summary>
    public override bool Paint(SimCanvas canv)

    {
        if (pBlock == null)

            return false;
        DTranslator trans = new DTranslator(nScale100, ptInsert, nAngle);

        SceneListItem pI = pBlock.GetFirstEnt();
        while (pI != null)
        {
            if (pI.IsVisible())
            {
                pI.PaintTrans(canv, trans);
            }
            pI = (SceneListItem)pI.GetNext();
        }

        pI = (SceneListItem)attList.mFirstListItem;
        while (pI != null)
        {
            if (pI.IsVisible())
            {
                pI.Paint(canv);
            }
            pI = (SceneListItem)pI.GetNext();
        }
        return true;

    }
    /// <summary>
    /// Used when this insert is itself drawn inside another transform. rTrans is chained into the
    /// translator for the block entities, while attributes get only rTrans, since they are already
    /// placed relative to this insert.
    /// </summary>
    public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
    {
        if (pBlock == null)

            return false;

        DTranslator trans = new DTranslator
        (nScale100, ptInsert, nAngle, rTrans);

        SceneListItem pI = pBlock.GetFirstEnt();
        while (pI != null)
        {
            if (pI.IsVisible())
            {
                pI.PaintTrans(canv, trans);
            }
            pI = (SceneListItem)pI.GetNext();
        }

        pI = (SceneListItem)attList.mFirstListItem;
        while (pI != null)
        {
            if (pI.IsVisible())
            {
                pI.PaintTrans(canv, rTrans);
            }
            pI = (SceneListItem)pI.GetNext();
        }

        return true;
    }

    /// <summary>
    /// Moves the insertion point only; the entities in attList keep their coordinates.
    /// </summary>
    public override void Translate(PointInfo pi)
    {
        ptInsert.x += pi.x;
        ptInsert.y += pi.y;
    }
    /// <summary>
    /// Scales the insertion point, truncating toward zero, then each visible entity of the block
    /// definition and each visible attribute; nScale100 itself is unchanged. The block entities are
    /// changed in the DBlock object itself.
    /// </summary>
    public override void Scale(double scale)
    {
        ptInsert.x = (int)(ptInsert.x * scale);
        ptInsert.y = (int)(ptInsert.y * scale);

        SceneListItem pI = pBlock != null ? pBlock.GetFirstEnt() : null;

        while (pI != null)
        {
            if (pI.IsVisible())
            {
                pI.Scale(scale);
            }
            pI = (SceneListItem)pI.GetNext();
        }

        pI = (SceneListItem)attList.mFirstListItem;
        while (pI != null)
        {
            if (pI.IsVisible())
            {
                pI.Scale(scale);
            }
            pI = (SceneListItem)pI.GetNext();
        }
    }
    /// <summary>
    /// Writes an INSERT record: the attributes-follow flag 66 only when attributes exist, then the
    /// block name, the coordinates with z fixed at 0, the same scale as both 41 and 42, the
    /// rotation, the attributes, and a closing SEQEND. For example, with multiplier 100, x 12345 is
    /// written as 123.45, and scale 20000 as 20000 / 10000 = 2.0.
    /// </summary>
    public override bool DXFWrite(BackScene img, DDXFFile dfile)
    {
            int nAtt = 0;
            if (pBlock == null)
                return false;
            DXFWriteClassLayCol(dfile);

            if (attList.mFirstListItem != null)
            {
                nAtt = 1;
                dfile.WriteCode(66);
                dfile.WriteInt
                (nAtt);
            }
            dfile.WriteCode(2);
            dfile.WriteString(pBlock.GetName());

            dfile.WriteCode(10);
            dfile.WriteFloat
            (ptInsert.x / (double)img.GetPrecMult());

            dfile.WriteCode(20);
            dfile.WriteFloat
            (ptInsert.y / (double)img.GetPrecMult());

            dfile.WriteCode(30);
            dfile.WriteFloat
            ((double)0);

            dfile.WriteCode(41);
            dfile.WriteFloat
            ((double)nScale100 / (double)(100 * img.GetPrecMult()));

            dfile.WriteCode(42);
            dfile.WriteFloat
            ((double)nScale100 / (double)(100 * img.GetPrecMult()));

            dfile.WriteCode(50);
            dfile.WriteFloat(nAngle);

            if (attList.mFirstListItem != null)
            {
                SceneListItem pLI = (SceneListItem)attList.mFirstListItem;

                while (pLI != null)
                {
                    pLI.DXFWrite(img, dfile);
                    pLI = (SceneListItem)pLI.GetNext();
                }
            }

            // SEQEND is written even when the insert has no attributes.
            dfile.WriteCode(0);
            dfile.WriteString("SEQEND");
 
            return true;
    }
    /// <summary>
    /// Writes base data, block name (empty when there is no block), insertion point, scale, angle,
    /// each attribute and a trailing zero, in that order. When the absolute scale exceeds 32000,
    /// nothing is written at all, not even the base data.
    /// </summary>
    public override void WriteBinary(Scene img, DBufferedFile pFile)
    {
            int a = 0;
            if (System.Math.Abs(nScale100) > 32000)
                return;

            base.WriteBinary
            (img, pFile);

            if (pBlock != null)
            {
                pFile.WriteStr(pBlock.GetName());
            }
            else
            {
                pFile.WriteString(string.Empty, 0);
            }

            pFile.WriteStruct
            <PointInfo>
            (ptInsert);

            img.Write16or32(pFile, ref nScale100);

            pFile.WriteSmallInt(nAngle);
 

            SceneListItem pLI = (SceneListItem)attList.mFirstListItem;
            while (pLI != null)
            {
                pLI.WriteBinary(img, pFile);
                pLI = (SceneListItem)pLI.GetNext();
            }
            // A zero small integer follows the attributes and closes this record.
            pFile.WriteSmallInt(a);

    }
    /// <summary>
    /// Reads the fields in the same order WriteBinary writes them. The block is resolved by name
    /// through the scene, and ReadSection reads the attributes into attList.
    /// </summary>
    public override void ReadBinary(Scene img, DBufferedFile pFile)
    {
        string szTemp = string.Empty;
     
            base.ReadBinary(img, pFile);
            pFile.ReadString(ref szTemp);
            pBlock = (DBlock)img.GetBlock(szTemp);

            img.ReadPoints(pFile, out ptInsert);

            img.Read16or32(pFile, ref nScale100);
           
            pFile.ReadSmallInt(ref nAngle);

            img.ReadSection(pFile, ref attList);

    }
}
}

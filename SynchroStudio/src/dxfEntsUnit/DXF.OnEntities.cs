/*
 * Defines scene entities and a point transform chain for drawing them. SIM_SceneListItem supplies
 * the shared DXF group loop, layer and colour resolution, and binary serialisation. Subclasses
 * such as DLayer and DLine override ProcessData to take their own group codes. They also override
 * DXFWrite, WriteBinary and ReadBinary to emit and restore their fields in matching order.
 * DTranslator scales, rotates and offsets copies of entity points, then passes them to the next
 * translator in its chain.
 */
using HCM6thLib;
using DHeapUnit;
using System;
using System.Windows.Media;
using AdditionalClasses;
using linecalc6;
using CanvasUnit;
using DXFUnit;
using sysglobl;

namespace dxfEntsUnit
{
    /// <summary>
    /// One step of a transform chain. Points are scaled by nScale100 percent, rotated by nAngle
    /// degrees using cosine and sine scaled by 10000, offset by ptOffset, and then passed to
    /// pTransNext, so the first translator in the chain is applied first.
    /// </summary>
    public class DTranslator
    {
        internal int nScale100;
        internal PointInfo ptOffset;
        internal int nAngle;
        internal int nCos10000;
        internal int nSin10000;
        internal DTranslator pTransNext;
      public DTranslator(int a_nScale100, PointInfo a_rPt, int a_nAngle, DTranslator a_pTransNext) {
        nScale100 = a_nScale100;
        ptOffset = a_rPt;
        nAngle = a_nAngle;
        // A zero angle skips the trigonometry calls and uses the exact identity values cos 10000
        // and sin 0.
        if (nAngle != 0){
          nCos10000 = linecalc6.linecalc6Unit.Cos10000(nAngle);
          nSin10000 = linecalc6.linecalc6Unit.Sin10000(nAngle);
        }
        else {
          nCos10000 = 10000;
          nSin10000 = 0;
        }

        pTransNext = a_pTransNext;
      }

      /// <summary>
      /// Transforms the first nNum points in place, so callers pass a copy when stored geometry
      /// must stay unchanged. Example with scale 150, angle 0 and offset (100,0): (10,4) becomes
      /// (15,6), then (115,6).
      /// </summary>
      public void TranslatePoints(ref PointInfo[] pts, int nNum) {
        int nTemp = 0;
        for (int j = 0; j <= nNum - 1; j++)
        {
          if (nScale100 != 100){
            pts[j].x = DelphiFunctions.MulDiv(pts[j].x, nScale100, 100);
            pts[j].y = DelphiFunctions.MulDiv(pts[j].y, nScale100, 100);
          }

          if (nAngle != 0){
            // The new y is computed into nTemp first because the next line overwrites pts[j].x,
            // which y still needs. This is the rotation x' = x·cos − y·sin, y' = y·cos + x·sin.
            nTemp = DelphiFunctions.MulDiv(pts[j].y, nCos10000, 10000) + DelphiFunctions.MulDiv(pts[j].x, nSin10000, 10000);
            pts[j].x = DelphiFunctions.MulDiv(pts[j].x, nCos10000, 10000) - DelphiFunctions.MulDiv(pts[j].y, nSin10000, 10000);
            pts[j].y = nTemp;
          }

          pts[j].x = pts[j].x + ptOffset.x;
          pts[j].y = pts[j].y + ptOffset.y;
        }

        if (pTransNext != null){
          pTransNext.TranslatePoints(ref pts, nNum);
        }
      }

      /// <summary>
      /// Lengths such as widths and radii take only the scale factor, since rotation and offset do
      /// not change a length.
      /// </summary>
      public void TranslateRadius(ref int nDist) {
        if (nScale100 != 100){
          nDist = DelphiFunctions.MulDiv(nDist, nScale100, 100);
        }

        if (pTransNext != null){
          pTransNext.TranslateRadius(ref nDist);
        }
      }

      /// <summary>
      /// Adds this step's rotation and wraps results of 360 or more; for example, 300 plus 90 gives
      /// 390, which becomes 30. Negative results are not wrapped.
      /// </summary>
      public void TranslateAngle(ref int a_nAngle) {
        a_nAngle = a_nAngle + nAngle;
        if (a_nAngle >= 360){
          a_nAngle = a_nAngle % 360;
        }

        if (pTransNext != null){
          pTransNext.TranslateAngle(ref a_nAngle);
        }
      }
    }

    /// <summary>
    /// Layer table record; entities refer to it for by-layer colour and visibility.
    /// </summary>
    public class DLayer : SIM_SceneListItem
    {
        public DXFUnit.DString strName;
        public bool bFrozen;
        public bool mLayerIsHidden;

        public DLayer()
        {
            strName = new DXFUnit.DString(DHeapUnit.DHeapUnitUnit.curHeap, String.Empty);
            bFrozen = false;
            mLayerIsHidden = false;
        }

        public static DLayer Create2(String szName, int a_nColor)
        {
            return new DLayer(szName, a_nColor);
        }

        public DLayer(String szName, int a_nColor)
        {
            strName = new DXFUnit.DString(DHeapUnit.DHeapUnitUnit.curHeap, szName);
            bFrozen = false;
            mEntityColor = a_nColor;
            mLayerIsHidden = false;
        }

        public override bool IsVisible()
        {
            // A layer is drawn only when its colour value is non-negative and no negative colour
            // number was read for it.
            return mEntityColor >= 0 && !mLayerIsHidden;
        }

        public override String GetClass()
        {
            return "LAYER";
        }

        public override char GetEntType()
        {
            return 'L';
        }

        public override void ProcessData(DXFUnit.SIM_BackScene img, DXFUnit.DDXFFile dfile, int nGroup, DXFUnit.DVariant varnt)
        {
            int tclr;

            switch (nGroup)
            {
                // A negative colour number marks the layer hidden; the colour itself is still
                // converted and stored.
                case 62:
                    tclr = varnt.GetInt();
                    if (tclr < 0)
                    {
                        mLayerIsHidden = true;
                    }

                    mEntityColor = DelphiFunctions.ColorToInt(dxfEntsUnitUnit.CRFromACADColor(tclr));
                    break;
                // Only bit 1 of the flags is kept, as the frozen state. DXFWrite writes it back as
                // 1 or 0.
                case 70:
                    bFrozen = ((varnt.GetInt() & 1) > 0);
                    break;
                case 2:
                    strName.SetStr(img.GetHeap(), varnt.szBuffer);
                    break;
            }
        }

        public override bool DXFWrite(DXFUnit.SIM_BackScene img, DXFUnit.DDXFFile dfile)
        {
            int i;
            dfile.WriteCode(0); dfile.WriteString("LAYER");
            dfile.WriteCode(2); dfile.WriteString(GetName());
            i = 0;
            if (bFrozen)
            {
                i = 1;
            }

            dfile.WriteCode(70); dfile.WriteInt(i);
            dfile.WriteCode(62); dfile.WriteInt(dxfEntsUnitUnit.ACADColorFromCR(DelphiFunctions.IntToColor(GetColor())));
            // Every layer is written with linetype CONTINUOUS, since group 6 is ignored on
            // reading.
            dfile.WriteCode(6); dfile.WriteString("CONTINUOUS");
            return true;
        }

        public override void WriteBinary(DXFUnit.SIM_Scene img, DXFUnit.DBufferedFile pFile)
        {
            short a;
            // After the base record come name, hidden and frozen. ReadBinary reads them in the
            // same order, so both methods must change together.
            base.WriteBinary(img, pFile);
            pFile.WriteStr(GetName());
            a = Convert.ToInt16(mLayerIsHidden);
            pFile.WriteSmallInt(a);
            a = Convert.ToInt16(bFrozen);
            pFile.WriteSmallInt(a);
        }

        public override void ReadBinary(DXFUnit.SIM_Scene img, DXFUnit.DBufferedFile pFile)
        {
            int a = 0;
            base.ReadBinary(img, pFile);
            pFile.ReadDString(ref strName, img.GetHeap());
            pFile.ReadSmallInt(ref a);
            mLayerIsHidden = Convert.ToBoolean(a);
            pFile.ReadSmallInt(ref a);
            bFrozen = Convert.ToBoolean(a);
        }

        public String GetName()
        {
            return strName.Data();
        }
    }

    public class DIntLayer : DLayer
    {
        public int Value { get; set; }

        public DIntLayer(int value)
        {
            Value = value;
        }
    }

    public class DIntTextStyle : DTextStyle
    {
        public int Value { get; set; }

        public DIntTextStyle(int value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Base for scene list entries. It holds an optional layer and either an explicit colour or
    /// crByLayer, which inherits the layer's colour.
    /// </summary>
    public class SIM_SceneListItem : DXFUnit.SIM_ListItem
    {
        protected DLayer pLayer;
        public int mEntityColor;

        public void SetLayer(DLayer lay)
        {
            pLayer = lay;
        }

        public SIM_SceneListItem() : base()
        {
            pNext = null;
            pLayer = null;
            // New entries start with crByLayer so GetColor falls back to the layer.
            mEntityColor = dxfEntsUnitUnit.crByLayer;
        }

        public virtual bool Paint(SIM_Canvas canv)
        { return false; }

        public virtual bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
        { return false; }

        public virtual string GetClass()
        {
            return "ENTITY";
        }

        public virtual char GetEntType()
        {
            return 'e';
        }

        public virtual void ProcessData(DXFUnit.SIM_BackScene img, DXFUnit.DDXFFile dfile, int nGroup, DXFUnit.DVariant varnt)
        { }

        /// <summary>
        /// By default, the group 0 record that ends this entity is pushed back so the caller's loop
        /// reads it as the next type name.
        /// </summary>
        public virtual void ProcessZeroGroup(DXFUnit.SIM_BackScene img,
                    DXFUnit.DDXFFile dfile, string szBuffer)
        {
            dfile.Backup();
        }

        public virtual void FindExtents(ref RectInfo rri)
        { }

        public virtual void Translate(ref PointInfo pi)
        { }

        public virtual bool IsVisible()
        {
            DLayer lay = GetLayer();
            return lay == null || lay.IsVisible();
        }

        /// <summary>
        /// Resets layer and colour, then reads groups until a group 0 record ends the entity, in
        /// which case it returns false; true is returned only if the file ends first. Group 8
        /// resolves the layer by name, and group 6 is dropped. Group 62 sets the converted colour
        /// and is also passed to ProcessData, so subclasses such as DLayer see the raw value.
        /// </summary>
        public virtual bool ReadDXF(DXFUnit.SIM_BackScene img, DXFUnit.DDXFFile dfile)
        {
            int rc;
            pNext = null;
            pLayer = null;
            mEntityColor = dxfEntsUnitUnit.crByLayer;

            DVariant varnt = new DXFUnit.DVariant();
            while (!dfile.IsEOF())
            {
                rc = dfile.ReadVariantGroup(varnt);
                switch (rc)
                {
                    case 0:
                        ProcessZeroGroup(img, dfile, varnt.szBuffer);
                        return false;
                    case 8:
                        pLayer = (DLayer)img.GetLayer(varnt.szBuffer);
                        break;
                    case 62:
                        mEntityColor = DelphiFunctions.ColorToInt(dxfEntsUnitUnit.CRFromACADColor(varnt.GetInt()));
                        ProcessData(img, dfile, rc, varnt);
                        break;
                    case 6:
                        break; //no line style
                    default:
                        ProcessData(img, dfile, rc, varnt);
                        break;
                }
            }

            varnt = null;
            return true;
        }

        public virtual bool DXFWrite(DXFUnit.SIM_BackScene img, DXFUnit.DDXFFile dfile)
        {
            return false;
        }

        /// <summary>
        /// Writes the entity type as a short, then the layer number (-1 for none), then the colour
        /// through Write16or32.
        /// </summary>
        public virtual void WriteBinary(DXFUnit.SIM_Scene img, DBufferedFile pFile)
        {
            short a;
            a = (short)GetEntType();
            pFile.WriteSmallInt(a);
            if (GetLayer() != null)
            {
                a = (short)img.GetNumbForLayer(GetLayer());
            }
            else
            {
                a = -1;
            }

            pFile.WriteSmallInt(a);
            img.Write16or32(pFile, ref mEntityColor);
        }

        /// <summary>
        /// Starts at the layer number, so the caller must already have consumed the type short that
        /// WriteBinary writes first. A negative layer number leaves pLayer null. In 16-bit files
        /// the stored colour is converted with CRFromACADColor.
        /// </summary>
        public virtual void ReadBinary(DXFUnit.SIM_Scene img, DBufferedFile pFile)
        {
            int a = 0;
            pFile.ReadSmallInt(ref a);
            if (a >= 0)
            {
                pLayer = (DLayer)img.GetLayerByNumb(a);
            }

            img.Read16or32(pFile, ref mEntityColor);
            if (img.b16Bit)
            {
                mEntityColor = DelphiFunctions.ColorToInt(dxfEntsUnitUnit.CRFromACADColor(mEntityColor));
            }
        }

        public DLayer GetLayer()
        {
            return pLayer;
        }

        /// <summary>
        /// An explicit colour wins. crByLayer defers to the layer's colour, and with no layer the
        /// result is black.
        /// </summary>
        public int GetColor()
        {
            if (mEntityColor != dxfEntsUnitUnit.crByLayer)
            {
                return mEntityColor;
            }

            DLayer lay = GetLayer();
            if (lay != null)
            {
                return lay.GetColor();
            }

            return DelphiFunctions.ColorToInt(Colors.Black);
        }

        public int GetEntColor()
        {
            return mEntityColor;
        }

        /// <summary>
        /// Writes the type name, the layer name (layer "0" when none is set), and group 62 only for
        /// an explicit colour. By-layer entities therefore still inherit their colour on reload.
        /// </summary>
        public void DXFWriteClassLayCol(DXFUnit.DDXFFile dfile)
        {
            dfile.WriteCode(0); dfile.WriteString(GetClass());
            if (GetLayer() != null)
            {
                dfile.WriteCode(8); dfile.WriteString(GetLayer().GetName());
            }
            else
            {
                dfile.WriteCode(8); dfile.WriteString("0");
            }

            if (mEntityColor != dxfEntsUnitUnit.crByLayer)
            {
                dfile.WriteCode(62); dfile.WriteInt(dxfEntsUnitUnit.ACADColorFromCR(DelphiFunctions.IntToColor(mEntityColor)));
            }
        }

        public void SetColor(int clr)
        {
            mEntityColor = clr;
        }
    }

    /// <summary>
    /// Straight segment between two integer endpoints, with a width.
    /// </summary>
    public class DLine : SIM_SceneListItem
    {
        internal int nWidth;
        // x1, y1, x2, y2
        internal PointInfo[] pts = new PointInfo[2];

        public DLine()
        {
            nWidth = 0;
        }

        public static DLine Create2(DLayer pLay, int a_nWidth, ref PointInfo pt1, ref PointInfo pt2)
        {
            return new DLine(pLay, a_nWidth, ref pt1, ref pt2);
        }

        public DLine(DLayer pLay, int a_nWidth, ref PointInfo pt1, ref PointInfo pt2)
        {
            pts[0] = pt1;
            pts[1] = pt2;
            pLayer = pLay;
            nWidth = a_nWidth;
        }

        public override bool Paint(SIM_Canvas canv)
        {
            return canv.Line(pts, nWidth, DelphiFunctions.IntToColor(GetColor()));
        }

        /// <summary>
        /// Works on a copy of the endpoints because TranslatePoints changes its array in place. The
        /// width is scaled like a radius.
        /// </summary>
        public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
        {
            int i1;
            PointInfo[] pts1 = new PointInfo[2];

            pts1[0] = pts[0];
            pts1[1] = pts[1];
            i1 = nWidth;
            rTrans.TranslateRadius(ref i1);
            rTrans.TranslatePoints(ref pts1, 2);
            return canv.Line(pts1, i1, DelphiFunctions.IntToColor(GetColor()));
        }

        public override String GetClass()
        {
            return "LINE";
        }

        public override char GetEntType()
        {
            return 'l';
        }

        public override void ProcessData(DXFUnit.SIM_BackScene img, DXFUnit.DDXFFile dfile, int nGroup, DXFUnit.DVariant varnt)
        {
            // Groups 10/20 give the start X/Y and 11/21 the end X/Y, each read at the scene's
            // current precision.
            switch (nGroup)
            {
                case 10:
                    pts[0].x = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 11:
                    pts[1].x = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 20:
                    pts[0].y = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
                case 21:
                    pts[1].y = varnt.GetIntWithPrecision(img.GetPrec());
                    break;
            }
        }

        /// <summary>
        /// Widens rri to include both endpoints. The caller must seed rri beforehand; otherwise the
        /// seed's bounds remain wherever they already enclose the endpoints.
        /// </summary>
        public override void FindExtents(ref RectInfo rri)
        {
            if (rri.L > pts[0].x)
            {
                rri.L = pts[0].x;
            }

            if (rri.b > pts[0].y)
            {
                rri.b = pts[0].y;
            }

            if (rri.r < pts[0].x)
            {
                rri.r = pts[0].x;
            }

            if (rri.t < pts[0].y)
            {
                rri.t = pts[0].y;
            }

            if (rri.L > pts[1].x)
            {
                rri.L = pts[1].x;
            }

            if (rri.b > pts[1].y)
            {
                rri.b = pts[1].y;
            }

            if (rri.r < pts[1].x)
            {
                rri.r = pts[1].x;
            }

            if (rri.t < pts[1].y)
            {
                rri.t = pts[1].y;
            }
        }

        public override void Translate(ref PointInfo pi)
        {
            pts[0].x = pts[0].x + pi.x;
            pts[0].y = pts[0].y + pi.y;
            pts[1].x = pts[1].x + pi.x;
            pts[1].y = pts[1].y + pi.y;
        }

        public override bool DXFWrite(DXFUnit.SIM_BackScene img, DXFUnit.DDXFFile dfile)
        {
            DXFWriteClassLayCol(dfile);
            // Stored integers are divided by the precision multiplier; with multiplier 100, x =
            // 1234 is written as 12.34. Z is always written as 0.
            dfile.WriteCode(10); dfile.WriteFloat((pts[0].x) * 1.0 / img.GetPrecMult());
            dfile.WriteCode(20); dfile.WriteFloat((pts[0].y) * 1.0 / img.GetPrecMult());
            dfile.WriteCode(30); dfile.WriteFloat(0);
            dfile.WriteCode(11); dfile.WriteFloat((pts[1].x) * 1.0 / img.GetPrecMult());
            dfile.WriteCode(21); dfile.WriteFloat((pts[1].y) * 1.0 / img.GetPrecMult());
            dfile.WriteCode(31); dfile.WriteFloat(0);
            return true;
        }

        public override void WriteBinary(DXFUnit.SIM_Scene img, DBufferedFile pFile)
        {
            base.WriteBinary(img, pFile);
            // After the base record come the width, then both endpoints as PointInfo structures.
            // ReadBinary reads them in the same order.
            img.Write16or32(pFile, ref nWidth);
            foreach (PointInfo pt in pts)
            {
                pFile.WriteStruct<PointInfo>(pt);
            }
        }

        public override void ReadBinary(DXFUnit.SIM_Scene img, DBufferedFile pFile)
        {
            base.ReadBinary(img, pFile);
            img.Read16or32(pFile, ref nWidth);
            img.ReadPoints(pFile, out pts, 2);
        }
    }
}

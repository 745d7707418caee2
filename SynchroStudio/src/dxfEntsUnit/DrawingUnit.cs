/*
 * Defines four drawing entities for a scene: text, circle, arc and cubic Bezier curve. Each one
 * paints straight onto a canvas, or through a translator that works on copies of its points, size
 * and angle so the stored geometry stays unchanged. Each one also shifts itself by an offset and
 * finds its extents. Each writes DXF group codes, dividing integer coordinates by the scene's
 * precision multiplier, and reads them back one group at a time through ProcessData. Each has a
 * binary form whose field order must match between WriteBinary and ReadBinary. DArc reuses
 * DCircle's center, radius and fill, so both its DXF and binary handling pass through DCircle
 * first.
 */
using AdditionalClasses;
using CanvasUnit;
using DHeapUnit;
using DXFUnit;
using linecalc6;
using System;
using System.Data;
using System.Windows.Media;
using System.Windows;

namespace dxfEntsUnit
{
  /// <summary>
  /// Single-line text entity. nAlign packs two justification codes into one int: horizontal in the
  /// low four bits and vertical in the next four, so horizontal 1 with vertical 2 is stored as 1 +
  /// 2*16 = 33.
  /// </summary>
  public class DText : SIM_SceneListItem
  {
    protected PointInfo ptStart;
    protected int nAlign;
    protected DString strText;
    /// <summary>
    /// Zero means no height of its own; painting then keeps the style's font height, and GetHeight
    /// falls back to the style or to 1.
    /// </summary>
    protected int nHeight;
    protected int nAngle;
    protected DTextStyle pStyle;
    protected Color crBack = Colors.Transparent;

    /// <summary>
    /// Starts with no alignment, height or angle, the scene's "STANDARD" style and an empty string
    /// on the current heap; ptStart is left at its default.
    /// </summary>
    public DText(SIM_Scene img)
    {
      nAlign = 0;
      nHeight = 0;
      nAngle = 0;
      pStyle = img.GetTextStyle("STANDARD");
      crBack = Colors.Transparent;
      strText = new DString(DHeapUnitUnit.curHeap, string.Empty);
    }

    public static DText Create2(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, PointInfo a_rpi, int a_nHeight, int a_nAngle, int a_nAlign, Color a_crBack)
    {
      return new DText(a_pLay, a_szText, a_pStyle, a_rpi, a_nHeight, a_nAngle, a_nAlign, a_crBack);
    }

    public DText(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, PointInfo a_rpi, int a_nHeight, int a_nAngle, int a_nAlign, Color a_crBack)
    {
      ptStart = a_rpi;
      nAlign = a_nAlign;
      nHeight = a_nHeight;
      nAngle = a_nAngle;
      pStyle = a_pStyle;
      strText = new DString(DHeapUnitUnit.curHeap, a_szText);
      pLayer = a_pLay;
      crBack = a_crBack;
    }

    /// <summary>
    /// Empty text paints nothing and returns false. Otherwise the style's font settings are loaded
    /// first, and this entity's height (only if positive), angle, alignment and colors are then
    /// laid over them.
    /// </summary>
    public override bool Paint(SIM_Canvas canv)
    {
      if (strText.length() == 0)
      {
        return false;
      }
      DFontDefn a = new DFontDefn();
      if (pStyle != null)
      {
        pStyle.GetFontDefn(ref a);
      }
      if (nHeight > 0)
      {
        a.nHeight = nHeight;
      }
      a.nAngle = nAngle;
      a.nAlign = nAlign;
      a.crColor = GetColor();
      a.crBkColor = crBack;
      bool result = canv.Text(ref ptStart, strText.Data(), ref a);
      a = null;
      return result;
    }

    /// <summary>
    /// Copies the start point into a one-element array so the translator changes the copy and not
    /// ptStart. Height goes through TranslateRadius and the angle through TranslateAngle, so text
    /// scales and turns with the view. No background color is set on this path.
    /// </summary>
    public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
    {
      PointInfo[] array = new PointInfo[1];
      if (strText.length() == 0)
      {
        return false;
      }
      DFontDefn a = new DFontDefn();
      if (pStyle != null)
      {
        pStyle.GetFontDefn(ref a);
      }
      if (nHeight > 0)
      {
        a.nHeight = nHeight;
      }
      a.nAngle = nAngle;
      a.nAlign = nAlign;
      array[0] = ptStart;
      rTrans.TranslatePoints(ref array, 1);
      rTrans.TranslateRadius(ref a.nHeight);
      rTrans.TranslateAngle(ref a.nAngle);
      a.crColor = GetColor();
      bool result = canv.Text(ref array[0], strText.Data(), ref a);
      a = null;
      return result;
    }

    public override void Translate(ref PointInfo pi)
    {
      ptStart.x += pi.x;
      ptStart.y += pi.y;
    }

    /// <summary>
    /// Writes insertion point, height and rotation in DXF TEXT groups. Height is divided by the
    /// precision multiplier like the coordinates, while the angle is written as stored.
    /// </summary>
    public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
    {
      DXFWriteClassLayCol(dfile);
      dfile.WriteCode(10);
      dfile.WriteFloat((double)ptStart.x / (double)img.GetPrecMult());
      dfile.WriteCode(20);
      dfile.WriteFloat((double)ptStart.y / (double)img.GetPrecMult());
      dfile.WriteCode(30);
      dfile.WriteFloat(0.0);
      dfile.WriteCode(40);
      dfile.WriteFloat((double)nHeight / (double)img.GetPrecMult());
      dfile.WriteCode(1);
      dfile.WriteString(strText.Data());
      dfile.WriteCode(50);
      dfile.WriteFloat(nAngle);
      if (pStyle != null)
      {
        dfile.WriteCode(7);
        dfile.WriteString(pStyle.GetName());
      }
      // Splits nAlign back into its two codes: for 33, group 72 gets 33 & 0xF = 1 and group 73
      // gets 33 / 16 = 2.
      dfile.WriteCode(72);
      dfile.WriteInt(nAlign & 0xF);
      dfile.WriteCode(73);
      dfile.WriteInt(nAlign / 16);
      // The alignment point (11/21/31) is written only when some justification is set, and it
      // reuses the insertion point.
      if (nAlign > 0)
      {
        dfile.WriteCode(11);
        dfile.WriteFloat((double)ptStart.x / (double)img.GetPrecMult());
        dfile.WriteCode(21);
        // Undoes the downward shift ProcessData applies on group 21 for horizontal code 4 or
        // vertical code 2. With height 10 and a stored y of 95, the file gets 100 before scaling.
        dfile.WriteFloat((double)(ptStart.y + ((((nAlign & 0xF) == 4) || ((nAlign & 0xF0) == 32)) ? GetHeight() / 2 : 0)) / (double)img.GetPrecMult());
        dfile.WriteCode(31);
        dfile.WriteFloat(0.0);
      }
      return true;
    }

    public override string GetClass()
    {
      return "TEXT";
    }

    public override char GetEntType()
    {
      return 't';
    }

    /// <summary>
    /// Fills fields from one DXF group per call, so a result can depend on the order in which
    /// groups arrive. Unhandled groups are ignored and not passed to the base class.
    /// </summary>
    public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
      switch (nGroup)
      {
      case 10:
        ptStart.x = varnt.GetIntWithPrecision(img.GetPrec());
        break;
      // The alignment point's x replaces the insertion x read from group 10, so whichever arrives
      // later wins.
      case 11:
        ptStart.x = varnt.GetIntWithPrecision(img.GetPrec());
        break;
      case 20:
        ptStart.y = varnt.GetIntWithPrecision(img.GetPrec());
        break;
      // The vertical shift here uses the current nAlign and GetHeight(). Groups 40, 72 and 73
      // therefore have to be read before group 21, or the shift uses stale values. Example: height
      // 10, vertical code 2, y 100 gives a stored y of 95.
      case 21:
        ptStart.y = varnt.GetIntWithPrecision(img.GetPrec());
        if ((nAlign & 0xF) == 4)
        {
          ptStart.y -= GetHeight() / 2;
        }
        else if ((nAlign & 0xF0) == 32)
        {
          ptStart.y -= GetHeight() / 2;
        }
        break;
      case 40:
        nHeight = varnt.GetIntWithPrecision(img.GetPrec());
        break;
      case 1:
        strText.SetStr(img.GetHeap(), varnt.szBuffer);
        break;
      case 50:
        nAngle = varnt.GetInt();
        break;
      case 7:
        pStyle = img.GetTextStyle(varnt.szBuffer);
        break;
      // Replaces only the low nibble, keeping any vertical code already read. A value above 15
      // would spill into the vertical bits.
      case 72:
        nAlign = (nAlign & 0xFFF0) + varnt.GetInt();
        break;
      // Groups 73 and 74 both set the vertical code in bits 4 to 7 and keep the horizontal nibble;
      // for example, 3 becomes 48.
      case 73:
      case 74:
        nAlign = (nAlign & 0xFF0F) + varnt.GetInt() * 16;
        break;
      }
    }

    /// <summary>
    /// Uses a rough square box centred on the start point whose half-size is height times character
    /// count. Height 10 with 5 characters widens rri to at least ±50 around ptStart. The rectangle
    /// is only ever grown, so callers must seed it before the first entity.
    /// </summary>
    public override void FindExtents(ref RectInfo rri)
    {
      int num = 0;
      int num2 = 0;
      PointInfo[] array = new PointInfo[2];
      num = strText.length();
      num2 = GetHeight() * num;
      array[0].x = ptStart.x - num2;
      array[0].y = ptStart.y - num2;
      array[1].x = ptStart.x + num2;
      array[1].y = ptStart.y + num2;
      if (rri.L > array[0].x)
      {
        rri.L = array[0].x;
      }
      if (rri.b > array[0].y)
      {
        rri.b = array[0].y;
      }
      if (rri.r < array[1].x)
      {
        rri.r = array[1].x;
      }
      if (rri.t < array[1].y)
      {
        rri.t = array[1].y;
      }
    }

    /// <summary>
    /// Returns a height that is always at least 1: the entity's own height if positive, else the
    /// style's if positive, else 1.
    /// </summary>
    public int GetHeight()
    {
      if (nHeight > 0)
      {
        return nHeight;
      }
      if (pStyle != null && pStyle.GetHeight() > 0)
      {
        return pStyle.GetHeight();
      }
      return 1;
    }

    public int GetAngle()
    {
      return nAngle;
    }

    public PointInfo GetInsertPt()
    {
      return ptStart;
    }

    public DTextStyle GetStyle()
    {
      return pStyle;
    }

    /// <summary>
    /// The field order here (base, point, alignment, height, angle, text, style name) must match
    /// ReadBinary exactly. The style name is read from pStyle without a null check.
    /// </summary>
    public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
    {
      base.WriteBinary(img, pFile);
      pFile.WriteStruct(ptStart);
      pFile.WriteSmallInt(nAlign);
      img.Write16or32(pFile, ref nHeight);
      pFile.WriteSmallInt(nAngle);
      pFile.WriteString(strText.Data(), strText.length());
      pFile.WriteStr(pStyle.GetName());
    }

    public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
    {
      string text = string.Empty;
      base.ReadBinary(img, pFile);
      img.ReadPoints(pFile, out ptStart);
      pFile.ReadSmallInt(ref nAlign);
      img.Read16or32(pFile, ref nHeight);
      pFile.ReadSmallInt(ref nAngle);
      pFile.ReadDString(ref strText, img.GetHeap());
      // The style is looked up only when a non-empty name was read; otherwise the one set by the
      // constructor stays.
      if (pFile.ReadString(ref text) > 0)
      {
        pStyle = img.GetTextStyle(text);
      }
    }
  }

  /// <summary>
  /// Circle entity with outline width and optional fill. A fill with zero alpha (Transparent) means
  /// no fill.
  /// </summary>
  public class DCircle : SIM_SceneListItem
  {
    protected PointInfo ptCenter;
    protected int nRadius;
    protected int nWidth;
    protected Color crFillColor = Colors.Transparent;

    public DCircle()
    {
      nRadius = 0;
      nWidth = 0;
      crFillColor = Colors.Transparent;
    }

    public static DCircle Create2(DLayer pLay, PointInfo rPI, int nRad, int nWid, int crFill)
    {
      return new DCircle(pLay, rPI, nRad, nWid, crFill);
    }

    public DCircle(DLayer pLay, PointInfo rPI, int nRad, int nWid, int crFill)
    {
      ptCenter = rPI;
      nRadius = nRad;
      nWidth = nWid;
      // A negative fill value means no fill; any other value is converted as a packed color.
      if (crFill < 0)
      {
        crFillColor = Colors.Transparent;
      }
      else
      {
        crFillColor = DelphiFunctions.IntToColor(crFill);
      }
      pLayer = pLay;
    }

    public override bool Paint(SIM_Canvas canv)
    {
      return canv.Circle(ref ptCenter, nRadius, nWidth, DelphiFunctions.IntToColor(GetColor()), crFillColor);
    }

    /// <summary>
    /// Translated painting passes an outline width of 0 instead of nWidth, and only the center and
    /// radius are transformed.
    /// </summary>
    public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
    {
      PointInfo[] array = new PointInfo[1];
      int radius = 0;
      array[0] = ptCenter;
      radius = nRadius;
      rTrans.TranslatePoints(ref array, 1);
      rTrans.TranslateRadius(ref radius);
      return canv.Circle(ref array[0], radius, 0, DelphiFunctions.IntToColor(GetColor()), crFillColor);
    }

    /// <summary>
    /// Grows rri to cover the bounding square of the circle. Center (10,10) with radius 5 extends
    /// it to at least 5..15 on both axes.
    /// </summary>
    public override void FindExtents(ref RectInfo rri)
    {
      if (rri.L > ptCenter.x - nRadius)
      {
        rri.L = ptCenter.x - nRadius;
      }
      if (rri.b > ptCenter.y - nRadius)
      {
        rri.b = ptCenter.y - nRadius;
      }
      if (rri.r < ptCenter.x + nRadius)
      {
        rri.r = ptCenter.x + nRadius;
      }
      if (rri.t < ptCenter.y + nRadius)
      {
        rri.t = ptCenter.y + nRadius;
      }
    }

    public override void Translate(ref PointInfo pi)
    {
      ptCenter.x += pi.x;
      ptCenter.y += pi.y;
    }

    /// <summary>
    /// Writes only center and radius; width and fill are not part of the DXF output.
    /// </summary>
    public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
    {
      DXFWriteClassLayCol(dfile);
      dfile.WriteCode(10);
      dfile.WriteFloat((double)ptCenter.x / (double)img.GetPrecMult());
      dfile.WriteCode(20);
      dfile.WriteFloat((double)ptCenter.y / (double)img.GetPrecMult());
      dfile.WriteCode(30);
      dfile.WriteFloat(0.0);
      dfile.WriteCode(40);
      dfile.WriteFloat((double)nRadius / (double)img.GetPrecMult());
      return true;
    }

    public override string GetClass()
    {
      return "CIRCLE";
    }

    public override char GetEntType()
    {
      return 'c';
    }

    public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
      switch (nGroup)
      {
      case 10:
        ptCenter.x = varnt.GetIntWithPrecision(img.GetPrec());
        break;
      case 20:
        ptCenter.y = varnt.GetIntWithPrecision(img.GetPrec());
        break;
      case 40:
        nRadius = varnt.GetIntWithPrecision(img.GetPrec());
        break;
      }
    }

    /// <summary>
    /// A radius above 32000 writes nothing, not even the base record, so such a circle is left out
    /// of the binary file.
    /// </summary>
    public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
    {
      if (nRadius <= 32000)
      {
        base.WriteBinary(img, pFile);
        pFile.WriteStruct(ptCenter);
        img.Write16or32(pFile, ref nRadius);
        // Stores the fill as one int: -1 for transparent, otherwise red in the low byte, green in
        // the next and blue above, so pure red is 255.
        pFile.WriteStruct(crFillColor.A == 0 ? -1 : (crFillColor.B << 16) + (crFillColor.G << 8) + crFillColor.R);
      }
    }

    public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
    {
      base.ReadBinary(img, pFile);
      img.ReadPoints(pFile, out ptCenter);
      img.Read16or32(pFile, ref nRadius);
      byte[] value = null;
      pFile.Read(ref value, 4);
      // A negative stored value, which includes the -1 WriteBinary uses, reads back as
      // transparent.
      if (BitConverter.ToInt32(value, 0) < 0)
      {
        crFillColor = Colors.Transparent;
      }
      else
      {
        crFillColor = DelphiFunctions.IntToColor(BitConverter.ToInt32(value, 0));
      }
    }
  }

  /// <summary>
  /// Arc entity that reuses DCircle's center and radius and holds its two end points in pts. The
  /// arc's geometry is defined by these points, not by stored angles.
  /// </summary>
  public class DArc : DCircle
  {
    /// <summary>
    /// Start and end points of the arc, in the same integer units as ptCenter.
    /// </summary>
    public PointInfo[] pts = new PointInfo[2];

    public DArc()
    {
      nWidth = 0;
    }

    public static DArc Create2(DLayer pLay, int rad, int wid, PointInfo ptCent, PointInfo pt1, PointInfo pt2)
    {
      return new DArc(pLay, rad, wid, ptCent, pt1, pt2);
    }

    public DArc(DLayer pLay, int rad, int wid, PointInfo ptCent, PointInfo pt1, PointInfo pt2)
    {
      nWidth = wid;
      nRadius = rad;
      pLayer = pLay;
      ptCenter = ptCent;
      pts[0] = pt1;
      pts[1] = pt2;
    }

    public override bool Paint(SIM_Canvas canv)
    {
      return canv.Arc(ref ptCenter, nRadius, nWidth, DelphiFunctions.IntToColor(GetColor()), pts);
    }

    /// <summary>
    /// Transforms copies of center, end points, radius and width, so drawing in view space leaves
    /// the stored arc unchanged.
    /// </summary>
    public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
    {
      PointInfo[] array = new PointInfo[1];
      PointInfo[] array2 = new PointInfo[2];
      int num = 0;
      int num2 = 0;
      array[0] = ptCenter;
      array2[0] = pts[0];
      array2[1] = pts[1];
      num = nRadius;
      num2 = nWidth;
      rTrans.TranslatePoints(ref array, 1);
      rTrans.TranslatePoints(ref array2, 2);
      rTrans.TranslateRadius(ref num);
      rTrans.TranslateRadius(ref num2);
      return canv.Arc(ref array[0], num, num2, DelphiFunctions.IntToColor(GetColor()), array2);
    }

    /// <summary>
    /// Moves the center and both end points by the same offset, so radius and angles stay the same.
    /// </summary>
    public override void Translate(ref PointInfo pi)
    {
      ptCenter.x += pi.x;
      ptCenter.y += pi.y;
      pts[0].x += pi.x;
      pts[0].y += pi.y;
      pts[1].x += pi.x;
      pts[1].y += pi.y;
    }

    public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
    {
      double num = 0.0;
      DXFWriteClassLayCol(dfile);
      dfile.WriteCode(10);
      dfile.WriteFloat((double)ptCenter.x / (double)img.GetPrecMult());
      dfile.WriteCode(20);
      dfile.WriteFloat((double)ptCenter.y / (double)img.GetPrecMult());
      dfile.WriteCode(30);
      dfile.WriteFloat(0.0);
      dfile.WriteCode(40);
      dfile.WriteFloat((double)nRadius / (double)img.GetPrecMult());
      // Turns each end point into a DXF angle by taking ArcTangent of its offset from the center
      // and multiplying by 180/3.1416.
      num = linecalc6Unit.ArcTangent(pts[0].y - ptCenter.y, pts[0].x - ptCenter.x) * 180.0 / 3.1416;
      dfile.WriteCode(50);
      dfile.WriteFloat(num);
      num = linecalc6Unit.ArcTangent(pts[1].y - ptCenter.y, pts[1].x - ptCenter.x) * 180.0 / 3.1416;
      dfile.WriteCode(51);
      dfile.WriteFloat(num);
      return true;
    }

    public override string GetClass()
    {
      return "ARC";
    }

    public override char GetEntType()
    {
      return 'a';
    }

    /// <summary>
    /// Angles become end points at the current radius from the current center. Groups 10, 20 and
    /// 40, which DCircle handles, must therefore come before 50 and 51. Example: center (0,0),
    /// radius 100 and 90 degrees give pts[0] = (0,100).
    /// </summary>
    public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
      double radian = 0.0;
      switch (nGroup)
      {
      case 50:
        radian = varnt.GetDouble() * 3.1416 / 180.0;
        pts[0].x = ptCenter.x + (int)Math.Round(Convert.ToDouble((double)nRadius * Math.Cos(radian)), MidpointRounding.ToEven);
        pts[0].y = ptCenter.y + (int)Math.Round(Convert.ToDouble((double)nRadius * Math.Sin(radian)), MidpointRounding.ToEven);
        break;
      case 51:
        radian = varnt.GetDouble() * 3.1416 / 180.0;
        pts[1].x = ptCenter.x + (int)Math.Round(Convert.ToDouble((double)nRadius * Math.Cos(radian)), MidpointRounding.ToEven);
        pts[1].y = ptCenter.y + (int)Math.Round(Convert.ToDouble((double)nRadius * Math.Sin(radian)), MidpointRounding.ToEven);
        break;
      default:
        base.ProcessData(img, dfile, nGroup, varnt);
        break;
      }
    }

    /// <summary>
    /// Skips the whole record for large radii, as DCircle does. The base call writes center, radius
    /// and fill, and the two end points follow.
    /// </summary>
    public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
    {
      if (nRadius > 32000)
      {
        return;
      }
      base.WriteBinary(img, pFile);
      PointInfo[] array = pts;
      for (int i = 0; i < array.Length; i++)
      {
        PointInfo pi = array[i];
        pFile.WriteStruct(pi);
      }
    }

    /// <summary>
    /// DCircle.ReadBinary reads center, radius and fill first, so the two points read here line up
    /// with what WriteBinary wrote after them.
    /// </summary>
    public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
    {
      base.ReadBinary(img, pFile);
      img.ReadPoints(pFile, out pts, 2);
    }
  }

  /// <summary>
  /// Cubic Bezier curve made of four control points in pts and a line width.
  /// </summary>
  public class DBezier : SIM_SceneListItem
  {
    public int nWidth;

    public PointInfo[] pts = new PointInfo[4];

    public DBezier()
    {
      nWidth = 0;
    }

    public static DBezier Create2(DLayer pLay, int wid, PointInfo[] a_pts)
    {
      return new DBezier(pLay, wid, a_pts);
    }

    /// <summary>
    /// Copies only the first four entries of a_pts, so the caller's array must hold at least four
    /// points.
    /// </summary>
    public DBezier(DLayer pLay, int wid, PointInfo[] a_pts)
    {
      nWidth = wid;
      pts[0] = a_pts[0];
      pts[1] = a_pts[1];
      pts[2] = a_pts[2];
      pts[3] = a_pts[3];
      pLayer = pLay;
    }

    public override bool Paint(SIM_Canvas canv)
    {
      return canv.Bezier(pts, nWidth, DelphiFunctions.IntToColor(GetColor()));
    }

    /// <summary>
    /// Transforms copies of the four control points and of the width, leaving the stored curve
    /// unchanged.
    /// </summary>
    public override bool PaintTrans(SIM_Canvas canv, DTranslator rTrans)
    {
      PointInfo[] array = new PointInfo[5];
      int num = 0;
      array[0] = pts[0];
      array[1] = pts[1];
      array[2] = pts[2];
      array[3] = pts[3];
      num = nWidth;
      rTrans.TranslatePoints(ref array, 4);
      rTrans.TranslateRadius(ref num);
      return canv.Bezier(array, num, DelphiFunctions.IntToColor(GetColor()));
    }

    public override void Translate(ref PointInfo pi)
    {
      pts[0].x += pi.x;
      pts[0].y += pi.y;
      pts[1].x += pi.x;
      pts[1].y += pi.y;
      pts[2].x += pi.x;
      pts[2].y += pi.y;
      pts[3].x += pi.x;
      pts[3].y += pi.y;
    }

    /// <summary>
    /// Writes the four control points as groups 10..13, 20..23 and 30..33, with z always 0, and
    /// then the width as group 40, all divided by the precision multiplier.
    /// </summary>
    public override bool DXFWrite(SIM_BackScene img, DDXFFile dfile)
    {
      DXFWriteClassLayCol(dfile);
      dfile.WriteCode(10);
      dfile.WriteFloat((double)pts[0].x / (double)img.GetPrecMult());
      dfile.WriteCode(20);
      dfile.WriteFloat((double)pts[0].y / (double)img.GetPrecMult());
      dfile.WriteCode(30);
      dfile.WriteFloat(0.0);
      dfile.WriteCode(11);
      dfile.WriteFloat((double)pts[1].x / (double)img.GetPrecMult());
      dfile.WriteCode(21);
      dfile.WriteFloat((double)pts[1].y / (double)img.GetPrecMult());
      dfile.WriteCode(31);
      dfile.WriteFloat(0.0);
      dfile.WriteCode(12);
      dfile.WriteFloat((double)pts[2].x / (double)img.GetPrecMult());
      dfile.WriteCode(22);
      dfile.WriteFloat((double)pts[2].y / (double)img.GetPrecMult());
      dfile.WriteCode(32);
      dfile.WriteFloat(0.0);
      dfile.WriteCode(13);
      dfile.WriteFloat((double)pts[3].x / (double)img.GetPrecMult());
      dfile.WriteCode(23);
      dfile.WriteFloat((double)pts[3].y / (double)img.GetPrecMult());
      dfile.WriteCode(33);
      dfile.WriteFloat(0.0);
      dfile.WriteCode(40);
      dfile.WriteFloat((double)nWidth / (double)img.GetPrecMult());
      return true;
    }

    public override string GetClass()
    {
      return "BEZIER";
    }

    public override char GetEntType()
    {
      return 'B';
    }

    /// <summary>
    /// Maps the group number to a control point index by subtracting 10 or 20, so group 12 sets
    /// pts[2].x and group 23 sets pts[3].y. Any other group except 40 goes to the base class.
    /// </summary>
    public override void ProcessData(SIM_BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
      if (nGroup >= 10 && nGroup <= 13)
      {
        pts[nGroup - 10].x = varnt.GetIntWithPrecision(img.GetPrec());
      }
      else if (nGroup >= 20 && nGroup <= 23)
      {
        pts[nGroup - 20].y = varnt.GetIntWithPrecision(img.GetPrec());
      }
      else if (nGroup == 40)
      {
        nWidth = varnt.GetIntWithPrecision(img.GetPrec());
      }
      else
      {
        base.ProcessData(img, dfile, nGroup, varnt);
      }
    }

    /// <summary>
    /// Writes the base record, the four points in order and then the width as a raw struct.
    /// ReadBinary reads the width back as four bytes.
    /// </summary>
    public override void WriteBinary(SIM_Scene img, DBufferedFile pFile)
    {
      base.WriteBinary(img, pFile);
      PointInfo[] array = pts;
      for (int i = 0; i < array.Length; i++)
      {
        PointInfo pi = array[i];
        pFile.WriteStruct(pi);
      }
      pFile.WriteStruct(nWidth);
    }

    /// <summary>
    /// Reads exactly four points and then four bytes for the width, mirroring WriteBinary's order.
    /// </summary>
    public override void ReadBinary(SIM_Scene img, DBufferedFile pFile)
    {
      base.ReadBinary(img, pFile);
      img.ReadPoints(pFile, out pts, 4);
      byte[] value = null;
      pFile.Read(ref value, 4);
      nWidth = BitConverter.ToInt32(value, 0);
    }
  }
}

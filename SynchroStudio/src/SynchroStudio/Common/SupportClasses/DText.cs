/*
 * Drawing entities for a scene: single-line text with its text style, a filled four-corner solid,
 * and a polyline vertex. Each is a SceneListItem that paints itself directly or through a
 * DTranslator, widens an extents rectangle, moves and scales its integer coordinates, and
 * round-trips through both DXF group codes and a binary scene file. DXF import passes one group
 * code at a time to ProcessData, so each entity builds itself field by field, while DXF export
 * divides stored integers by the scene's precision multiplier. DText takes its font name, size,
 * italic and bold from its DTextStyle and packs two alignment codes into one int. In each class,
 * WriteBinary and ReadBinary must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using SynchroStudio.Common;
using SynchroStudio.Common.Structs;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses;
/// <summary>
/// Summary description for DText.
/// </summary>
public class DText : SceneListItem
{
    #region Fields
    /// <summary>
    /// Insertion point in integer scene units. For aligned text read from DXF, this is the
    /// alignment point lowered by half the height in the centred cases (see ProcessData group 21).
    /// </summary>
    protected SynchroStudioCore.Common.SupportClasses.PointInfo ptStart;
    /// <summary>
    /// Packed alignment: bits 0-3 hold the horizontal code (DXF group 72) and bits 4-7 the vertical
    /// code (groups 73/74), so 0x21 means vertical 2 and horizontal 1.
    /// </summary>
    protected int nAlign;
    protected int nAngle;
    /// <summary>
    /// Explicit text height; zero or less means the style height is used instead, see GetHeight.
    /// </summary>
    protected int nHeight;
    /// <summary>
    /// May be null; painting then keeps the default font definition and DXF export leaves out group
    /// 7.
    /// </summary>
    protected DTextStyle pStyle;
    protected SynchroStudioCore.Common.SupportClasses.DString strText;
    /// <summary>
    /// Background colour handed to the canvas by Paint; transparent unless the full constructor
    /// supplies another.
    /// </summary>
    protected SynchroStudioCore.Common.SynchroColor crBack = SynchroStudioCore.Common.SynchroColor.Transparent;
    #endregion

    #region Constructors and Destructors
    /// <summary>
    /// Starts with empty text and the scene's style named STANDARD; the insertion point keeps its
    /// default value and no layer is assigned here.
    /// </summary>
    public DText(Scene img)
    {
        nAlign = 0;
        nHeight = 0;
        nAngle = 0;
        pStyle = (SynchroStudio.Common.SupportClasses.DTextStyle)img.GetTextStyle("STANDARD");
        crBack = SynchroStudioCore.Common.SynchroColor.Transparent;
        strText = new SynchroStudioCore.Common.SupportClasses.DString(string.Empty);
    }

    public DText(DLayer a_pLay, string a_szText, SynchroStudio.Common.SupportClasses.DTextStyle a_pStyle, SynchroStudioCore.Common.SupportClasses.PointInfo a_rpi, int a_nHeight, int a_nAngle, int a_nAlign, SynchroStudioCore.Common.SynchroColor a_crBack)
    {

        ptStart = a_rpi;
        nAlign = a_nAlign;
        nHeight = a_nHeight;
        nAngle = a_nAngle;
        pStyle = a_pStyle;
        strText = new SynchroStudioCore.Common.SupportClasses.DString(a_szText);
        pLayer = a_pLay;
        crBack = a_crBack;
    }

    public static DText Create2(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, SynchroStudioCore.Common.SupportClasses.PointInfo a_rpi, int a_nHeight, int a_nAngle, int a_nAlign, SynchroStudioCore.Common.SynchroColor a_crBack)
    {
        return new DText(a_pLay, a_szText, a_pStyle, a_rpi, a_nHeight, a_nAngle, a_nAlign, a_crBack);
    }
    #endregion


    public override bool Paint(SimCanvas canv)
    {
        // Empty text draws nothing and reports false.
        if (strText.length() == 0)
            return false;
        D2DFontDefn font = new D2DFontDefn();
        if (pStyle != null)
            pStyle.GetFontDefn(ref font);
        if (nHeight > 0)
            font.nHeight = nHeight;
        font.nAngle = nAngle;
        font.nAlign = nAlign;
        font.crColor = GetColor();
        font.crBkColor = crBack;
        // ptStart is passed by reference, so the canvas gets the stored field itself and not a
        // copy.
        bool bret = canv.Text(ref ptStart, strText.Data(), ref font);
        font = null;
        return bret;
    }

    public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
    {
        SynchroStudio.Graphics.D2DFontDefn font;
        SynchroStudioCore.Common.SupportClasses.PointInfo[] start;
        if (strText.length() == 0)
            return false;
        font = new D2DFontDefn();
        if (pStyle != null)
            pStyle.GetFontDefn(ref font);
        if (nHeight > 0)
            font.nHeight = nHeight;
        font.nAngle = nAngle;
        font.nAlign = nAlign;
        // The start point is copied into a one-element array, so TranslatePoints converts the copy
        // and ptStart keeps its scene coordinates.
        start = new SynchroStudioCore.Common.SupportClasses.PointInfo[1];
        start[0] = ptStart;
        rTrans.TranslatePoints(ref start, 1);
        // Height and angle also go through the translator, so the text scales and rotates with the
        // view.
        rTrans.TranslateRadius(ref font.nHeight);
        rTrans.TranslateAngle(ref font.nAngle);
        font.crColor = GetColor();
        bool bret = canv.Text(ref start[0], strText.Data(), ref font);
        font = null;

        return bret;
    }

    public override void Translate(SynchroStudioCore.Common.SupportClasses.PointInfo pi)
    {
        // Only the insertion point moves; height and angle are unaffected.
        ptStart.x += pi.x;
        ptStart.y += pi.y;
    }

    public override void Scale(double scale)
    {
        // Integer casts truncate toward zero: x = 15 with scale 0.5 becomes 7, and a height of 3
        // scaled by 0.3 becomes 0, after which GetHeight falls back to the style height.
        ptStart.x = (int)(ptStart.x * scale);
        ptStart.y = (int)(ptStart.y * scale);
        nHeight = (int)(nHeight * scale);
    }

    public override bool DXFWrite(BackScene img, DDXFFile dfile)
    {
        // Writes the class, layer and colour header first, then the insertion point as groups
        // 10/20/30 in drawing units (stored value divided by the precision multiplier).
        DXFWriteClassLayCol(dfile);
        dfile.WriteCode(10);
        dfile.WriteFloat(((double)(ptStart.x) / (double)(img.GetPrecMult())));
        dfile.WriteCode(20);
        dfile.WriteFloat(((double)(ptStart.y) / (double)(img.GetPrecMult())));
        dfile.WriteCode(30);
        dfile.WriteFloat(0);

        dfile.WriteCode(40);
        dfile.WriteFloat(((double)(nHeight) / (double)(img.GetPrecMult())));
        dfile.WriteCode(1);
        dfile.WriteString(strText.Data());
        dfile.WriteCode(50);
        // The angle is written as stored, without the precision division applied to lengths.
        dfile.WriteFloat(nAngle);

        if (pStyle != null)
        {
            dfile.WriteCode(7);
            dfile.WriteString(pStyle.GetName());
        }

        // Unpacks nAlign: 0x21 writes group 72 = 1 and group 73 = 2.
        dfile.WriteCode(72);
        dfile.WriteInt((nAlign & 15));
        dfile.WriteCode(73);
        dfile.WriteInt(nAlign / 16);

        // The alignment point goes out only for non-default alignment. Its y is raised by half of
        // GetHeight when the horizontal code is 4 or the vertical code is 2, which reverses the
        // shift ProcessData applies to group 21; for example, height 10 and y 100 gives 105 before
        // division.
        if (nAlign > 0)
        {
            dfile.WriteCode(11);
            dfile.WriteFloat(((double)(ptStart.x) / (double)(img.GetPrecMult())));
            dfile.WriteCode(21);
            dfile.WriteFloat(((double)(ptStart.y + ((((nAlign & 15) == 4) || ((nAlign & 240) == 32)) ? GetHeight() / 2 : 0)) / (double)(img.GetPrecMult())));
            dfile.WriteCode(31);
            dfile.WriteFloat(0);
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
    /// Applies one DXF group/value pair and ignores unknown codes. Fields are set as each pair
    /// arrives, so the result depends on the order of groups in the file.
    /// </summary>
    public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
        switch (nGroup)
        {
            case 1:
                strText.SetStr(varnt.szBuffer);
                break;
            case 7:
                pStyle = (SynchroStudio.Common.SupportClasses.DTextStyle)img.GetTextStyle(varnt.szBuffer);
                break;
            // Groups 10 and 11 both set x (and 20/21 both set y), so whichever of the start or
            // alignment point comes later in the entity wins.
            case 10:
                ptStart.x = varnt.GetIntWithPrecision(img.GetPrec());
                break;
            case 11:
                ptStart.x = varnt.GetIntWithPrecision(img.GetPrec());
                break;
            case 20:
                ptStart.y = varnt.GetIntWithPrecision(img.GetPrec());
                break;
            // The alignment point's y is lowered by half the height for horizontal code 4 or
            // vertical code 2, using whatever alignment, height and style were read before this
            // group; for example, y 105 with height 10 stores 100.
            case 21:
                ptStart.y = varnt.GetIntWithPrecision(img.GetPrec());
                if ((nAlign & 15) == 4) /* vertic*/
                {
                    ptStart.y -= GetHeight() / 2;
                }
                else
                {
                    if ((nAlign & 240) == 32)
                        ptStart.y -= GetHeight() / 2;
                }
                break;
            case 40:
                nHeight = varnt.GetIntWithPrecision(img.GetPrec());
                break;
            case 50:
                // The angle is truncated to an int, so 45.9 becomes 45.
                nAngle = (int)varnt.GetDouble();
                break;
            case 72:
                // Replaces only the low nibble and keeps the other bits: nAlign 0x20 with value 1
                // gives 0x21.
                nAlign = ((nAlign & 0xfff0) + varnt.GetInt());
                break;
            case 73:
            case 74:
                // Groups 73 and 74 both set bits 4-7 and keep the rest through the 0xff0f mask:
                // nAlign 0x01 with value 3 gives 0x31.
                nAlign = ((nAlign & 0xff0f) + varnt.GetInt() * 16);
                break;
            case 230:
                // A group 230 value of -1 mirrors the text by negating the x read so far; an x
                // group arriving later is not negated.
                if (varnt.GetIntWithPrecision(img.GetPrec()) == -1)
                {
                    ptStart.x = -ptStart.x;
                }
                break;
        }
    }
    /// <summary>
    /// Grows rri to take in a square around the insertion point whose half-side is GetHeight times
    /// the character count, ignoring angle and alignment; height 10 with 5 characters adds ±50. The
    /// rectangle only widens, with b as the minimum y and t as the maximum.
    /// </summary>
    public override void FindExtents(ref RectInfo rri)               /* effects rri */
    {

        int nLen = 0;
        int nSize = 0;
        SynchroStudioCore.Common.SupportClasses.PointInfo[] rPts = new PointInfo[2];
        nLen = strText.length();
        nSize = GetHeight() * nLen;
        rPts[0].x = ptStart.x - nSize;
        rPts[0].y = ptStart.y - nSize;

        rPts[1].x = ptStart.x + nSize;
        rPts[1].y = ptStart.y + nSize;
        if (rri.L > rPts[0].x) rri.L = rPts[0].x;
        if (rri.b > rPts[0].y) rri.b = rPts[0].y;
        if (rri.r < rPts[1].x) rri.r = rPts[1].x;
        if (rri.t < rPts[1].y) rri.t = rPts[1].y;
    }

    public int GetHeight()
    {
        // Falls back from the explicit height to the style height and then to 1, so the result is
        // always positive.
        if (nHeight > 0) return nHeight;
        if ((pStyle != null) && (pStyle.GetHeight() > 0)) return pStyle.GetHeight();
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
    public SynchroStudio.Common.SupportClasses.DTextStyle GetStyle()
    {
        return pStyle;
    }
    /// <summary>
    /// The field order here must match ReadBinary: base data, point, alignment, height through the
    /// scene's Write16or32, angle, text, style name.
    /// </summary>
    public override void WriteBinary(Scene img, SynchroStudioCore.Common.SupportClasses.DBufferedFile pFile)
    {
        base.WriteBinary(img, pFile);
        pFile.WriteStruct(ptStart);
        pFile.WriteSmallInt(nAlign);
        img.Write16or32(pFile, ref nHeight);
        pFile.WriteSmallInt(nAngle);
        pFile.WriteString(strText.Data(), (int)strText.length());
        pFile.WriteStr(pStyle.GetName());
    }

    public override void ReadBinary(Scene img, SynchroStudioCore.Common.SupportClasses.DBufferedFile pFile)
    {
        string szStyle = string.Empty;
        base.ReadBinary(img, pFile);
        pFile.ReadStruct(out ptStart);
        pFile.ReadSmallInt(ref nAlign);
        img.Read16or32(pFile, ref nHeight);
        pFile.ReadSmallInt(ref nAngle);
        pFile.ReadDString(ref strText);
        // The style is looked up only when ReadString returns a positive count; otherwise the
        // style already held stays.
        if (pFile.ReadString(ref szStyle) > 0)
        {
            pStyle = (SynchroStudio.Common.SupportClasses.DTextStyle)img.GetTextStyle(szStyle);
        }
    }

    /// <summary>
    /// Measures text pieces laid end to end as one line and returns one rotated four-corner box per
    /// piece, in the same order. The style supplies only the font name, and fontSize sets the size.
    /// Alignment applies to the whole joined string: offsets are subtracted from textOrigin to find
    /// the run's top-left, which is then rotated about textOrigin by textAngle.
    /// </summary>
    public static IReadOnlyList<DTextBounds> MeasureTextBounds(PointInfo textOrigin, IReadOnlyList<string> text, int fontSize, DTextStyle textStyle, int textAlign, int textAngle)
    {
        D2DFontDefn font = new D2DFontDefn();
        double verticalOffset, horizontalOffset;
        if (textStyle != null)
            textStyle.GetFontDefn(ref font);
        FormattedText ft = new FormattedText(string.Join(string.Empty, text), CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, new Typeface(font.szFontName), fontSize, System.Windows.Media.Brushes.Black, 1);
        double totalWidth = ft.Width;
        double totalHeight = ft.Height;
        // Vertical code from bits 4-7: code 1 shifts by the full height, 2 by half, 3 by nothing,
        // and 0 or any other value by the baseline distance; for example, height 20 with code 2
        // gives 10.
        switch (textAlign & 0xf0)
        {
            case 0x10:
                verticalOffset = totalHeight; break;
            case 0x20:
                verticalOffset = totalHeight / 2; break;
            case 0x30:
                verticalOffset = 0; break;
            default:
                verticalOffset = ft.Baseline; break;
        }
        // Horizontal code from bits 0-3: 1 centres, 2 right-aligns, and 4 centres while replacing
        // the vertical offset with the full height; for example, width 80 with code 1 gives 40.
        switch (textAlign & 0xf)
        {
            case 1:
                horizontalOffset = totalWidth / 2; break;
            case 2:
                horizontalOffset = totalWidth; break;
            case 4:
                horizontalOffset = totalWidth / 2;
                verticalOffset = totalHeight;
                break;
            default:
                horizontalOffset = 0; break;
        }
        PointInfo top_left, top_right, bottom_left, bottom_right;
        top_left = new PointInfo() { x = (int)(textOrigin.x - horizontalOffset), y = (int)(textOrigin.y - verticalOffset) };
        // origin is the rotated top-left of the whole run and becomes the start corner of the
        // first piece.
        PointInfo origin = linecalc6Unit.RotatePoint2D(top_left, textOrigin, textAngle);
        DTextBounds[] rList = new DTextBounds[text.Count];
        double network_width;
        double network_height;
        // Each piece is measured on its own, and an empty list yields an empty array.
        for (int i = 0; i < text.Count; i++)
        {
            string t = text[i];
            FormattedText ft_network = new FormattedText(t, CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, new Typeface(font.szFontName), fontSize, System.Windows.Media.Brushes.Black, 1);

            network_width = ft_network.Width;
            network_height = ft_network.Height;

            top_left = origin;
            // Corners are built unrotated from origin using the piece's width and height,
            // truncated to ints, then rotated about origin. The third corner lies at origin plus
            // width and height, the fourth at origin plus height only.
            top_right = new PointInfo() { x = (int)(origin.x + network_width), y = origin.y };
            top_right = linecalc6Unit.RotatePoint2D(top_right, origin, textAngle);
            bottom_left = new PointInfo() { x = (int)(origin.x + network_width), y = (int)(origin.y + network_height) };
            bottom_left = linecalc6Unit.RotatePoint2D(bottom_left, origin, textAngle);
            bottom_right = new PointInfo() { x = origin.x, y = (int)(origin.y + network_height) };
            bottom_right = linecalc6Unit.RotatePoint2D(bottom_right, origin, textAngle);
            rList[i] = new DTextBounds(top_left, top_right, bottom_left, bottom_right);
            // Chains the pieces: each one starts at Points[1] of the previous bounds, so the run
            // advances piece by piece along the rotated line.
            origin = rList[i].Points[1];
        }
        return rList;
    }
}

/// <summary>
/// Summary description for DTextStyle.
/// </summary>
public class DTextStyle : SceneListItem
{
    #region Fields
    /// <summary>
    /// Style name used for lookup through the scene's GetTextStyle; it is written as DXF group 2
    /// here and as group 7 by DText.
    /// </summary>
    internal SynchroStudioCore.Common.SupportClasses.DString strName;
    /// <summary>
    /// Font face name; DXF import sets it only to arial or times new roman.
    /// </summary>
    internal SynchroStudioCore.Common.SupportClasses.DString strFont;
    /// <summary>
    /// Text height in integer scene units; 0 means the style has no fixed height.
    /// </summary>
    internal int nSize;
    internal bool bItal;
    internal bool bBold;
    #endregion

    #region Constructors and Destructors
    public DTextStyle()
    {
        strName = new SynchroStudioCore.Common.SupportClasses.DString(string.Empty);
        strFont = new SynchroStudioCore.Common.SupportClasses.DString(string.Empty);
        nSize = 0;
        bItal = false;
        bBold = false;
    }
    public DTextStyle(string szName, int nHeight, string szFont, bool a_bItal, bool a_bBold)
    {
        strName = new SynchroStudioCore.Common.SupportClasses.DString(szName);
        strFont = new SynchroStudioCore.Common.SupportClasses.DString(szFont);
        nSize = nHeight;
        bItal = a_bItal;
        bBold = a_bBold;
    }
    #endregion

    #region Methods
    public string GetName()
    {
        return strName.Data();
    }

    public static DTextStyle Create2(string szName, int nHeight, string szFont, bool a_bItal, bool a_bBold)
    {
        return new DTextStyle(szName, nHeight, szFont, a_bItal, a_bBold);
    }
    #endregion

    public override string GetClass()
    {
        return "STYLE";
    }
    public override char GetEntType()
    {
        return 'y';
    }
    /// <summary>
    /// Writes its own 0/STYLE header instead of the layer-and-colour header used by entities.
    /// </summary>
    public override bool DXFWrite(BackScene img, DDXFFile dfile)
    {
        int nOblique = 0;

        dfile.WriteCode(0);
        dfile.WriteString(GetClass());
        dfile.WriteCode(2);
        dfile.WriteString(GetName());
        dfile.WriteCode(70);
        dfile.WriteInt(0);
        dfile.WriteCode(40);
        dfile.WriteFloat(((double)(nSize) / (double)(img.GetPrecMult())));
        dfile.WriteCode(41);
        dfile.WriteFloat(1);
        // Italic is exported as an oblique angle of 10 in group 50; on import, any positive group
        // 50 value sets italic.
        if (bItal)
            nOblique = 10;
        dfile.WriteCode(50);
        dfile.WriteFloat(nOblique);
        dfile.WriteCode(71);
        dfile.WriteInt(0);
        // Group 42 repeats the size, or writes 10 when the style has no fixed size.
        if (nSize != 0)
        {
            dfile.WriteCode(42);
            dfile.WriteFloat(((double)(nSize) / (double)(img.GetPrecMult())));
        }
        else
        {
            dfile.WriteCode(42);
            dfile.WriteFloat(10);
        }
        dfile.WriteCode(3);
        // Font mapping: arial in any case becomes romans, or romand when bold; every other font
        // becomes romanc, or romant when bold.
        if (string.Compare(strFont.Data(), "arial", StringComparison.CurrentCultureIgnoreCase) == 0)
        {
            if (!bBold)
                dfile.WriteString("romans");
            else
                dfile.WriteString("romand");
        }
        else
        {
            if (!bBold)
                dfile.WriteString("romanc");
            else
                dfile.WriteString("romant");
        }
        dfile.WriteCode(4);
        dfile.WriteString(string.Empty);
        return true;
    }

    /// <summary>
    /// Reads one style group; unknown codes are ignored.
    /// </summary>
    public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
        bool bItsRomanT = false;

        switch (nGroup)
        {
            case 2:
                strName.SetStr(varnt.szBuffer);
                break;
            case 3:
                bItsRomanT = false;
                // Maps the font file back: romand sets bold and arial; romant and romanc give
                // times new roman; italict and italicc give times new roman plus italic; any other
                // name gives arial. Bold and italic are only ever set here, never cleared.
                if (string.Compare(varnt.szBuffer, "romand", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    bBold = true;
                }
                else if (string.Compare(varnt.szBuffer, "romant", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    bItsRomanT = true;
                }
                else if (string.Compare(varnt.szBuffer, "italict", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    bItsRomanT = true;
                    bItal = true;
                }
                else if (string.Compare(varnt.szBuffer, "romanc", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    bItsRomanT = true;
                }
                else if (string.Compare(varnt.szBuffer, "italicc", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    bItsRomanT = true;
                    bItal = true;
                }
                if (bItsRomanT)
                {
                    strFont.SetStr("times new roman");
                }
                else
                {
                    strFont.SetStr("arial");
                }
                break;
            case 40:
                nSize = varnt.GetIntWithPrecision(img.GetPrec());
                break;
            case 50:
                // Any positive oblique angle marks the style italic; zero or negative leaves the
                // flag unchanged.
                if (varnt.GetInt() > 0)
                {
                    bItal = true;
                }
                break;
        }
    }

    /// <summary>
    /// Copies all four style properties into the caller's font definition; DText then overrides
    /// height, angle and alignment as needed.
    /// </summary>
    public void GetFontDefn(ref SynchroStudio.Graphics.D2DFontDefn font)
    {
        font.nHeight = nSize;
        font.szFontName = strFont.Data();
        font.bItal = bItal;
        font.bBold = bBold;
    }

    public int GetHeight()
    {
        return nSize;
    }

    /// <summary>
    /// Booleans are stored as small ints 0 or 1, and the field order must match ReadBinary.
    /// </summary>
    public override void WriteBinary(Scene img, SynchroStudioCore.Common.SupportClasses.DBufferedFile pFile)
    {
        base.WriteBinary(img, pFile);
        pFile.WriteString(strName.Data(), (int)strName.length());
        pFile.WriteString(strFont.Data(), (int)strFont.length());
        img.Write16or32(pFile, ref nSize);
        pFile.WriteSmallInt(Convert.ToInt32(bItal));
        pFile.WriteSmallInt(Convert.ToInt32(bBold));
    }

    public override void ReadBinary(Scene img, SynchroStudioCore.Common.SupportClasses.DBufferedFile pFile)
    {
        int tmpInt1 = 0;
        base.ReadBinary(img, pFile);
        pFile.ReadDString(ref strName);
        pFile.ReadDString(ref strFont);
        img.Read16or32(pFile, ref nSize);
        // Any non-zero small int reads back as true.
        pFile.ReadSmallInt(ref tmpInt1);
        bItal = Convert.ToBoolean(tmpInt1);
        pFile.ReadSmallInt(ref tmpInt1);
        bBold = Convert.ToBoolean(tmpInt1);

    }

}

/// <summary>
/// Summary description for DSolid.
/// </summary>
public class DSolid : SceneListItem
{
    /// <summary>
    /// Exactly four corners in integer scene units; the constructor, Translate, Scale and DXFWrite
    /// index all four.
    /// </summary>
    public SynchroStudioCore.Common.SupportClasses.PointInfo[] ptVerts = new SynchroStudioCore.Common.SupportClasses.PointInfo[4];
    public DSolid()
    {
    }

    /// <summary>
    /// Copies the first four points of a_pts, which must hold at least four; since PointInfo is a
    /// value type, later changes to a_pts do not reach the solid.
    /// </summary>
    public DSolid(DLayer pLay, SynchroStudioCore.Common.SupportClasses.PointInfo[] a_pts)
    {
        ptVerts[0] = a_pts[0];
        ptVerts[1] = a_pts[1];
        ptVerts[2] = a_pts[2];
        ptVerts[3] = a_pts[3];

        pLayer = pLay;
    }

    public static DSolid Create2(DLayer pLay, SynchroStudioCore.Common.SupportClasses.PointInfo[] a_pts)
    {
        return new DSolid(pLay, a_pts);
    }

    public override bool Paint(SimCanvas canv)
    {
        return canv.Quad(ptVerts, GetColor().IntToColor());
    }

    public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
    {
        // Works on a copy, so TranslatePoints converts to view coordinates without altering
        // ptVerts.
        SynchroStudioCore.Common.SupportClasses.PointInfo[] pts = new PointInfo[4];

        pts[0].x = this.ptVerts[0].x;
        pts[0].y = this.ptVerts[0].y;
        pts[1].x = this.ptVerts[1].x;
        pts[1].y = this.ptVerts[1].y;
        pts[2].x = this.ptVerts[2].x;
        pts[2].y = this.ptVerts[2].y;
        pts[3].x = this.ptVerts[3].x;
        pts[3].y = this.ptVerts[3].y;

        rTrans.TranslatePoints(ref pts, 4);
        return canv.Quad(pts, GetColor().IntToColor());
    }

    public override void FindExtents(ref RectInfo rri)               /* effects rri */
    {
        int i;
        // Widens rri to cover all four corners, with b/t as the minimum/maximum y.
        for (i = 0; i <= 3; i++)
        {
            if (rri.L > ptVerts[i].x) rri.L = ptVerts[i].x;
            if (rri.b > ptVerts[i].y) rri.b = ptVerts[i].y;
            if (rri.r < ptVerts[i].x) rri.r = ptVerts[i].x;
            if (rri.t < ptVerts[i].y) rri.t = ptVerts[i].y;
        }
    }

    public override void Translate(SynchroStudioCore.Common.SupportClasses.PointInfo pi)
    {
        ptVerts[0].x += pi.x;
        ptVerts[0].y += pi.y;
        ptVerts[1].x += pi.x;
        ptVerts[1].y += pi.y;
        ptVerts[2].x += pi.x;
        ptVerts[2].y += pi.y;
        ptVerts[3].x += pi.x;
        ptVerts[3].y += pi.y;
    }

    public override void Scale(double scale)
    {
        // Each coordinate is truncated toward zero after scaling; for example, -15 by 0.5 gives
        // -7.
        ptVerts[0].x = (int)(ptVerts[0].x * scale);
        ptVerts[0].y = (int)(ptVerts[0].y * scale);
        ptVerts[1].x = (int)(ptVerts[1].x * scale);
        ptVerts[1].y = (int)(ptVerts[1].y * scale);
        ptVerts[2].x = (int)(ptVerts[2].x * scale);
        ptVerts[2].y = (int)(ptVerts[2].y * scale);
        ptVerts[3].x = (int)(ptVerts[3].x * scale);
        ptVerts[3].y = (int)(ptVerts[3].y * scale);
    }

    public override bool DXFWrite(BackScene img, DDXFFile dfile)
    {
        DXFWriteClassLayCol(dfile);

        int i = 0;

        // Corner i goes to groups 10+i, 20+i and 30+i, so the corners come out as 10/20/30 through
        // 13/23/33, with z always 0.
        for (i = 0; i <= 3; i++)
        {
            dfile.WriteCode(10 + i);
            dfile.WriteFloat(((double)(ptVerts[i].x) / (double)(img.GetPrecMult())));
            dfile.WriteCode(20 + i);
            dfile.WriteFloat(((double)(ptVerts[i].y) / (double)(img.GetPrecMult())));
            dfile.WriteCode(30 + i);
            dfile.WriteFloat(0);
        }


        return true;
    }

    public override string GetClass()
    {
        return "SOLID";
    }
    public override char GetEntType()
    {
        return 's';
    }

    public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
        // Groups 10-13 and 20-23 fill x and y of corner nGroup-10 or nGroup-20; for example, group
        // 22 sets the y of the third corner.
        if ((nGroup >= 10 && nGroup <= 13))
        {
            ptVerts[nGroup - 10].x = varnt.GetIntWithPrecision(img.GetPrec());
        }
        else if ((nGroup >= 20 && nGroup <= 23))
        {
            ptVerts[nGroup - 20].y = varnt.GetIntWithPrecision(img.GetPrec());
        }
        else if (nGroup == 230)
        {
            // A group 230 value of -1 negates x of all four corners read so far.
            if (varnt.GetIntWithPrecision(img.GetPrec()) == -1)
            {
                int i;
                for (i = 0; i < ptVerts.Length; i++) ptVerts[i].x = -ptVerts[i].x;
            }
        }
    }

    public override void WriteBinary(Scene img, SynchroStudioCore.Common.SupportClasses.DBufferedFile pFile)
    {
        base.WriteBinary(img, pFile);
        foreach (PointInfo pt in ptVerts) pFile.WriteStruct(pt);
    }

    public override void ReadBinary(Scene img, SynchroStudioCore.Common.SupportClasses.DBufferedFile pFile)
    {
        base.ReadBinary(img, pFile);
        // ReadPoints replaces the whole ptVerts array with four points read from the file.
        img.ReadPoints(pFile, out this.ptVerts, 4);
    }
}

/// <summary>
/// Summary description for DVertex.
/// </summary>
public class DVertex : SceneListItem
{
    #region Fields
    /// <summary>
    /// Vertex position in integer scene units.
    /// </summary>
    public SynchroStudioCore.Common.SupportClasses.PointInfo ptVert;
    /// <summary>
    /// Segment width, exported as both groups 40 and 41 only when positive.
    /// </summary>
    public int nWidth;
    /// <summary>
    /// Bulge held as an integer; DXF export divides it by 10000.0, and zero means no group 42 is
    /// written.
    /// </summary>
    public int nBulge10000;
    #endregion

    #region Constructors and Destructors
    public DVertex()
    {
        nWidth = 0;
        nBulge10000 = 0;
    }
    #endregion

    public override bool DXFWrite(BackScene img, DDXFFile dfile)
    {
        DXFWriteClassLayCol(dfile);
        dfile.WriteCode(10);


        dfile.WriteFloat(((double)(ptVert.x) / (double)(img.GetPrecMult())));
        dfile.WriteCode(20);
        dfile.WriteFloat(((double)(ptVert.y) / (double)(img.GetPrecMult())));
        dfile.WriteCode(30);
        dfile.WriteFloat(0);

        if (nWidth > 0)
        {
            dfile.WriteCode(40);
            dfile.WriteFloat(((double)(nWidth) / (double)(img.GetPrecMult())));
            dfile.WriteCode(41);
            dfile.WriteFloat(((double)(nWidth) / (double)(img.GetPrecMult())));
        }

        if (nBulge10000 != 0)
        {
            dfile.WriteCode(42);
            dfile.WriteFloat(((double)(nBulge10000) / 10000.0));
        }
        return true;
    }

    public override string GetClass()
    {
        return "VERTEX";
    }
    public override char GetEntType()
    {
        return 'v';
    }
    public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
    {
        switch (nGroup)
        {
            case 10:
                ptVert.x = varnt.GetIntWithPrecision(img.GetPrec());
                break;
            case 20:
                ptVert.y = varnt.GetIntWithPrecision(img.GetPrec());
                break;
            case 40:
                nWidth = varnt.GetIntWithPrecision(img.GetPrec());
                break;
            case 42:
                // Read with precision 4; magnitudes below 300 become zero, so nearly straight arcs
                // import as straight segments.
                nBulge10000 = varnt.GetIntWithPrecision(4);
                if (Math.Abs(nBulge10000) < 300) nBulge10000 = 0;
                break;
        }
    }

    public void GetPoint(ref SynchroStudioCore.Common.SupportClasses.PointInfo pt)
    {
        pt = ptVert;
    }

    public int GetBulge10000()
    {
        return nBulge10000;
    }

    public int GetWidth()
    {
        return nWidth;
    }

    public override void FindExtents(ref RectInfo rri)
    {
        if (rri.L > ptVert.x) rri.L = ptVert.x;
        if (rri.b > ptVert.y) rri.b = ptVert.y;
        if (rri.r < ptVert.x) rri.r = ptVert.x;
        if (rri.t < ptVert.y) rri.t = ptVert.y;
    }

    public override void Translate(SynchroStudioCore.Common.SupportClasses.PointInfo pi)
    {
        ptVert.x += pi.x;
        ptVert.y += pi.y;
    }

    public override void Scale(double scale)
    {
        ptVert.x = (int)(ptVert.x * scale);
        ptVert.y = (int)(ptVert.y * scale);
    }

    public override void WriteBinary(Scene img, SynchroStudioCore.Common.SupportClasses.DBufferedFile pFile)
    {
        // Clamps the stored bulge to ±20000 before writing it as a small int, and the field keeps
        // the clamped value afterwards.
        if (nBulge10000 > 20000)
            nBulge10000 = 20000;
        if (nBulge10000 < -20000)
            nBulge10000 = -20000;

        base.WriteBinary(img, pFile);
        pFile.WriteStruct(ptVert);
        img.Write16or32(pFile, ref nWidth);
        pFile.WriteSmallInt(nBulge10000);
    }

    public override void ReadBinary(Scene img, SynchroStudioCore.Common.SupportClasses.DBufferedFile pFile)
    {
        base.ReadBinary(img, pFile);
        img.ReadPoints(pFile, out ptVert);
        img.Read16or32(pFile, ref nWidth);
        pFile.ReadSmallInt(ref nBulge10000);
    }
}

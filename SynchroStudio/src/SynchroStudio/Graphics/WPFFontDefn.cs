/*
 * Holds one text style (name, height, bold, italic, angle, alignment, text and background colour)
 * and compares it with another style to see which parts differ. Only name, weight, slant and
 * height are passed when CreateFont asks the renderer for a text format; angle, alignment and
 * colours are compared separately.
 */
namespace SynchroStudio.Graphics
{
    using System.Windows.Media.TextFormatting;
    using System;
    using SynchroStudio.Common.SupportClasses;

    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Common.Constants;
    using SynchroStudioCore.Common;
    using SharpDX.DirectWrite;

    public class D2DFontDefn
    {

        public bool bBold;
        public bool bItal;
        public string szFontName = string.Empty;
        public int nHeight;
        public int nAngle;
        public int nAlign;
        public int crColor;
        public SynchroColor crBkColor = SynchroColor.Transparent;
        /// <summary>
        /// Bounds the field range copied by Assign.
        /// </summary>
        public int endMark;

        public void Assign(D2DFontDefn rFont)
        {
            // Copies every field from bBold through endMark, so fields added outside that range
            // are not copied.
            DelphiFunctions.FieldsMove(this, rFont, "bBold", "endMark");
        }
        public bool BkColorChanged(D2DFontDefn rFont)
        {
            return crBkColor != rFont.crBkColor;
        }
        public bool ColorChanged(D2DFontDefn rFont)
        {
            return !(crColor == rFont.crColor);
        }
        public bool AlignChanged(D2DFontDefn rFont)
        {
            return !(nAlign == rFont.nAlign);
        }
        /// <summary>
        /// Reports a change in any attribute that shapes the text format; names differing only in
        /// case, such as "Arial" and "arial", count as unchanged.
        /// </summary>
        public bool FontChanged(D2DFontDefn rFont)
        {
            if (nHeight != rFont.nHeight)
                return true;
            if (nAngle != rFont.nAngle)
                return true;
            if (bBold != rFont.bBold)
                return true;
            if (bItal != rFont.bItal)
                return true;
            if (string.Compare(szFontName, rFont.szFontName, System.StringComparison.CurrentCultureIgnoreCase) != 0)
                return true;
            return false;
        }

        public TextFormat CreateFont(Direct2DImage renderer)
        {
            return renderer.GetFont(new FontParameters(szFontName, bBold, bItal, nHeight));
        }
        public D2DFontDefn()
        {
            bBold = false;
            bItal = false;
            szFontName = string.Empty;
            // A default definition is 13 high, unnamed, black and with a transparent background.
            nHeight = 13;
            nAngle = 0;
            nAlign = 0;
            crColor = 0;
            crBkColor = SynchroColor.Transparent;
        }

        public static D2DFontDefn Create2(int a_nHeight, string a_szFont, bool a_bBold, bool a_bItal, int a_nAngle,
            int a_nAlign, SynchroColor a_crCol, SynchroColor a_crBkCol)
        {
            return new D2DFontDefn(a_nHeight,a_szFont,a_bBold, a_bItal, a_nAngle, a_nAlign, a_crCol, a_crBkCol);
        }

        public D2DFontDefn(int a_nHeight, string a_szFont, bool a_bBold, bool a_bItal, int a_nAngle, 
            int a_nAlign, SynchroColor a_crCol, SynchroColor a_crBkCol)
        {
            bBold = a_bBold;
            bItal = a_bItal;
            szFontName = string.Concat(a_szFont);
            nHeight = a_nHeight;
            nAngle = a_nAngle;
            nAlign = a_nAlign;
            // Packs the colour with blue highest and red lowest: R 0x12, G 0x34, B 0x56 gives
            // 0x563412; the alpha channel is dropped.
            crColor =  a_crCol.B << 16 | a_crCol.G << 8 | a_crCol.R ;
            crBkColor = a_crBkCol;
        }
    }
}

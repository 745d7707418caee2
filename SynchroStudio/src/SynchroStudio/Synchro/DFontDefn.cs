/*
 * Holds a font description with its colors and alignment, and supports copying one definition into
 * another. It compares fields in groups, so callers can tell which aspect changed. CreateFont
 * turns the name and the bold and italic flags into a WPF Typeface, and leaves height, angle,
 * alignment and colors out of it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro;

public class DFontDefn
{
	public bool bBold;

	public bool bItal;

	public string szFontName;

	public int nHeight;

	public int nAngle;

	public int nAlign;

	/// <summary>
	/// Packed integer color; the full constructor stores blue in bits 16-23, green in bits 8-15 and
	/// red in bits 0-7.
	/// </summary>
	public int crColor;

	public int endMark;

	public SynchroColor crBkColor = SynchroColor.Transparent;

	public void Assign(DFontDefn rFont)
	{
		DelphiFunctions.FieldsMove(this, rFont, "bBold", "endMark");
		crBkColor = rFont.crBkColor;
	}

	public bool BkColorChanged(DFontDefn rFont)
	{
		return crBkColor != rFont.crBkColor;
	}

	public bool ColorChanged(DFontDefn rFont)
	{
		return crColor != rFont.crColor;
	}

	public bool AlignChanged(DFontDefn rFont)
	{
		return nAlign != rFont.nAlign;
	}

	public bool FontChanged(DFontDefn rFont)
	{
		// Font names are compared ignoring case under the current culture, so names differing only
		// in letter case count as unchanged.
		return nHeight != rFont.nHeight || nAngle != rFont.nAngle || bBold != rFont.bBold || bItal != rFont.bItal || string.Compare(szFontName, rFont.szFontName, StringComparison.CurrentCultureIgnoreCase) != 0;
	}

	public Typeface CreateFont()
	{
		return new Typeface(new FontFamily(szFontName), bItal ? FontStyles.Italic : FontStyles.Normal, bBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);
	}

	public DFontDefn()
	{
		bBold = false;
		bItal = false;
		szFontName = string.Empty;
		nHeight = 13;
		nAngle = 0;
		nAlign = 0;
		crColor = 0;
		crBkColor = SynchroColor.Transparent;
	}

	public static DFontDefn Create2(int a_nHeight, string a_szFont, bool a_bBold, bool a_bItal, int a_nAngle, int a_nAlign, SynchroColor a_crCol, SynchroColor a_crBkCol)
	{
		return new DFontDefn(a_nHeight, a_szFont, a_bBold, a_bItal, a_nAngle, a_nAlign, a_crCol, a_crBkCol);
	}

	public DFontDefn(int a_nHeight, string a_szFont, bool a_bBold, bool a_bItal, int a_nAngle, int a_nAlign, SynchroColor a_crCol, SynchroColor a_crBkCol)
	{
		bBold = a_bBold;
		bItal = a_bItal;
        szFontName = a_szFont;
		nHeight = a_nHeight;
		nAngle = a_nAngle;
		nAlign = a_nAlign;
		// Example: R=255, G=128, B=0 gives 0 << 16 | 128 << 8 | 255 = 33023 (0x0080FF).
		crColor = a_crCol.B << 16 | a_crCol.G << 8 | a_crCol.R;
		crBkColor = a_crBkCol;
	}
}

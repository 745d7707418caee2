using AdditionalClasses;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace CanvasUnit
{
	public class DFontDefn
	{
		public bool bBold;
		/* TRUE if text is bold             */
		public bool bItal;
		/* TRUE if text is italicised       */
		public int nHeight;
		/* Height of font, in virt. coords  */
		public int nAngle;
		/* Angle in decidegs of text        */
		public int nAlign;
		/* Text Align                       */
		public int crColor;
		/* Colour of text                   */
		public int endMark; /*Left this data member as is, since it is the last data member to compare.*/

		public string szFontName = string.Empty;
		public Color crBkColor = Colors.Transparent;

		/*********************************************************/
		public void Assign(DFontDefn rFont)
		{
			// The copy range is named by its first and last fields, bBold and endMark, so new
			// value fields belong between them; the name and background Color lie outside the
			// range and are copied by hand below.
			DelphiFunctions.FieldsMove(this, rFont, nameof(bBold), nameof(endMark));
			szFontName = rFont.szFontName;
			crBkColor = rFont.crBkColor;

			/*Since this is partition data called FONTDEFN, object transfer or blockRead will do the job   */
		}

		public bool BkColorChanged(DFontDefn rFont)
		{
			return (crBkColor != rFont.crBkColor);
		}
		public bool ColorChanged(DFontDefn rFont)
		{
			return (crColor != rFont.crColor);
		}

		public bool AlignChanged(DFontDefn rFont)
		{
			return (nAlign != rFont.nAlign);
		}

		/// <summary>
		/// Only shape attributes count here: colour, background and alignment have their own
		/// checks. Font names are compared ignoring case under the current culture.
		/// </summary>
		public bool FontChanged(DFontDefn rFont)
		{
			if (nHeight != rFont.nHeight) return true;
			if (nAngle != rFont.nAngle) return true;
			if (bBold != rFont.bBold) return true;
			if (bItal != rFont.bItal) return true;
			if (String.Compare(szFontName, rFont.szFontName, StringComparison.CurrentCultureIgnoreCase) != 0) return true;
			return false; /* no differences */
		}

		public void SetTextColor(IntPtr dc)
		{
			External.SetTextColor(dc, crColor);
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
			// Default height is 13 in virtual coordinates, not pixels.
			nHeight = 13;
			nAngle = 0;
			nAlign = 0;
			crColor = 0;
			crBkColor = Colors.Transparent;
		}

		public static DFontDefn Create2(int a_nHeight, string a_szFont, bool a_bBold, bool a_bItal, int a_nAngle, int a_nAlign, Color a_crCol, Color a_crBkCol)
		{
			return new DFontDefn(a_nHeight, a_szFont, a_bBold, a_bItal, a_nAngle, a_nAlign, a_crCol, a_crBkCol);
		}

		public DFontDefn(int a_nHeight, string a_szFont, bool a_bBold, bool a_bItal, int a_nAngle, int a_nAlign, Color a_crCol, Color a_crBkCol)
		{
			/* added for the text annotation font */

			bBold = a_bBold;
			bItal = a_bItal;
			// A null font name is stored as empty so comparisons and CreateFont never see null.
			szFontName = a_szFont ?? string.Empty;
			nHeight = a_nHeight;
			nAngle = a_nAngle;
			nAlign = a_nAlign;
			// Packs the colour as 0x00BBGGRR and drops alpha, e.g. R=255, G=128, B=0 gives
			// 0x0080FF = 33023.
			crColor = (a_crCol.B << 16) + (a_crCol.G << 8) + a_crCol.R;
			crBkColor = a_crBkCol;
		}
	}
}

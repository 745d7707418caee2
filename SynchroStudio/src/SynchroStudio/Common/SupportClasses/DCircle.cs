/*
 * Holds a scene circle with a center, radius, outline width and fill color, and moves it between
 * drawing, DXF text and a binary format. PaintTrans passes center and radius through a translator
 * before drawing, while Paint uses them directly. DXF values are divided by the scene's precision
 * multiplier and read back by ProcessData, and ReadBinary must follow WriteBinary's field order.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class DCircle : SceneListItem
	{
		protected PointInfo ptCenter;
		protected int nRadius;
        protected int nWidth;
        protected System.Windows.Media.Color crFillColor = System.Windows.Media.Colors.Transparent;
		public DCircle() : base() { nRadius = 0; nWidth = 0; crFillColor = System.Windows.Media.Colors.Transparent;  }
		/// <summary>
		/// A negative crFill means no fill, the same rule the binary format uses; other values go
		/// through IntToColor.
		/// </summary>
		public DCircle(DLayer pLay, PointInfo rPI, int nRad, int nWid, int crFill)
		{
			ptCenter = rPI;
			nRadius = nRad;
            nWidth = nWid;
            if (crFill < 0)
                crFillColor = System.Windows.Media.Colors.Transparent;
            else
                crFillColor = crFill.IntToColor();
			pLayer = pLay;
		}
        public static DCircle Create2(DLayer pLay, PointInfo rPI, int nRad, int nWid, int crFill) { return new DCircle(pLay, rPI, nRad, nWid, crFill); }
        public override bool Paint(SimCanvas canv)
		{
			return (canv.Circle(ref ptCenter, nRadius, nWidth, GetColor().IntToColor(), crFillColor));
		}
		public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
		{
			// The center is copied into a one-element array for TranslatePoints, so the stored
			// center and radius stay unchanged; the outline width is passed as 0.
			PointInfo[] pts = new PointInfo[1];
			int nRad = 0;
			pts[0] = ptCenter; nRad = nRadius;
			rTrans.TranslatePoints(ref pts, 1);
			rTrans.TranslateRadius(ref nRad);
			return (canv.Circle(ref pts[0], nRad, 0, GetColor().IntToColor(), crFillColor));
		}
		// find extents
		public override void FindExtents(ref RectInfo rri)
		{
			// Only widens rri: a circle at (10, 20) with radius 5 lowers L to 5 and b to 15, and
			// raises r to 15 and t to 25, where needed, so b is the low y and t the high y.
			if (rri.L > ptCenter.x - nRadius)
				rri.L = ptCenter.x - nRadius;
			if (rri.b > ptCenter.y - nRadius)
				rri.b = ptCenter.y - nRadius;
			if (rri.r < ptCenter.x + nRadius)
				rri.r = ptCenter.x + nRadius;
			if (rri.t < ptCenter.y + nRadius)
				rri.t = ptCenter.y + nRadius;
		}
        // translate
        public override void Translate(PointInfo pi)
        {
            ptCenter.x += pi.x;
            ptCenter.y += pi.y;
        }
        // Scale
        public override void Scale(double scale)
        {
            // The int casts truncate, so scale 0.5 turns radius 5 into 2.
            nRadius = (int)((double)nRadius * scale);
            ptCenter.x = (int)((double)ptCenter.x * scale);
            ptCenter.y = (int)((double)ptCenter.y * scale);
        }
        // DXF
        public override bool DXFWrite(BackScene img, DDXFFile dfile)
		{
			DXFWriteClassLayCol(dfile);
			dfile.WriteCode(10); dfile.WriteFloat((double)ptCenter.x / img.GetPrecMult());
			dfile.WriteCode(20); dfile.WriteFloat((double)ptCenter.y / img.GetPrecMult());
			dfile.WriteCode(30); dfile.WriteFloat(0);
			dfile.WriteCode(40); dfile.WriteFloat((double)nRadius / img.GetPrecMult());
			return (true);
		}
		public override string GetClass() { return ("CIRCLE"); }
		public override char GetEntType() { return ('c'); }

		public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
		{
			switch(nGroup)
			{
			    case 10: ptCenter.x = varnt.GetIntWithPrecision(img.GetPrec()); break;
			    case 20: ptCenter.y = varnt.GetIntWithPrecision(img.GetPrec()); break;
			    case 40:  nRadius = varnt.GetIntWithPrecision(img.GetPrec()); break;
                case 230:
                    // A value of -1 negates the center x, mirroring the circle across the y axis.
                    if (varnt.GetIntWithPrecision(img.GetPrec()) == -1)
                        ptCenter.x = -ptCenter.x;
                    break;
            }
		}
		public override void WriteBinary(Scene img, DBufferedFile pFile)
		{
			// The method returns before any data is written, so such a circle is left out of the
			// file entirely.
			if (nRadius > 32000)
				return;
			base.WriteBinary(img, pFile);
			pFile.WriteStruct(ptCenter);
			img.Write16or32( pFile, ref nRadius);
            // A fully transparent fill is stored as -1, which ReadBinary turns back into
            // Transparent.
            pFile.WriteStruct(crFillColor.A == 0 ? -1 : crFillColor.ColorToInt());
		}
		public override void ReadBinary(Scene img, DBufferedFile pFile)
		{
			base.ReadBinary(img, pFile);
			img.ReadPoints(pFile, out ptCenter);
			img.Read16or32(pFile, ref nRadius);
            byte[] buffer = null;
            pFile.Read(ref buffer, 4);
            if (BitConverter.ToInt32(buffer, 0) < 0) crFillColor = System.Windows.Media.Colors.Transparent;
            else crFillColor = BitConverter.ToInt32(buffer, 0).IntToColor();
        }
	}
}

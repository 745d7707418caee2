/*
 * Represents a straight segment between two integer points, with a line width. It reads its
 * endpoints from DXF groups 10/20 and 11/21, scaled by the scene precision, and writes them back
 * as floats divided by the precision multiplier. It paints either directly or through a
 * translator, and takes part in extents, moving, scaling and binary save and load.
 */
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;


namespace SynchroStudio.Common.SupportClasses
{
	public class DLine : SceneListItem
   {
		internal int nWidth;
		/// <summary>
		/// Always exactly two points. The parameterless constructor leaves both at their default
		/// values until ProcessData or ReadBinary fills them.
		/// </summary>
		internal PointInfo[] pts = new PointInfo[2];

		public DLine()
		{
			nWidth = 0;
		}

		public DLine(DLayer pLay, int a_nWidth, PointInfo pt1, PointInfo pt2)
		{
         pts[0] = pt1;
			pts[1] = pt2;
			pLayer = pLay;
			nWidth = a_nWidth;
		}

      public static DLine Create2(DLayer pLay, int a_nWidth, PointInfo pt1, PointInfo pt2)
      {
         return new DLine(pLay, a_nWidth, pt1, pt2);
      }

      public override bool Paint(SimCanvas canv)
		{
			return canv.Line(pts, nWidth, GetColor().IntToColor());
		}

		public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
		{
			// The points and the width are translated in a separate array and a local variable, so
			// the pts array itself is never handed to the translator.
			PointInfo[] lpts = new PointInfo[2];
			int lwidth;

			lpts[0] = pts[0];
			lpts[1] = pts[1];
			lwidth = nWidth;
			rTrans.TranslateRadius(ref lwidth);
			rTrans.TranslatePoints(ref lpts, 2);

         return canv.Line(lpts, lwidth, GetColor().IntToColor());
      }

		public override string GetClass()
		{
			return "LINE";
		}

		public override char GetEntType()
		{
			return 'l';
		}

		public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
		{
			switch(nGroup)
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

					// Group 230 is the extrusion Z. A value of -1 mirrors the entity, so both x
					// values are negated: (5,2) becomes (-5,2).
					case 230:
						if(varnt.GetIntWithPrecision(img.GetPrec()) == -1)
						{
							for(int j = 0; j < pts.Length; j++)
							{
								pts[j].x = -pts[j].x;
							}
						}
						break;
				}
		}

		/// <summary>
		/// This only widens rri: L and b shrink to the smaller coordinates, and r and t grow to the
		/// larger ones. The caller must seed rri before the first entity.
		/// </summary>
		public override void FindExtents(ref RectInfo rri)
		{
			if(rri.L > pts[0].x)
				rri.L = pts[0].x;
			if(rri.b > pts[0].y)
				rri.b = pts[0].y;
			if(rri.r < pts[0].x)
				rri.r = pts[0].x;
			if(rri.t < pts[0].y)
				rri.t = pts[0].y;
			if(rri.L > pts[1].x)
				rri.L = pts[1].x;
			if(rri.b > pts[1].y)
				rri.b = pts[1].y;
			if(rri.r < pts[1].x)
				rri.r = pts[1].x;
			if(rri.t < pts[1].y)
				rri.t = pts[1].y;
		}

		public override void Translate(PointInfo pi)
		{
			pts[0].x += pi.x;
			pts[0].y += pi.y;
			pts[1].x += pi.x;
			pts[1].y += pi.y;
		}

		public override void Scale(double scale)
		{
			// The cast truncates toward zero. For example, x = 7 with scale 0.5 gives 3, and x =
			// -7 gives -3.
			pts[0].x = (int) (pts[0].x * scale);
			pts[0].y = (int) (pts[0].y * scale);
			pts[1].x = (int) (pts[1].x * scale);
			pts[1].y = (int) (pts[1].y * scale);
		}

		public override bool DXFWrite(BackScene img, DDXFFile dfile)
		{
			DXFWriteClassLayCol(dfile);
			
         dfile.WriteCode(10);
			// Stored coordinates are integers in precision units. With a GetPrecMult() of 1000, x
			// = 12345 is written as 12.345. Z is always written as 0.
			dfile.WriteFloat((double)( pts[0].x) / (double)( img.GetPrecMult()));

			dfile.WriteCode(20);
			dfile.WriteFloat((double)( pts[0].y) / (double)( img.GetPrecMult()));

			dfile.WriteCode(30);
			dfile.WriteFloat(0);

			dfile.WriteCode(11);
			dfile.WriteFloat((double)( pts[1].x) / (double)( img.GetPrecMult()));

			dfile.WriteCode(21);
			dfile.WriteFloat((double)( pts[1].y) / (double)( img.GetPrecMult()));

			dfile.WriteCode(31);
			dfile.WriteFloat(0);
			return true;
		}

		public override void WriteBinary(Scene img, DBufferedFile pFile)
		{
			base.WriteBinary(img, pFile);
			// The width comes first, then both points, and ReadBinary reads them back in the same
			// order.
			img.Write16or32(pFile, ref nWidth);
         foreach (PointInfo point in pts)
            pFile.WriteStruct<PointInfo>(point);
		}

		public override void ReadBinary(Scene img, DBufferedFile pFile)
		{
			base.ReadBinary(img, pFile);
			img.Read16or32(pFile, ref nWidth);
			img.ReadPoints(pFile, out pts, 2);
		}
	}
}

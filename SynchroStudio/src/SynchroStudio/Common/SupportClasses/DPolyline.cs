/*
 * Represents a polyline as a linked list of DVertex items, each holding an integer point and
 * optionally its own color, width and bulge. DXF reading fills the header through ProcessData and
 * the vertices through ProcessZeroGroup, which also sets bComplex when a vertex differs from the
 * polyline's defaults. Paint and PaintTrans draw plain straight runs in batches of 50 points.
 * PaintEx and PaintTransEx split the outline wherever width or color changes and draw bulged
 * segments as arcs.
 */
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{
   public class DPolyline : SceneListItem
   {
		/// <summary>
		/// When true, painting adds a final segment back to the first vertex, and DXFWrite writes 1
		/// in group 70.
		/// </summary>
		public bool bClosed;
		/// <summary>
		/// Selects PaintEx/PaintTransEx. It is set while reading when a vertex has its own color, a
		/// bulge, or a width that is neither 0 nor nDefaultWidth.
		/// </summary>
		public bool bComplex;
		public int nDefaultWidth;
		public LinkedList vertList;

		public DPolyline(ListNode lay, int clr, PointInfo[] pts, int nPts, int wid, bool a_bClosed)
		{
         SetColor(clr);
			pLayer = (DLayer) lay;
			nDefaultWidth = wid;
			// The first nPts entries of pts become vertices in order. wid is only the default
			// width; no vertex gets a width of its own.
			for(int i = 0; i <= nPts - 1; i++)
			{
				DVertex dvert = new DVertex();
				dvert.ptVert = pts[i];
				dvert.AddSelfToList(ref vertList);
			}
			bClosed = a_bClosed;
		}

		public DPolyline()
		{
         vertList.mFirstListItem = null;
         vertList.mLastListItem = null;
			nDefaultWidth = 0;
			bClosed = false;
			bComplex = false;
		}

		public void AddVertex(PointInfo pt)
		{
			DVertex dvert = new DVertex();
			dvert.ptVert = pt;
			dvert.AddSelfToList(ref vertList);
		}

      public static DPolyline Create2(ListNode lay, int clr, PointInfo[] pts, int nPts, int wid, bool a_bClosed)
      {
         return new DPolyline(lay, clr, pts, nPts, wid, a_bClosed);
      }

      public override bool Paint(SimCanvas canv)
		{
			int lnPts = 0;
			// Fixed buffer of 50 points. Longer outlines are drawn in pieces that share their end
			// points.
			PointInfo[]lpts = new PointInfo[50];
			Color lc = Colors.Transparent;

			if(bComplex)
				return PaintEx(canv);

			lnPts = 0;

			lc = GetColor().IntToColor();

			DVertex pVert = (DVertex) vertList.mFirstListItem;
			while(pVert != null)
			{
				pVert.GetPoint(ref lpts[lnPts]);
				lnPts++;
				// When the buffer fills, the batch is drawn and its last point becomes the first
				// point of the next batch, so the pieces join. For example, 120 open vertices are
				// drawn as 50, 50 and 22 points (v0–v49, v49–v98, v98–v119).
				if(lnPts == 50)
				{
					canv.Polyline(lpts, lnPts, nDefaultWidth, lc);
					lpts[0] = lpts[49];
					lnPts = 1;
				}
               pVert = (DVertex) pVert.GetNext();
            }
			// The flush above resets lnPts to 1, so at most 49 points are pending here and the
			// closing point always fits. On an empty list lnPts ends at 1 and nothing is drawn.
			if(bClosed)
			{
				pVert = (DVertex) vertList.mFirstListItem;
				if(pVert != null)
					pVert.GetPoint(ref lpts[lnPts]);
				lnPts++;
			}

			if(lnPts > 1)
				canv.Polyline(lpts, lnPts, nDefaultWidth, lc);
			return true;
		}

		public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
		{
			int lnPts = 0;
			PointInfo[] lpts = new PointInfo[50];
			PointInfo lpoint = new PointInfo();
			Color lc = Colors.Transparent;

			if(bComplex)
				return PaintTransEx(canv, rTrans);

			lnPts = 0;

			lc = GetColor().IntToColor();

			DVertex pVert = (DVertex) vertList.mFirstListItem;
			while(pVert != null)
			{
				pVert.GetPoint(ref lpts[lnPts]);
				lnPts++;
				if(lnPts == 50)
				{
					// The last point is saved before TranslatePoints rewrites the buffer in place.
					// The next batch therefore starts from the untranslated point and is
					// translated only once.
					lpoint = lpts[49];
					rTrans.TranslatePoints(ref lpts, lnPts);
					canv.Polyline(lpts, lnPts, nDefaultWidth, lc);
					lpts[0] = lpoint;
					lnPts = 1;
				}
				pVert = (DVertex) pVert.GetNext();
			}
			if(bClosed)
			{
				pVert = (DVertex) vertList.mFirstListItem;
				if(pVert != null)
					pVert.GetPoint(ref lpts[lnPts]);
				lnPts++;
			}

			if(lnPts > 1)
			{
				rTrans.TranslatePoints(ref lpts, lnPts);
				canv.Polyline(lpts, lnPts, nDefaultWidth, lc);
			}
			return true;
		}

		/// <summary>
		/// Draws the outline run by run. Straight runs collect in lpts and are flushed when the
		/// buffer fills, when a vertex brings a different non-zero width or a different color, or
		/// when a vertex has a bulge. A bulged vertex then draws one arc to the next vertex and
		/// starts a fresh run.
		/// </summary>
		public bool PaintEx(SimCanvas canv)
		{
			int lnPts = 0;
			PointInfo[]lpts = new PointInfo[50];
			Color lc = Colors.Transparent;
			DVertex pVert;
			DVertex pNext;
			bool bFinishPolyline;
			int nPolylineWidth;
			int nPolylineColor;
			int  nBulge;
			int nRadius;
			int nHalfHeight;
			int dx;
			int dy;
			PointInfo pt;
			LineInfo linfoTemp;

			lnPts = 0;
			pVert = (DVertex) vertList.mFirstListItem;
			nPolylineWidth = nDefaultWidth;
			nPolylineColor = GetColor();
			lc = nPolylineColor.IntToColor();

			pt = new PointInfo();
			linfoTemp = new LineInfo();

			while(pVert != null)
			{
				pVert.GetPoint(ref lpts[lnPts]);
				lnPts++;

				bFinishPolyline = false;
				if(lnPts == 50)
				{
					bFinishPolyline = true;
				}
				else if(pVert.GetWidth() != nPolylineWidth && pVert.GetWidth() != 0)
				{
					bFinishPolyline = true;
				}
				else if(pVert.GetColor() != nPolylineColor)
				{
					bFinishPolyline = true;
				}
				else if(pVert.GetBulge10000() != 0)
				{
					bFinishPolyline = true;
				}

				if(bFinishPolyline)
				{
					// The pending run, which ends at this vertex, is drawn with the width and
					// color in force before it. This vertex is then carried over as lpts[0].
					if(lnPts > 1)
					{
						canv.Polyline(lpts, lnPts, nPolylineWidth, lc);
						lpts[0] = lpts[lnPts - 1];
						lnPts = 1;
					}

					// From here on the vertex's own color applies, with -2 falling back to the
					// polyline color. Its width applies too, with 0 falling back to nDefaultWidth.
					nPolylineColor = pVert.GetColor();
					if(nPolylineColor == -2)
						nPolylineColor = GetColor();
					nPolylineWidth = pVert.GetWidth();
					if(nPolylineWidth == 0)
						nPolylineWidth = nDefaultWidth;
					lc = nPolylineColor.IntToColor();

					if(pVert.GetBulge10000() != 0)
					{
						nBulge = pVert.GetBulge10000();
						pNext = (DVertex) pVert.GetNext();

						bool bNotLooped;
						bNotLooped = false;

						// A bulge on the last vertex curves back to the first vertex only on a
						// closed polyline. An open polyline has no segment after its last vertex,
						// so painting ends.
						if(pNext == null)
						{
							bNotLooped = true;

							if(bClosed)
							{
								pNext = (DVertex) vertList.mFirstListItem;
							}
							else
							{
								return true;
							}
						}

						// lpts[0] is the bulged vertex here, either because lnPts was 1 or because
						// the flush above carried it over. The next vertex therefore lands in
						// lpts[1].
						pNext.GetPoint(ref lpts[lnPts]);

						// Reading GetBulge10000 as bulge b times 10000, this gives 500·(b − 1/b).
						// The two lines below move from the chord midpoint by (dy,
						// −dx)·nHalfHeight/2000, which is chord·(1/b − b)/4 across the chord, the
						// arc's center. Example: chord (0,0)–(100,0) with nBulge 10000 gives
						// nHalfHeight 0 and center (50,0), the middle of a half circle.
						nHalfHeight = -(DelphiFunctions.MulDiv(1000, 5000, nBulge)-DelphiFunctions.MulDiv(1000, nBulge, 20000));

						dx = lpts[1].x - lpts[0].x;
						dy = lpts[1].y - lpts[0].y;

						pt.x = lpts[0].x + dx / 2 + DelphiFunctions.MulDiv(dy, nHalfHeight, 2000);
						pt.y = lpts[0].y + dy / 2 - DelphiFunctions.MulDiv(dx, nHalfHeight, 2000);

						linfoTemp.x1 = lpts[0].x;
						linfoTemp.y1 = lpts[0].y;
						linfoTemp.x2 = pt.x;
						linfoTemp.y2 = pt.y;

						if((linecalc6Unit.CalcLineInfo(ref linfoTemp)))
						{
							nRadius = linfoTemp.length;
							// The bulge's sign reaches Arc as the sign of the radius. The two
							// chord points are passed in lpts.
							if(nBulge < 0)
								canv.Arc(ref pt, -nRadius, nPolylineWidth, lc, lpts);
							else
								canv.Arc(ref pt, nRadius, nPolylineWidth, lc, lpts);
						}

						// The arc back to the first vertex has already been drawn, so the straight
						// closing segment below is skipped.
						if(bNotLooped)
							return true;

						// Resetting to 0 lets the next vertex, which is the arc's end, start a new
						// run at lpts[0].
						lnPts = 0;
					}
				}
				pVert = (DVertex) pVert.GetNext();
			}
			if(bClosed)
			{
				pVert = (DVertex) vertList.mFirstListItem;
				if(pVert != null)
				{
					pVert.GetPoint(ref lpts[lnPts]);
					lnPts++;
				}
			}

			if(lnPts > 1)
				canv.Polyline(lpts, lnPts, nDefaultWidth, lc);
			return true;
		}

		/// <summary>
		/// Same run and arc logic as PaintEx. The difference is that each flushed run, and the
		/// arc's chord points, center and radius, pass through rTrans before drawing.
		/// </summary>
		public bool PaintTransEx(SimCanvas canv, DTranslator rTrans)
		{
			int lnPts = 0;
			PointInfo[] lpts = new PointInfo[50];
			PointInfo lpoint = new PointInfo();
			Color lc = Colors.Transparent;
			DVertex pVert;
			DVertex pNext;
			bool bFinishPolyline;
			int nPolylineWidth;
			int nPolylineColor;
			int nBulge;
			int nRadius;
			int nHalfHeight;
			int dx;
			int dy;
			// The center is kept in a one-element array because TranslatePoints works on arrays.
			PointInfo[] pt = new PointInfo[1];
			LineInfo linfoTemp = new LineInfo();

			lnPts = 0;
			pVert = (DVertex) vertList.mFirstListItem;
			nPolylineWidth = nDefaultWidth;
			nPolylineColor = GetColor();
			lc = nPolylineColor.IntToColor();

			while(pVert != null)
			{
				pVert.GetPoint(ref lpts[lnPts]);
				lnPts++;

				bFinishPolyline = false;
				if(lnPts == 50)
				{
					bFinishPolyline = true;
				}
				else if(pVert.GetWidth() != nPolylineWidth && pVert.GetWidth() != 0)
				{
					bFinishPolyline = true;
				}
				else if(pVert.GetColor() != nPolylineColor)
				{
					bFinishPolyline = true;
				}
				else if(pVert.GetBulge10000() != 0)
				{
					bFinishPolyline = true;
				}

				if(bFinishPolyline)
				{
					if(lnPts > 1)
					{

						lpoint = lpts[lnPts - 1];
						rTrans.TranslatePoints(ref lpts, lnPts);
                  canv.Polyline(lpts, lnPts, nPolylineWidth, lc);
						lpts[0] = lpoint;
						lnPts = 1;
					}

					nPolylineColor = pVert.GetColor();
					if(nPolylineColor == -2)
						nPolylineColor = GetColor();
					nPolylineWidth = pVert.GetWidth();
					if(nPolylineWidth == 0)
						nPolylineWidth = nDefaultWidth;
					lc = nPolylineColor.IntToColor();

					if(pVert.GetBulge10000() != 0)
					{
						nBulge = pVert.GetBulge10000();
						pNext = (DVertex) pVert.GetNext();

                  bool bNotLooped;
						bNotLooped = false;

						if(pNext == null)
						{
							bNotLooped = true;

							if(bClosed)
								pNext = (DVertex) vertList.mFirstListItem;
							else
								return true;
						}

						pNext.GetPoint(ref lpts[lnPts]);

                  nHalfHeight = -(DelphiFunctions.MulDiv(1000, 5000, nBulge) - DelphiFunctions.MulDiv(1000, nBulge, 20000));
                  dx = lpts[1].x - lpts[0].x;
						dy = lpts[1].y - lpts[0].y;

						pt[0].x = lpts[0].x + dx / 2 + DelphiFunctions.MulDiv(dy, nHalfHeight, 2000);
						pt[0].y = lpts[0].y + dy / 2 - DelphiFunctions.MulDiv(dx, nHalfHeight, 2000);

						linfoTemp.x1 = lpts[0].x;
						linfoTemp.y1 = lpts[0].y;
						linfoTemp.x2 = pt[0].x;
						linfoTemp.y2 = pt[0].y;

						if((linecalc6Unit.CalcLineInfo(ref linfoTemp)))
						{
							nRadius = linfoTemp.length;
							// These calls translate lpts in place. That does no harm, because
							// before the buffer is used again, either lnPts is set to 0 below or
							// painting returns.
							rTrans.TranslatePoints(ref lpts, 2);
							rTrans.TranslatePoints(ref pt, 1);
							rTrans.TranslateRadius(ref nRadius);
							if(nBulge < 0)
								canv.Arc(ref pt[0], -nRadius, nPolylineWidth, lc, lpts);
							else
								canv.Arc(ref pt[0], nRadius, nPolylineWidth, lc, lpts);
						}

						if(bNotLooped)
							return true;

						lnPts = 0;
					}
				}
				pVert = (DVertex) pVert.GetNext();
			}
			if(bClosed)
			{
				pVert = (DVertex) vertList.mFirstListItem;
				if(pVert != null)
				{
					pVert.GetPoint(ref lpts[lnPts]);
					lnPts++;
				}
			}

			if(lnPts > 1)
			{
				rTrans.TranslatePoints(ref lpts, lnPts);
				canv.Polyline(lpts, lnPts, nDefaultWidth, lc);
			}
			return true;
		}

		public override void FindExtents(ref RectInfo rri)
		{
         for(DVertex pVert = (DVertex) vertList.mFirstListItem; pVert != null; pVert = (DVertex) pVert.GetNext())
				pVert.FindExtents(ref rri);
		}

		public override void Translate(PointInfo pi)
		{
         for(DVertex pVert = (DVertex) vertList.mFirstListItem; pVert != null; pVert = (DVertex) pVert.GetNext())
				pVert.Translate(pi);
		}

		public override void Scale(double scale)
		{
         for(DVertex pVert = (DVertex) vertList.mFirstListItem; pVert != null; pVert = (DVertex) pVert.GetNext())
				pVert.Scale(scale);
		}

		public override bool DXFWrite(BackScene img, DDXFFile dfile)
		{
			int ncode70 = 1;
			int ndat = 0;

			DXFWriteClassLayCol(dfile);
			// Group 66 set to 1 announces that vertex entities follow. The 10/20/30 point is
			// written as zeros.
			dfile.WriteCode(66);
			dfile.WriteInt(ncode70);
			
			dfile.WriteCode(10);
			dfile.WriteFloat(0); dfile.WriteCode(20);
			dfile.WriteFloat(0); dfile.WriteCode(30);
			dfile.WriteFloat(0);

			if(bClosed)
				ndat = 1;
			if(ndat > 0)
			{
				dfile.WriteCode(70);
				dfile.WriteInt(ndat);
			}

			// Each vertex writes its own record. The SEQEND record after them closes the vertex
			// sequence.
			var pVert = (DVertex) vertList.mFirstListItem;
			if(pVert != null)
			{
				while(pVert != null)
				{
					pVert.DXFWrite(img, dfile);
					pVert = (DVertex) pVert.GetNext();
				}
			}

			dfile.WriteCode(0);
			dfile.WriteString("SEQEND");
			return true;
		}

		public override string GetClass()
		{
			return "POLYLINE";
		}

		public override char GetEntType()
		{
			return 'p';
		}

		public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
		{
			switch(nGroup)
					{
						case 70:
							// Bit 1 sets bClosed. Nothing here clears it.
							if((varnt.GetInt() & 1) > 0)
								bClosed = true;
							break;

						case 40:
							nDefaultWidth = varnt.GetIntWithPrecision(img.GetPrec());
							break;

						case 230:
							// An extrusion of -1 mirrors the vertices already in vertList by
							// negating their x values.
							if(varnt.GetIntWithPrecision(img.GetPrec()) == -1)
							{
								for(DVertex pVert = (DVertex) vertList.mFirstListItem; pVert != null; pVert = (DVertex) pVert.GetNext())
								{
									pVert.ptVert.x = -pVert.ptVert.x;
								}
							}
							break;
					}
		}

		public override void ProcessZeroGroup(BackScene img, DDXFFile dfile, string szBuffer)
		{
			int ntemp;
			DVertex pVert;

			if(string.Compare(szBuffer, "SEQEND") != 0)
			{
				// Backup rewinds the reader so DXFReadEnts sees the VERTEX record itself, then
				// reads the vertex entities into vertList up to SEQEND.
				if(string.Compare(szBuffer, "VERTEX") == 0)
				{
					dfile.Backup();
               img.DXFReadEnts(dfile, ref vertList, "SEQEND");
					pVert = (DVertex) vertList.mFirstListItem;
					ntemp = GetColor();
					// The scan stops at the first vertex that has another color, a bulge, or a
					// width that is neither 0 nor nDefaultWidth, and marks the polyline complex.
					while(pVert != null)
					{
						if(pVert.GetColor() != ntemp)
						{
							bComplex = true;
							return;
						}
						else
						{
							if(pVert.GetBulge10000() != 0)
							{
								bComplex = true;
								return;
							}
							else
							{
								if(pVert.GetWidth() != 0 && pVert.GetWidth() != nDefaultWidth)
								{
									bComplex = true;
									return;
								}
							}
						}
						pVert = (DVertex) pVert.GetNext();
					}
				}
				else
				{
					// Any other record does not belong to this polyline, so it is pushed back for
					// the caller to read.
					dfile.Backup();
				}
			}
		}

		public override void WriteBinary(Scene img, DBufferedFile pFile)
		{
         int i16dat = 0;

			base.WriteBinary(img, pFile);
			// The order is base data, closed, complex, width, each vertex, then a zero small int
			// after the last vertex. ReadBinary reads the flags and width in the same order and
			// leaves the vertices to img.ReadSection.
			pFile.WriteSmallInt(Convert.ToInt32(bClosed));
			pFile.WriteSmallInt(Convert.ToInt32(bComplex));
			img.Write16or32(pFile, ref nDefaultWidth);
			i16dat = 0;
			DVertex pVert = (DVertex) vertList.mFirstListItem;
			if(pVert != null)
			{
				while(pVert != null)
				{
					pVert.WriteBinary(img, pFile);
					pVert = (DVertex) pVert.GetNext();
				}
			}
			pFile.WriteSmallInt(i16dat);
		}

		public override void ReadBinary(Scene img, DBufferedFile pFile)
		{
            int i16dat = 0;
			base.ReadBinary(img, pFile);
			pFile.ReadSmallInt(ref i16dat);
			bClosed = Convert.ToBoolean(i16dat);

         pFile.ReadSmallInt(ref i16dat);
			bComplex = Convert.ToBoolean(i16dat);
			img.Read16or32(pFile, ref nDefaultWidth);
			img.ReadSection(pFile, ref vertList);
		}
	}
}

/*
 * Reads a lightweight DXF polyline, where the vertices arrive inline as repeated coordinate groups
 * instead of as separate VERTEX records. Each group goes to the DPolyline handler first. A group
 * 10 then opens a new vertex, and every other group fills in the most recent one, which can flag
 * the polyline as complex.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
   public class DLWPolyline : DPolyline
   {
      public DLWPolyline()
		{
		}

		public DLWPolyline(ListNode lay, int clr, PointInfo[] pts, int nPts, int wid, bool a_bClosed) : 
         base(lay, clr, pts, nPts, wid, a_bClosed)
		{
		}

		public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
		{
			base.ProcessData(img, dfile, nGroup, varnt);
			switch(nGroup)
			{
				case 10:
					// The vertex is appended before the x value is handed to it, so the groups
					// that follow (20, 42 and so on) reach it through the default branch.
					DVertex dvert = new DVertex();
					dvert.AddSelfToList(ref vertList);
					dvert.ProcessData(img, dfile, nGroup, varnt);

					break;

				case 230:
					if(varnt.GetIntWithPrecision(img.GetPrec()) == -1)
					{
						for(DVertex pVert = (DVertex) vertList.mFirstListItem; pVert != null; pVert = (DVertex) pVert.GetNext())
						{
							pVert.ptVert.x = -pVert.ptVert.x;
						}
					}
					break;

				default:
                DVertex pDVert;
                pDVert = (DVertex) vertList.mLastListItem;
					// Groups that arrive before the first group 10 have no vertex to go to, so
					// only the base call handles them.
					if(pDVert != null)
					{
						pDVert.ProcessData(img, dfile, nGroup, varnt);
						// Once set, bComplex stays true. The tests match
						// DPolyline.ProcessZeroGroup, so Paint switches to PaintEx.
						if(!bComplex)
						{
							if(pDVert.GetColor() != GetColor())
							{
								bComplex = true;
							}
							else if(pDVert.GetBulge10000() != 0)
							{
								bComplex = true;
							}
							else if((pDVert.GetWidth() != 0) && (pDVert.GetWidth() != nDefaultWidth))
							{
								bComplex = true;
							}
						}
					}
					break;
			}
		}

	}
}

/*
 * Polygon variant of DPolyline. It keeps the inherited vertex list but paints it as a single shape
 * through SimCanvas.Polygon, ignoring per-vertex color, width and bulge. Painting copies the list
 * into a temporary array and translates that array first when a DTranslator is supplied.
 */
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using System.Collections.Generic;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{
	public class DPolygon : DPolyline
   {
		public bool bBezier;

		public DPolygon()
		{
			bClosed = true;
		}

      public DPolygon(ListNode lay, int clr, PointInfo[] pts, int nPts)
      {
         SetColor(clr);
         pLayer = (DLayer) lay;

         // The parameterless base constructor has already run and emptied vertList. The first nPts
         // points are appended in order, so pts must hold at least nPts entries.
         for(int i = 0; i <= nPts - 1; i++)
         {
            DVertex dvert = new DVertex();
            dvert.ptVert = pts[i];
            dvert.AddSelfToList(ref vertList);
         }
      }

      public static DPolygon Create2(ListNode lay, int clr, PointInfo[] pts, int nPts)
      {
         return new DPolygon(lay, clr, pts, nPts);
      }

      public override bool Paint(SimCanvas canv)
		{
         int lnPts = 0;
         List<PointInfo> lpts = new List<PointInfo>();
         Color lc = Colors.Transparent;
         
         lnPts = 0;
         lc = GetColor().IntToColor();
         DVertex pVert = (DVertex) vertList.mFirstListItem;
         // Stops after 1000 vertices, so a longer list is drawn only up to that point. At least
         // two points are needed to draw anything.
         while(pVert != null && lnPts != 1000)
         {
				lnPts++;
				lpts.Add(pVert.ptVert);
				pVert = (DVertex) pVert.GetNext();
			}

			if(lnPts > 1)         
				canv.Polygon(lpts.ToArray(), lc);
			return true;
		}
		public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
		{
         int lnPts = 0;
         List<PointInfo> lpts = new List<PointInfo>();
         Color lc = Colors.Transparent;
         
			lnPts = 0;
			lc = GetColor().IntToColor();
			DVertex pVert = (DVertex) vertList.mFirstListItem;
			// The translated path caps the list at 200 vertices, fewer than Paint's 1000.
			while(pVert != null && lnPts != 200)
			{
				lnPts++;
				lpts.Add( pVert.ptVert);
				pVert = (DVertex) pVert.GetNext();
			}

         if(lnPts > 1)
         {
            PointInfo[] lpoints = lpts.ToArray();
            rTrans.TranslatePoints(ref lpoints, lnPts);

            canv.Polygon(lpoints, lc);
         }
			return true;
		}

		public override string GetClass()
		{
			return "POLYGON";
		}

		public override char GetEntType()
		{
			return 'P';
		}
	}

}

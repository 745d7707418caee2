/*
 * Holds a cubic Bézier curve as four integer control points plus a width, and carries it between
 * the scene's forms. It can be drawn on a SimCanvas, either directly or through a DTranslator, and
 * edited in place by translate and scale. It is written to and read from DXF through DDXFFile
 * group codes, and to and from the scene's own binary format. Coordinates stay integers scaled by
 * the image precision: DXF output divides by GetPrecMult and DXF input converts back through
 * GetIntWithPrecision. The binary write and read must handle base data, the four points and the
 * width in the same order.
 */
using System;
using System.Collections.Generic;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class DBezier : SceneListItem
	{
        public int nWidth;
		/// <summary>
		/// Fixed at four entries; every method here indexes 0 through 3 directly.
		/// </summary>
		public PointInfo[] pts = new PointInfo[4];
		public DBezier() : base() { nWidth = 0; }
        /// <summary>
        /// Copies only the first four entries of a_pts, so the list needs at least four; any
        /// further entries are ignored.
        /// </summary>
        public DBezier(DLayer pLay, int wid, IReadOnlyList<PointInfo> a_pts)
        {
            nWidth = wid;
            pts[0] = a_pts[0];
            pts[1] = a_pts[1];
            pts[2] = a_pts[2];
            pts[3] = a_pts[3];
            pLayer = pLay;
        }
        public static DBezier Create2(DLayer pLay, int wid, IReadOnlyList<PointInfo> a_pts) { return new DBezier(pLay, wid, a_pts); }
        // paint
        public override bool Paint(SimCanvas canv)
        {
            return (canv.Bezier(pts, nWidth, GetColor().IntToColor()));
        }
        public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
        {
            // Works on a local copy so the translation used for display never alters the stored
            // control points; only the first four entries are filled and translated.
            PointInfo[] pts = new PointInfo[5];
            int nWd = 0;
            pts[0] = this.pts[0]; pts[1] = this.pts[1]; pts[2] = this.pts[2]; pts[3] = this.pts[3]; nWd = nWidth;
            rTrans.TranslatePoints(ref pts, 4);
            // The width goes through the translator's radius conversion so line thickness follows
            // the same mapping as the points.
            rTrans.TranslateRadius(ref nWd);
            return (canv.Bezier(pts, nWd, GetColor().IntToColor()));
        }
        // translate
        public override void Translate(PointInfo pi)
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

        public override void Scale(double scale)
        {
            // Each coordinate is multiplied and then truncated toward zero by the int cast, e.g. x
            // = 7 at scale 0.5 gives 3.5 and stores 3.
            pts[0].x = (int)((double)pts[0].x * scale);
            pts[0].y = (int)((double)pts[0].y * scale);
            pts[1].x = (int)((double)pts[1].x * scale);
            pts[1].y = (int)((double)pts[1].y * scale);
            pts[2].x = (int)((double)pts[2].x * scale);
            pts[2].y = (int)((double)pts[2].y * scale);
            pts[3].x = (int)((double)pts[3].x * scale);
            pts[3].y = (int)((double)pts[3].y * scale);
        }
        // DXF
        public override bool DXFWrite(BackScene img, DDXFFile dfile)
        {
            // Group codes pair up as 10–13 for x, 20–23 for y and 30–33 for a zero z of points
            // 0–3, with 40 carrying the width; dividing by GetPrecMult turns stored integers back
            // into drawing units, e.g. x = 2500 with a multiplier of 1000 is written as 2.5.
            DXFWriteClassLayCol(dfile);
            dfile.WriteCode(10); dfile.WriteFloat((double)pts[0].x / img.GetPrecMult());
            dfile.WriteCode(20); dfile.WriteFloat((double)pts[0].y / img.GetPrecMult());
            dfile.WriteCode(30); dfile.WriteFloat(0);
            dfile.WriteCode(11); dfile.WriteFloat((double)pts[1].x / img.GetPrecMult());
            dfile.WriteCode(21); dfile.WriteFloat((double)pts[1].y / img.GetPrecMult());
            dfile.WriteCode(31); dfile.WriteFloat(0);
            dfile.WriteCode(12); dfile.WriteFloat((double)pts[2].x / img.GetPrecMult());
            dfile.WriteCode(22); dfile.WriteFloat((double)pts[2].y / img.GetPrecMult());
            dfile.WriteCode(32); dfile.WriteFloat(0);
            dfile.WriteCode(13); dfile.WriteFloat((double)pts[3].x / img.GetPrecMult());
            dfile.WriteCode(23); dfile.WriteFloat((double)pts[3].y / img.GetPrecMult());
            dfile.WriteCode(33); dfile.WriteFloat(0);
            dfile.WriteCode(40); dfile.WriteFloat((double)nWidth / img.GetPrecMult());
            return (true);
        }
        public override string GetClass() { return ("BEZIER"); }
        public override char GetEntType() { return ('B'); }

        public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            switch (nGroup)
            {
                case 10:
                case 11:
                case 12:
                // The group code picks the point: code 12 minus 10 gives index 2, so pts[2].x is
                // set; codes 20–23 do the same for y.
                case 13: pts[nGroup - 10].x = varnt.GetIntWithPrecision(img.GetPrec()); break;
                case 20:
                case 21:
                case 22:
                case 23: pts[nGroup - 20].y = varnt.GetIntWithPrecision(img.GetPrec()); break;
                case 40: nWidth = varnt.GetIntWithPrecision(img.GetPrec()); break;
                // A group-230 value of -1 negates every x, mirroring the curve about the y axis;
                // any other value leaves the points alone.
                case 230:
                    if (varnt.GetIntWithPrecision(img.GetPrec()) == -1)
                        for (int i = 0; i < pts.Length; i++)
                            pts[i].x = -pts[i].x;
                    break;
                // Any other group code goes to the base class.
                default: base.ProcessData(img, dfile, nGroup, varnt); break;
            }
        }
        public override void WriteBinary(Scene img, DBufferedFile pFile)
        {
            // Base fields come first, then the four points and the width; ReadBinary consumes them
            // in this same order.
            base.WriteBinary(img, pFile);
            foreach (PointInfo p in pts)
            {
                pFile.WriteStruct(p);
            }
            pFile.WriteStruct(nWidth);
        }
        public override void ReadBinary(Scene img, DBufferedFile pFile)
        {
            base.ReadBinary(img, pFile);
            img.ReadPoints(pFile, out pts, 4);
            byte[] buffer = null;
            // The width is read as four raw bytes and decoded as a 32-bit int.
            pFile.Read(ref buffer, 4);
            nWidth = BitConverter.ToInt32(buffer, 0);
        }
    }
}

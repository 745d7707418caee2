/*
 * Represents a drawn arc as a DCircle centre, radius and width plus two endpoints in pts, where
 * index 0 is the start and index 1 the end. It paints directly or through a DTranslator, moves and
 * scales its points in place, and converts to and from DXF ARC groups and the binary scene format.
 * DXF reading turns the start and end angles into integer endpoints on the radius. The centre, the
 * radius and any mirror flag must therefore be set before groups 50 and 51 arrive.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio
{
    public class DArc : DCircle
    {
        /// <summary>
        /// Set when DXF group 230 reads as -1 and never cleared. It swaps which endpoint each angle
        /// fills and reflects x about the centre.
        /// </summary>
        private bool _isMirrored = false;
        public PointInfo[] pts = new PointInfo[2];
        public DArc()
        {
            nWidth = 0;
        }
        public DArc(DLayer pLay, int rad, int wid, PointInfo ptCent, PointInfo pt1, PointInfo pt2)
        {
            nWidth = wid;
            nRadius = rad;
            pLayer = pLay;
            ptCenter = ptCent;
            pts[0] = pt1;
            pts[1] = pt2;
        }

        public static DArc Create2(DLayer pLay, int rad, int wid, PointInfo ptCent, PointInfo pt1, PointInfo pt2)
        {
            return new DArc(pLay, rad, wid, ptCent, pt1, pt2);
        }

        //'''''''''''''''''''''''''''''''''''paint functions

        public override bool Paint(SimCanvas canv)
        {
            return canv.Arc(ref ptCenter, nRadius, nWidth, ColorExtensions.IntToColor(GetColor()), pts);
        }

        public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
        {
            // Works on copies, so translating for display leaves the stored centre, endpoints,
            // radius and width unchanged. The width goes through TranslateRadius because it is a
            // length, not a position.
            PointInfo[] ptTemp = new PointInfo[1];
            PointInfo[] pts1Temp = new PointInfo[2];
            int tempRad = 0;
            int tempwid = 0;

            ptTemp[0] = ptCenter;
            pts1Temp[0] = pts[0];
            pts1Temp[1] = pts[1];
            tempRad = nRadius;
            tempwid = nWidth;
            rTrans.TranslatePoints(ref ptTemp, 1);
            rTrans.TranslatePoints(ref pts1Temp, 2);
            rTrans.TranslateRadius(ref tempRad);
            rTrans.TranslateRadius(ref tempwid);

            return canv.Arc(ref ptTemp[0], tempRad, tempwid, ColorExtensions.IntToColor(GetColor()), pts1Temp);
        }

        /// <summary>
        /// Shifts the centre and both endpoints by the same offset; radius and width are lengths
        /// and stay unchanged.
        /// </summary>
        public override void Translate(PointInfo pi)
        {
            this.ptCenter.x = this.ptCenter.x + pi.x; this.ptCenter.y = this.ptCenter.y + pi.y;
            this.pts[0].x = this.pts[0].x + pi.x; this.pts[0].y = this.pts[0].y + pi.y;
            this.pts[1].x = this.pts[1].x + pi.x; this.pts[1].y = this.pts[1].y + pi.y;
        }

        public override void Scale(double scale)
        {
            // Each cast truncates toward zero, e.g. 7 * 1.5 = 10.5 becomes 10 and -7 * 1.5 becomes
            // -10; nWidth is not scaled.
            this.nRadius = (int)(this.nRadius * scale);
            this.ptCenter.x = (int)(this.ptCenter.x * scale); this.ptCenter.y = (int)(this.ptCenter.y * scale);
            this.pts[0].x = (int)(this.pts[0].x * scale); this.pts[0].y = (int)(this.pts[0].y * scale);
            this.pts[1].x = (int)(this.pts[1].x * scale); this.pts[1].y = (int)(this.pts[1].y * scale);
        }

        public override bool DXFWrite(BackScene img, DDXFFile dfile)
        {
            double angle = 0;
            DXFWriteClassLayCol(dfile);
            dfile.WriteCode(10);
            // Stored coordinates are integers scaled by the scene precision, so dividing by
            // GetPrecMult gives drawing units; e.g. with a multiplier of 1000, x = 2500 is written
            // as 2.5.
            dfile.WriteFloat((double)this.ptCenter.x / img.GetPrecMult());

            dfile.WriteCode(20);
            dfile.WriteFloat((double)this.ptCenter.y / img.GetPrecMult());

            dfile.WriteCode(30);
            dfile.WriteFloat(0);

            dfile.WriteCode(40);
            dfile.WriteFloat((double)this.nRadius / img.GetPrecMult());

            // Each angle in degrees comes from an endpoint's offset from the centre, using 3.1416
            // as pi, as ProcessData does.
            angle = (linecalc6Unit.ArcTangent(this.pts[0].y - this.ptCenter.y, this.pts[0].x - this.ptCenter.x) * 180) / 3.1416;
            dfile.WriteCode(50);
            dfile.WriteFloat(angle);

            angle = (linecalc6Unit.ArcTangent(this.pts[1].y - this.ptCenter.y, this.pts[1].x - this.ptCenter.x) * 180) / 3.1416;
            dfile.WriteCode(51);
            dfile.WriteFloat(angle);

            return true;
        }

        public override string GetClass()
        {
            return "ARC";
        }

        public override char GetEntType()
        {
            return 'a';
        }

        public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            double angle = 0;
            switch (nGroup)
            {
                case 50:
                    //Start Angle
                    angle = (varnt.GetDouble() * 3.1416) / 180;
                    // Converts degrees to radians and places the point radius units from the
                    // centre. For example, radius 100, centre (0,0) and 0 degrees set pts[0] to
                    // (100,0), or, when mirrored, pts[1] to (-100,0).
                    if (_isMirrored)
                    {
                        this.pts[1].x = this.ptCenter.x - System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(this.nRadius * System.Math.Cos(angle)), MidpointRounding.ToEven));
                        this.pts[1].y = this.ptCenter.y + System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(this.nRadius * System.Math.Sin(angle)), MidpointRounding.ToEven));
                    }
                    else
                    {
                        this.pts[0].x = this.ptCenter.x + System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(this.nRadius * System.Math.Cos(angle)), MidpointRounding.ToEven));
                        this.pts[0].y = this.ptCenter.y + System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(this.nRadius * System.Math.Sin(angle)), MidpointRounding.ToEven));
                    }
                    break;
                case 51:
                    //End Angle
                    angle = varnt.GetDouble() * 3.1416 / 180;
                    // Mirroring swaps roles: the end angle fills pts[0] with x reflected, so the
                    // stored start and end match the flipped arc.
                    if (_isMirrored)
                    {
                        this.pts[0].x = this.ptCenter.x - System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(this.nRadius * System.Math.Cos(angle)), MidpointRounding.ToEven));
                        this.pts[0].y = this.ptCenter.y + System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(this.nRadius * System.Math.Sin(angle)), MidpointRounding.ToEven));
                    }
                    else
                    {
                        this.pts[1].x = this.ptCenter.x + System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(this.nRadius * System.Math.Cos(angle)), MidpointRounding.ToEven));
                        this.pts[1].y = this.ptCenter.y + System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(this.nRadius * System.Math.Sin(angle)), MidpointRounding.ToEven));
                    }
                    break;
                case 230:
                    base.ProcessData(img, dfile, nGroup, varnt);
                    // Base processing runs first; then a value of -1 at the scene precision marks
                    // the arc as mirrored for any angles read after it.
                    if (varnt.GetIntWithPrecision(img.GetPrec()) == -1)
                    {
                        _isMirrored = true;
                    }

                    break;
                default:
                    base.ProcessData(img, dfile, nGroup, varnt);
                    break;
            }
        }

        public override void WriteBinary(Scene img, DBufferedFile pFile)
        {
            // Arcs with a radius above 32000 are skipped entirely: not even the base fields are
            // written, so the file holds no record for them.
            if (nRadius > 32000)
            {
                return;
            }
            else
            {
                base.WriteBinary(img, pFile);

                // Writes pts[0] then pts[1] after the base fields, the order ReadBinary expects
                // when it reads two points back.
                foreach(PointInfo currPtInfo in pts)
                {
                    pFile.WriteStruct<PointInfo>(currPtInfo);
                }
            }
        }

        public override void ReadBinary(Scene img, DBufferedFile pFile)
        {
            base.ReadBinary(img, pFile);
            img.ReadPoints(pFile, out pts, 2);
        }
    }
}

/*
 * An attribute definition entity that reuses DAttrib's tag, invisibility flag and DXF reading. It
 * writes itself as a DXF ATTDEF record carrying the default text, a prompt and a tag. Painting
 * through a translator draws nothing. The binary form matches DAttrib's: base fields, then the
 * flag as a small integer, then the tag.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudio.Graphics;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio
{
    public class DAttdef : DAttrib
    {
        public DAttdef(Scene img)
            : base(img)
        {
        }
        public DAttdef(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, ref PointInfo a_rpi, int a_nHeight, int a_nAngle, string a_strTag)
            : base(a_pLay, a_szText, a_pStyle, ref a_rpi, a_nHeight, a_nAngle, a_strTag)
        {
        }

        public static DAttdef Create2(DLayer a_pLay, string a_szText, DTextStyle a_pStyle, ref PointInfo a_rpi, int a_nHeight, int a_nAngle, string a_strTag)
        {
            return new DAttdef(a_pLay, a_szText, a_pStyle, ref a_rpi, a_nHeight, a_nAngle, a_strTag);
        }

        public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
        {
            // Returns false without touching the canvas, so translated painting never shows a
            // definition.
            return false;
        }

        public override bool DXFWrite(BackScene img, DDXFFile dfile)
        {
            DXFWriteClassLayCol(dfile);
            dfile.WriteCode(10);
            dfile.WriteFloat((double)this.ptStart.x / img.GetPrecMult());

            dfile.WriteCode(20);
            dfile.WriteFloat((double)this.ptStart.y / img.GetPrecMult());

            dfile.WriteCode(30);
            dfile.WriteFloat(0);

            dfile.WriteCode(40);
            dfile.WriteFloat((double)this.nHeight / img.GetPrecMult());

            // Group 1 carries the default value; groups 3 (prompt) and 2 (tag) are both written
            // from strTag.
            dfile.WriteCode(1);
            dfile.WriteString(this.strText.Data());

            dfile.WriteCode(3);
            dfile.WriteString(this.strTag.Data());

            dfile.WriteCode(2);
            dfile.WriteString(this.strTag.Data());

            dfile.WriteCode(50);
            dfile.WriteFloat(this.nAngle);

            dfile.WriteCode(7);
            dfile.WriteString(this.pStyle.GetName());

            dfile.WriteCode(70);
            dfile.WriteInt(0);

            dfile.WriteCode(72);
            // nAlign packs horizontal alignment in its low four bits and vertical alignment above
            // them; e.g. 33 writes 1 to group 72 and 2 to group 74.
            dfile.WriteInt((this.nAlign & 15));

            dfile.WriteCode(74);
            dfile.WriteInt((this.nAlign / 16));

            // Groups 11/21/31 give the alignment point, written only for non-zero alignment and
            // set to the insertion point.
            if ((this.nAlign > 0))
            {
                dfile.WriteCode(11);
                dfile.WriteFloat((double)this.ptStart.x / img.GetPrecMult());

                dfile.WriteCode(21);
                dfile.WriteFloat((double)this.ptStart.y / img.GetPrecMult());

                dfile.WriteCode(31);
                dfile.WriteFloat(0.0);
            }

            return true;
        }

        public override string GetClass()
        {
            return "ATTDEF";
        }

        public override char GetEntType()
        {
            return 'A';
        }

        public override void WriteBinary(Scene img, DBufferedFile pFile)
        {
            base.WriteBinary(img, pFile);
            pFile.WriteSmallInt(System.Convert.ToInt32(this.bInvis));
            pFile.WriteString(this.strTag.Data(), (int)this.strTag.length());
        }

        public override void ReadBinary(Scene img, DBufferedFile pFile)
        {
            int val = 0;
            base.ReadBinary(img, pFile);
            // Reads in WriteBinary's order: base fields, then the flag, where any non-zero value
            // means invisible, then the tag.
            pFile.ReadSmallInt(ref val);
            this.bInvis = System.Convert.ToBoolean(val);
            pFile.ReadDString(ref this.strTag);
        }
    }
}

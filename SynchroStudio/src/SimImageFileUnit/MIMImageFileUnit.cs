/*
 * Serializes drawing primitives into a stream of binary records. Each record is a TImageData
 * header carrying a one-character type code and a byte size, followed by the marshalled struct
 * bytes and, for some records, length-prefixed ASCII strings. CreateAddLayer and CreateAddStyle
 * hand out sequential ids wrapped in DIntLayer and DIntTextStyle handles, and later calls pass
 * those handles back to tag each primitive. A primitive is dropped without output when
 * gNetManager.mNetTerrainItemsVisible is false for its layer. DImageHistory overrides the three
 * write methods so that the same bytes go into a THistoryManager instead of the FileStream.
 */
using System;
using System.Linq;
using System.Text;
using DXFUnit;
using dxfEntsUnit;
using System.Runtime.InteropServices;
using System.IO;
using System.Printing;
using static pas2Cs.MyUnit;
using System.Windows;
using AdditionalClasses;
using SimHistoryUnit;
using static SimMainFrm.SimMainFrmUnit;
using static SimNetDataUnitUnit.NetDataUnit;
using Point = linecalc6.PointInfo;
using static NetManagerUnit.NetManagerUnitUnit;

namespace SimImageFileUnit
{
    /// <summary>
    /// Writes the tmp-scene-file
    /// </summary>
    public class SIM_SceneFile : SIM_Scene, IDisposable
    {
        /// <summary>
        /// Target of every write made by the base write methods; only the FileStream constructor
        /// assigns it.
        /// </summary>
        internal FileStream strm;
        /// <summary>
        /// One header struct is reused for every record, and WriteHeader overwrites only objectType
        /// and size each time.
        /// </summary>
        internal SimCommonRecords.TImageData id;
        /// <summary>
        /// Next id to hand out, which is also the count of layer or style records written so far.
        /// </summary>
        internal int nLays, nStyles;
        public SIM_SceneFile() { }
        /// <summary>
        /// Both values are cast to short, so a record size above 32767 wraps and does not survive
        /// in the header.
        /// </summary>
        protected virtual void WriteHeader(char c, int sze)
        {
            id.objectType = (short)c; id.size = (short)sze;
            strm.WriteMarshalableObject(id);
        }
        protected virtual void WriteData(byte[] buffer, int sze) { strm.Write(buffer, 0, sze); }
        /// <summary>
        /// Writes a 2-byte length followed by the ASCII bytes, which is the "+ 2" added to record
        /// sizes; for example, "Road" takes 6 bytes, and an empty string writes only the prefix.
        /// </summary>
        protected virtual void WriteString(string str)
        {
            short sze = 0;
            sze = (short)str.Length;
            strm.Write(BitConverter.GetBytes(sze), 0, 2);
            // Encoding.ASCII turns each non-ASCII character into '?', so the byte count still
            // equals str.Length and the prefix stays correct.
            if (str.Length > 0) strm.Write(System.Text.Encoding.ASCII.GetBytes(str), 0, str.Length);
        }
        /// <summary>
        /// Counters restart at zero, so the ids in this stream start from 0.
        /// </summary>
        public SIM_SceneFile(FileStream fle) { strm = fle; nLays = 0; nStyles = 0; }
        /// <summary>
        /// An 'X' record of size 0 marks the end of the stream; the disposedValue guard stops a
        /// second Dispose from appending another one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    WriteHeader('X', 0);
                }
                base.Dispose(disposing);
                disposedValue = true;
            }
        }
        /// <summary>
        /// The record size covers the struct plus the name and its 2-byte prefix; the third layer
        /// created writes id 2 and returns DIntLayer(2), which the Add methods later use to index
        /// the visibility array.
        /// </summary>
        public override SIM_ListItem CreateAddLayer(string str, int nColor)
        {
            int stSize = Marshal.SizeOf(typeof(TLayerData));
            WriteHeader('L', stSize + str.Length + 2);
            TLayerData tld; tld.id = (short)nLays; tld.color = nColor;
            byte[] buffer = MarshalHelper.StructToBytes(tld);
            WriteData(buffer, Marshal.SizeOf(tld));
            WriteString(str);
            DIntLayer i = new DIntLayer(nLays); ++nLays;
            return i;
        }
        /// <summary>
        /// The size counts both strings with their prefixes; the record holds no id, so the
        /// returned handle's id is only the order in which style records were written.
        /// </summary>
        public override SIM_ListItem
            CreateAddStyle(string szName, int nHeight, string szFont, bool a_bItal, bool a_bBold)
        {
            int stSize = Marshal.SizeOf(typeof(TStyleData));
            WriteHeader('S', stSize + szName.Length + 2 + szFont.Length + 2);
            TStyleData Sty;
            Sty.nHeight = nHeight; Sty.bItal = a_bItal; Sty.bBold = a_bBold;
            byte[] buffer = MarshalHelper.StructToBytes(Sty);
            WriteData(buffer, Marshal.SizeOf(Sty));
            WriteString(szName);
            WriteString(szFont);
            DIntTextStyle i = new DIntTextStyle(nStyles); ++nStyles;
            return i;
        }
        /// <summary>
        /// pLay must be a DIntLayer or the cast throws; every Add method here returns null, even
        /// when it writes a record.
        /// </summary>
        public override SIM_ListItem AddCircle(SIM_ListItem pLay, Point rPI,
            int nRad, int nWidth, int crFill)
        {
            SIM_ListItem j;
            TCircleData circ;
            circ = new TCircleData();
            j = null;
            int i = ((DIntLayer)pLay).Value;
            if (!gNetManager.mNetTerrainItemsVisible[i])
                return j;
            circ.layer = i; circ.pt = rPI;
            circ.pt2 = rPI;
            // The second point is the centre lifted in z by the width, with a minimum of 1; nWidth
            // 0 gives z+1 and nWidth 5 gives z+5.
            circ.pt2.z += Math.Max(nWidth, 1);
            circ.nRad = nRad; circ.nWidth = nWidth;
            circ.crFill = crFill;
            WriteHeader('C', Marshal.SizeOf(circ));
            byte[] buffer = MarshalHelper.StructToBytes(circ);
            WriteData(buffer, Marshal.SizeOf(circ));
            return j;
        }
        /// <summary>
        /// Writes the same 'C' record as AddCircle, but the caller supplies both points instead of
        /// having the second derived from the width.
        /// </summary>
        public SIM_ListItem AddCircle3D(SIM_ListItem pLay, Point pt1, Point pt2,
            int nRad, int nWidth, int crFill)
        {
            SIM_ListItem j;
            TCircleData circ;
            circ = new TCircleData();
            j = null;
            int i = ((DIntLayer)pLay).Value;
            if (!gNetManager.mNetTerrainItemsVisible[i])
                return j;
            circ.layer = i; circ.pt = pt1; circ.pt2 = pt2;
            circ.nRad = nRad; circ.nWidth = nWidth;
            circ.crFill = crFill;
            WriteHeader('C', Marshal.SizeOf(circ));
            byte[] buffer = MarshalHelper.StructToBytes(circ);
            WriteData(buffer, Marshal.SizeOf(circ));
            return j;
        }
        public override SIM_ListItem AddLine
            (SIM_ListItem lay, int clr, int wid,
            ref Point pi1, ref Point pi2)
        {
            SIM_ListItem j;
            SimCommonRecords.TLineData l = default;
            l.a_pts = new Point[2];
            j = null;
            int i = ((DIntLayer)lay).Value;
            if (!gNetManager.mNetTerrainItemsVisible[i])
                return j;

            // The header needs only the struct size, so writing it before the fields are filled
            // does not change the output.
            WriteHeader('l', Marshal.SizeOf(l));
            l.layer = i; l.clr = clr; l.wid = wid;
            l.a_pts[0] = pi1; l.a_pts[1] = pi2;
            byte[] buffer = MarshalHelper.StructToBytes(l);
            WriteData(buffer, Marshal.SizeOf(l));
            return j;
        }
        public override SIM_ListItem AddArc
            (SIM_ListItem lay, int clr, int wid, int rad,
            ref Point ptCent, ref Point pt1, ref Point pt2)
        {
            SIM_ListItem j;
            SimCommonRecords.TArcData arc;
            arc = default;
            j = null;
            int i = ((DIntLayer)lay).Value;
            if (!gNetManager.mNetTerrainItemsVisible[i])
                return j;
            arc.layer = i; arc.clr = clr; arc.wid = wid;
            arc.rad = rad; arc.ptCent = ptCent;
            arc.pt1 = pt1; arc.pt2 = pt2;
            WriteHeader('A', Marshal.SizeOf(arc));
            byte[] buffer = MarshalHelper.StructToBytes(arc);
            WriteData(buffer, Marshal.SizeOf(arc));
            return j;
        }
        /// <summary>
        /// Stored as a 'Q' record in the four-point Bezier struct with width 0; pts needs at least
        /// four entries.
        /// </summary>
        public override SIM_ListItem AddQuad(SIM_ListItem lay, int clr, Point[] pts)
        {
            SIM_ListItem j;
            SimCommonRecords.TBezData b = new SimCommonRecords.TBezData()
            {
                a_pts = new Point[4]
            };
            j = null;
            int i = ((DIntLayer)lay).Value;
            if (!gNetManager.mNetTerrainItemsVisible[i])
                return j;
            b.layer = i;
            b.clr = clr; b.wid = 0;
            // The points are reordered 0,2,3,1, so input [A,B,C,D] is stored as [A,C,D,B].
            b.a_pts[0] = pts[0];
            b.a_pts[1] = pts[2];
            b.a_pts[2] = pts[3];
            b.a_pts[3] = pts[1];
            WriteHeader('Q', Marshal.SizeOf(b));
            byte[] buffer = MarshalHelper.StructToBytes(b);
            WriteData(buffer, Marshal.SizeOf(b));
            return j;
        }
        public override SIM_ListItem AddPolygon(SIM_ListItem lay, int clr, Point[] pts, int nPts)
        {
            SIM_ListItem j;
            SimCommonRecords.TPolyData pd;
            pd = default;
            j = null;
            int i = ((DIntLayer)lay).Value;
            if (!gNetManager.mNetTerrainItemsVisible[i])
                return j;
            // Layer 6 is never written as a polygon, even when it is visible.
            if (i == 6)
                return j;
            pd.layer = i; pd.clr = clr; pd.wid = 0; pd.numPts = nPts;
            // The size is the struct plus nPts points; with 3 points of size s, that is struct +
            // 3s.
            WriteHeader('P', Marshal.SizeOf(pd) + Marshal.SizeOf(typeof(Point)) * nPts);
            byte[] buffer = MarshalHelper.StructToBytes(pd);
            WriteData(buffer, Marshal.SizeOf(pd));
            // The whole array is converted but only the first nPts points are written, so pts may
            // be longer than nPts.
            buffer = MarshalHelper.StructArrayToBytes<Point>(pts);
            WriteData(buffer, Marshal.SizeOf(typeof(Point)) * nPts);
            return j;
        }
        /// <summary>
        /// Writes nothing and returns null.
        /// </summary>
        public override SIM_ListItem AddBackgroundPolygon(SIM_ListItem lay, int clr, Point[] pts, int nPts)
        {
            return null;
        }
        public override SIM_ListItem
        AddText(SIM_ListItem lay, SIM_ListItem Sty,
            int cl, Point pi, int nAng, string szNme,
            int htNames, int nAlign, MediaColor crBack)
        {
            SimCommonRecords.TTextData td;
            td = default;
            // Text is not filtered by layer visibility.
            WriteHeader('T', Marshal.SizeOf(td) + szNme.Length + 2);
            // The layer index is the position of lay in gNetManager.mLayers, or -1 if it is not
            // found.
            td.layer = Array.FindIndex(gNetManager.mLayers, x => x == lay); td.clr = cl;
            td.Sty = ((DIntTextStyle)Sty).Value;
            td.ht = htNames; td.ang = nAng; td.align = nAlign;
            td.backColor = crBack.ColorToInt();
            td.pt = pi;
            byte[] buffer = MarshalHelper.StructToBytes(td);
            WriteData(buffer, Marshal.SizeOf(td));
            WriteString(szNme);
            return null;
        }
        public override SIM_ListItem
        AddPolyline(SIM_ListItem lay, int clr, Point[] pts, int nPts, int wid, bool bClosed)
        {
            SIM_ListItem j;
            SimCommonRecords.TPolyData pd;
            pd = default;
            j = null;
            int i = ((DIntLayer)lay).Value;
            if (!gNetManager.mNetTerrainItemsVisible[i])
                return j;
            pd.layer = i; pd.clr = clr; pd.wid = wid; pd.bClosed = bClosed; pd.numPts = nPts;
            // Same layout as the polygon record, but with type 'p', a width, a closed flag, and no
            // layer-6 exclusion.
            WriteHeader('p', Marshal.SizeOf(pd) + Marshal.SizeOf(typeof(Point)) * nPts);
            byte[] buffer = MarshalHelper.StructToBytes(pd);
            WriteData(buffer, Marshal.SizeOf(pd));
            buffer = MarshalHelper.StructArrayToBytes<Point>(pts);
            WriteData(buffer, Marshal.SizeOf(typeof(Point)) * nPts);
            return j;
        }
        public override SIM_ListItem AddBezier
            (SIM_ListItem lay, int clr, int wid, ref Point[] a_pts)
        {
            SIM_ListItem j;
            SimCommonRecords.TBezData b = new SimCommonRecords.TBezData()
            {
                a_pts = new Point[4]
            };
            j = null;
            int i = ((DIntLayer)lay).Value;
            if (!gNetManager.mNetTerrainItemsVisible[i])
                return j;
            b.layer = i; b.clr = clr; b.wid = wid;
            // a_pts needs at least four entries; it is copied and left unchanged despite being
            // passed by ref.
            b.a_pts[0] = a_pts[0];
            b.a_pts[1] = a_pts[1];
            b.a_pts[2] = a_pts[2];
            b.a_pts[3] = a_pts[3];
            WriteHeader('B', Marshal.SizeOf(b));
            byte[] buffer = MarshalHelper.StructToBytes(b);
            WriteData(buffer, Marshal.SizeOf(b));
            return j;
        }
    }
    public class DImageHistory : SIM_SceneFile, IDisposable
        // Identical to the above, except all output is streamed into a data structure
        // of type SimHistoryUnit::THistoryManager.
    {
        /// <summary>
        /// The constructor that takes a manager replaces this default instance.
        /// </summary>
        internal THistoryManager hist = new THistoryManager();
        public DImageHistory() { }
        protected override void WriteHeader(char c, int sze)
        {
            id.objectType = (short)c; id.size = (short)sze;
            // Produces the same header bytes the file version writes, appended to the history
            // through AddRecord0 instead of strm.
            byte[] buffer = MarshalHelper.StructToBytes(id);
            hist.AddRecord0(buffer, Marshal.SizeOf(id));
        }
        protected override void WriteData(byte[] buffer, int sze)
        {
            hist.AddRecord0(buffer, sze);
        }
        public DImageHistory(THistoryManager a_hist)
        {
            hist = a_hist;
            nLays = 0; nStyles = 0;
        }
        protected override void WriteString(string str)
        {
            short sze = (short)str.Length;
            hist.AddRecord0(BitConverter.GetBytes(sze), 2);
            // Uses the same prefix-plus-ASCII layout as the file version.
            if (str.Length > 0) hist.AddRecord0(System.Text.Encoding.ASCII.GetBytes(str), str.Length);
        }
        /// <summary>
        /// Only sets the flag; it writes no 'X' end record and does not call base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
    }
}

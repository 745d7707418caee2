/*
 * Serializes drawing primitives into a binary record stream: each layer, text style and shape
 * becomes a TImageData header, holding a one-character type code and a byte size, followed by the
 * marshalled struct and any length-prefixed ASCII strings. SIM_SceneFile overrides the scene's
 * Create and Add methods, so drawing a scene writes it out. The bytes go to a FileStream or, when
 * the object is a DImageHistory, to that object's THistoryManager. Shapes on layers marked
 * invisible in the global net manager are skipped. Layers and styles get sequential ids that later
 * shape and text records refer to, and disposing writes a closing 'X' record.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using SynMainFrm;
using CommonOPOptimize;
using SynImageFileUnit;
using System.IO;
using dxfEntsUnit;
using AdditionalClasses;
using SimHistoryUnit;
using DXFUnit;
using Syrolio;
using System.Windows.Media;
using System.Runtime.InteropServices;
using NetManagerUnit;

namespace SynImageFileUnit
{
    /// <summary>
    /// Scene sink that turns each drawing call into a header plus payload; every shape and text
    /// method returns null, so only the layer and style methods hand an item back to the caller.
    /// </summary>
    public class SIM_SceneFile : DXFUnit.SIM_Scene, IDisposable
    {
        /// <summary>
        /// Destination for records when the object is not a DImageHistory; it is set by the
        /// FileStream constructor.
        /// </summary>
        internal FileStream strm;
        /// <summary>
        /// A single header record reused for every write; only objectType and size are changed
        /// before each one is emitted.
        /// </summary>
        internal TImageData id;
        /// <summary>
        /// Id given to the next layer created; it starts at 0 and rises by one per CreateAddLayer
        /// call, so ids match creation order.
        /// </summary>
        internal int nLays;
        /// <summary>
        /// Same counter scheme for text styles, advanced by CreateAddStyle.
        /// </summary>
        internal int nStyles;

        public SIM_SceneFile()
        {
            new DXFUnit.SIM_Scene();
        }

        /// <summary>
        /// Fills the shared header with the type code and payload size, then emits it. For a
        /// DImageHistory the header is marshalled to bytes and sent through WriteData so it lands
        /// in the history; otherwise it goes straight to the stream. Both values are narrowed to 16
        /// bits, so sizes above 32767 do not fit.
        /// </summary>
        private void WriteHeader(char c, int sze)
        {
            id.objectType = (short)c;
            id.size = (short)sze;
            if (this is DImageHistory)
            {
                WriteData(MarshalHelper.StructToBytes<TImageData>(id), Marshal.SizeOf(id));
                return;
            }
            strm.WriteMarshalableObject(id);
        }

        /// <summary>
        /// Every payload byte passes through here: a DImageHistory receives the first sze bytes of
        /// buffer as a history record, and any other instance writes those sze bytes to strm. The
        /// check is on the runtime type, so Add methods defined in this class reach the history
        /// even though they call this private method.
        /// </summary>
        private void WriteData(byte[] buffer, int sze)
        {
            DImageHistory h = this as DImageHistory;
            if (h != null)
            {
                h.hist.AddRecord0(buffer, sze);
                return;
            }
            strm.Write(buffer, 0, sze);
        }

        /// <summary>
        /// Writes a string as a two-byte length followed by its ASCII bytes; "ROAD" gives the two
        /// bytes of 4 and then four characters, six bytes in all, which is why record sizes add
        /// Length + 2 per string. An empty string writes only the length.
        /// </summary>
        private void WriteString(string str)
        {
            Int16 ln = 0;
            ln = (short)str.Length;
            WriteData(BitConverter.GetBytes(ln), 2);
            if (str.Length > 0)
            {
                WriteData(Encoding.ASCII.GetBytes(str), str.Length);
            }
        }

        public SIM_SceneFile(FileStream fle) : base()
        {
            strm = fle;
            nLays = 0;
            nStyles = 0;
        }

        /// <summary>
        /// Guarded by disposedValue so it runs once; the closing 'X' record with size 0 is written
        /// only when disposing is true, and before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (!disposedValue)
            {
                if (disposing)
                {
                    WriteHeader('X', 0); // write the end object
                }

                base.Dispose(disposing);
                disposedValue = true;
            }
        }
        public override DXFUnit.SIM_ListItem CreateAddLayer(string str, int nColor)
        {
            // The size covers the layer struct plus the name with its two-byte length prefix,
            // matching what the three writes below emit.
            WriteHeader('L', Marshal.SizeOf(new TLayerData().GetType()) + str.Length + 2);
            TLayerData lay = default(TLayerData);
            lay.id = (short)nLays;
            lay.color = nColor;
            byte[] bytes = MarshalHelper.StructToBytes<TLayerData>(lay);
            WriteData(bytes, Marshal.SizeOf(lay));
            WriteString(str);
            // The returned DIntLayer carries the id just written; shape methods read it back
            // through Value to fill their layer field and to index the visibility array.
            DIntLayer retval = new DIntLayer(nLays);
            nLays += 1;
            return retval;
        }
        public override DXFUnit.SIM_ListItem CreateAddStyle(string szName, int nHeight, string szFont, bool a_bItal, bool a_bBold)
        {
            // Two strings follow the struct, so each adds its length plus two bytes to the
            // declared size.
            WriteHeader('S', Marshal.SizeOf(new TStyleData().GetType()) + szName.Length + 2 + szFont.Length + 2);
            TStyleData sty = default(TStyleData);
            sty.nHeight = nHeight;
            sty.bItal = a_bItal;
            sty.bBold = a_bBold;
            byte[] bytes = MarshalHelper.StructToBytes<TStyleData>(sty);
            WriteData(bytes, Marshal.SizeOf(sty));
            WriteString(szName);
            WriteString(szFont);
            DIntTextStyle retval = new DIntTextStyle(nStyles);
            nStyles += 1;
            return retval;
        }

        public override DXFUnit.SIM_ListItem AddCircle(DXFUnit.SIM_ListItem pLay, linecalc6.PointInfo rPI, int nRad, int nWidth, int crFill)
        {
            DXFUnit.SIM_ListItem retval = null;
            TCircleData c; c = default(TCircleData);

            // pLay must be a DIntLayer, such as one returned by CreateAddLayer; any other item
            // type makes this cast throw.
            int nLay = ((DIntLayer)pLay).Value;

            // Shapes on hidden layers are dropped before the header is written, so nothing for
            // them reaches the output.
            if (!NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)nLay])
            {
                return retval;
            }

            c.layer = (int)nLay;
            c.pt = rPI;
            c.pt2 = rPI;
            // The second point repeats the centre raised in z by the width, but by at least 1:
            // width 0 gives z+1 and width 5 gives z+5, so the two points never coincide.
            c.pt2.z += Math.Max(nWidth, 1);
            c.nRad = nRad;
            c.nWidth = nWidth;
            c.crFill = crFill;

            WriteHeader('C', Marshal.SizeOf(c));
            byte[] bytes = MarshalHelper.StructToBytes<TCircleData>(c);
            WriteData(bytes, Marshal.SizeOf(c));

            return retval;
        }

        /// <summary>
        /// Like AddCircle, but both points come from the caller unchanged with no z offset; it is
        /// not an override, so only callers holding a SIM_SceneFile reach it.
        /// </summary>
        public DXFUnit.SIM_ListItem AddCircle3D(DXFUnit.SIM_ListItem pLay, linecalc6.PointInfo pt1, linecalc6.PointInfo pt2, int nRad, int nWidth, int crFill)
        {
            DXFUnit.SIM_ListItem retval = null;
            TCircleData c; c = default(TCircleData);

            int nLay = ((DIntLayer)pLay).Value;

            if (!NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)nLay])
            {
                return retval;
            }

            c.layer = (int)nLay;
            c.pt = pt1;
            c.pt2 = pt2;
            c.nRad = nRad;
            c.nWidth = nWidth;
            c.crFill = crFill;

            WriteHeader('C', Marshal.SizeOf(c));
            byte[] bytes = MarshalHelper.StructToBytes<TCircleData>(c);
            WriteData(bytes, Marshal.SizeOf(c));

            return retval;
        }

        public override DXFUnit.SIM_ListItem AddLine(DXFUnit.SIM_ListItem lay, int clr, int wid, ref linecalc6.PointInfo pi1, ref linecalc6.PointInfo pi2)
        {
            // The two-element point array is allocated up front so both endpoints can be stored
            // before marshalling.
            TLineData l = new TLineData() { a_pts = new linecalc6.PointInfo[2] };
            DXFUnit.SIM_ListItem retval = null;

            int nLay = ((DIntLayer)lay).Value;

            if (!NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)nLay])
            {
                return retval;
            }

            WriteHeader('l', Marshal.SizeOf(typeof(TLineData)));
            l.layer = (int)nLay;
            l.clr = clr;
            l.wid = wid;
            l.a_pts[0] = pi1;
            l.a_pts[1] = pi2;
            byte[] bytes = MarshalHelper.StructToBytes<TLineData>(l);
           

            WriteData(bytes, Marshal.SizeOf(l));

            return retval;
        }

        public override DXFUnit.SIM_ListItem AddArc(DXFUnit.SIM_ListItem lay, int clr, int wid, int rad, ref linecalc6.PointInfo ptCent, ref linecalc6.PointInfo pt1, ref linecalc6.PointInfo pt2)
        {
            TArcData a; a = default(TArcData);
            DXFUnit.SIM_ListItem retval = null;

            int nLay = ((DIntLayer)lay).Value;

            if (!NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)nLay])
            {
                return retval;
            }

            a.layer = (int)nLay;
            a.clr = clr;
            a.wid = wid;
            a.rad = rad;
            a.ptCent = ptCent;
            a.pt1 = pt1;
            a.pt2 = pt2;

            WriteHeader('A', Marshal.SizeOf(typeof(TArcData)));
            byte[] bytes = MarshalHelper.StructToBytes<TArcData>(a);

            WriteData(bytes, Marshal.SizeOf(a));

            return retval;
        }

        public override DXFUnit.SIM_ListItem AddQuad(DXFUnit.SIM_ListItem lay, int clr, linecalc6.PointInfo[] pts)
        {
            TBezData b = new TBezData() { a_pts = new linecalc6.PointInfo[4] };
            DXFUnit.SIM_ListItem retval = null;
            int nLay = ((DIntLayer)lay).Value;

            if (!NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)nLay])
            {
                return retval;
            }

            b.layer = (int)nLay;
            b.clr = clr;
            b.wid = 0;
            // The four corners are stored reordered as pts[0], pts[2], pts[3], pts[1], so input
            // corners A, B, C, D are written as A, C, D, B under code 'Q' with width 0; pts must
            // hold at least four points.
            b.a_pts[0] = pts[0];
            b.a_pts[1] = pts[2];
            b.a_pts[2] = pts[3];
            b.a_pts[3] = pts[1];
            WriteHeader('Q', Marshal.SizeOf(typeof(TBezData)));
            byte[] bytes = MarshalHelper.StructToBytes<TBezData>(b);
            WriteData(bytes, Marshal.SizeOf(b));

            return retval;
        }

        public override DXFUnit.SIM_ListItem AddPolygon(DXFUnit.SIM_ListItem lay, int clr, linecalc6.PointInfo[] pts, int nPts)
        {
            TPolyData p; p = default(TPolyData);
            DXFUnit.SIM_ListItem retval = null;

            int nLay = ((DIntLayer)lay).Value;

            if (!NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)nLay])
            {
                return retval;
            }

            if (nLay == 6)
            {
                // don't draw background
                return retval;
            }

            p.layer = (int)nLay;
            p.clr = clr;
            p.wid = 0;
            p.numPts = nPts;
            // The declared size is the struct plus nPts points; with 5 points it is
            // sizeof(TPolyData) + 5 * sizeof(PointInfo).
            WriteHeader('P', Marshal.SizeOf(typeof(TPolyData)) + (Marshal.SizeOf(typeof(linecalc6.PointInfo)) * nPts));

            byte[] bytes = MarshalHelper.StructToBytes<TPolyData>(p);
            WriteData(bytes, Marshal.SizeOf(p));
            // The whole array is marshalled but only the bytes for the first nPts points are
            // passed on, so pts may be longer than nPts.
            bytes = MarshalHelper.StructArrayToBytes<linecalc6.PointInfo>(pts);
            WriteData(bytes, (Marshal.SizeOf(typeof(linecalc6.PointInfo)) * nPts));

            return retval;
        }

        public override DXFUnit.SIM_ListItem AddBackgroundPolygon(DXFUnit.SIM_ListItem lay, int clr, linecalc6.PointInfo[] pts, int nPts)
        {
            // Background polygons produce no record.
            return null;
        }

        public override DXFUnit.SIM_ListItem AddText(DXFUnit.SIM_ListItem lay, SIM_ListItem Sty, int cl, linecalc6.PointInfo pi, int nAng, string szNme, int htNames, int nAlign, Color crBack)
        {
            TTextData t; t = default(TTextData);

	        // The header is written first; its size counts the text struct plus the name and the
	        // name's two-byte length prefix, which are written last.
	        WriteHeader('T', Marshal.SizeOf(typeof(TTextData)) + szNme.Length + 2);
            // The layer here is the position of lay in the net manager's layer array, or -1 if it
            // is absent; unlike the shape methods, text is written without a visibility check.
            t.layer = Array.FindIndex(NetManagerUnitUnit.gNetManager.mLayers, x => x == lay);
            t.clr = cl;
            // Sty must be a DIntTextStyle, whose Value is the id assigned by CreateAddStyle.
            t.Sty = ((DIntTextStyle)Sty).Value;
            t.ht = htNames;
            t.ang = nAng;
            t.align = nAlign;
            t.backColor = DelphiFunctions.ColorToInt(crBack);
            t.pt = pi;
            byte[] bytes = MarshalHelper.StructToBytes<TTextData>(t);
            
            WriteData(bytes, Marshal.SizeOf(t));
            WriteString(szNme);


            return null;
        }


        public override DXFUnit.SIM_ListItem AddPolyline(DXFUnit.SIM_ListItem lay, int clr, linecalc6.PointInfo[] pts, int nPts, int wid, bool bClosed)
        {
            TPolyData p; p = default(TPolyData);
            DXFUnit.SIM_ListItem retval = null;

            int nLay = ((DIntLayer)lay).Value;

            if (!NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)nLay])
            {
                return retval;
            }


            p.layer = (int)nLay;
            p.clr = clr;
            p.wid = wid;
            // Unlike AddPolygon, polylines keep the caller's width and closed flag, are written
            // under lower-case 'p' and are not excluded for any layer number.
            p.bClosed = bClosed;
            p.numPts = nPts;
            WriteHeader('p', Marshal.SizeOf(typeof(TPolyData)) + (Marshal.SizeOf(typeof(linecalc6.PointInfo)) * nPts));

            byte[] bytes = MarshalHelper.StructToBytes<TPolyData>(p);
            WriteData(bytes, Marshal.SizeOf(p));
            bytes = MarshalHelper.StructArrayToBytes<linecalc6.PointInfo>(pts);
            WriteData(bytes, (Marshal.SizeOf(typeof(linecalc6.PointInfo)) * nPts));
            return retval;
        }

        /// <summary>
        /// a_pts must hold at least four control points; unlike AddQuad, they are copied in the
        /// order given.
        /// </summary>
        public override DXFUnit.SIM_ListItem AddBezier(DXFUnit.SIM_ListItem lay, int clr, int wid, ref linecalc6.PointInfo[] a_pts)
        {
            TBezData b = new TBezData() { a_pts = new linecalc6.PointInfo[4] };
            DXFUnit.SIM_ListItem retval = null;
            int nLay = ((DIntLayer)lay).Value;
            if (!NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)nLay])
            {
                return retval;
            }

            b.layer = (int)nLay;
            b.clr = clr;
            b.wid = wid;
            b.a_pts[0] = a_pts[0];
            b.a_pts[1] = a_pts[1];
            b.a_pts[2] = a_pts[2];
            b.a_pts[3] = a_pts[3];
            WriteHeader('B', Marshal.SizeOf(typeof(TBezData)));
            byte[] bytes = MarshalHelper.StructToBytes<TBezData>(b);
            WriteData(bytes, Marshal.SizeOf(b));

            return retval;
        }

    }

    /// <summary>
    /// Sends the records produced by SIM_SceneFile into a THistoryManager instead of a file,
    /// relying on the runtime type checks in the base class's WriteHeader and WriteData.
    /// </summary>
    public class DImageHistory : SIM_SceneFile, IDisposable
    {
        /// <summary>
        /// Replaced by the manager passed to the second constructor; the parameterless constructor
        /// keeps this fresh instance.
        /// </summary>
        internal THistoryManager hist = new THistoryManager();
        public DImageHistory()
        {
        }

        private void WriteHeader(char c, int sze)
        {
            id.objectType = (short)c;
            id.size = (short)sze;
            byte[] bytes = MarshalHelper.StructToBytes<TImageData>(id);
            hist.AddRecord0(bytes, Marshal.SizeOf(id));
        }

        private void WriteData(byte[] buffer, int sze)
        {
            hist.AddRecord0(buffer, sze);
        }

        public DImageHistory(THistoryManager a_hist)
        {
            hist = a_hist;
            nLays = 0;
            nStyles = 0;
        }
        
        private void WriteString(string str)
        {
            Int16 ln = 0;
            ln = (short)str.Length;
            hist.AddRecord0(BitConverter.GetBytes(ln), 2);
            if (str.Length > 0)
            {
                strm.Write(Encoding.ASCII.GetBytes(str), 0, str.Length);
            }
        }

        /// <summary>
        /// Only marks the object disposed; no end record is added to the history and the base
        /// Dispose is not called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }
    }
}

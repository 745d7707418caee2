/*
 * Writes a scene to a binary stream as a sequence of tagged records instead of drawing it: each
 * record is a TImageData header carrying a one-character type and a payload size, followed by that
 * many payload bytes. Layers and text styles are numbered in creation order, and the DIntLayer or
 * DIntTextStyle handles they return are what the shape methods later read their layer or style
 * index from. Shapes on a layer that gNetManager marks hidden produce no record at all. Disposing
 * writes a final 'X' header with size 0 to end the sequence.
 */
using Newtonsoft.Json;
using SharpDX;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using static SynchroStudio.Graphics.NetManagerHelper;

namespace SynchroStudio.Common.SupportClasses
{
  public class SimSceneFile : Scene, IDisposable
  {
    /// <summary>
    /// Makes Dispose idempotent, so the 'X' end marker is written at most once.
    /// </summary>
    protected bool _disposedValue;
    internal FileStream strm;
    /// <summary>
    /// Reusable header buffer; only objectType and size are changed per record, so any other fields
    /// keep their previous values.
    /// </summary>
    internal TImageData id;
    /// <summary>
    /// Next layer index to hand out; it starts at 0 and grows by one per CreateAddLayer.
    /// </summary>
    internal int nLays;
    internal int nStyles;

        /// <summary>
        /// The sze given here must equal the total number of payload bytes written after the
        /// header, including any strings (2 + length each).
        /// </summary>
        protected virtual void WriteHeader(char c, int sze)
        {
            id.objectType = (short)c;
            id.size = (short)sze;
            strm.WriteMarshalableObject(id);
        }

        protected virtual void WriteData(byte[] buffer, int sze)
        {
            strm.Write(buffer, 0, sze);
        }

        /// <summary>
        /// Writes a 2-byte length followed by one ASCII byte per character, so a string costs
        /// str.Length + 2 bytes, the amount the callers add to their header sizes. An empty string
        /// writes only the two length bytes.
        /// </summary>
        protected virtual void WriteString(string str)
        {
            short count = 0;
            count = (short)str.Length;
            strm.Write(BitConverter.GetBytes(count), 0, 2);
            if (str.Length > 0)
            {
                strm.Write(System.Text.Encoding.ASCII.GetBytes(str), 0, str.Length);
            }
        }
        public SimSceneFile()
    {
    }

    public SimSceneFile(FileStream fle)
    {
      strm = fle;
      nLays = 0;
      nStyles = 0;
    }

    /// <summary>
    /// Only the explicit Dispose path writes the end marker; strm itself is not closed here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_disposedValue)
      {
        if (disposing)
          WriteHeader('X', 0);

        _disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
    }


    /// <summary>
    /// Header size is the layer struct plus the name string, e.g. a name "Road" adds 4 + 2 = 6
    /// bytes to Marshal.SizeOf(TLayerData).
    /// </summary>
    public override ListNode CreateAddLayer(string str, int nColor)
    {
                WriteHeader('L', Marshal.SizeOf(typeof(TLayerData)) + str.Length + 2);


                TLayerData layer;
      layer.id = (short)nLays;
      layer.color = nColor;

                byte[] tempData = MarshalHelper.StructToBytes<TLayerData>(layer);
                WriteData(tempData, Marshal.SizeOf(layer));
                WriteString(str);

      // The returned handle carries the same index that was written into the record, so later
      // shape records refer back to this layer by number.
      DIntLayer li = new DIntLayer(nLays);
      nLays++;
      return li;
    }

    public override ListNode CreateAddStyle(string szName, int nHeight, string szFont, bool a_bItal, bool a_bBold)
    {
                WriteHeader('S', Marshal.SizeOf(typeof(TStyleData)) + szName.Length + 2 + szFont.Length + 2);

                TStyleData style;
      style.nHeight = nHeight;
      style.bItal = a_bItal;
      style.bBold = a_bBold;
                byte[] tempData = MarshalHelper.StructToBytes<TStyleData>(style);
                WriteData(tempData, Marshal.SizeOf(style));

                WriteString(szName);
                WriteString(szFont);
        // Style indices follow the same pattern as layers: the first style gets 0, the next 1, and
        // so on.
        DIntTextStyle dIntTextStyle = new DIntTextStyle(nStyles);
      nStyles++;
      return dIntTextStyle;
    }

    /// <summary>
    /// Returns null whether or not a record is written.
    /// </summary>
    public override ListNode AddCircle(ListNode pLay, PointInfo rPI, int nRad, int nWidth, int crFill)
    {
      ListNode result = null;
      TCircleData value = default;
      int value2 = ((DIntLayer)pLay).Value;
      // The layer's stored index selects its visibility flag; a hidden layer writes nothing.
      if (!(NetManagerHelper.gNetManager.mNetTerrainItemsVisible[value2]))
      {
        return result;
      }
      value.layer = value2;
      value.pt = rPI;
      value.pt2 = rPI;
      // The second point is the centre raised in z by the width, at least 1: nWidth 0 gives z + 1,
      // nWidth 3 gives z + 3.
      value.pt2.z += Math.Max(nWidth, 1);
      value.nRad = nRad;
      value.nWidth = nWidth;
      value.crFill = crFill;
                WriteHeader('C', Marshal.SizeOf(value));
                byte[] tempdata = MarshalHelper.StructToBytes<TCircleData>(value);
                WriteData(tempdata, Marshal.SizeOf(value));
                return result;
    }
    /// <summary>
    /// Same 'C' record layout as AddCircle, but both end points come from the caller instead of
    /// being derived from the width.
    /// </summary>
    public ListNode AddCircle3D(ListNode pLay, PointInfo pt1, PointInfo pt2,  int nRad, int nWidth, int crFill)
        {
            ListNode result = null;
            TCircleData value = default;
            int value2 = ((DIntLayer)pLay).Value;
            if (!(NetManagerHelper.gNetManager.mNetTerrainItemsVisible[value2]))
            {
                return result;
            }
            value.layer = value2;
            value.pt = pt1;
            value.pt2 = pt2;
            value.nRad = nRad;
            value.nWidth = nWidth;
            value.crFill = crFill;
            WriteHeader('C', Marshal.SizeOf(value));
            byte[] tempdata = MarshalHelper.StructToBytes<TCircleData>(value);
            WriteData(tempdata, Marshal.SizeOf(value));
            return result;
        }

        public override ListNode AddLine(ListNode lay, int clr, int wid, PointInfo pi1, PointInfo pi2)
    {
      ListNode result = null;
      PointInfo[] a_pts = new PointInfo[2];
      TLineData value = new TLineData
      {
        a_pts = a_pts
        };
      int value2 = ((DIntLayer)lay).Value;
      if (!(NetManagerHelper.gNetManager.mNetTerrainItemsVisible	[value2]))
      {
        return result;
      }
                // The header is written only after the visibility check, so a skipped line leaves
                // no partial record.
                WriteHeader('l', Marshal.SizeOf(typeof(TLineData)));

                value.layer = value2;
      value.clr = clr;
      value.wid = wid;
      value.a_pts[0] = pi1;
      value.a_pts[1] = pi2;
            byte[] tempData = MarshalHelper.StructToBytes<TLineData>(value);
            WriteData(tempData, Marshal.SizeOf(value));
            return result;
    }

    public override ListNode AddArc(ListNode lay, int clr, int wid, int rad, PointInfo ptCent, PointInfo pt1, PointInfo pt2)
    {
      ListNode result = null;
      TArcData value = default;
      int value2 = ((DIntLayer)lay).Value;
      if (!(NetManagerHelper.gNetManager.mNetTerrainItemsVisible[value2]))
      {
        return result;
      }
                WriteHeader('A', Marshal.SizeOf(typeof(TArcData)));

                value.layer = value2;
      value.clr = clr;
      value.wid = wid;
      value.rad = rad;
      value.ptCent = ptCent;
      value.pt1 = pt1;
      value.pt2 = pt2;
                byte[] tempData = MarshalHelper.StructToBytes<TArcData>(value);
                WriteData(tempData, Marshal.SizeOf(value));
                return result;
    }

    /// <summary>
    /// Stored as a 'Q' record using the Bezier layout with width 0.
    /// </summary>
    public override ListNode AddQuad(ListNode lay, int clr, PointInfo[] pts)
    {
      ListNode result = null;
      PointInfo[] a_pts = new PointInfo[4];
      TBezData value = new TBezData
      {
        a_pts = a_pts
        };
      int value2 = ((DIntLayer)lay).Value;
      if (!(NetManagerHelper.gNetManager.mNetTerrainItemsVisible[value2]))
      {
        return result;
      }
                WriteHeader('Q', Marshal.SizeOf(typeof(TBezData))) ;

                value.layer = value2;
      value.clr = clr;
      value.wid = 0;
      // Points are reordered to pts[0], pts[2], pts[3], pts[1]; corners A, B, C, D are written as
      // A, C, D, B. pts must hold at least four points.
      value.a_pts[0] = pts[0];
      value.a_pts[1] = pts[2];
      value.a_pts[2] = pts[3];
      value.a_pts[3] = pts[1];

            byte[] tempDat = MarshalHelper.StructToBytes<TBezData>(value);
            WriteData(tempDat, Marshal.SizeOf(value));
                return result;
    }

    public override ListNode AddPolygon(ListNode lay, int clr, PointInfo[] pts, int nPts)
    {
      ListNode result = null;
      TPolyData value = default;
      int value2 = ((DIntLayer)lay).Value;
      if (!(NetManagerHelper.gNetManager.mNetTerrainItemsVisible[value2]))
      {
        return result;
      }
      // Layer index 6 is excluded as well as hidden layers.
      if (value2 == 6)
      {
        return result;
      }
                // Payload is the polygon struct followed by nPts points, e.g. nPts 3 adds three
                // PointInfo sizes.
                WriteHeader('P', Marshal.SizeOf(typeof(TPolyData)) + Marshal.SizeOf(typeof(PointInfo))*nPts);


                value.layer = value2;
      value.clr = clr;
      // Polygons are written with width 0, and bClosed keeps its default of false.
      value.wid = 0;
      value.numPts = nPts;
                byte[] tempData = MarshalHelper.StructToBytes<TPolyData>(value);
                WriteData(tempData, Marshal.SizeOf(value));
                tempData = MarshalHelper.StructArrayToBytes<PointInfo>(pts);
                // The whole array is converted but only the first nPts points are written, so pts
                // may be longer than nPts but not shorter.
                WriteData(tempData, Marshal.SizeOf(typeof(PointInfo)) * nPts);

                return result;
    }

    /// <summary>
    /// Background polygons are dropped and produce no record.
    /// </summary>
    public override ListNode AddBackgroundPolygon(ListNode lay, int clr, PointInfo[] pts, int nPts)
    {
      return null;
    }

    /// <summary>
    /// Unlike the shape methods, text has no visibility check and is always written.
    /// </summary>
    public override ListNode AddText(ListNode lay, ListNode Sty, int cl, PointInfo pi, int nAng, string szNme, int htNames, int nAlign, SynchroColor crBack)
    {
      TTextData value = default;
                WriteHeader('T', Marshal.SizeOf(typeof(TTextData)) + szNme.Length + 2);

      // The layer index is found by searching gNetManager.mLayers for this node; if it is absent,
      // Array.FindIndex gives -1.
      value.layer = Array.FindIndex(NetManagerHelper.gNetManager.mLayers, (x) => (x == lay));
      value.clr = cl;
      value.Sty = ((DIntTextStyle)Sty).Value;
      value.ht = htNames;
      value.ang = nAng;
      value.align = nAlign;
      value.backColor = crBack.ToInt();
      value.pt = pi;
                byte[] tempData = MarshalHelper.StructToBytes<TTextData>(value);
                WriteData(tempData, Marshal.SizeOf(value));

                WriteString(szNme);
                return null;
    }

    public override ListNode AddPolyline(ListNode lay, int clr, PointInfo[] pts, int nPts, int wid, bool bClosed)
    {
      ListNode result = null;
      TPolyData value = default;
      int value2 = ((DIntLayer)lay).Value;
      if (!(NetManagerHelper.gNetManager.mNetTerrainItemsVisible[value2]))
      {
        return result;
      }
                // Lowercase 'p' distinguishes polylines from 'P' polygons; here width and closure
                // come from the caller.
                WriteHeader('p', Marshal.SizeOf(typeof(TPolyData)) + Marshal.SizeOf(typeof(PointInfo)) * nPts);

                value.layer = value2;
      value.clr = clr;
      value.wid = wid;
      value.bClosed = bClosed;
      value.numPts = nPts;
                byte[] tempData = MarshalHelper.StructToBytes<TPolyData>(value);
                WriteData(tempData, Marshal.SizeOf(value));
                tempData = MarshalHelper.StructArrayToBytes<PointInfo>(pts);
                WriteData(tempData, Marshal.SizeOf(typeof(PointInfo)) * nPts);

                return result;
    }

    public override ListNode AddBezier(ListNode lay, int clr, int wid, IReadOnlyList<PointInfo> a_pts)
    {
      ListNode result = null;
      PointInfo[] a_pts2 = new PointInfo[4];
      TBezData value = new TBezData
      {
        a_pts = a_pts2
        };
      int value2 = ((DIntLayer)lay).Value;
      if (!(NetManagerHelper.gNetManager.mNetTerrainItemsVisible[value2]))
      {
        return result;
      }
                WriteHeader('B', Marshal.SizeOf(typeof(TBezData)));

                value.layer = value2;
      value.clr = clr;
      value.wid = wid;
      // Copies the first four control points in order; a_pts must contain at least four.
      value.a_pts[0] = a_pts[0];
      value.a_pts[1] = a_pts[1];
      value.a_pts[2] = a_pts[2];
      value.a_pts[3] = a_pts[3];

            byte[] tempData = MarshalHelper.StructToBytes<TBezData>(value);
            WriteData(tempData, Marshal.SizeOf(value));
            return result;
    }
  }
}

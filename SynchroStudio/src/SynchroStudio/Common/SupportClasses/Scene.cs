/*
 * Holds a drawing as five singly linked lists of ListNode entities: layers, text styles, blocks,
 * drawable scene items and background items. It paints them, measures their extent, loads and
 * saves them in a binary format, and offers factory methods that append new entities to the lists.
 * Layers, blocks and text styles are looked up by name and created on demand, while the Add*
 * methods append drawable items. Entities call back into Read16or32, Write16or32 and ReadPoints
 * while being read or written, so the b16Bit switch must be set before any entity data moves.
 * Layers are saved and loaded first because each entity stores its layer as a position in the
 * layer list.
 */
namespace SynchroStudio.Common.SupportClasses
{
    using System;
    using System.IO;
    using System.Text;

    using SynchroStudioCore.Common.SupportClasses;

    using ListNode = SynchroStudioCore.Common.SupportClasses.ListNode;

    public partial class Scene
    {
        /// <summary>
        /// Default layer for AddLine, AddArc, AddQuad and AddBezier when they are passed a null
        /// layer. Only SetLayer changes it; the constructor and Clear leave it alone, so it is null
        /// until SetLayer is called.
        /// </summary>
        protected ListNode activeLayer;
        /// <summary>
        /// True while the scene is in the legacy format. In that format Read16or32 and Write16or32
        /// use 2-byte integers and each point takes 8 bytes instead of 12. ReadScene derives it
        /// from the stored flag, and WriteScene always clears it.
        /// </summary>
        public bool b16Bit;
        /// <summary>
        /// Painted before the scene items, so these show beneath them. FindSceneExtent does not
        /// count them and WriteScene does not save them.
        /// </summary>
        protected LinkedList mSceneBackgroundList;
        protected LinkedList mSceneBlocksList;
        /// <summary>
        /// Low byte of the first value in a scene file. The 256 bit of the stored value marks the
        /// format and is stripped on read; the constructor and Clear set this to 0.
        /// </summary>
        public int mSceneExtentKnownFlag;
        /// <summary>
        /// Drawable entities, painted after the background. This is the only list that
        /// FindSceneExtent scans and that WriteSceneListItemsToText dumps.
        /// </summary>
        protected LinkedList mSceneItemsList;
        /// <summary>
        /// Rectangle written to and read from the file header right after the flag. FindSceneExtent
        /// reports through its parameter and does not update this.
        /// </summary>
        public RectInfo mSceneKnownExtent;
        protected LinkedList mSceneLayerList;
        protected LinkedList mSceneTextStylesList;

        /// <summary>
        /// Nulling both ends of every list makes each First* accessor return null, so all traversal
        /// loops in this class run zero times on a new scene. b16Bit starts false, so writes use
        /// the 4-byte form.
        /// </summary>
        public Scene()
        {
            // start with empty lists...
            mSceneItemsList.mFirstListItem = null; mSceneItemsList.mLastListItem = null;
            mSceneBackgroundList.mFirstListItem = null; mSceneBackgroundList.mLastListItem = null;
            mSceneLayerList.mFirstListItem = null; mSceneLayerList.mLastListItem = null;
            mSceneBlocksList.mFirstListItem = null; mSceneBlocksList.mLastListItem = null;
            mSceneTextStylesList.mFirstListItem = null; mSceneTextStylesList.mLastListItem = null;

            // signal that there is no known extent...
            mSceneExtentKnownFlag = 0;
            mSceneKnownExtent.L = 0;
            mSceneKnownExtent.r = 0;
            mSceneKnownExtent.t = 0;
            mSceneKnownExtent.b = 0;

            b16Bit = false;
        }

        /// <summary>
        /// Drops every list head and tail and resets the extent header. Unlike the constructor it
        /// leaves b16Bit and activeLayer as they were, so activeLayer can still refer to a layer no
        /// longer in the layer list.
        /// </summary>
        public void Clear()
        {
            //// free all of the all of the lists...
            mSceneItemsList.mFirstListItem = null; mSceneItemsList.mLastListItem = null;
            mSceneBackgroundList.mFirstListItem = null; mSceneBackgroundList.mLastListItem = null;
            mSceneLayerList.mFirstListItem = null; mSceneLayerList.mLastListItem = null;
            mSceneBlocksList.mFirstListItem = null; mSceneBlocksList.mLastListItem = null;
            mSceneTextStylesList.mFirstListItem = null; mSceneTextStylesList.mLastListItem = null;

            //// signal that there is no known extent...
            mSceneExtentKnownFlag = 0;
            mSceneKnownExtent.L = 0;
            mSceneKnownExtent.r = 0;
            mSceneKnownExtent.t = 0;
            mSceneKnownExtent.b = 0;
        }

        /// <summary>
        /// Builds a SimCanvas over the given image and applies the raster operation and erase color
        /// to it. Each visible background item, then each visible scene item, is asked to paint
        /// itself on that canvas. Layers, blocks and styles are not painted directly here.
        /// </summary>
        public void PaintScene(WorldInfo wi, Direct2DImage tcan, int rop, System.Windows.Media.Color bkErase)
        {
            //'*****************************************************************************
            //'* Sub       - PaintScene
            //'* Scope     - Public
            //'* Purpose   - This sub routine was designed to paint visible items in the
            //'*           - in the scene object space to the memory device context.
            //'* Inputs    - WorldInfo object, pDC and ROP2 draw mode
            //'* Outputs   - None
            //'* Notes     - None
            //'*****************************************************************************

            SynchroStudioCore.Common.SupportClasses.ListNode p;

            // create our own canvas...
            Graphics.SimCanvas mycan = new(ref wi, tcan);

            //// set the ROP for the canvas object...
            mycan.SetROP2(rop, bkErase);

            //// paint scene background items...
            p = FirstBackgroundItem();

            // Background items go first so the scene items painted in the next loop land on top of
            // them.
            while (p != null)
            {
                if (((SceneListItem)p).IsVisible()) ((SceneListItem)p).Paint(mycan);
                p = p.GetNext();
            }

            // paint scene items...
            p = FirstSceneItem();

            while (p != null)
            {
                if (((SceneListItem)p).IsVisible()) ((SceneListItem)p).Paint(mycan);
                p = p.GetNext();
            }

            mycan = null;
        }

        /// <summary>
        /// L and b start at a large sentinel and r and t at its negative. An item that lowers L and
        /// b to its minimum and raises r and t to its maximum replaces them, e.g. an item spanning
        /// x 10 to 50 brings L down from 0x7ffffff0 to 10 and r up to 50. Only visible scene items
        /// take part; background items do not.
        /// </summary>
        public bool FindSceneExtent(ref RectInfo ri)
        {
            //'*****************************************************************************
            //'* Sub       - FindSceneExtent
            //'* Scope     - public
            //'* Outputs   - int boo                          true if successful
            //'*           - rectinfo ri (by reference)        scene extent in world
            //'*                                               coordinates
            //'* Notes     - None
            //'*****************************************************************************
            SceneListItem p;

            // zero the list bounds...
            ri.L = 0x7ffffff0;
            ri.b = 0x7ffffff0;
            ri.r = -2147483632;
            ri.t = -2147483632;
            ri.z1 = 0;
            ri.z2 = 0;

            p = (SceneListItem)FirstSceneItem();
            while (p != null)
            {
                if (p.IsVisible()) p.FindExtents(ref ri);
                p = (SceneListItem)p.GetNext();
            }

            // find unknown condition
            if (ri.L == 0x7ffffff0)
            {
                // L still holding its sentinel means no visible item reported an extent, which is
                // also the case for an empty list. ri is then reset to a default RectInfo and the
                // caller gets false.
                ri = new RectInfo();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first layer whose name matches szLay under string.Compare's
        /// culture-sensitive, case-sensitive rules. When none matches, a new black layer with that
        /// name is appended and returned, so a second call with the same name finds it.
        /// </summary>
        public ListNode? GetLayer(string szLay)
        {
            DLayer p;

            p = (DLayer)FirstLayer();
            while (p != null)
            {
                if (string.Compare(p.GetName(), szLay) == 0) return p;
                p = (DLayer?)p.GetNext();
            }
            p = DLayer.Create2(szLay, ColorExtensions.ColorToInt(System.Windows.Media.Colors.Black));

            DLayer? rval = p;
            AddLayer(p);

            return rval;
        }

        /// <summary>
        /// Same get-or-create lookup for blocks. A new block is placed on layer "0", which GetLayer
        /// creates when it is missing, so asking for an unknown block can add a layer as well.
        /// </summary>
        public ListNode? GetBlock(string szBlock)
        {
            DBlock? p;

            p = (DBlock)FirstBlock();
            while (p != null)
            {
                if (string.Compare(p.GetName(), szBlock) == 0) return p;
                p = (DBlock?)p.GetNext();
            }

            p = DBlock.Create2((DLayer)GetLayer("0"), szBlock);
            DBlock? rval = p;
            AddBlock(p);

            return rval;
        }

        /// <summary>
        /// Get-or-create lookup in which szBlock is matched against text style names. A missing
        /// style is created with height 150 and font Arial, neither italic nor bold.
        /// </summary>
        public ListNode? GetTextStyle(string szBlock)
        {
            DTextStyle p;

            p = (DTextStyle)FirstStyle();
            while (p != null)
            {
                if (string.Compare(p.GetName(), szBlock) == 0) return p;
                p = (DTextStyle?)p.GetNext();
            }

            p = DTextStyle.Create2(szBlock, 150, "Arial", false, false);
            DTextStyle rval = p;
            AddStyle(p);

            return rval;
        }

        /// <summary>
        /// Each First* accessor returns the head of its list, or null when the list is empty;
        /// callers walk the rest with GetNext.
        /// </summary>
        public ListNode? FirstLayer()
        {
            return mSceneLayerList.mFirstListItem;
        }

        public ListNode? FirstBlock()
        {
            return mSceneBlocksList.mFirstListItem;
        }

        public ListNode? FirstStyle()
        {
            return mSceneTextStylesList.mFirstListItem;
        }

        public ListNode? FirstSceneItem()
        {
            return mSceneItemsList.mFirstListItem;
        }

        public ListNode? FirstBackgroundItem()
        {
            return mSceneBackgroundList.mFirstListItem;
        }

        /// <summary>
        /// Unlike GetLayer, this appends without looking for a layer of the same name, so duplicate
        /// names are possible. A null result from Create2 is returned without being added.
        /// </summary>
        public virtual ListNode? CreateAddLayer(string str, int nColor)
        {
            DLayer? p;

            p = DLayer.Create2(str, nColor);
            if (p is not null)
            {
                p.AddSelfToList(ref mSceneLayerList);
            }

            return p;
        }

        /// <summary>
        /// Appends without a name check, like CreateAddLayer; AddStyle skips a null result.
        /// </summary>
        public virtual ListNode? CreateAddStyle(string szName, int nHeight, string szFont, bool a_bItal, bool a_bBold)
        {
            DTextStyle? p;

            p = DTextStyle.Create2(szName, nHeight, szFont, a_bItal, a_bBold);
            AddStyle(p);
            return p;
        }

        /// <summary>
        /// Reads the format flag and the extent header, then four sections in fixed order: layers,
        /// text styles, blocks, scene items. The lists are not emptied first, so sections append to
        /// whatever they already hold. Layers must come first because each entity's ReadBinary
        /// resolves its layer through GetLayerByNumb. Returns false on an empty file or when the
        /// file ends right after a section, and ReadSection's own result is not consulted.
        /// </summary>
        public bool ReadScene(DBufferedFile pFile)
        {
            //'*****************************************************************************
            //'* Sub       - ReadScene
            //'* Scope     - public
            //'* Inputs    - scene object, DBufferedFile object
            //'* Outputs   - int boo                  true if successful
            //'* Notes     - None
            //'*****************************************************************************

            if (pFile.IsEOF())
            {
                return false;
            }

            // Get the extent first and if its not equal to -1
            pFile.ReadSmallInt(ref mSceneExtentKnownFlag);
            // WriteScene adds 256 to the flag. A stored 257 therefore selects the 4-byte form with
            // flag 1, while a stored 1 means the legacy form with flag 1. b16Bit is set here,
            // before ReadPoints, because the size of the extent depends on it.
            b16Bit = mSceneExtentKnownFlag < 256 ? true : false;
            mSceneExtentKnownFlag = mSceneExtentKnownFlag & 255; // clear the flag
            ReadPoints(pFile, out mSceneKnownExtent);

            ReadSection(pFile, ref mSceneLayerList);

            if (pFile.IsEOF())
            {
                return false;
            }

            ReadSection(pFile, ref mSceneTextStylesList);

            if (pFile.IsEOF())
            {
                return false;
            }

            ReadSection(pFile, ref mSceneBlocksList);

            if (pFile.IsEOF())
            {
                return false;
            }

            // WriteScene ends with two zero words. The first ends this section and the second
            // leaves data behind it, so the end-of-file check that follows does not report a
            // complete file as a failure.
            ReadSection(pFile, ref mSceneItemsList);

            if (pFile.IsEOF())
            {
                return false;
            }

            // ... scene is done!
            return true;
        }

        /// <summary>
        /// Writes the flag with 256 added, which makes ReadScene pick the 4-byte form, then clears
        /// b16Bit so each entity's Write16or32 matches that choice. Sections follow in the order
        /// ReadScene reads them, each ending in a zero word that ReadSection treats as its
        /// terminator. Background items are not written, and the method always returns true.
        /// </summary>
        public bool WriteScene(DBufferedFile pFile)
        {
            //'*****************************************************************************
            //'* Sub       - WriteScene
            //'* Scope     - public
            //'* Inputs    - scene object, DBufferedFile object
            //'* Outputs   - int boo                  true if successful
            //'* Notes     - None
            //'*****************************************************************************
            int nNumb = 0;

            // need to determine flag data...
            nNumb = 0;

            // write the extent variable
            pFile.WriteSmallInt(mSceneExtentKnownFlag | 256); // add the indicator to the file that this is the latest binary file format!
            b16Bit = false;
            pFile.WriteStruct(mSceneKnownExtent);

            SceneListItem? p;

            if (FirstLayer() is not null)
            {
                p = (SceneListItem?)FirstLayer();

                while (p is not null)
                {
                    p.WriteBinary(this, pFile);
                    p = (SceneListItem?)p.GetNext();
                }
            }

            // nNumb stays 0 throughout; this zero word is read back as the '\0' code that ends the
            // layer section.
            pFile.WriteSmallInt(nNumb);

            if (FirstStyle() is not null)
            {
                p = (SceneListItem?)FirstStyle();

                while (p is not null)
                {
                    p.WriteBinary(this, pFile);
                    p = (SceneListItem?)p.GetNext();
                }
            }

            pFile.WriteSmallInt(nNumb);

            if (FirstBlock() is not null)
            {
                p = (SceneListItem?)FirstBlock();

                while (p is not null)
                {
                    p.WriteBinary(this, pFile);
                    p = (SceneListItem?)p.GetNext();
                }
            }

            pFile.WriteSmallInt(nNumb);

            p = (SceneListItem?)FirstSceneItem();

            while (p is not null)
            {
                p.WriteBinary(this, pFile);
                p = (SceneListItem?)p.GetNext();
            }

            // One zero ends the item section; the second leaves data after it, so ReadScene's
            // final end-of-file check passes.
            pFile.WriteSmallInt(nNumb);
            pFile.WriteSmallInt(nNumb);

            return true;
        }

        /// <summary>
        /// Reads entity records until a zero type code or the end of the file, appending each to
        /// el. The code is a 2-byte value taken as a character, e.g. 108 is 'l' for a line and 76
        /// is 'L' for a layer, and the new entity reads the rest of its record through ReadBinary.
        /// An unrecognized code creates nothing and consumes only its own 2 bytes. Which list an
        /// entity joins depends only on el, not on its code.
        /// </summary>
        public bool ReadSection(DBufferedFile pFile, ref LinkedList el)
        {
            //'*****************************************************************************
            //'* Sub       - ReadSection
            //'* Scope     - Public
            //'* Inputs    - scene object,DBufferedFile object,pointer to LinkedList object
            //'* Outputs   - int boo
            //'* Notes     - None
            //'*****************************************************************************

            bool abort = false;
            SceneListItem? pnew;

            int nData = 0;

            abort = false;

            while (!pFile.IsEOF())
            {
                pFile.ReadSmallInt(ref nData);

                pnew = null;

                switch ((char)nData)
                {
                    case '\0':
                        // A zero code is the normal end of a section and is reported as false,
                        // meaning no abort.
                        return abort;
                    case 'l':
                        pnew = new DLine();
                        break;
                    case 'b':
                        pnew = new DBlock();
                        break;
                    case 'i':
                        pnew = new DInsert();
                        break;
                    case 'L':
                        pnew = new DLayer();
                        break;
                    case 't':
                        pnew = new DText(this);
                        break;
                    case 'c':
                        pnew = new DCircle();
                        break;
                    case 'a':
                        pnew = new DArc();
                        break;
                    case 'p':
                        pnew = new DPolyline();
                        break;
                    case 'P':
                        pnew = new DPolygon();
                        break;
                    case 'v':
                        pnew = new DVertex();
                        break;
                    case 's':
                        pnew = new DSolid();
                        break;
                    case '@':
                        pnew = new DAttrib(this);
                        break;
                    case 'A':
                        pnew = new DAttdef(this);
                        break;
                    case 'y':
                        pnew = new DTextStyle();
                        break;
                    case 'B':
                        pnew = new DBezier();
                        break;
                }
                // done with allocating the new object based on a switch

                if (pnew is not null)
                {
                    pnew.ReadBinary(this, pFile);
                    pnew.AddSelfToList(ref el);
                }
            }

            // format conflict with file content, file is unreadable...
            abort = true;
            return abort;
        }

        /// <summary>
        /// Returns the zero-based position of pLay in the layer list, compared by reference, e.g.
        /// the third layer gives 2. A null layer, or one not in the list, gives -1. WriteBinary
        /// stores this index and GetLayerByNumb turns it back into a layer.
        /// </summary>
        public int GetNumbForLayer(ListNode pLay)
        {
            ListNode p;
            int rval = 0;

            if (pLay is null) return -1;

            rval = 0;
            p = FirstLayer();

            while (p is not null)
            {
                if (p == pLay)
                {
                    return rval;
                }
                rval += 1;
                p = p.GetNext();
            }
            return -1; // error, didnt find the layer
        }

        /// <summary>
        /// Walks the layer list counting nInt down to zero, so 2 returns the third layer. A
        /// negative number or one past the end gives null.
        /// </summary>
        public ListNode? GetLayerByNumb(int nInt)
        {
            ListNode? p;

            if (nInt < 0)
                return null; // obviously number out of range

            p = FirstLayer();

            while (p is not null)
            {
                if (nInt == 0)
                {
                    return p;
                }
                nInt -= 1;
                p = p.GetNext();
            }
            return null; // error, didnt find the layer
        }

        /// <summary>
        /// Passes pLay straight to DCircle.Create2 with no fallback to the active layer, then
        /// appends through AddImageEntity, which skips a null result.
        /// </summary>
        public virtual ListNode? AddCircle(ListNode pLay, PointInfo rPI, int nRad, int nWidth, int crFill)
        {
            ListNode? rval;

            rval = DCircle.Create2((DLayer)pLay, rPI, nRad, nWidth, crFill);
            AddImageEntity(rval);
            return rval;
        }

        public virtual ListNode? AddLine(ListNode lay, int clr, int wid, PointInfo pi1, PointInfo pi2)
        {
            ListNode? rval;

            // A null layer falls back to the layer chosen with SetLayer, which may itself be null.
            if (lay is null) lay = activeLayer;

            // create the line object
            rval = DLine.Create2((DLayer?)lay, wid, pi1, pi2);
            // -2 is the no-own-color value. With it, SceneListItem.GetColor uses the layer's
            // color, so passing -2 keeps the layer color.
            if (clr != -2)
            {
                ((SceneListItem)rval).SetColor(clr);
            }

            if (rval is not null)
            {
                rval.AddSelfToList(ref mSceneItemsList);
            }

            return rval;
        }

        /// <summary>
        /// Same pattern as AddLine: active-layer fallback, color override unless -2, then append to
        /// the scene items.
        /// </summary>
        public virtual ListNode? AddArc(ListNode lay, int clr, int wid, int rad, PointInfo ptCent, PointInfo pt1, PointInfo pt2)
        {
            ListNode? rval;

            if (lay is null) lay = activeLayer;

            // create the arc object
            rval = DArc.Create2((DLayer)lay, rad, wid, ptCent, pt1, pt2);
            if (clr != -2)
            {
                ((SceneListItem)rval).SetColor(clr);
            }

            if (rval is not null)
            {
                rval.AddSelfToList(ref mSceneItemsList);
            }

            return rval;
        }

        /// <summary>
        /// Same pattern as AddLine, with the points passed as one array to DSolid.Create2.
        /// </summary>
        public virtual ListNode? AddQuad(ListNode lay, int clr, PointInfo[] pts)
        {
            ListNode? rval;

            if (lay is null) lay = activeLayer;
            // create the solid object
            rval = DSolid.Create2((DLayer)lay, pts);
            if (clr != -2)
            {
                ((SceneListItem)rval).SetColor(clr);
            }

            if (rval is not null)
            {
                rval.AddSelfToList(ref mSceneItemsList);
            }

            return rval;
        }

        /// <summary>
        /// The color goes into Create2 rather than through SetColor, and a null layer is not
        /// replaced by the active layer. AddPath and AddPolyline work the same way.
        /// </summary>
        public virtual ListNode? AddPolygon(ListNode lay, int clr, PointInfo[] pts, int nPts)
        {
            ListNode?
            rval = DPolygon.Create2(lay, clr, pts, nPts);

            if (rval is not null)
            {
                rval.AddSelfToList(ref mSceneItemsList);
            }

            return rval;
        }

        public virtual ListNode? AddPath(ListNode? lay, int clr, System.Windows.Media.PathGeometry? figure, double figureScale, int angle, PointInfo placementPoint)
        {
            ListNode?
            rval = DPath.Create2(lay, clr, figure, figureScale, angle, placementPoint);

            if (rval is not null)
            {
                rval.AddSelfToList(ref mSceneItemsList);
            }

            return rval;
        }

        /// <summary>
        /// Same as AddPolygon, but the result joins the background list. It is therefore painted
        /// beneath scene items, left out of FindSceneExtent and not saved by WriteScene.
        /// </summary>
        public virtual ListNode? AddBackgroundPolygon(ListNode lay, int clr, PointInfo[] pts, int nPts)
        {
            ListNode?
            rval = DPolygon.Create2(lay, clr, pts, nPts);

            if (rval is not null)
            {
                rval.AddSelfToList(ref mSceneBackgroundList);
            }

            return rval;
        }

        /// <summary>
        /// The text is appended before its color is applied; the color is set only when cl is not
        /// -2, and there is no active-layer fallback.
        /// </summary>
        public virtual ListNode? AddText(ListNode lay, ListNode Sty, int cl, PointInfo pi, int nAng, string szNme, int htNames, int nAlign, SynchroStudioCore.Common.SynchroColor crBack)
        {
            ListNode? rval;

            rval = DText.Create2((DLayer?)lay, szNme, (DTextStyle?)Sty, pi, htNames, nAng, nAlign, crBack);
            if (rval is not null)
            {
                rval.AddSelfToList(ref mSceneItemsList);
            }

            if (cl != -2)
            {
                ((SceneListItem)rval).SetColor(cl);
            }

            return rval;
        }

        /// <summary>
        /// Chooses the layer that AddLine, AddArc, AddQuad and AddBezier use when called with a
        /// null layer.
        /// </summary>
        public void SetLayer(ListNode lay)
        {
            activeLayer = lay;
        }

        public virtual ListNode? AddPolyline(ListNode lay, int clr, PointInfo[] pts, int nPts, int wid, bool bClosed)
        {
            ListNode?
            rval = DPolyline.Create2(lay, clr, pts, nPts, wid, bClosed);

            if (rval is not null)
                rval.AddSelfToList(ref mSceneItemsList);

            return rval;
        }

        /// <summary>
        /// Same active-layer fallback and -2 color rule as AddLine.
        /// </summary>
        public virtual ListNode AddBezier(ListNode? lay, int clr, int wid, System.Collections.Generic.IReadOnlyList<PointInfo> a_pts)
        {
            if (lay is null) lay = activeLayer;

            var rval = DBezier.Create2((DLayer)lay, wid, a_pts);
            if (clr != -2) rval.SetColor(clr);

            if (rval is not null)
                rval.AddSelfToList(ref mSceneItemsList);

            return rval;
        }

        /// <summary>
        /// Reads one integer in the width chosen by b16Bit: a 2-byte small int for legacy files,
        /// otherwise 4 bytes converted by BitConverter in the machine's byte order. Entities call
        /// this for values such as their color, so it must stay the mirror of Write16or32.
        /// </summary>
        public void Read16or32(DBufferedFile pFile, ref int nInt)
        {
            //'*****************************************************************************
            //'* Sub       - Read16or32
            //'* Scope     - public
            //'* Inputs    - DBufferedFile object, int
            //'* Outputs   - None
            //'* Notes     - None
            //'*****************************************************************************
            if (b16Bit)
            {
                pFile.ReadSmallInt(ref nInt);
            }
            else
            {
                byte[]? bytes = null;
                pFile.Read(ref bytes, 4);
                nInt = BitConverter.ToInt32(bytes, 0);
            }
        }

        /// <summary>
        /// Reads num points into a new array. Legacy files store 8 bytes per point and current
        /// files 12, and the legacy buffer is resized to 12 so BytesToStruct gets the same length
        /// as in the current branch. For example, the extent rectangle takes 16 bytes in a legacy
        /// file and 24 in a current one.
        /// </summary>
        public void ReadPoints(DBufferedFile pFile, out PointInfo[] ptr, int num)
        {
            //'*****************************************************************************
            //'* Sub       - ReadPoints
            //'* Scope     - public
            //'* Inputs    - DbufferedFile object, pointer to points, num Points
            //'* Outputs   - None
            //'* Notes     - None
            //'*****************************************************************************
            int i;

            byte[]? bytes = null;
            ptr = new PointInfo[num];

            if (b16Bit)
            {
                for (i = 0; i <= num - 1; i++)
                {
                    pFile.Read(ref bytes, 2 * 4);
                    Array.Resize(ref bytes, 12);
                    ptr[i] = MarshalHelper.BytesToStruct<PointInfo>(bytes, 0);
                }
            }
            else
            {
                for (i = 0; i <= num - 1; i++)
                {
                    pFile.Read(ref bytes, 12);
                    ptr[i] = MarshalHelper.BytesToStruct<PointInfo>(bytes, 0);
                }
            }
        }

        /// <summary>
        /// Reads two points into the rectangle's p1 and p2; the other RectInfo fields keep their
        /// defaults.
        /// </summary>
        public void ReadPoints(DBufferedFile pFile, out RectInfo ptr)
        {
            //'*****************************************************************************
            //'* Sub       - ReadPoints
            //'* Scope     - public
            //'* Inputs    - DbufferedFile object, pointer to the RectInfo structure
            //'* Outputs   - None
            //'* Notes     - None
            //'*****************************************************************************
            PointInfo[] pts;
            ReadPoints(pFile, out pts, 2);
            ptr = new RectInfo();
            ptr.p1 = pts[0];
            ptr.p2 = pts[1];
        }

        /// <summary>
        /// Single-point form of the array reader, using the same per-point width.
        /// </summary>
        public void ReadPoints(DBufferedFile pFile, out PointInfo ptr)
        {
            //'*****************************************************************************
            //'* Sub       - ReadPoints
            //'* Scope     - public
            //'* Inputs    - DbufferedFile object, pointer to PointInfo object
            //'* Outputs   - None
            //'* Notes     - None
            //'*****************************************************************************
            PointInfo[] pts;
            ReadPoints(pFile, out pts, 1);
            ptr = pts[0];
        }

        /// <summary>
        /// Mirror of Read16or32. Once WriteScene has run, b16Bit is false and this writes 4 bytes.
        /// </summary>
        public void Write16or32(DBufferedFile pFile, ref int nInt)
        {
            //'*****************************************************************************
            //'* Sub       - Write16or32
            //'* Scope     - Public
            //'* Inputs    - DbufferedFile object,int
            //'* Outputs   - None
            //'* Notes     - None
            //'*****************************************************************************
            if (b16Bit)
            {
                pFile.WriteSmallInt(nInt);
            }
            else
            {
                pFile.Write(BitConverter.GetBytes(nInt), 4);
            }
        }

        /// <summary>
        /// Writes the string form of each scene item, one per line, to a text file in the current
        /// directory using the system's default encoding. Background items are not included.
        /// </summary>
        public void WriteSceneListItemsToText()
        {
            var fileStream = (FileStream?)null;

            var fileinfo = new FileInfo("debug_Scene_List_Items.txt");
            fileStream = fileinfo.OpenWrite();

            for (ListNode p = mSceneItemsList.mFirstListItem; p is not null; p = p.GetNext())
            {
                fileStream.Write(Encoding.Default.GetBytes(p + "\n"), 0, Encoding.Default.GetBytes(p + "\n").Length);
            }

            fileStream.Close();
        }

        /// <summary>
        /// This and the three helpers below append to their list and ignore a null entity.
        /// </summary>
        private void AddStyle(ListNode? pEnt)
        {
            if (pEnt is not null)
            {
                pEnt.AddSelfToList(ref mSceneTextStylesList);
            }
        }

        public void AddImageEntity(ListNode pEnt)
        {
            if (pEnt is not null)
            {
                pEnt.AddSelfToList(ref mSceneItemsList);
            }
        }

        private void AddLayer(ListNode pEnt)
        {
            if (pEnt is not null)
            {
                pEnt.AddSelfToList(ref mSceneLayerList);
            }
        }

        private void AddBlock(ListNode pEnt)
        {
            if (pEnt is not null)
            {
                pEnt.AddSelfToList(ref mSceneBlocksList);
            }
        }
    }
}

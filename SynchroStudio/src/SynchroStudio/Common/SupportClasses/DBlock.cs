/*
 * Represents a named block: an insertion point, a cached extents rectangle and a linked list of
 * child scene items that the block owns. DXF reading arrives through ProcessData for the header
 * groups and through ProcessZeroGroup for the body. ProcessZeroGroup hands the entity stream to
 * the scene reader until ENDBLK and then shifts the children so the insertion point becomes their
 * origin. DXF writing emits the header, lets each child write itself and closes with ENDBLK. The
 * binary format stores name, insertion point and extents before the children, and CalcExts can
 * rebuild the extents at any time.
 */
using System;
using System.Collections.Generic;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class DBlock : SceneListItem
    {

        /// <summary>
        /// Child items of the block, walked from mFirstListItem through GetNext.
        /// </summary>
        internal LinkedList entList;
        internal PointInfo ptInsert;
        /// <summary>
        /// Cached bounds of the visible children; updated by CalcExts, ProcessZeroGroup and
        /// ReadBinary, not by AddEnt.
        /// </summary>
        internal RectInfo riExtents;
        internal DString strName;
        public DBlock() { entList.mFirstListItem = null; entList.mLastListItem = null; strName = new DString(string.Empty); }
        public DBlock(DLayer a_pLayer, string szName) { entList.mFirstListItem = null; entList.mLastListItem = null; strName = new DString(szName); pLayer = a_pLayer; }
        public static DBlock Create2( DLayer a_pLayer, string szName) { return new DBlock(a_pLayer, szName); }
        // DXF
        public override bool DXFWrite(BackScene img, DDXFFile dfile)
        {
            int nFlags;
            SceneListItem pEnt = new SceneListItem();
            DXFWriteClassLayCol(dfile);
            dfile.WriteCode(2);
            dfile.WriteString(GetName());
            nFlags = 0;
            // Flag value 2 is set only when the block has at least one child, so an empty block
            // writes 70 as 0.
            if (entList.mFirstListItem != null) nFlags |= 2;
            dfile.WriteCode(70);
            dfile.WriteInt(nFlags);
            dfile.WriteCode(10);
            dfile.WriteFloat((double)ptInsert.x / img.GetPrecMult());
            dfile.WriteCode(20);
            dfile.WriteFloat((double)ptInsert.y / img.GetPrecMult());
            dfile.WriteCode(30);
            dfile.WriteFloat(0);
            // Children follow the header directly, each writing its own groups, before the closing
            // 0/ENDBLK pair.
            if (entList.mFirstListItem != null)
            {
                pEnt = (SceneListItem)entList.mFirstListItem;
                for (; pEnt != null; pEnt = (SceneListItem)pEnt.GetNext())
                {
                    pEnt.DXFWrite(img, dfile);
                }
            }
            dfile.WriteCode(0);
            dfile.WriteString("ENDBLK");
            return (true);
        }
        /// <summary>
        /// Rebuilds extents from scratch, letting each visible child grow the rectangle through
        /// FindExtents; hidden children do not count, and with no visible children the result stays
        /// a default RectInfo.
        /// </summary>
        public void CalcExts()
        {
            riExtents = new RectInfo();
            for (SceneListItem pEnt = (SceneListItem)entList.mFirstListItem; pEnt != null; pEnt = (SceneListItem)pEnt.GetNext())
            {
                if (pEnt.IsVisible())
                {
                    pEnt.FindExtents(ref riExtents);
                }
            }
        }
        public string GetName() => strName.Data();
        public SceneListItem GetFirstEnt() => (SceneListItem)entList.mFirstListItem;
        public RectInfo GetExtents() => riExtents;
        /// <summary>
        /// Null items are ignored; otherwise the item links itself into this block's list.
        /// </summary>
        public void AddEnt(SceneListItem pEnt) { if (pEnt != null) { pEnt.AddSelfToList(ref entList); } }
        /// <summary>
        /// Returns the nAtt-th attribute definition counted from zero, skipping other kinds of
        /// children; e.g. nAtt = 1 drops to 0 at the first DAttdef and to -1 at the second, which
        /// is returned. Null when fewer exist.
        /// </summary>
        public DAttdef GetAttdef(int nAtt)
        {
            for (SceneListItem pEnt = (SceneListItem)entList.mFirstListItem; pEnt != null; pEnt = (SceneListItem)pEnt.GetNext())
            {
                if (pEnt is DAttdef)
                {
                    nAtt--;
                    if (nAtt < 0) return ((DAttdef)pEnt);
                }
            }

            return (null);
        }

        public override string GetClass() { return ("BLOCK"); }
        public override char GetEntType() { return ('b'); }

        /// <summary>
        /// Only the insertion point (10, 20) and the name (2) are taken; any other group code is
        /// dropped rather than passed to the base class.
        /// </summary>
        public override void ProcessData(BackScene img, DDXFFile dfile, int nGroup, DVariant varnt)
        {
            switch (nGroup)
            {
                case 10: ptInsert.x = varnt.GetIntWithPrecision(img.GetPrec()); break;
                case 20: ptInsert.y = varnt.GetIntWithPrecision(img.GetPrec()); break;
                case 2: strName.SetStr(varnt.szBuffer); break;
            }
        }
        public override void ProcessZeroGroup(BackScene img, DDXFFile dfile, string szBuffer)
        {
            SceneListItem pEnt;
            PointInfo ptOffset = new PointInfo();
            // A zero group other than ENDBLK starts the block's entities, so the file is rewound
            // to that group code and the scene reader collects everything up to ENDBLK into
            // entList.
            if (string.Compare(szBuffer, "ENDBLK") != 0)
            {
                dfile.Backup();
                img.DXFReadEnts(dfile, ref entList, "ENDBLK");
                // Children are moved by the negated insertion point so their coordinates are
                // relative to it; e.g. insert (100, 50) turns a point at (130, 60) into (30, 10).
                // Hidden children are not moved.
                if (ptInsert.x != 0 || ptInsert.y != 0)
                {
                    ptOffset.x = -ptInsert.x; ptOffset.y = -ptInsert.y;
                    pEnt = (SceneListItem)entList.mFirstListItem;
                    for (; pEnt != null; pEnt = (SceneListItem)pEnt.GetNext())
                    {
                        if (pEnt.IsVisible())
                            pEnt.Translate(ptOffset);
                    }
                }
                // Extents start inverted, with left and bottom near the int maximum and right and
                // top near the minimum, so the first visible child's bounds replace them.
                riExtents.L = Int32.MaxValue - 15; riExtents.b = Int32.MaxValue - 15; riExtents.r = Int32.MinValue + 16; riExtents.t = Int32.MinValue + 16;
                pEnt = (SceneListItem)entList.mFirstListItem;
                for (; pEnt != null; pEnt = (SceneListItem)pEnt.GetNext())
                {
                    if (pEnt.IsVisible())
                        pEnt.FindExtents(ref riExtents);
                }
                // Left still at its start value means no visible child contributed, so the
                // rectangle is reset to empty instead of keeping the inverted values.
                if (riExtents.L == Int32.MaxValue - 15)
                {
                    riExtents = new RectInfo();
                }
            }
            return;
        }
        public override void WriteBinary(Scene img, DBufferedFile pFile)
        {
            int nPrimitives = 0;
            base.WriteBinary(img, pFile);
            // Name, insertion point and extents are written before the children, each child
            // writing its own record, followed by a small int.
            pFile.WriteString(strName.Data(), (int)strName.length());
            pFile.WriteStruct(ptInsert);
            pFile.WriteStruct(riExtents);
            nPrimitives = 0;
            for (SceneListItem pEnt = (SceneListItem)entList.mFirstListItem; pEnt != null; pEnt = (SceneListItem)pEnt.GetNext())
            {
                pEnt.WriteBinary(img, pFile);
            }
            pFile.WriteSmallInt(nPrimitives);
            return;
        }
        public override void ReadBinary(Scene img, DBufferedFile pFile)
        {
            // Reads name, insertion point and extents in the order WriteBinary writes them, then
            // lets the scene read the child section into entList.
            base.ReadBinary(img, pFile);
            pFile.ReadDString(ref strName);
            img.ReadPoints(pFile, out ptInsert);
            img.ReadPoints(pFile, out riExtents);
            img.ReadSection(pFile, ref entList);
        }
    }
}

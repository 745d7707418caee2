/*
 * Sparse pointer array addressed through a directory of fixed-size sections: an index splits into
 * a directory slot (Index >> secShift) and an offset within the section (Index & indexMask). The
 * mask and shift for each TSPAQuantum come from SynDelphiCustomGridHelper tables. GetAt reads
 * through a one-entry cache of the last index looked up, while MakeAt grows the directory and
 * creates sections on demand, records the highest index made and invalidates that cache. The
 * indexer and Items both send reads to GetAt and writes to PutAt.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SynchroStudio.Synchro
{
    internal class TSparsePointerArray
	{
		// Vars
		internal object[] secDir = new object[4096];
        /// <summary>
        /// Number of usable directory slots; any slot number at or above it counts as absent.
        /// </summary>
        internal int slotsInDir;
        internal int indexMask;
        internal int secShift;
        /// <summary>
        /// Highest index passed to MakeAt so far, or -1 when nothing has been made.
        /// </summary>
        internal int FHighBound;
        internal int FSectionSize;
        /// <summary>
        /// Index whose lookup result is held in cachedPointer; -1 means no valid cache entry.
        /// </summary>
        internal int cachedIndex;
        internal object cachedPointer;

        #region Function definitions

		// FUNCTIONS

        object GetAt(int Index)
        {
            // Split example: with secShift 8 and indexMask 255, index 600 falls in directory slot
            // 2 at offset 88. A repeated index is answered from the cache without touching the
            // directory.
            var ReadAt = new object();
            string s = default(string);
            uint dirIndex = 0;
            if ((Index == cachedIndex))
            {
                ReadAt = cachedPointer;
            }
            else
            {
                // Casting to uint turns a negative index into a very large slot number, so it
                // fails the slot check and reads as null.
                dirIndex = (uint)(Index >> secShift);
                if ((dirIndex >= slotsInDir))
                {
                    s = null;
                }
                else
                {
                    s = (string)secDir[(int)dirIndex];
                    if ((s != null))
                        s += ((Index & indexMask) * Marshal.SizeOf(typeof(object)));
                }
                if ((s == null))
                {
                    ReadAt = null;
                }
                else
                {
                    ReadAt = s;
                }
                // Null results are cached too, so the next lookup of the same index skips the
                // directory.
                cachedIndex = Index;
                cachedPointer = ReadAt;
            }
            return ReadAt;
        }
        object MakeAt(int Index)
        {
            var Result = new object();
            
            var tempobj = new object[4096];
            object section = new object();
            string MakeAt_S = default(string);
            int MakeAt_DirIndex = 0;
            MakeAt_DirIndex = Index >> secShift;
            // An index beyond the directory first grows it to MakeAt_DirIndex + 1 slots through
            // ExpandDir, which updates secDir and slotsInDir by reference.
            if ((MakeAt_DirIndex >= slotsInDir))
            {
                // ExpandDir
                tempobj = SynDelphiCustomGridHelper.ExpandDir(ref secDir, ref slotsInDir, MakeAt_DirIndex + 1);
            }
            else
            {
                tempobj = secDir;
            }
            secDir = tempobj;
            section = tempobj[MakeAt_DirIndex];
            if ((section == null))
            {
                // MakeSec
                section = SynDelphiCustomGridHelper.MakeSec(MakeAt_DirIndex, FSectionSize);
                tempobj[MakeAt_DirIndex] = section;
            }
            MakeAt_S = section.ToString() + (((Index) & indexMask) * (Marshal.SizeOf(typeof(object))));
            if (Index > FHighBound)
                FHighBound = Index;
            // The directory or a section may have just changed, so a cached result for this index
            // could be stale.
            cachedIndex = -1;
            return MakeAt_S;
        }
        void PutAt(int Index, object Item)
        {
            // ResetHighBound runs only when an existing non-null entry is being set to null.
            if (Item != null || GetAt(Index) != null)
            {
                if (Item == null)
                    ResetHighBound();
            }
        }
        #endregion

        #region The rest
        public TSparsePointerArray()
        {
        }


        public TSparsePointerArray(TSPAQuantum Quantum)
        {
            // The directory starts null with zero slots, and GetAt never touches it while
            // slotsInDir is 0.
            secDir = null;
            slotsInDir = 0;
            FHighBound = -1;
            FSectionSize = SynDelphiCustomGridHelper.SPAIndexMask[(int)Quantum] + 1;
            indexMask = SynDelphiCustomGridHelper.SPAIndexMask[(int)Quantum];
            secShift = SynDelphiCustomGridHelper.SPASecShift[(int)Quantum];
            cachedIndex = -1;
        }

        public int ForAll(ref object ApplyFunction)
        {
            int r = 0;
            string s = default(string);
            object TheItem = new object();
            uint dirIndex = 0;
            int sectIndex = 0;
            int TheIndex = 0;
            r = 0;
            dirIndex = 0;
            while (((((long)dirIndex) < slotsInDir) && (r == 0)))
            {
                s = (string)secDir[(int)dirIndex];
                if ((s != null))
                {
                    sectIndex = 0;
                    // First overall index held by this section; for example, slot 2 with secShift
                    // 8 starts at 512.
                    TheIndex = ((int)dirIndex) << secShift;
                    while (((sectIndex < FSectionSize) && (r == 0)))
                    {
                        s += Marshal.SizeOf(typeof(object));
                        sectIndex += 1;
                        TheIndex += 1;
                    }
                }
                dirIndex += 1;
            }
            return r;
        }

        public void ResetHighBound()
        {
            int NewHighBound = 0;
            NewHighBound = -1;
            // Detector's rule is to stop (return 1) once the index passes the current high bound,
            // and otherwise to remember the latest index holding a non-null item.
            Func<int, object, int> Detector = new Func<int, object, int>((TheIndex, TheItem) =>
            {
                int r = 0;
                if ((TheIndex > FHighBound))
                {
                    r = 1;
                }
                else
                {
                    r = 0;
                    if ((TheItem != null))
                        NewHighBound = TheIndex;
                }
                return r;
            });
            
            FHighBound = NewHighBound;
        }
        public int HighBound
        {
            get { return FHighBound; }
        }
        public int SectionSize
        {
            get { return FSectionSize; }
        }
        public object this[int Index]
        {
            get { return GetAt(Index); }
            set { PutAt(Index, value); }
        }

        public IndexedProperty<int, object> Items
        {
            get { return new IndexedProperty<int, object>(GetAt, PutAt); }
        }

        #endregion

    }
}

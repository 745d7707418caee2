/*
 * Implements a sparse array indexed by integer, split into fixed-size sections reached through a
 * directory. An index divides into a section number (Index >> secShift) and a slot within the
 * section (Index & indexMask). The quantum picks the mask and shift, and the section size is the
 * mask plus one. A one-entry cache keeps the last index looked up, and FHighBound keeps the
 * largest index in use.
 */
using AdditionalClasses;
using System;
using static SynDelphiCustomGridUnit.TStringSparseList;

namespace SynDelphiCustomGridUnit
{
    internal class EStringSparseListError : System.Exception
    {
    }

    internal class TSparsePointerArray
    {

        internal int slotsInDir;
        internal int indexMask;
        internal int secShift;
        internal int FHighBound;
        internal int FSectionSize;
        /// <summary>
        /// A cachedIndex of -1 means the cache is empty; MakeAt clears it because the directory may
        /// be replaced.
        /// </summary>
        internal int cachedIndex;
        internal System.Object cachedPointer;
        internal object[] secDir = new object[0x1000];

        public TSparsePointerArray()
        {
        }

        /// <summary>
        /// An index whose section lies past the directory reads as null. The result is cached even
        /// when it is null.
        /// </summary>
        private object GetAt(int Index)
        {
            object result = new object();
            string secPtr = string.Empty;
            uint SecNo;
            if (Index == cachedIndex)
                result = cachedPointer;
            else
            {
                // With secShift 4 and indexMask 15, for example, Index 37 gives section 2 and slot
                // 5.
                SecNo = (uint)(Index >> secShift);
                if (SecNo >= slotsInDir)
                    secPtr = null;
                else
                {
                    secPtr = (string)secDir[(int)SecNo];
                    if (secPtr != null)
                        secPtr += ((Index & indexMask) * System.Runtime.InteropServices.Marshal.SizeOf(typeof(object))).ToString();
                }
                if (secPtr == null)
                    result = null;
                else
                    result = secPtr;

                cachedIndex = Index;
                cachedPointer = result;
            }
            return result;
        }

        /// <summary>
        /// Grows the directory through ExpandDir when the section number is beyond slotsInDir,
        /// creates the section through MakeSec if it is missing, and raises FHighBound when Index
        /// exceeds it.
        /// </summary>
        private object MakeAt(int Index)
        {
            object result = new object();
            object[] newDirPtr = new object[0x1000];
            object secPtr = new object();
            string cp = string.Empty;
            int SecNo = 0;
            // convert an index into a pointer
            SecNo = Index >> secShift;
            if (SecNo >= slotsInDir)
                newDirPtr = SynDelphiCustomGridUnitUnit.ExpandDir(ref secDir, ref slotsInDir, SecNo + 1); // grow

            else
                newDirPtr = secDir;
            // see if section already allocated
            secDir = newDirPtr;
            secPtr = newDirPtr[SecNo];

            if (secPtr == null) // if null then expansion needed, make sec
            {
                secPtr = SynDelphiCustomGridUnitUnit.MakeSec(SecNo, FSectionSize);
                newDirPtr[SecNo] = secPtr;
            }
            cp = secPtr.ToString() + ((Index & indexMask) * System.Runtime.InteropServices.Marshal.SizeOf(typeof(object))).ToString();
            result = cp;

            if (Index > FHighBound)
                FHighBound = Index;


            cachedIndex = -1;

            return result;
        }

        private delegate int ResetHighBound_Detector(int TheIndex, object TheItem);

        private void PutAt(int Index, object Item)
        {
            if (Item != null || GetAt(Index) != null)
            {

                if (Item == null)
                    ResetHighBound();
            }
        }

        /// <summary>
        /// Starts with no directory and a high bound of -1, meaning empty. Section size, mask and
        /// shift all come from the quantum's table entries.
        /// </summary>
        public TSparsePointerArray(TSPAQuantum Quantum)
        {
            secDir = null;
            slotsInDir = 0;
            FHighBound = -1;
            FSectionSize = (int)(SynDelphiCustomGridUnitUnit.SPAIndexMask[(int)Quantum]) + 1;
            indexMask = SynDelphiCustomGridUnitUnit.SPAIndexMask[(int)Quantum];
            secShift = SynDelphiCustomGridUnitUnit.SPASecShift[(int)Quantum];
            cachedIndex = -1; // clear pointer cache
        }

        /// <summary>
        /// Visits the directory sections in order while result stays 0 and skips sections never
        /// allocated.
        /// </summary>
        public int ForAll(ref object ApplyFunction)
        {
            int result = 0;
            string secPtr = string.Empty;
            object item = new object();
            uint SecNo;
            int I;
            int S;
            result = 0;
            SecNo = 0;
            while (SecNo < slotsInDir && result == 0)
            {
                secPtr = (string)secDir[(int)SecNo];
                if (secPtr != null)
                {
                    I = 0;
                    S = (int)(SecNo << secShift);
                    while (I < FSectionSize && result == 0)
                    {
                        secPtr += System.Runtime.InteropServices.Marshal.SizeOf(typeof(object)).ToString();
                        I++;
                        S++;
                    }
                }
                SecNo++;
            }
            return result;
        }

        /// <summary>
        /// Scans indexes 0 to FHighBound and keeps the last one holding a non-null item as the new
        /// bound. If none holds an item, the bound becomes -1.
        /// </summary>
        public void ResetHighBound()
        {
            int NewHighBound = 0;
            int Detector(int TheIndex, object TheItem)
            {
                int result = 0;
                if (TheIndex > FHighBound)
                    result = 1;
                else
                {
                    result = 0;
                    if (TheItem != null)
                        NewHighBound = TheIndex;
                }
                return result;
            }

            NewHighBound = 0;
            NewHighBound = -1;
            for (int I = 0; I <= FHighBound; I++)
                if (Detector(I, GetAt(I)) != 0)
                    break;

            FHighBound = NewHighBound;
        }


        public int HighBound => FHighBound;

        public int SectionSize => FSectionSize;

        /// <summary>
        /// Reads go through GetAt and so share its one-entry cache; writes go through PutAt.
        /// </summary>
        public object this[int Index] { get => GetAt(Index); set => PutAt(Index, value); }

        public IndexedProperty<int, object> Items => new IndexedProperty<int, object>((Index) => GetAt(Index), (Index, value) => PutAt(Index, value));
    }

}

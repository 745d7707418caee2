/*
 * Wraps a List<object> as a sparse-looking array: reads beyond the end give null and writes beyond
 * the end pad with nulls, while Remove, Insert and Move shift later items. FCount follows
 * FList.Count after each change, and the quantum is kept only so Clear can rebuild the list.
 */
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using System.Linq;

namespace SynchroStudio.Synchro
{
    internal class TSparseList
	{
        internal List<object> FList;
        internal int FCount;
        internal TSPAQuantum FQuantum;
        void NewList(TSPAQuantum Quantum)
        {
            FQuantum = Quantum;
            FList = new List<object>();
        }
        protected virtual void Error()
        {
            throw new System.Exception("List index out of bounds ({0})");
        }

        /// <summary>
        /// Negative indexes raise an exception; indexes past the end read as null without growing
        /// the list.
        /// </summary>
        protected object Get(int Index)
        {
            if ((Index < 0))
                Error();
            if ((Index >= FList.Count))
                return null;
            return FList[Index];
        }
        protected void Put(int Index, object Item)
        {
            if ((Index < 0))
                Error();
            // Pads with nulls up to Index: with 2 items, Put(5, x) adds 4 nulls to reach 6 items
            // and then stores at index 5.
            if ((Index >= FList.Count))
                FList.AddRange(Enumerable.Repeat((object)null, Index - FList.Count + 1));
            FList[Index] = Item;
            FCount = FList.Count;
        }
        public TSparseList(TSPAQuantum Quantum)
        {
            NewList(Quantum);
        }

        public void Clear()
        {
            NewList(FQuantum);
            FCount = 0;
        }
        public void Remove(int Index)
        {
            // Out-of-range removals are ignored rather than raising.
            if ((Index < 0 || Index >= FCount))
                return;
            FList.RemoveAt(Index);
            FCount -= 1;
        }
        public void Exchange(int Index1, int Index2)
        {
            // Because the swap goes through Put, an index past the end grows the list with nulls.
            var tempobj = new object();
            tempobj = Get(Index1);
            Put(Index1, Get(Index2));
            Put(Index2, tempobj);
        }
        public int ForAll(ref object ApplyFunction)
        {
            return 0;
        }
        public void Insert(int Index, object Item)
        {
            if ((Index < 0))
                Error();
            // Inserting past the current end is not padded, so List.Insert throws
            // ArgumentOutOfRangeException there.
            FList.Insert(Index, Item);
            FCount += 1;
        }
        public void Move(int CurIndex, int NewIndex)
        {
            var tempobj = new object();
            if ((CurIndex != NewIndex))
            {
                tempobj = Get(CurIndex);
                Remove(CurIndex);
                // After the removal, a target past the end is reached by padding through Put;
                // otherwise the item is inserted and later items shift.
                if ((NewIndex > FList.Count))
                    Put(NewIndex, tempobj);
                else
                    Insert(NewIndex, tempobj);
            }
        }
        public int Count
        {
            get { return FCount; }
        }
        public object this[int Index]
        {
            get { return Get(Index); }
            set { Put(Index, value); }
        }

        public IndexedProperty<int, object> Items
        {
            get { return new IndexedProperty<int, object>(Get, Put); }
        }
    }
}

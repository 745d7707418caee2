using System.Collections.Generic;

namespace SynchroStudioCore.Common.SupportClasses
{
    // A list of integer values (node ids, times, dates...) with the access methods of the Delphi unit.
    public class TIntegerValuesList : List<int>
    {
        public int Len()
        {
            return Count;
        }

        public int GetListIntegerValue(int index)
        {
            return this[index];
        }

        public long GetLongIntegerValue(int index)
        {
            return this[index];
        }

        public void AddIntegerValueToList(int value)
        {
            Add(value);
        }

        // Index of the value in the list, -1 when it is not there.
        public int IntegerValueListIndex(int value)
        {
            return IndexOf(value);
        }

        /// <summary>
        /// This is a linear search, so adding n values this way costs on the order of n²
        /// comparisons.
        /// </summary>
        public bool AddIfNew(int value)
        {
            if (Contains(value))
            {
                return false;
            }
            AddIntegerValueToList(value);
            return true;
        }

        public void Assign(TIntegerValuesList source)
        {
            Clear();
            AddRange(source);
        }
    }

    // A list of integer values kept in ascending order, each value once.
    public class TIntegerValuesSortedList : TIntegerValuesList
    {
        public void AddIntegerValueToSortedList(int value)
        {
            // BinarySearch needs the list in ascending order. The inherited Add and AddIfNew
            // append at the end, so values for this list go only through this method.
            int index = BinarySearch(value);
            if (index < 0)
            {
                // ~index is the insertion point. For list 2, 5, 9 and value 7, BinarySearch
                // returns ~2, and 7 is inserted at index 2.
                Insert(~index, value);
            }
        }

        // The data access window's form: a date or time added once, `changed` set when it was new.
        public void AddIntegerValueToSortedList(long value, ref bool changed)
        {
            int count = Count;
            AddIntegerValueToSortedList((int)value);
            // Or-ed in, so a `changed` the caller already set to true stays true.
            changed |= Count > count;
        }
    }
}

/*
 * Describes an inclusive range of integer-convertible values and an optional current value that
 * must lie inside it. Both bounds checking and enumeration convert every value with
 * Convert.ToInt32, so T must be an integer type or an enum. Enumerating yields each integer from
 * Min to Max, or for an enum only its defined members whose numeric value falls in the range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AdditionalClasses
{
    public class Range<T> : IEnumerable<T>
    {
        private T _value;
        private bool _isValueSet;
        public T Min { get; private set; }
        public T Max { get; private set; }
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Reading before any successful set throws; a rejected set leaves the previous value and
        /// flag unchanged.
        /// </summary>
        public T Value
        {
            get
            {
                if (!_isValueSet)
                    throw new Exception("Range value is not set.");

                return _value;
            }

            set
            {
                if (!Contains(value))
                    throw new Exception("Value is out of range.");

                _value = value;
                _isValueSet = true;
            }
        }

        /// <summary>
        /// Both ends are inclusive: for Range&lt;int&gt;(2, 4), Contains(2) and Contains(4) are
        /// true and Contains(5) is false.
        /// </summary>
        public bool Contains(T value) =>
            Convert.ToInt32(value) >= Convert.ToInt32(Min) &&
            Convert.ToInt32(value) <= Convert.ToInt32(Max);

        public IEnumerator<T> GetEnumerator() => GetItems().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetItems().GetEnumerator();

        private IEnumerable<T> GetItems()
        {
            if (typeof(T).IsEnum)
            {
                // Enum members come back in GetValues order; values in the range with no defined
                // member are skipped.
                return Enum
                    .GetValues(typeof(T))
                    .Cast<T>()
                    .Select(e => e)
                    .Where(e => Enumerable.Range(Convert.ToInt32(Min), Convert.ToInt32(Max) - Convert.ToInt32(Min) + 1).Contains(Convert.ToInt32(e)));
            }

            // Range<int>(2, 4) gives a count of 4 - 2 + 1 = 3 and yields 2, 3, 4; if Max is below
            // Min the count is negative and Enumerable.Range throws.
            return Enumerable
                .Range(Convert.ToInt32(Min), Convert.ToInt32(Max) - Convert.ToInt32(Min) + 1)
                .Select(i => Convert.ChangeType(i, typeof(T)))
                .Cast<T>();
        }
    }
}

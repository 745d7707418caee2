/*
 * Describes an inclusive span from Min to Max over T, checks a stored Value against it and
 * enumerates the members inside it. Bounds and values are compared after Convert.ToInt32, so T has
 * to be an enum or a type that converts to int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class Range<T> : IEnumerable<T>
    {
        private T _value;
        private bool _isValueSet;

        public T Min { get; private set; }
        public T Max { get; private set; }

        public Range(T min, T max)
        {
            this.Min = min;
            this.Max = max;
        }

        public T Value
        {
            get
            {
                if (_isValueSet)
                    return _value;
                else throw new Exception("Range value is not set.");
            }
            // Throws, leaving any earlier value in place, when the new value falls outside
            // Min..Max.
            set
            {
                if (Contains(value))
                {
                    _value = value;
                    _isValueSet = true;
                }
                else throw new Exception("Value is out of range.");
            }
        }

        public bool Contains(T value)
        {
            return (Convert.ToInt32(value) >= Convert.ToInt32(Min))
                && (Convert.ToInt32(value) <= Convert.ToInt32(Max));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return GetItems().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetItems().GetEnumerator();
        }

        /// <summary>
        /// For an enum, yields the declared members whose integer value lies in the span, in
        /// Enum.GetValues order, so integers with no member are skipped. Otherwise it yields every
        /// integer from Min to Max converted back to T; for example, Range&lt;int&gt;(2, 4) gives
        /// 2, 3, 4.
        /// </summary>
        private IEnumerable<T> GetItems()
        {
            if (typeof(T).IsEnum)
            {
                return Enum.GetValues(typeof(T)).Cast<T>().Select(e => e).Where(e => Enumerable.Range(Convert.ToInt32(Min), Convert.ToInt32(Max) - Convert.ToInt32(Min) + 1).Contains(Convert.ToInt32(e)));
            }
            else
            {
                return Enumerable.Range(Convert.ToInt32(Min), Convert.ToInt32(Max) - Convert.ToInt32(Min) + 1).Select(i => (T)Convert.ChangeType(i, typeof(T))).Cast<T>();
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudioCore.Common.SupportClasses
{
	/// <summary>
	/// The SetOf struct provides a mimic of the .NET Framework 4.0 HashSet structure, with a key difference - a
	/// bit "mask", which keeps track of all items in the set. 
	/// </summary>
	/// <typeparam name="T">Type of enumeration used in the set.</typeparam>
	/// <remarks>
	/// Handles enumeration types of up to 256 values.
	/// </remarks>
	public struct SetOf<T> : IEnumerable, ICloneable where T : Enum
	{
        // add a cache to access enum values based off of their index relative to the rest of the enums in that enum set
        private static Dictionary<T, int> _enumValues;
        static SetOf()
        {
            _enumValues = new Dictionary<T, int>();
            // one bit per distinct value: a second name of a value (an alias) shares its bit
            _distinctValues = ((T[])Enum.GetValues(typeof(T))).Distinct().ToArray();
            // iterate on all of the values available
            for (int i = 0; i < _distinctValues.Length; i++)
            {
                _enumValues[_distinctValues[i]] = i;
            }
        }
        private static readonly T[] _distinctValues;
        // flag storage
        private ulong _bits1;
        private ulong _bits2;
        private ulong _bits3;
        private ulong _bits4;

        private bool this[int index]
        {
            get
            {
                if (index > -1)
                {
                    if (index < 64) return ((_bits1 >> index) & 1) == 1;
                    if (index < 128) return ((_bits2 >> index) & 1) == 1;
                    if (index < 192) return ((_bits3 >> index) & 1) == 1;
                    if (index < SETOF_MAX_VALUES) return ((_bits4 >> index) & 1) == 1;
                }
                throw new ArgumentException("Index was outside of bounds");
            }
            set
            {
                if (value)
                {
                    if (index > -1)
                    {
                        if (index < 64)
                        {
                            _bits1 |= 1UL << index;
                            return;
                        }
                        if (index < 128)
                        {
                            _bits2 |= 1UL << (index - 64);
                            return;
                        }
                        if (index < 192)
                        {
                            _bits3 |= 1UL << (index - 128);
                            return;
                        }
                        if (index < SETOF_MAX_VALUES)
                        {
                            _bits4 |= 1UL << (index - 192);
                            return;
                        }
                    }
                }
                else if (index > -1)
                {
                    if (index < 64)
                    {
                        _bits1 &= ~(1UL << index);
                        return;
                    }
                    if (index < 128)
                    {
                        _bits2 &= ~(1UL << (index - 64));
                        return;
                    }
                    if (index < 192)
                    {
                        _bits3 &= ~(1UL << (index - 128));
                        return;
                    }
                    if (index < SETOF_MAX_VALUES)
                    {
                        _bits4 &= ~(1UL << (index - 192));
                    }
                }
            }
        }

        /// <summary>
        /// Alias to Include
        /// </summary>
        /// <param name="item">Item to include in the set.</param>
        public bool Add(T item)
        {
            return Include(item);
        }

        /// <summary>
        /// Included an item in the set.
        /// </summary>
        /// <param name="item">Item to include in the set.</param>
        public bool Include(T item)
        {
            int index = _enumValues[item];
            bool has = !this[index];
            this[index] = true;
            return has;
        }

        public bool Include(IEnumerable<T> items)
        {
            var was = true;
            foreach (var item in items)
            {
                was = was | Include(item);
            }

            return was;
        }

        public bool Include(params T[] items)
        {
            var was = true;
            foreach (var item in items)
            {
                was = was | Include(item);
            }

            return was;
        }

        /// <summary>
        /// Remove an item from the set.
        /// </summary>
        /// <param name="item">Item to include in the set.</param>
        public bool Exclude(T item)
        {
            int index = _enumValues[item];
            bool has = this[index];
            this[index] = false;
            return has;
        }

        public bool Exclude(IEnumerable<T> items)
        {
            var was = true;
            foreach (var item in items)
            {
                was = was & Exclude(item);
            }

            return was;
        }

        public bool Exclude(params T[] items)
        {
            var was = true;
            foreach (var item in items)
            {
                was = was & Exclude(item);
            }

            return was;
        }

        /// <summary>
        /// Create a union between two sets.
        /// </summary>
        /// <param name="other">Other set to include in the union.</param>
        /// <returns>A new set of flags, with the result of the union.</returns>
        public SetOf<T> Union(SetOf<T> other)
        {
            return new SetOf<T>
            {
                _bits1 = _bits1 | other._bits1,
                _bits2 = _bits2 | other._bits2,
                _bits3 = _bits3 | other._bits3,
                _bits4 = _bits4 | other._bits4
            };
        }

        /// <summary>
        /// Create an intersection between two sets.
        /// </summary>
        /// <param name="other">Other set to include in the intersection.</param>
        /// <returns>A new set of flags, with the result of the intersection.</returns>
        public SetOf<T> Intersection(SetOf<T> other)
        {
            return new SetOf<T>
            {
                _bits1 = _bits1 & other._bits1,
                _bits2 = _bits2 & other._bits2,
                _bits3 = _bits3 & other._bits3,
                _bits4 = _bits4 & other._bits4
            };
        }

        /// <summary>
        /// Compute except of the set and the other, return result in new set
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public SetOf<T> Except(SetOf<T> other)
        {
            return new SetOf<T>
            {
                _bits1 = ((_bits1 | other._bits1) ^ other._bits1),
                _bits2 = ((_bits2 | other._bits2) ^ other._bits2),
                _bits3 = ((_bits3 | other._bits3) ^ other._bits3),
                _bits4 = ((_bits4 | other._bits4) ^ other._bits4)
            };
        }

        public bool Contains(T item)
        {
            var index = _enumValues[item];
            return this[index];
        }

        /// <summary>
        /// Mimic of the Pascal set function.
        /// </summary>
        /// <param name="items">Items to replace all existing items in the set.</param>
        private void Set(params T[] items)
        {
            Clear();
            Include(items);
        }

        /// <summary>
        /// Resets the set to an empty state.
        /// </summary>
        public void Clear()
        {
            _bits1 = 0;
            _bits2 = 0;
            _bits3 = 0;
            _bits4 = 0;
        }

        /// <summary>
        /// Constructor from a random enumeration.
        /// </summary>
        /// <param name="value">Enumeration to use as the initial flag.</param>
        public static implicit operator SetOf<T>(T value)
        {
            var result = new SetOf<T>();
            result.Set(value);
            return result;
        }

        /// <summary>
        /// Constructor from enumerations (Delphi's set constructor [a, b]).
        /// </summary>
        public SetOf(params T[] values) : this()
        {
            Set(values);
        }

        /// <summary>
        /// Constructor from an array of enumerations.
        /// </summary>
        /// <param name="values">Enumerations to set as existing flags.</param>
        public static implicit operator SetOf<T>(T[] values)
        {
            var result = new SetOf<T>();
            result.Set(values);
            return result;
        }

        /// <summary>
        /// Adds a new value to mask, a shortcut to SetOf&lt;T&gt;.Include().
        /// </summary>
        /// <param name="v1">The set to include a value to.</param>
        /// <param name="v2">The enumeration value to include in the set.</param>
        /// <returns>The former set, now with the new value included.</returns>
        public static SetOf<T> operator +(SetOf<T> v1, T v2)
        {
            v1.Include(v2);
            return v1;
        }

        /// <summary>
        /// Removes a value from the mask, a shortcut to SetOf&lt;T&gt;.Exclude().
        /// </summary>
        /// <param name="v1">The set to exclude a value from.</param>
        /// <param name="v2">The enumeration value to exclude from the set.</param>
        /// <returns>The former set, now with the new value excluded.</returns>
        public static SetOf<T> operator -(SetOf<T> v1, T v2)
        {
            v1.Exclude(v2);
            return v1;
        }

        /// <summary>
        /// Adds an interval of values to mask, a shortcut to SetOf&lt;T&gt;.Include().
        /// </summary>
        /// <param name="v1">The set to include values to.</param>
        /// <param name="v2">The enumeration interval to include in the set.</param>
        /// <returns>The former set, now with the new values included.</returns>
        public static SetOf<T> operator +(SetOf<T> v1, Range<T> v2)
        {
            v1.Include(v2);
            return v1;
        }

        /// <summary>
        /// Removes an interval from the mask, a shortcut to SetOf&lt;T&gt;.Exclude().
        /// </summary>
        /// <param name="v1">The set to exclude values from.</param>
        /// <param name="v2">The enumeration interval to exclude from the set.</param>
        /// <returns>The former set, now with the new values excluded.</returns>
        public static SetOf<T> operator -(SetOf<T> v1, Range<T> v2)
        {
            v1.Exclude(v2);
            return v1;
        }

        /// <summary>
        /// Adds an interval of values to mask, a shortcut to SetOf&lt;T&gt;.Include().
        /// </summary>
        /// <param name="v1">The set to include values to.</param>
        /// <param name="v2">The enumeration interval to include in the set.</param>
        /// <returns>The former set, now with the new values included.</returns>
        public static SetOf<T> operator +(SetOf<T> v1, IEnumerable<T> v2)
        {
            v1.Include(v2);
            return v1;
        }

        /// <summary>
        /// Removes an interval from the mask, a shortcut to SetOf&lt;T&gt;.Exclude().
        /// </summary>
        /// <param name="v1">The set to exclude values from.</param>
        /// <param name="v2">The enumeration interval to exclude from the set.</param>
        /// <returns>The former set, now with the new values excluded.</returns>
        public static SetOf<T> operator -(SetOf<T> v1, IEnumerable<T> v2)
        {
            v1.Exclude(v2);
            return v1;
        }

        /// <summary>
        /// Adds an interval of values to mask, a shortcut to SetOf&lt;T&gt;.Include().
        /// </summary>
        /// <param name="v1">The set to include a value to.</param>
        /// <param name="v2">The enumeration value to include in the set.</param>
        /// <returns>The former set, now with the new values included.</returns>
        public static SetOf<T> operator +(SetOf<T> v1, T[] v2)
        {
            v1.Include(v2);
            return v1;
        }

        /// <summary>
        /// Removes a value from the mask, a shortcut to SetOf&lt;T&gt;.Exclude().
        /// </summary>
        /// <param name="v1">The set to exclude a value from.</param>
        /// <param name="v2">The enumeration value to exclude from the set.</param>
        /// <returns>The former set, now with the new values excluded.</returns>
        public static SetOf<T> operator -(SetOf<T> v1, T[] v2)
        {
            v1.Exclude(v2);
            return v1;
        }

        /// <summary>
        /// Calculates the union of two sets of values, a shortcut to SetOf&lt;T&gt;.Union().
        /// </summary>
        /// <param name="v1">The first set of values to union.</param>
        /// <param name="v2">The second set of values to union.</param>
        /// <returns>A new set of values, that includes the combination of both other sets.</returns>
        public static SetOf<T> operator +(SetOf<T> v1, SetOf<T> v2)
        {
            return v1.Union(v2);
        }

        /// <summary>
        /// Removes one set of values from another set, a shortcut to SetOf&lt;T&gt;.Exclude().
        /// </summary>
        /// <param name="v1">The first set of values.</param>
        /// <param name="v2">The second set of values to remove from the first set.</param>
        /// <returns>A new set of values, that includes elements of the first set, excluding the second set.</returns>
        public static SetOf<T> operator -(SetOf<T> v1, SetOf<T> v2)
        {
            return v1.Except(v2);
        }

        public override bool Equals(object obj)
        { // this bypasses the ==, for the sake of the below comparison
            var other = (SetOf<T>)obj;
            return this == other;
        }
        public override int GetHashCode()
        {
            return (int)(((_bits1 ^ _bits2 ^ _bits3 ^ _bits4) >> 32) + (_bits1 ^ _bits2 ^ _bits3 ^ _bits4));
        }

        /// <summary>
        /// Compares two sets of values for equality.
        /// </summary>
        /// <param name="v1">The first set to compare.</param>
        /// <param name="v2">The second set to compare.</param>
        /// <returns>true if the sets are equal.</returns>
        public static bool operator ==(SetOf<T> v1, SetOf<T> v2)
        {
            return v1._bits1 == v2._bits1
                   && v1._bits2 == v2._bits2
                   && v1._bits3 == v2._bits3
                   && v1._bits4 == v2._bits4;
        }

        /// <summary>
        /// Compares two sets of values for inequality.
        /// </summary>
        /// <param name="v1">The first set to compare.</param>
        /// <param name="v2">The second set to compare.</param>
        /// <returns>true if the sets are not equal.</returns>
        public static bool operator !=(SetOf<T> v1, SetOf<T> v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// Compares two sets of values to see if one is the ither or another.
        /// </summary>
        /// <param name="v1">The first set to compare.</param>
        /// <param name="v2">The second set to compare.</param>
        /// <returns>true if the first set is either equal or exists in the second set.</returns>
        public static bool operator <=(SetOf<T> v1, SetOf<T> v2)
        {
            if (((v1._bits1 | v2._bits1) ^ v2._bits1) != 0) return false;
            if (((v1._bits2 | v2._bits2) ^ v2._bits2) != 0) return false;
            if (((v1._bits3 | v2._bits3) ^ v2._bits3) != 0) return false;
            if (((v1._bits4 | v2._bits4) ^ v2._bits4) != 0) return false;

            return true;
        }

        /// <summary>
        /// Compares two sets of values to see if one is the other, or not.
        /// </summary>
        /// <param name="v1">The first set to compare.</param>
        /// <param name="v2">The second set to compare.</param>
        /// <returns>true if the first set either equals or contains the second set.</returns>
        public static bool operator >=(SetOf<T> v1, SetOf<T> v2)
        {
            if (((v2._bits1 | v1._bits1) ^ v1._bits1) != 0) return false;
            if (((v2._bits2 | v1._bits2) ^ v1._bits2) != 0) return false;
            if (((v2._bits3 | v1._bits3) ^ v1._bits3) != 0) return false;
            if (((v2._bits4 | v1._bits4) ^ v1._bits4) != 0) return false;

            return true;
        }

        /// <summary>
        /// Compare two sets of values to see which values exist in both sets, a shortcut to 
        /// SetOf&lt;T&gt;.Intersection().
        /// </summary>
        /// <param name="v1">The first set to compare.</param>
        /// <param name="v2">The second set to compare.</param>
        /// <returns>A new set that includes the intersection between the two sets.</returns>
        public static SetOf<T> operator *(SetOf<T> v1, SetOf<T> v2)
        {
            return v1.Intersection(v2);
        }

        /// <summary>
        /// Converts the set to an uint.
        /// </summary>
        /// <returns>An uint representation of the flags in the set.</returns>
        public int ToInt32()
        {
            return (int)this._bits1;
        }

        /// <summary>
        /// Sets a set from an 32-bit unsigned integer.
        /// </summary>
        /// <param name="values">uint representation of the enumeration flags to convert.</param>
        /// <returns>A new set, with the uint values added.</returns>
        public static SetOf<T> FromInt32(int values)
        {
            var result = new SetOf<T>();
            foreach (var item in _distinctValues)
            {
                if ((values & 1) != 0)
                {
                    result.Include(item);
                }
                values >>= 1;
            }

            return result;
        }

        /// <summary>
        /// Converts a set to a string.
        /// </summary>
        /// <returns>A string representation of all the existing enumeration flags in the set.</returns>
        public override string ToString()
        {
            var current = this;
            return "[" + string.Join(",", ((IEnumerable)Enum.GetValues(typeof(T))).Cast<T>().Where(x => current[Convert.ToInt32(x)])) + "]";
        }

        /// <summary>
        /// Converts the set to a byte, mainly for database queries.
        /// </summary>
        /// <returns>A byte representation of the existing flags.</returns>
        public byte ToByte()
        {
            return (byte)ToInt32();
        }

        /// <summary>
        /// Converts the set to a short, mainly for database queries.
        /// </summary>
        /// <returns>A short representation of the existing flags.</returns>
        public short ToShort()
        {
            return (short)ToInt32();
        }

        public IEnumerator GetEnumerator()
        {
            return new SetOfEnumerator<T>(this);
        }

        public object Clone()
        {
            return this;
        }

        private class SetOfEnumerator<TEnum> : IEnumerator<bool> where TEnum : Enum
        {
            private int _currentIndex = -1;
            private SetOf<TEnum> _set;
            public bool Current => _set[_currentIndex];

            object IEnumerator.Current => Current;

            private SetOfEnumerator() { }
            public SetOfEnumerator(SetOf<TEnum> set)
            {
                _set = set;
            }
            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                _currentIndex += 1;
                if (_currentIndex > SETOF_MAX_VALUES - 1)
                {
                    return false;
                }
                return true;
            }

            public void Reset()
            {
                _currentIndex = -1;
            }
        }

        public const int SETOF_MAX_VALUES = 256;
	}
}

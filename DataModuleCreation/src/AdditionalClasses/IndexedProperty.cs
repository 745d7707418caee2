/*
 * Lets a class expose a named property that takes one or two index arguments, such as obj.Items[i]
 * or obj.Cells[r, c], without holding any storage of its own. Every read calls the supplied getter
 * delegate and every write calls the setter delegate with the index or indexes and the value.
 */
using System;

namespace AdditionalClasses
{
    public class IndexedProperty<TIndex, TValue>
    {
        private readonly Func<TIndex, TValue> _getterFunc;
        private readonly Action<TIndex, TValue> _setterFunc;
        /// <summary>
        /// Neither delegate is checked for null; a null getter or setter only fails, with a
        /// NullReferenceException, when that side of the indexer is used.
        /// </summary>
        public IndexedProperty(Func<TIndex, TValue> getterFunc, Action<TIndex, TValue> setterFunc)
        {
            _getterFunc = getterFunc;
            _setterFunc = setterFunc;
        }
        public TValue this[TIndex index]      // Signature of the Indexer
        {
            get => _getterFunc(index);
            set => _setterFunc(index, value);
        }
    }
    public class DoubleIndexedProperty<TFirstIndex, TSecondIndex,  TValue>
    {
        private readonly Func<TFirstIndex, TSecondIndex, TValue> _getterFunc;
        private readonly Action<TFirstIndex, TSecondIndex, TValue> _setterFunc;
        /// <summary>
        /// Same pattern as the single-index form, but both index values are passed through to the
        /// delegates together.
        /// </summary>
        public DoubleIndexedProperty(Func<TFirstIndex, TSecondIndex, TValue> getterFunc, Action<TFirstIndex, TSecondIndex, TValue> setterFunc)
        {
            _getterFunc = getterFunc;
            _setterFunc = setterFunc;
        }
        public TValue this[TFirstIndex firstIndex, TSecondIndex secondIndex]      // Signature of the Indexer
        {
            get => _getterFunc(firstIndex, secondIndex);
            set => _setterFunc(firstIndex, secondIndex, value);
        }
    }
}

/*
 * Turns a getter delegate and a setter delegate into a two-key indexer, so an owner can expose
 * obj.Prop[a, b] backed by its own methods.
 */
using System;

namespace SynchroStudio.Common.SupportClasses
{
    public class DoubleIndexedProperty<TFirstIndex, TSecondIndex, TValue>
    {
        private readonly Func<TFirstIndex, TSecondIndex, TValue> _getterFunc;
        private readonly Action<TFirstIndex, TSecondIndex, TValue> _setterFunc;

        public DoubleIndexedProperty(
            Func<TFirstIndex, TSecondIndex, TValue> getterFunc,
            Action<TFirstIndex, TSecondIndex, TValue> setterFunc)
        {
            _getterFunc = getterFunc;
            _setterFunc = setterFunc;
        }

        /// <summary>
        /// Every access calls the stored delegate. A null delegate throws NullReferenceException on
        /// that access.
        /// </summary>
        public TValue this[TFirstIndex firstIndex, TSecondIndex secondIndex]
        {
            get => _getterFunc(firstIndex, secondIndex);
            set => _setterFunc(firstIndex, secondIndex, value);
        }
    }
}

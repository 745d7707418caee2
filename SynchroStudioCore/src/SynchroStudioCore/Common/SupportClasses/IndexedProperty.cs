/*
 * Lets a class expose a parameterized property such as obj.Prop[i]: each indexer read calls the
 * getter delegate, and each write calls the setter delegate with the index and the value.
 */
using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class IndexedProperty<TIndex, TValue>
    {
        private readonly Func<TIndex, TValue> _getterFunc;

        private readonly Action<TIndex, TValue> _setterFunc;

        public IndexedProperty(Func<TIndex, TValue> getterFunc, Action<TIndex, TValue> setterFunc)
        {
            _getterFunc = getterFunc;
            _setterFunc = setterFunc;
        }

        public TValue this[TIndex index]
        {
            get { return _getterFunc(index); }
            set { _setterFunc(index, value); }
        }
    }
}

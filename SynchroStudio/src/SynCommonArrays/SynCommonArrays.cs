using System.Collections.Generic;
using AdditionalClasses;


namespace SynCommonArrays
{
    /// <summary>
    /// List with a quick array Set method
    /// </summary>
    public class TQuickSetArray<T> : List<T>
    {
        public TQuickSetArray()
            : base()
        {

        }

        /// <summary>
        /// Shallow copy: element references are shared, and a null array throws.
        /// </summary>
        public static T[] SetArray(T[] a)
        {
            return a.Clone() as T[];
        }
    }


}

using System;
using System.Collections.Generic;

namespace SynchroStudioCore.Common.SupportClasses
{
    // Marks an array field of a legacy record whose dimensions start at other indices than 0
    // (Delphi array[1..N]); DelphiFunctions skips the unused leading elements when it reads and writes the record.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ArrayStartIndicesAttribute : Attribute
    {
        public IList<int> Indices { get; }

        /// <summary>
        /// One start index per dimension, in dimension order. For example, (1) describes
        /// array[1..N].
        /// </summary>
        public ArrayStartIndicesAttribute(params int[] indices)
        {
            Indices = indices;
        }
    }
}

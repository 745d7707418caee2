/*
 * Walks a visitor over an array field and its child fields, building a multi-dimensional index
 * path as it goes down. Nested array children recurse with the longer path. Any other child is
 * visited against the array element at that path, which is held in Value meanwhile and written
 * back afterwards.
 */
using SynchroStudioCore.Common.MappedFields.Visitor;
using System.Linq;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TArrayField<T> : TArrayField
    {
        /// <summary>
        /// Offset added to each child's position to form its array index; with startIndex 1, child
        /// 0 reads index 1.
        /// </summary>
        private int _startIndex;

        public TArrayField(string aName, object owner, int startIndex) : base(aName, owner)
        {
            this.Value = (T)default;
            _startIndex = startIndex;
        }

        public TArrayField(string aName, string fieldName, object owner, int startIndex) : base(aName, fieldName, owner)
        {
            this.Value = (T)default;
            _startIndex = startIndex;
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return AcceptWithIndices(aMappedFieldVisitor, new int[] {  });
        }

        public override bool AcceptWithIndices(TMappedFieldVisitor aMappedFieldVisitor, params int[] indices)
        {
            bool handled = aMappedFieldVisitor.Visit(this);
            if (handled)
            {
                for (int i = 0; i < FChildFields.Count; i++)
                {
                    int[] nindices = indices.Append(_startIndex + i).ToArray();
                    if (FChildFields[i] is TArrayField arrayField)
                        arrayField.AcceptWithIndices(aMappedFieldVisitor, nindices);
                    else
                    {
                        // Value briefly holds the element so the child can read and change it;
                        // SetValue below writes any change back into the array.
                        this.Value = ((System.Array)GetValue()).GetValue(nindices);
                        if (FChildFields[i] is TRecordField)
                            FChildFields[i].RemapValue(this);
                        FChildFields[i].Accept(aMappedFieldVisitor);
                        ((System.Array)GetValue()).SetValue(this.Value, nindices);
                    }
                }
                // Reached only when Visit returned true; otherwise no child is visited.
                aMappedFieldVisitor.postVisit(this);
            }
            return handled;
        }
    }
}

using SynchroStudioCore.Common.MappedFields.Visitor;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    // The array field: its children are the elements (a field named "Value" on the array field, or a
    // nested array field for a further dimension); TArrayField<T> walks them over the owner's array.
    public abstract class TArrayField : TMultiMappedField
    {
        public TArrayField(string aName, object owner) : base(aName, owner)
        {
        }

        public TArrayField(string aName, string fieldName, object owner) : base(aName, fieldName, owner)
        {
        }

        /// <summary>
        /// params lets a caller pass one index per dimension, so nested array fields can address an
        /// element.
        /// </summary>
        public abstract bool AcceptWithIndices(TMappedFieldVisitor aMappedFieldVisitor, params int[] indices);
    }
}

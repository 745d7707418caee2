/*
 * Maps a member to an int PValue, reading it through Convert.ChangeType and writing it back as a
 * boxed int.
 */
using System;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TLongIntField : TMappedField
    {
        public TLongIntField()
        {
        }

        public TLongIntField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TLongIntField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return aMappedFieldVisitor.Visit(this);
        }

        public int PValue
        {
            get
            {
                object value = GetValue();
                // A null value, including the case of a missing member, reads as 0; a value
                // outside the int range, such as the long 3000000000, throws OverflowException.
                return value == null ? default(int) : (int)Convert.ChangeType(value, typeof(int));
            }

            set
            {
                SetValue(value);
            }
        }
    }
}

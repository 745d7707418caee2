/*
 * A mapped field that holds a bool. Accept sends visitors to their bool overload of Visit, and
 * PValue reads and writes the owner's value as a bool.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Visitor;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TBooleanField : TMappedField
    {
        public TBooleanField()
        {
        }

        public TBooleanField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TBooleanField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return aMappedFieldVisitor.Visit(this);
        }

        public bool PValue
        {
            get
            {
                // Convert.ChangeType also accepts a stored value of another convertible type, such
                // as the string "True". A value that cannot convert throws.
                return (bool)Convert.ChangeType(GetValue(), typeof(bool));
            }

            set
            {
                SetValue(value);
            }
        }
    }
}

/*
 * A mapped field holding an unsigned 32-bit value: Accept passes it to the visitor typed as
 * TCardinalField, and PValue converts the stored value to uint on read and stores the uint through
 * SetValue.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Visitor;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TCardinalField : TMappedField
    {
        public TCardinalField()
        {
        }

        public TCardinalField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TCardinalField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return aMappedFieldVisitor.Visit(this);
        }

        public uint PValue
        {
            get
            {
                // A negative stored number such as -1 throws OverflowException instead of wrapping
                // to 4294967295.
                return (uint)Convert.ChangeType(GetValue(), typeof(uint));
            }

            set
            {
                SetValue(value);
            }
        }
    }
}

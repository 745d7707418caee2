/*
 * A mapped field holding a byte: Accept passes it to the visitor typed as TByteField, and PValue
 * converts whatever GetValue returns to byte and stores the byte through SetValue.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Visitor;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TByteField : TMappedField
    {
        public TByteField()
        {
        }

        public TByteField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TByteField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return aMappedFieldVisitor.Visit(this);
        }

        public byte PValue
        {
            get
            {
                // A stored int 200 becomes 200; a number outside 0..255 throws OverflowException.
                return (byte)Convert.ChangeType(GetValue(), typeof(byte));
            }

            set
            {
                SetValue(value);
            }
        }
    }
}

/*
 * Maps a member to a 16-bit signed PValue, narrowing with range checks on read through
 * Convert.ChangeType and storing a boxed Int16 on write.
 */
using System;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TSmallIntField : TMappedField
    {
        #region Constructors and destructors

        public TSmallIntField()
        {
        }

        public TSmallIntField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TSmallIntField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        #endregion

        #region Methods

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return aMappedFieldVisitor.Visit(this);
        }

        #endregion

        #region Properties

        public Int16 PValue
        {
            get
            {
                object value = GetValue();
                // Null reads as 0; values must fit -32768..32767, so an int 40000 throws
                // OverflowException, while a double 12.5 rounds to even and reads as 12.
                return value == null ? default(Int16) : (Int16)Convert.ChangeType(value, typeof(Int16));
            }

            set
            {
                SetValue(value);
            }
        }

        #endregion
    }
}

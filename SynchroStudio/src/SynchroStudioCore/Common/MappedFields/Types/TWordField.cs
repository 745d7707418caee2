/*
 * Maps a member to a 16-bit unsigned PValue through Convert.ChangeType and stores a boxed UInt16
 * on write.
 */
using System;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TWordField : TMappedField
    {
        #region Constructors and destructors

        public TWordField()
        {
        }

        public TWordField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TWordField(string aName, string fieldName, object owner)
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

        public UInt16 PValue
        {
            get
            {
                object value = GetValue();
                // Null reads as 0; values must fit 0..65535, so -1 or 70000 throws
                // OverflowException.
                return value == null ? default(UInt16) : (UInt16)Convert.ChangeType(value, typeof(UInt16));
            }

            set
            {
                SetValue(value);
            }
        }
        #endregion
    }
}

/*
 * Maps a string member and carries a maximum length that callers can read through PMaxLength.
 */
using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TShortStringField : TMappedField
    {
        #region Protected attributes

        /// <summary>
        /// Set only by the constructor that takes aMaxLength; the other constructors leave it at 0.
        /// </summary>
        internal byte FMaxLength;

        #endregion

        #region Constructors and destructors

        public TShortStringField()
        {
        }

        public TShortStringField(string aName, object owner, byte aMaxLength)
            : base(aName, owner)
        {
            FMaxLength = aMaxLength;
        }

        public TShortStringField(string aName, string fieldName, object owner)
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

        public string PValue
        {
            get
            {
                // Null when the member is missing or its value is null.
                return GetValue()?.ToString();
            }

            set
            {
                // Stored as given, because PMaxLength is not applied here: a 20-character string
                // with a maximum of 10 is kept whole.
                SetValue(value);
            }
        }

        public byte PMaxLength
        {
            get { return FMaxLength; }
            //no property setter
        }

        #endregion
    }
}

/*
 * Stores a plain string on the owner but presents it as Base64 of its UTF-8 bytes, decoding back
 * to plain text on write.
 */
using System;
using System.Text;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TBase64StringField : TMappedField
    {
        #region Constructors and destructors

        public TBase64StringField()
        {
        }

        public TBase64StringField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TBase64StringField(string aName, string fieldName, object owner)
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
                // A null member value reads as empty, giving an empty Base64 string; for example,
                // "Hi" becomes bytes 0x48 0x69 and reads as "SGk=".
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(GetValue()?.ToString() ?? string.Empty));
            }

            set
            {
                // Input that is not valid Base64 throws FormatException before anything is stored;
                // an empty string decodes to an empty stored string.
                var base64EncodedBytes = Convert.FromBase64String(value);
                SetValue(Encoding.UTF8.GetString(base64EncodedBytes));
            }
        }

        #endregion
    }
}

/*
 * Maps a member as text: it reads any value through ToString and writes the string back unchanged.
 */
using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TStringField : TMappedField
    {
        #region Constructors and destructors

        public TStringField()
        {
        }

        public TStringField(string aName, object owner) : base(aName, owner)
        {
        }

        public TStringField(string aName, string fieldName, object owner) : base(aName, fieldName, owner)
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
                // Null when the member is missing or holds null; an int 5 reads as "5".
                return GetValue()?.ToString();
            }

            set
            {
                SetValue(value);
            }
        }

        #endregion
    }
}

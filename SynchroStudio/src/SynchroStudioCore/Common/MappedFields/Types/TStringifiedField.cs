/*
 * Base for fields that convert their member to and from text themselves. AsString forwards to
 * GetString and SetString, and Accept sends every subclass to the single Visit(TStringifiedField)
 * overload, where the JSON visitors call GetString on export and SetString on import.
 */
using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public abstract class TStringifiedField : TMappedField
    {
        #region Constructors and destructors

        public TStringifiedField()
        {

        }

        public TStringifiedField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TStringifiedField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        #endregion

        #region Properties

        public string AsString
        {
            get
            {
                return GetString();
            }

            set
            {
                SetString(value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subclasses define the text format; the JSON importer passes an empty string rather than
        /// null when the key is missing.
        /// </summary>
        public abstract string GetString();
        public abstract void SetString(string Value);

        #endregion

        #region Methods

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return aMappedFieldVisitor.Visit(this);
        }

        #endregion
    }
}

/*
 * Base for mapped fields that contain other mapped fields; it keeps children in insertion order in
 * an ObservableCollection and exposes a public Value slot for the nested object.
 */
using System.Collections.ObjectModel;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public abstract class TMultiMappedField : TMappedField
    {
        #region Protected attributes

        /// <summary>
        /// Created by every constructor, so it is never null after construction.
        /// </summary>
        protected ObservableCollection<TMappedField> FChildFields;

        #endregion
        #region Constructors and destructors

        /// <summary>
        /// Public and not assigned in this class.
        /// </summary>
        public object Value;

        public TMultiMappedField() :
            base()
        {
            FChildFields = new ObservableCollection<TMappedField>();
        }

        public TMultiMappedField(string aName, object owner) : base(aName, owner)
        {
            FChildFields = new ObservableCollection<TMappedField>();
        }

        public TMultiMappedField(string aName, string fieldName, object owner) : base(aName, fieldName, owner)
        {
            FChildFields = new ObservableCollection<TMappedField>();
        }

        #endregion

        #region Properties

        public ObservableCollection<TMappedField> ChildFields
        {
            // Returns the live collection, so callers can add or remove children directly and
            // observers see the change.
            get { return FChildFields; }
            //no property setter
        }

        #endregion

        #region Methods

        public virtual void Add(TMappedField aField)
        {
            FChildFields.Add(aField);
        }

        public TMappedField FieldByIndex(int aIndex)
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException; with three children,
            // index 3 throws.
            return FChildFields[aIndex];
        }

        #endregion
    }
}

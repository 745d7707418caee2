/*
 * Exposes a DateTime member of the owner as an OLE Automation date double; the getter unboxes the
 * stored value directly, so the member must hold a DateTime.
 */
using System;

namespace MappedFields
{
    public class TOADateField : TDoubleField
    {
        #region Constructors and destructors

        public TOADateField(string aName, object owner) :
            base(aName, owner)
        {
        }

        public TOADateField(string aName, string fieldName, object owner) : base(aName, fieldName, owner)
        {
        }

        #endregion Constructors and destructors

        #region Properties

        public override double PValue
        {
            // Example: midnight on 1 January 2000 reads as 36526.0, and noon the same day as
            // 36526.5.
            get { return ((DateTime)(GetValue())).ToOADate(); }
            set
            {
                SetValue(DateTime.FromOADate(value));
            }
        }

        #endregion Properties
    }
}

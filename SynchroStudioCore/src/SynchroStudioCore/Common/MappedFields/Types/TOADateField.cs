/*
 * Exposes a DateTime-valued mapped field as an OLE Automation date double, converting with
 * ToOADate on read and FromOADate on write.
 */
using System;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TOADateField : TDoubleField
    {
        public TOADateField(string aName, object owner) : base(aName, owner) { }
        public TOADateField(string aName, string fieldName, object owner) : base(aName, fieldName, owner) { }

        public override double PValue
        {
            get
            {
                // Casts directly, so the stored value must be a DateTime.
                return ((DateTime)GetValue()).ToOADate();
            }
            set
            {
                 SetValue(DateTime.FromOADate(value));
            }
        }
    }
}

/*
 * A mapped field holding a double: Accept passes it to the visitor typed as TDoubleField, and
 * PValue converts the stored value to double on read and stores the double through SetValue.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Visitor;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TDoubleField : TMappedField
    {
        public TDoubleField()
        {
        }

        public TDoubleField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TDoubleField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return aMappedFieldVisitor.Visit(this);
        }

        /// <summary>
        /// Virtual, so a derived field can replace how the value is read or written; the base
        /// getter turns a stored int 3 into 3.0.
        /// </summary>
        public virtual double PValue
        {
            get
            {
                return (double)Convert.ChangeType(GetValue(), typeof(double));
            }

            set
            {
                SetValue(value);
            }
        }
    }
}

/*
 * Maps a member to a float PValue, reading it through Convert.ChangeType, so any convertible
 * value, such as a double or decimal, becomes a float.
 */
using System;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TSingleField : TMappedField
    {
        #region Constructors and destructors

        public TSingleField()
        {
        }

        public TSingleField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TSingleField(string aName, string fieldName, object owner)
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

        public float PValue
        {
            get
            {
                object value = GetValue();
                // Null reads as 0; a double 0.1 becomes the nearest float, which, widened back,
                // prints as 0.100000001490116.
                return value == null ? default(float) : (float)Convert.ChangeType(value, typeof(float));
            }

            set
            {
                SetValue(value);
            }
        }

        #endregion
    }
}

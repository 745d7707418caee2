/*
 * Maps a member to an int PValue through Convert.ChangeType; unlike the other numeric fields here,
 * it has no parameterless constructor.
 */
using System;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TIntegerField : TMappedField
    {
        public TIntegerField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TIntegerField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        public override bool Accept(TMappedFieldVisitor aMappedFieldVisitor)
        {
            return aMappedFieldVisitor.Visit(this);
        }


        public int PValue
        {
            get
            {
                // Only a missing member yields 0; a found member holding null still goes to
                // Convert.ChangeType. Conversion rounds to even, so a double 2.5 reads as 2 and
                // 3.5 reads as 4.
                if (FieldExists())
                {
                    return (int)Convert.ChangeType(GetValue(), typeof(int));
                }
                else
                {
                    return 0;
                }
            }

            set
            {
                SetValue(value);
            }
        }
    }
}

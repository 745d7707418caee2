/*
 * Maps a SetOf<TEnum> member to text and back through TConversions.SetToString and StringToSet; as
 * a TStringifiedField, it reaches visitors through Visit(TStringifiedField).
 */
using SynchroStudioCore.Common.SupportClasses;
using System;
using static SynchroStudioCore.Common.SupportClasses.TConversions;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TEnumSetField<TEnum> : TStringifiedField where TEnum : Enum
    {
        public TEnumSetField()
        {
        }

        public TEnumSetField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TEnumSetField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        public override string GetString()
        {
            // The member must hold a SetOf<TEnum> of the same TEnum, or the cast throws
            // InvalidCastException.
            return SetToString((SetOf<TEnum>)GetValue());
        }

        public override void SetString(string Value)
        {
            SetValue(StringToSet<TEnum>(Value));
        }
    }
}

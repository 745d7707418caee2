/*
 * GetString writes the stored value's ToString. SetString picks by the text's form: null or empty
 * stores default(TEnum), an integer goes through Enum.ToObject, and any other text is parsed by
 * name ignoring case, which throws ArgumentException when no member matches.
 */
using System;

namespace SynchroStudioCore.Common.MappedFields.Types
{
    // An enumeration member, kept in JSON under the name of its value; a number (the ordinal) is read as well.
    public class TEnumField<TEnum> : TStringifiedField where TEnum : struct, Enum
    {
        public TEnumField()
        {
        }

        public TEnumField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TEnumField(string aName, string fieldName, object owner)
            : base(aName, fieldName, owner)
        {
        }

        public override string GetString()
        {
            return GetValue().ToString();
        }

        public override void SetString(string Value)
        {
            if (string.IsNullOrEmpty(Value))
            {
                SetValue(default(TEnum));
            }
            else if (int.TryParse(Value, out int ordinal))
            {
                // Enum.ToObject keeps numbers that name no member, so "7" stores 7 even for a
                // three-member enum.
                SetValue(Enum.ToObject(typeof(TEnum), ordinal));
            }
            else
            {
                SetValue(Enum.Parse<TEnum>(Value, true));
            }
        }
    }
}

/*
 * Maps a GUID member to text and back through DelphiFunctions.StringToGUID, always producing the
 * braced upper-case form on read.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;

using SynchroStudioCore.Common.MappedFields.Visitor;
namespace SynchroStudioCore.Common.MappedFields.Types
{
    public class TGUIDField : TStringifiedField
    {
        public TGUIDField()
        {
        }

        public TGUIDField(string aName, object owner)
            : base(aName, owner)
        {
        }

        public TGUIDField(string aName, string fieldName, object owner) : base(aName, fieldName, owner)
        {
        }

        public override string GetString()
        {
            // Format "B" wraps the 32 hex digits, grouped by hyphens, in braces, and ToUpper turns
            // a-f into A-F.
            return DelphiFunctions.StringToGUID(GetValue().ToString()).ToString("B").ToUpper();
        }

        public override void SetString(string Value)
        {
            // Empty input is replaced by the text of Guid.Empty before parsing.
            if (Value == "")
            {
                Guid empty= System.Guid.Empty;
                Value = empty.ToString();

            }
            SetValue((object)(DelphiFunctions.StringToGUID(Value ) ));
        }
    }
}

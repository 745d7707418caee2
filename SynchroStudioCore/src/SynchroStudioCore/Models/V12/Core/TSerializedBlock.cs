using System;
using System.Text;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // One named block of a V12 project file (TSynchroFile): the "project" block holds the project as JSON text.
    // The text is kept as UTF-16 (the file's btUnicodeString data type).
    public class TSerializedBlock
    {
        public string Name { get; set; }
        public eBlockType DataType { get; set; } = eBlockType.btUnicodeString;
        public byte[] Data { get; set; } = Array.Empty<byte>();

        public TSerializedBlock(string aName)
        {
            Name = aName;
        }

        public string AsString
        {
            get
            {
                // Any data type other than btUnicodeString is read as UTF-8.
                return DataType == eBlockType.btUnicodeString ? Encoding.Unicode.GetString(Data) : Encoding.UTF8.GetString(Data);
            }
            set
            {
                // Setting always switches to UTF-16, so a block read as UTF-8 is written back as
                // UTF-16. Null is stored as no bytes.
                DataType = eBlockType.btUnicodeString;
                Data = Encoding.Unicode.GetBytes(value ?? string.Empty);
            }
        }
    }
}

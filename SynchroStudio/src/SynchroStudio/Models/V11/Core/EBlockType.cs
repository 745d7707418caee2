/*
 * Byte tag saying a block holds a Unicode string or raw bytes.
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum eBlockType : byte
  {
    btUnicodeString,
    btBytes
  }
}

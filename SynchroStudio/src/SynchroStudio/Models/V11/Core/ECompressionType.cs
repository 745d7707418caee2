/*
 * Byte tag for block compression: none (0) or zlib (1).
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum eCompressionType : byte
  {
    ctNone,
    ctZlib
  }
}

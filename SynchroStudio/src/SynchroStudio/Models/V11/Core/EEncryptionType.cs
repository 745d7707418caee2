/*
 * Byte tag for block encryption: none (0) or AES-256 (1).
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum eEncryptionType : byte
  {
    etNone,
    etAES256,
  }
}

/*
 * Byte-packed header of object type, length and string length, marshalled as 5 bytes (1+2+2).
 */
using System.Runtime.InteropServices;

namespace SynchroStudio.Models.V10
{

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct TSerializeInfo
  {
    public eObjType mObjectType;
    public short length;
    public short strLength;
  }
} // namespace SynchroStudio.Models.V10

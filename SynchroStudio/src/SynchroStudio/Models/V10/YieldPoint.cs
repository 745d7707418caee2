/*
 * Byte-sized yield point: single (0), flexible (1) or late (2).
 */
namespace SynchroStudio.Models.V10
{
  public enum eYieldPoint : byte
  {
    ypSingle = 0,
    ypFlexible,
    ypLate
  }
}

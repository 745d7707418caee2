/*
 * Byte-sized percent levels 10, 30, 50, 70, 90 and max, valued 0 to 5.
 */
namespace SynchroStudio.Models.V10
{
  public enum eTSPercent : byte
  {
    ts10=0,
    ts30,
    ts50,
    ts70,
    ts90,
    tsMax
  }
} // namespace SynchroStudio.Models.V10

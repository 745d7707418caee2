/*
 * Byte-sized recall modes, NO_RECALL = 0 through VERIED_RECALL = 6.
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum SIM_RecallTypeEnum : byte
  {
    NO_RECALL,
    MIN_RECALL,
    PED_RECALL,
    MAX_RECALL,
    COORD_RECALL,
    COORD_MIN_RECALL,
    VERIED_RECALL
  }
}

/*
 * Phase-block comparison results, from exact match to extra values on one or both sides.
 */
namespace SynchroStudio.Models.V10
{
  public enum SIM_PhaseBlocksCompareEnum
  {
    EXACT_PHASE_VALUES,
    EQUAL_PHASE_VALUES,
    NO_INTERSECTION_PHASE,
    PHASE_1_EXTRA_VALUE,
    PHASE_2_EXTRA_VALUE,
    PHASES_1_2_EXTRA_VALUE,
  } // enum SIM_PhaseBlocksCompareEnum
}

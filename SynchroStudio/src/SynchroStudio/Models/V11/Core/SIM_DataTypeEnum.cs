/*
 * Data item ids from itFixed = 0 to itCoordinationMode = 25, 26 in all; the trailing comma after
 * the last member adds nothing.
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum SIM_DataTypeEnum
  {
    itFixed = 0,
    itCBD,
    itCycle,
    itMaxCycle,
    itRefPhase,
    itRefPos,
    itMasterInt,
    itControlType,
    itControlTypeSoft,
    itNodeNumber,
    itOffset,
    itInRad,
    itOutRad,
    itNLanes,
    itCircSpeed,
    itColor,
    itElevation,
    itX,
    itY,
    itYield,
    itFlashingYellowArrow,
    itFlashDontWalk,
    itStopInWalk,
    itNoReactionDelayOnYellow,
    itSneakersPerCycle,
    /// <summary>
    /// Last member, value 25.
    /// </summary>
    itCoordinationMode,
  }
}

/*
 * Phase data item ids, itMinGreen = 0 to itInhibitMax = 19; the 10 in itMaxExt10 and itMinExt10 is
 * name only, their values are 9 and 10.
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum ePhItem
  {
    itMinGreen = 0,
    itmaxGreen,
    itMinSplit,
    itmaxSplit,
    ityellowTime,
    itAllRedTime,
    itLagging,
    itSwappable,
    itPhaseWeightDelay,
    itMaxExt10,
    itMinExt10,
    itTimeBeforeReduce,
    itTimeToReduce,
    itRecall,
    itPedPhase,
    itWalkTime,
    itDontWalkTime,
    itNumPeds,
    itDualEntry,
    itInhibitMax,
  }
}

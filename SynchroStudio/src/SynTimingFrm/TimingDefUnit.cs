/*
 * Row identifiers for a timing grid, numbered from rowLabel = 0 in declaration order, so inserting
 * a member renumbers every row after it.
 */
namespace SynTimingFrm
{
  public enum eTimingRow {
    rowLabel, rowLane, rowVolume, rowFutureVol, rowTurnType, rowPhase, rowPermPhase,
    rowAllowFlashYel, rowExtendPhase, rowSwitchPhase, rowLeading, rowTrailing, rowTotSplit,
    rowMinGreen, rowMinSplit, rowYellow, rowAllRed, rowLostAdjust, rowLeadLag, rowAllowLeadLag,
    rowRecall, rowSpeed, rowActGr, rowActGrCyc, rowActVolCap, rowPDelay, rowBlockDelay, 
    rowTotalDelay, rowPLOS, rowAppDelay,
    /// <summary>
    /// rowNone is 36, and the rows after it take 37 through 44.
    /// </summary>
    rowAppLOS, rowQueue50, rowQueue95, rowStop, rowFuel, rowDilemma, rowNone, rowSignControl,
    rowMedianWidth, rowTWLTL, rowChannel, rowQueue, rowExitLanes, rowTC, rowTF
  };
}

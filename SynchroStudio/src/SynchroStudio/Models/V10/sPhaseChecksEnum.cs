/*
 * [Flags] phase checks on splits and green, numbered 0 to 3.
 */
using System;

namespace SynchroStudio.Models.V10
{
  [Flags]
  public enum sPhaseChecksEnum
  {
    pcMaxSplit,
    pcMinSplit,
    pcMinSplitPed,
    pcMinGreen
  }
}

/*
 * [Flags] statistic types whose members are numbered 0 through 5 in order.
 */
using System;

namespace SynchroStudio.Models.V10
{
  [Flags]
  public enum SIM_StatTypeEnumSetEnum
  {
    EXT_STAT_TYPE,
    BEND_STAT_TYPE,
    UNSIG_STAT_TYPE,
    SIG_STAT_TYPE,
    MULTI_STAT_TYPE,
    NODE_NUM_STAT_TYPE,
  }
} // namespace SynchroStudio.Models.V10

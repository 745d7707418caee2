/*
 * [Flags] recalculation options, numbered 0 to 2 by position.
 */
using System;

namespace SynchroStudio.Models.V10
{
  [Flags]
  public enum sFlowRecalcsEnum
  {
    frActInfoInternals,
    frIncOpt,
    fr35Only
  }
}

/*
 * [Flags] sequence plan choices, numbered 0 to 3 by position.
 */
using System;

namespace SynchroStudio.Models.V10
{
  [Flags]
  public enum sSequencePlanEnum
  {
    spAuto,
    spNonStandard,
    sp1256,
    sp3478
  }
}

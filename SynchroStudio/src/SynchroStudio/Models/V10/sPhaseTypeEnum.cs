/*
 * [Flags] phase type options backed by int, numbered 0 to 6.
 */
using System;

namespace SynchroStudio.Models.V10
{
  [Flags]
  public enum sPhaseTypeEnum: int
  {
    lglPerm,
    lglProt,
    lglByVol,
    lglByLane,
    lglByMove,
    lglExtend,
    lglCall
  }
}

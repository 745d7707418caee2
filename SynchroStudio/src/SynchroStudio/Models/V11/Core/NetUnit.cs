/*
 * A callback type taking a DXFUnit.DBufferedFile and an int size, plus [Flags] options numbered 0
 * to 6, ending with efAllScenarios.
 */
using System;
using SynchroStudio.Models.V10;

namespace SynchroStudio.Models.V11.Core
{
  delegate void Create2Func(DXFUnit.DBufferedFile bf, int size);
  
  [Flags]
  public enum EFlagsEnum
  {
    efRecalc,
    efForceOut,
    efNoRecalc,
    efNoUpdate,
    efNoFlows,
    efInUndo,
    efAllScenarios
  }
}

/*
 * A callback type taking a DXFUnit.DBufferedFile and an int size, plus two [Flags] option sets
 * whose members are numbered from 0 in declaration order.
 */
using System;

namespace SynchroStudio.Models.V10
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
    efInUndo
  }

  [Flags]
  public enum NetworkChangeEnumsSetEnum
  {
    NET_CHANGED_DELETED_NODE,
    NET_CHANGED_NEW_OR_OLD,
    NET_CHANGED_ATTACHED_DXF,
    NET_CHANGED_NET_SETTINGS,
    NET_CHANGED_MAP_SETTINGS,
    NET_CHANGED_ZOOM,
    NET_CHANGED_UNITS,
    NET_CHANGED_TS_SCALE,
    NET_CHANGED_BMP,
    NET_CHANGED_DET_TEMP,
    /// <summary>
    /// NET_DONT_SET_DIRTY has value 10.
    /// </summary>
    NET_DONT_SET_DIRTY
  }
}

/*
 * Grid info choices numbered 0 to 20; giLinkNone is 6 and giNone is 15, so the default value of
 * this enum is giLinkSpeed.
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum eGridInfo
  {
    giLinkSpeed = 0,
    giCFCurrent,
    giCFNatural,
    giLinkLength,
    giVolBal,
    giDST,
    giLinkNone,

    giLocks,
    giNodeNumber,

    giZones,
    giCycles,
    giNatCycles,
    giIntDelay,
    giLOS,
    giICU,
    giNone,

    giHCM6thLOSNode,
    giHCM6thIntDelay,
    giHCM2010IntDelay,
    giHCM2010LOSNode,
    giScore
  }
}

namespace SynchroStudio.Models.V10
{
  public enum eGridInfo : byte
  {
    giNone = 0,
    giNodeNumber,

    giCycles,
    giNatCycles,

    giAverageDelay,
    giLOS,

    /// <summary>
    /// Explicit values start here. giCFCurrent = 6 follows giLOS at 5, so the implicit values above
    /// must not shift.
    /// </summary>
    giCFCurrent = 6,
    giCFNatural = 7,
    giZones = 8,
    giScore = 9,
    giLocks = 10,
    giICU = 11,
    giVolBal = 12,
    giLinkLength = 13,
    giLinkSpeed = 14,
    giAdjFlow = 15,
    giControlDelay = 16,

    giHCM2010IntDelay = 17,//Node Int Delay for HCM 2010, Max Delay
    giQueueDelay95 = 18,
    giHCM2010LOSNode = 19, // Node LOS for HCM 2010, Max Delay
    giHCM6thLOSNode = 20, // Node LOS for HCM 6th, Max Delay
    giHCM6thIntDelay = 21 //Node Int Delay for HCM 6th, Max Delay

  }
}

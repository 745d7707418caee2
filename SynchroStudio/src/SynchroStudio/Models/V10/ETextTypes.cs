/*
 * Byte-sized text kinds, 18 of them, ttNone = 0 through ttHCM6thVC = 17.
 */
namespace SynchroStudio.Models.V10
{
  public enum eTextType : byte
  {
    ttNone, ttVolumes, ttSplit, ttGreen, ttYellow, ttVC, ttDelay, ttPhase, ttSpeed,
    ttLanes, ttLOS, ttFlow, ttHCM2010Delay, ttHCM2010LOS, ttHCM2010VC, ttHCM6thDelay,
    ttHCM6thLOS, ttHCM6thVC
  }
}

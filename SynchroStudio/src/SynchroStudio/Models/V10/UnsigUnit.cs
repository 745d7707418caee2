/*
 * Control kinds plus error outcomes for eUnsigType, valued 0 to 6.
 */
namespace SynchroStudio.Models.V10
{
  public enum eUnsigType
  {
    u2WayNS = 0,
    u2WayEW,
    uAllWay,
    uTooMany,
    uInvalidSign,
    uTooManyLanes,
    uCircle
  }
}

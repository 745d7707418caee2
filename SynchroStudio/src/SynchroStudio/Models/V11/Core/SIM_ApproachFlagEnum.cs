/*
 * Approach flags numbered 0 to 5 by position, not marked [Flags].
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum SIM_ApproachFlagEnum
  {
    AF_HIDE_STREET_NAME,
    AF_HIDE_LINK,
    AF_HIDE_NAME_IN_REPORT,
    AF_CROSSWALK_IS_CLOSED,
    AF_CURBE_IS_PRESENT,
    AF_BIKE_VEHICLE_PARKED
  }
}

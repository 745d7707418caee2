/*
 * Coordination choice: fixed 0, float 1, custom 2, none 3.
 */
namespace SynchroStudio.Models.V10
{
  public enum eCoordinationMode
  {
    cmFixed,
    cmFloat,
    cmCustom,
    cmNone
  }
}

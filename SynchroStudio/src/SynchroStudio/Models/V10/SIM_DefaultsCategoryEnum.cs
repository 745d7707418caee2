/*
 * Two default categories: network defaults (0) and detector templates (1).
 */
namespace SynchroStudio.Models.V10
{
  public enum SIM_DefaultsCategoryEnum
  {
    SIM_NET_DEFAULTS,
    SIM_DETECTOR_TEMPLATES,
  }
}

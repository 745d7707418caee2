/*
 * Two-value selector, primary (0) or secondary (1), for controller use.
 */
using Syrolio.Synchro;
using GrapHelpUnit;
using SynVirtualControllerDataUnit;

namespace SynVirtualControllerUnit
{
  public enum SIM_PrimarySecondaryTypeEnum
  {
    SIM_PRIMARY, SIM_SECONDARY
  };
}

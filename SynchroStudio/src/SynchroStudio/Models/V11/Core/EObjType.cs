/*
 * Int-backed object type tags, OT_BASE = 0 to OT_SCENARIO_PHASE = 18; the six scenario tags take
 * 13 through 18.
 */
namespace SynchroStudio.Models.V11.Core
{
  public enum eObjType
  {
    OT_BASE,
    OT_END_FILE,
    OT_NET,
    OT_NODE,
    OT_INT,
    OT_APP,
    OT_LG,
    OT_BEND,
    OT_SIGNAL,
    OT_UNSIG,
    OT_PHASE,
    OT_TIME_PLAN,
    OT_DETECT_TEMPLATE,
    OT_SCENARIO_NET,
    OT_SCENARIO_NODE,
    OT_SCENARIO_APPROACH,
    OT_SCENARIO_LANEGROUP,
    OT_SCENARIO_TIME_PLAN,
    OT_SCENARIO_PHASE
  }
}

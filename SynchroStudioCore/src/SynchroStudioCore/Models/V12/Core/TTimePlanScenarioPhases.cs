using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The phases of a time plan scenario, by phase id 1..32.
    public partial class TTimePlanScenario
    {
        public CorePhase[] mTimePlanPhases = new CorePhase[33];

        public void SetPhase(int phaseId, CorePhase phase)
        {
            // Ids outside 1..32 are ignored without error, so index 0 is never set here.
            if (phaseId >= 1 && phaseId <= 32)
            {
                mTimePlanPhases[phaseId] = phase;
            }
        }
    }
}

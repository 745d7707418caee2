namespace SynchroStudioPresentation;

using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using System;

// TrySetCycle and SetCycleResult (the HCM node windows' cycle row calls them and shows the locked-timings message when
// the answer is Locked): the Cycle setter's work (seconds typed, tenths stored, more than 0.3 s) on every selected
// signal, with an answer for the window.
public partial class NodePresenter
{
    public enum SetCycleResult
    {
        Set,
        Unchanged,
        Invalid,
        Locked
    }

    public SetCycleResult TrySetCycle(string value, out string error)
    {
        error = string.Empty;
        // The typed seconds become tenths, rounded away from zero, and must exceed 3. So "0.34"
        // gives 3 and is rejected, while "0.4" gives 4 and is accepted. Unparsable text fails the
        // same way.
        if (!float.TryParse(value, out var seconds) || (int)Math.Round(seconds * 10f, 0, MidpointRounding.AwayFromZero) <= 3)
        {
            error = $"'{value}' is not a cycle length.";
            return SetCycleResult.Invalid;
        }

        int cycle = (int)Math.Round(seconds * 10f, 0, MidpointRounding.AwayFromZero);
        var result = SetCycleResult.Unchanged;
        string lockedError = string.Empty;
        DoForEachSelectedNode((node, timePlan) =>
        {
            if (node is null || timePlan is null || cycle == timePlan.timePlanScenario.mTimePlanCycle)
                return;
            // Once any selected plan is locked, the answer stays Locked even if other nodes were
            // set.
            if (timePlan.timePlanScenario.mTimePlanIsLocked)
            {
                result = SetCycleResult.Locked;
                lockedError = CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE;
                return;
            }
            node.SetNodeData(cycle, SIM_DataTypeEnum.itCycle);
            if (result != SetCycleResult.Locked)
                result = SetCycleResult.Set;
        });
        // This is still empty unless a locked plan was met.
        error = lockedError;
        NotifyPropertyChanged("");
        return result;
    }
}

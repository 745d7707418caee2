using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    // The facts of one scenario that the scenario comparison and MOE reports print beside its values
    // (SynTReportWriter's DoCalcs, DoScenarioCompare and DoAddMOEData): name, description, date and time of the
    // data, timing plan and alternative, the intersections in the report's zone, how many of them are signals, and
    // their most popular cycle length (tenths of seconds).
    public class TStatTracker
    {
        public string scenarioName = string.Empty;
        public string desc = string.Empty;
        public string alternate = string.Empty;
        public string planID = string.Empty;
        public double dataDate = -1;
        public int dataTime = -1;
        public int numInts;
        public int sigInts;
        public int popCycle;

        public void setInfo(CoreNetwork net, string zone)
        {
            var scenario = net.networkScenario;
            scenarioName = scenario.ScenarioName;
            desc = scenario.FileDesc;
            alternate = scenario.altern;
            planID = scenario.dataTiming;
            // A date that is not shown is stored as -1, otherwise as an OLE Automation date.
            dataDate = scenario.dataDateDisp > 0 ? scenario.DataDate.ToOADate() : -1;
            dataTime = scenario.dataTimeDisp;
            numInts = 0;
            sigInts = 0;
            var cycles = new Dictionary<int, int>();
            // Node ids run from 1 to mMaxNodeId inclusive.
            for (int i = 1; i <= net.mMaxNodeId; i++)
            {
                if (!net.IsIntInScope(i, zone, 0))
                    continue;
                numInts++;
                if (!(net.NetNode(i) is CoreSignal signal))
                    continue;
                sigInts++;
                // A signal with no time plan or no cycle still counts in sigInts but adds nothing
                // to popCycle.
                int cycle = signal.GetTimePlan()?.timePlanScenario.mTimePlanCycle ?? 0;
                if (cycle > 0)
                    cycles[cycle] = cycles.TryGetValue(cycle, out int n) ? n + 1 : 1;
            }
            // the most popular cycle; the longer one on a tie
            popCycle = cycles.Count == 0 ? 0 : cycles.OrderByDescending(c => c.Value).ThenByDescending(c => c.Key).First().Key;
        }

        // the scenario's name as a column heading
        public string shortScenarioName()
        {
            // Cut to at most 12 characters.
            return scenarioName.Length > 12 ? scenarioName.Substring(0, 12) : scenarioName;
        }
    }
}

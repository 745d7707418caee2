#region Using Directives

using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Models.V12.Core;

#endregion

namespace SynchroStudioCore.Common.SupportClasses
{
    public static class ScenarioDropDownHelper
    {
        /// <summary>
        /// Helper method to update scenario dropdown in V6 and V7.
        /// </summary>
        public static List<string> UpdateScenarioDropdown(TSProject loadedProject)
        {
            var scenarioNames = loadedProject.NetworkScenarios.Select(net => net.networkScenario.ScenarioName).ToList();
            return scenarioNames;
        }

        /// <summary>
        /// Version 12 helper method to update scenario dropdown.
        /// </summary>
        public static List<string> UpdateScenarioDropdown(TCNetwork frameNet)
        {
            // The network's project is cast to CoreProject, so a project of another type throws
            // InvalidCastException. Names keep the NetworkScenarios order, duplicates included.
            var scenarioNames = ((CoreProject)frameNet.project).NetworkScenarios.Select(net => net.networkScenario.ScenarioName).ToList();
            return scenarioNames;
        }
    }
}

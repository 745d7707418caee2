/*
 * Pairs a scenario display name with its Guid identifier.
 */
using System;

namespace CommonScenarioDropdown
{
    public struct TListItem
    {
        public string scenarioName;

        public System.Guid scenarioID;
    }
}

/*
 * Immutable pairing of a scenario id with its name; ToString returns the name, so anything that
 * renders the item as text shows the name.
 */
namespace SynchroStudio.views
{
    public struct ScenarioItem
    {
        public int ScenarioId { get; }
        public string ScenarioName { get; }

        public ScenarioItem(int scenarioId, string scenarioName)
        {
            ScenarioId = scenarioId;
            ScenarioName = scenarioName;
        }

        public override string ToString()
        {
            return ScenarioName;
        }

    }


}

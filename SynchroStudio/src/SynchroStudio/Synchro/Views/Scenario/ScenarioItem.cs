/*
 * Immutable scenario id and name pair; ToString returns the name, so list controls show the name.
 */
namespace SynchroStudio.Synchro.Views.Scenario
{
  public struct ScenarioItem
  {
    public int ScenarioId { get; }

    public string ScenarioName { get; }

    public ScenarioItem(int scenarioId, string scenarioName)
    {
      this.ScenarioId = scenarioId;
      this.ScenarioName = scenarioName;
    }

    public override string ToString() => this.ScenarioName;
  }
}

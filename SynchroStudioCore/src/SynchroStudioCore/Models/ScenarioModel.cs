using System;

namespace SynchroStudioCore.Models
{
    /// <summary>
    /// A model to house all information for a certain scenario. Members can be added to this model to add new scenario settings
    /// Use the ScenarioManager model to return a list of these scenarios
    /// </summary>
    public class ScenarioModel
    {
        public Guid ScenarioId { get; set; }
        /// <summary>
        /// This is not initialized here, so it stays null until a caller assigns it.
        /// </summary>
        public ScenarioMetadataModel ScenarioMetadata { get; set; }
    }
}

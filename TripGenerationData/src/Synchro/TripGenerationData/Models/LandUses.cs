namespace Synchro.TripGenerationData.Models
{
    /// <summary>
    /// A land use in the list of a group.
    /// </summary>
    public class LandUses
    {
        /// <summary>
        /// Shown as the id followed by the name.
        /// </summary>
        public string LandUseId { get; set; }
        public string LandUseName { get; set; }

        public override string ToString() => LandUseId + " " + LandUseName;
    }
}

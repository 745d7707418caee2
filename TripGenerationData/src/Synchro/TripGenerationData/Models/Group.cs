namespace Synchro.TripGenerationData.Models
{
    /// <summary>
    /// A group of land uses (the hundreds of the land-use codes).
    /// </summary>
    public class Group
    {
        /// <summary>
        /// Shown in lists by its name.
        /// </summary>
        public string GroupId { get; set; }
        public string GroupName { get; set; }

        public override string ToString() => GroupName;
    }
}

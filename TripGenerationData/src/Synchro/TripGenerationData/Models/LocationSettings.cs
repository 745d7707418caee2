/*
 * A location setting of the studies, whose text form is its name.
 */
namespace Synchro.TripGenerationData.Models
{
    public class LocationSettings
    {
        public string SettingId { get; set; }
        public string SettingName { get; set; }

        public override string ToString() => SettingName;
    }
}

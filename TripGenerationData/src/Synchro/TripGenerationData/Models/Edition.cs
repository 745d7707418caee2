/*
 * An edition the service lists, whose text form is its name.
 */
namespace Synchro.TripGenerationData.Models
{
    public class Edition
    {
        public string EditionId { get; set; }
        public string EditionName { get; set; }

        public override string ToString() => EditionName;
    }
}

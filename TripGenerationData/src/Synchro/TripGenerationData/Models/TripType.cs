/*
 * A trip type of the studies, whose text form is its name.
 */
namespace Synchro.TripGenerationData.Models
{
    public class TripType
    {
        public string TypeId { get; set; }
        public string TypeName { get; set; }

        public override string ToString() => TypeName;
    }
}

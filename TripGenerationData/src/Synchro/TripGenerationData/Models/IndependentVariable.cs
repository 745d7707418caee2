/*
 * An independent variable of the studies, whose text form is its name.
 */
namespace Synchro.TripGenerationData.Models
{
    public class IndependentVariable
    {
        public string IvId { get; set; }
        public string IvName { get; set; }

        public override string ToString() => IvName;
    }
}

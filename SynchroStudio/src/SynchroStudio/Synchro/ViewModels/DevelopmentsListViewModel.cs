/*
 * Holds a development's ID, name and description as plain settable properties, with nothing
 * computed or validated.
 */
namespace SynchroStudio.Synchro.ViewModels
{
    public class DevelopmentsListViewModel
    {
        public long DevelopmentID { get; set; }
        public string DevelopmentName { get; set; }
        public string DevelopmentDescription { get; set; }

        public DevelopmentsListViewModel()
        {
        }
    }
}

/*
 * Plain data holder pairing a node ID with a street name, with no behavior.
 */
namespace SynchroStudio.Synchro.ViewModels.TIA
{
    public class RouteNodeViewModel
    {
        public int NodeID { get; set; }
        public string StreetName { get; set; }
    }
}

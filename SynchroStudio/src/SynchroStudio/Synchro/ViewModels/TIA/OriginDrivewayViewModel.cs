/*
 * Plain data holder pairing a node ID with a name, with no behavior.
 */
namespace SynchroStudio.Synchro.ViewModels.TIA
{
    public class OriginDrivewayViewModel
    {
        public int NodeID { get; set; }
        public string Name { get; set; }
    }
}

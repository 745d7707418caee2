namespace SynchroStudioCore.Models.V12.Core
{
    // The flag SimTraffic's links read before they set their volumes (TLink.SetVol; the LinkUnit copy read it on the
    // network manager): the network may be simulated. A network check that finds errors the simulation cannot run
    // with clears it.
    public partial class CoreNetwork
    {
        /// <summary>
        /// Starts true: a network may be simulated until a check clears the flag.
        /// </summary>
        public bool errorCheck = true;
    }
}

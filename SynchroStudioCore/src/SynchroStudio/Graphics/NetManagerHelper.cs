namespace SynchroStudio.Graphics
{
    // The program's one network manager: the map window makes it for the loaded project (`gNetManager = new
    // TNetworkManager(project)`), the drawing and SimTraffic read it.
    public static class NetManagerHelper
    {
        /// <summary>
        /// Null until the map window sets it, and again after that manager's Dispose.
        /// </summary>
        public static TNetworkManager gNetManager;
    }
}

/*
 * Holds process-wide static values: two key strings that start empty, and the application title
 * text.
 */
using System.Net.Sockets;

namespace SynchroStudio.SimTraffic.Models
{
    /// <summary>
    /// TSimNetworksModel
    /// </summary>
    public class SimNetworksModel
    {
        public static string userKey { get; set; } = string.Empty;
        public static string idKey { get; set; } = string.Empty;

        public static string AppTitle { get; set; } = "SimTraffic 12";
    }
}

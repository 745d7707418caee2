using System;

namespace BingMaps
{
    /// <summary>
    /// Where the Bing Maps services are. The REST address is read from the environment variable
    /// SYNCHRO_BING_REST_URL when it is set (e.g. http://127.0.0.1:8080/REST/v1 for a local server),
    /// else it is the Bing Maps address.
    /// </summary>
    public static class BingMapsSettings
    {
        /// <summary>
        /// Read on every use, so a change to the variable applies to the next request.
        /// </summary>
        public const string RestUrlVariable = "SYNCHRO_BING_REST_URL";

        public const string DefaultRestUrl = "https://dev.virtualearth.net/REST/v1";

        public const string Key = "YOUR_BING_MAPS_KEY";

        public static string RestUrl
        {
            get
            {
                string url = Environment.GetEnvironmentVariable(RestUrlVariable);
                // Blank counts as unset. A trailing slash is trimmed because TileUrl adds
                // "/Imagery/..." itself, e.g. ".../REST/v1/" becomes ".../REST/v1".
                return string.IsNullOrWhiteSpace(url) ? DefaultRestUrl : url.TrimEnd('/');
            }
        }
    }
}

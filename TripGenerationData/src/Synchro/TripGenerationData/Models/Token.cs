using System;

namespace Synchro.TripGenerationData.Models
{
    /// <summary>
    /// The access token the trip-generation service gives for a sign-in, and when it expires (UTC).
    /// </summary>
    public class Token
    {
        /// <summary>
        /// A token that expires within this time is not used for a new series of requests.
        /// </summary>
        public static readonly TimeSpan ExpiryMargin = TimeSpan.FromMinutes(5);

        public string AccessToken { get; set; }
        public DateTime ExpiresAt { get; set; }

        public bool IsValidAndNotExpiring
        {
            // ExpiresAt is compared with UtcNow, so it must be UTC. A token expiring at 12:04 is
            // not valid at 12:00.
            get { return !string.IsNullOrEmpty(AccessToken) && ExpiresAt > DateTime.UtcNow + ExpiryMargin; }
        }
    }
}

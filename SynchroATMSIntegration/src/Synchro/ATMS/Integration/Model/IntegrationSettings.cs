using System;

namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// Addresses of the services the integration API talks to. Each is read from an environment variable and
    /// can be set by the host before the API is first used.
    /// </summary>
    public static class IntegrationSettings
    {
        /// <summary>The CyveTro secure parameter service (SOAP); it hands out the storage, bus and mail settings.</summary>
        public static string CyveTroUrl { get; set; } = Environment.GetEnvironmentVariable("SYNCHRO_ATMS_CYVETRO_URL");

        /// <summary>The time server used by the clock check.</summary>
        public static string TimeServerUrl { get; set; } = Environment.GetEnvironmentVariable("SYNCHRO_ATMS_TIME_URL") ?? "https://nist.time.gov/actualtime.cgi";

        /// <summary>The SendGrid mail service; null for SendGrid's own address.</summary>
        public static string SendGridHost { get; set; } = Environment.GetEnvironmentVariable("SYNCHRO_ATMS_SENDGRID_HOST");
    }
}

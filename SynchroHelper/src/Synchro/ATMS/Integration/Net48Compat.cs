using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Synchro.ATMS.Integration
{
    /// <summary>
    /// The few .NET (Core) members that SynchroATMSIntegration's integration API calls and .NET Framework 4.8 lacks, for SynchroHelper's
    /// net48 build of that API; each does what the .NET member does.
    /// </summary>
    internal static class Net48Compat
    {
        /// <summary>
        /// Same result as the .NET overload: a single-character separator is wrapped in a
        /// one-element array, the form .NET Framework accepts.
        /// </summary>
        public static string[] Split(this string s, char separator, StringSplitOptions options)
        {
            return s.Split(new[] { separator }, options);
        }

        public static string[] Split(this string s, char separator, int count)
        {
            return s.Split(new[] { separator }, count);
        }

        /// <summary>
        /// Blocks the calling thread until the request completes, standing in for the synchronous
        /// Send that .NET Framework lacks.
        /// </summary>
        public static HttpResponseMessage Send(this HttpClient client, HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return client.SendAsync(request, cancellationToken).GetAwaiter().GetResult();
        }

        public static Task<string> ReadAsStringAsync(this HttpContent content, CancellationToken cancellationToken)
        {
            // The .NET Framework read takes no token, so cancellation is checked only once, before
            // the read starts.
            cancellationToken.ThrowIfCancellationRequested();
            return content.ReadAsStringAsync();
        }
    }
}

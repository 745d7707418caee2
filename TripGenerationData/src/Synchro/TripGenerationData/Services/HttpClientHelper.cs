/*
 * Sends JSON requests to the trip-generation service and reads its JSON answers. The constructor
 * fixes the base address once: the environment variable first, then the appSettings key, then the
 * local default. GET and POST both build a request against that address and hand it to SendAsync.
 * SendAsync adds a bearer header when a token is given and uses one static HttpClient, with a 30
 * second timeout, shared by every instance. 401 and 404 come back as default(T); other failures
 * are logged and thrown.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synchro.TripGenerationData.Configuration;
using Synchro.TripGenerationData.Services.Interfaces;

namespace Synchro.TripGenerationData.Services
{
    public class HttpClientHelper : IHttpClientHelper
    {
        /// <summary>
        /// The setting that gives the service's address: the environment variable of this name, else the
        /// appSettings key TripGenServiceUrl. Without either, the service is looked for on this machine.
        /// </summary>
        public const string ServiceUrlSetting = "SYNCHRO_TRIPGEN_URL";
        public const string ServiceUrlAppSetting = "TripGenServiceUrl";
        public const string DefaultServiceUrl = "http://127.0.0.1:5081/api/";

        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public HttpClientHelper()
        {
            string url = Environment.GetEnvironmentVariable(ServiceUrlSetting);
            if (string.IsNullOrWhiteSpace(url))
            {
                url = ConfigurationManager.AppSettings[ServiceUrlAppSetting];
            }
            if (string.IsNullOrWhiteSpace(url))
            {
                url = DefaultServiceUrl;
            }
            // The trailing slash matters for relative paths: with a base of x/api, "editions"
            // would resolve to x/editions, but with x/api/ it resolves to x/api/editions.
            BaseAddress = new Uri(url.EndsWith("/") ? url : url + "/");
        }

        public Uri BaseAddress { get; }

        public Task<T> GetAsync<T>(string path, string token)
        {
            return SendAsync<T>(new HttpRequestMessage(HttpMethod.Get, new Uri(BaseAddress, path)), token);
        }

        public Task<T> PostAsync<T>(string path, object content, string token)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(BaseAddress, path))
            {
                Content = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json")
            };
            return SendAsync<T>(request, token);
        }

        private static async Task<T> SendAsync<T>(HttpRequestMessage request, string token)
        {
            // Disposing the request also disposes its JSON content once the answer has been read.
            using (request)
            {
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }

                using (HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    // These two statuses count as "no answer" rather than as errors: they are
                    // logged at debug level only, and callers get null for reference types.
                    if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.NotFound)
                    {
                        LogConfiguration._log.Debug("Trip generation service: {Method} {Uri} answered {Status}",
                            request.Method, request.RequestUri, (int)response.StatusCode);
                        return default(T);
                    }

                    if (!response.IsSuccessStatusCode)
                    {
                        LogConfiguration._log.Error("Trip generation service: {Method} {Uri} answered {Status}",
                            request.Method, request.RequestUri, (int)response.StatusCode);
                        // Throws HttpRequestException, so the caller's task faults after the
                        // status has been logged.
                        response.EnsureSuccessStatusCode();
                    }

                    string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
        }
    }
}

/*
 * Talks to the Service Bus over its REST interface with one shared HttpClient. The constructor
 * turns the connection string into an https endpoint plus key name and key. Every request goes
 * through Send, which signs it with a fresh shared access token. Creating this client's
 * subscription on a topic can start a background receive loop, tracked per topic in receivers. The
 * loop hands each message to the callback. DeleteTopic, and DeleteSubscription for this client's
 * own subscription, cancel that loop before the delete request.
 */
using Synchro.ATMS.Integration.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Synchro.ATMS.Integration.Actions
{
    /// <summary>
    /// Notifications between the clients of a bucket through the Service Bus (its REST interface): one topic per bucket,
    /// one subscription per client. Messages that arrive on this client's subscriptions are handed to the callback.
    /// The connection string ("Endpoint=sb://...;SharedAccessKeyName=...;SharedAccessKey=...") is the CyveTro parameter "ServiceBus".
    /// </summary>
    public class ServiceBusActions
    {
        /// <summary>
        /// Atom entry sent as the body of the PUT that creates a topic. Its TopicDescription sets
        /// no properties.
        /// </summary>
        private static readonly string TopicDescription = "<entry xmlns=\"http://www.w3.org/2005/Atom\"><content type=\"application/xml\"><TopicDescription xmlns=\"http://schemas.microsoft.com/netservices/2010/10/servicebus/connect\" /></content></entry>";
        /// <summary>
        /// The {0} placeholder is filled with the HTML-encoded subscription title in
        /// CreateSubscription.
        /// </summary>
        private static readonly string SubscriptionDescription = "<entry xmlns=\"http://www.w3.org/2005/Atom\"><title type=\"text\">{0}</title><content type=\"application/xml\"><SubscriptionDescription xmlns=\"http://schemas.microsoft.com/netservices/2010/10/servicebus/connect\" /></content></entry>";
        /// <summary>
        /// Long-poll time of each receive request. The HttpClient timeout is set 10 seconds above
        /// it (20 gives 30 s), so the service answers an empty poll before the client gives up.
        /// </summary>
        private static readonly int ReceiveTimeoutSeconds = 20;

        private readonly string clientId;
        private readonly Action<string> callback;
        private readonly bool listen;
        private readonly Uri endpoint;
        private readonly string keyName;
        private readonly string key;
        private readonly HttpClient httpClient;
        /// <summary>
        /// Maps a topic id to the cancellation source of its running receive loop, so there is at
        /// most one loop per topic. It is only touched under lock, because loops are started and
        /// stopped from different threads.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> receivers = new Dictionary<string, CancellationTokenSource>();

        /// <param name="aClientId">This client's id; it names the client's subscription on each topic.</param>
        /// <param name="aCallback">Called with each message that arrives on this client's subscriptions.</param>
        /// <param name="aListen">Whether to receive the messages of the subscriptions this instance creates.</param>
        public ServiceBusActions(string aClientId, Action<string> aCallback, bool aListen)
        {
            clientId = aClientId;
            callback = aCallback;
            listen = aListen;

            // Each part is split at its first '=' only, so a value that contains '=' stays whole:
            // "SharedAccessKey=abc=" gives the name SharedAccessKey and the value "abc=". Names
            // match case-insensitively, and a part without '=' maps to "". A name that appears
            // twice makes ToDictionary throw.
            Dictionary<string, string> parts = SecureParamsSingleton.Instance.CyveTro["ServiceBus"]
                .Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(part => part.Split('=', 2))
                .ToDictionary(part => part[0].Trim(), part => part.Length > 1 ? part[1].Trim() : "", StringComparer.OrdinalIgnoreCase);
            // The indexer throws when the connection string has no Endpoint part.
            UriBuilder builder = new UriBuilder(parts["Endpoint"]);
            if (builder.Scheme == "sb")
            {
                builder.Scheme = "https";
                builder.Port = -1;
            }
            endpoint = builder.Uri;
            parts.TryGetValue("SharedAccessKeyName", out keyName);
            parts.TryGetValue("SharedAccessKey", out key);
            httpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(ReceiveTimeoutSeconds + 10) };
        }

        /// <summary>
        /// Builds a token signed with HMAC-SHA256 over the audience, a newline and the expiry (Unix
        /// seconds, 20 minutes ahead). The base64 signature is URL-encoded. Send calls it for every
        /// request, so long-running receive loops never use an expired token.
        /// </summary>
        private string Authorization(Uri resource)
        {
            // GetLeftPart(Path) drops the query, so a receive URL ending in ?timeout=20 is signed
            // without it. The URL is lowercased before encoding.
            string audience = WebUtility.UrlEncode(resource.GetLeftPart(UriPartial.Path).ToLowerInvariant());
            string expiry = DateTimeOffset.UtcNow.AddMinutes(20).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? "")))
            {
                string signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(audience + "\n" + expiry)));
                return $"SharedAccessSignature sr={audience}&sig={WebUtility.UrlEncode(signature)}&se={expiry}&skn={keyName}";
            }
        }

        /// <summary>
        /// The path is resolved against the endpoint, and a null body sends no content, as in the
        /// DELETE requests. The call is the synchronous HttpClient.Send, so it blocks the calling
        /// thread until the response or the token's cancellation.
        /// </summary>
        private HttpResponseMessage Send(HttpMethod method, string path, string body, string contentType, CancellationToken cancellationToken = default)
        {
            Uri uri = new Uri(endpoint, path);
            HttpRequestMessage request = new HttpRequestMessage(method, uri);
            request.Headers.TryAddWithoutValidation("Authorization", Authorization(uri));
            if (body != null)
            {
                request.Content = new StringContent(body, Encoding.UTF8, contentType);
            }
            return httpClient.Send(request, cancellationToken);
        }

        private static string SubscriptionPath(string topicId, string subscriptionName)
        {
            // Both ids are escaped so that each stays a single path segment.
            return $"{Uri.EscapeDataString(topicId)}/subscriptions/{Uri.EscapeDataString(subscriptionName)}";
        }

        /// <summary>Creates the topic of a bucket; a topic that exists already is kept.</summary>
        public bool CreateTopic(string topicId)
        {
            // A PUT on the topic path creates the topic. 409 Conflict means it already exists and
            // counts as success.
            using (HttpResponseMessage response = Send(HttpMethod.Put, Uri.EscapeDataString(topicId), TopicDescription, "application/atom+xml"))
            {
                Logger.LogDebug($"ServiceBusActions.CreateTopic {topicId}: {(int)response.StatusCode}");
                return response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.Conflict;
            }
        }

        /// <summary>Deletes the topic of a bucket with all its subscriptions.</summary>
        public bool DeleteTopic(string topicId)
        {
            // Stops the local receive loop first so it does not keep polling a subscription that
            // is being deleted.
            StopReceiving(topicId);
            using (HttpResponseMessage response = Send(HttpMethod.Delete, Uri.EscapeDataString(topicId), null, null))
            {
                return response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.NotFound;
            }
        }

        /// <summary>
        /// Creates this client's subscription to the topic of a bucket (kept if it exists) and, when listening, starts
        /// receiving its messages.
        /// </summary>
        /// <param name="topicId">The bucket guid.</param>
        /// <param name="title">A readable title for the subscription (the subscriber's name); may be null.</param>
        public bool CreateSubscription(string topicId, string title)
        {
            // Without a title the client id is used, and HTML encoding keeps the title from
            // breaking the Atom XML.
            string description = string.Format(SubscriptionDescription, WebUtility.HtmlEncode(title ?? clientId));
            using (HttpResponseMessage response = Send(HttpMethod.Put, SubscriptionPath(topicId, clientId), description, "application/atom+xml"))
            {
                bool created = response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.Conflict;
                if (!created)
                {
                    Logger.LogError($"ServiceBusActions.CreateSubscription {topicId}: {(int)response.StatusCode}");
                    return false;
                }
            }
            // Listening needs both the constructor's flag and a callback. StartReceiving ignores a
            // topic that already has a loop, so repeating this call is harmless.
            if (listen && callback != null)
            {
                StartReceiving(topicId);
            }
            return true;
        }

        public bool DeleteSubscription(string topicId, string subscriptionName)
        {
            // Only this client's own subscription can have a local receive loop.
            if (subscriptionName == clientId)
            {
                StopReceiving(topicId);
            }
            using (HttpResponseMessage response = Send(HttpMethod.Delete, SubscriptionPath(topicId, subscriptionName), null, null))
            {
                return response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.NotFound;
            }
        }

        /// <summary>Posts a message to every subscriber of a bucket.</summary>
        public bool SendMessage(string topicId, string message)
        {
            // A POST to the topic's messages path delivers the text to every subscription of the
            // topic.
            using (HttpResponseMessage response = Send(HttpMethod.Post, Uri.EscapeDataString(topicId) + "/messages", message, "text/plain"))
            {
                if (!response.IsSuccessStatusCode)
                {
                    Logger.LogError($"ServiceBusActions.SendMessage {topicId}: {(int)response.StatusCode}");
                }
                return response.IsSuccessStatusCode;
            }
        }

        private void StartReceiving(string topicId)
        {
            CancellationTokenSource cancellation;
            // Checking and adding under one lock keeps two concurrent calls from starting two
            // loops for a topic. The task starts outside the lock.
            lock (receivers)
            {
                if (receivers.ContainsKey(topicId))
                    return;
                cancellation = new CancellationTokenSource();
                receivers.Add(topicId, cancellation);
            }
            Task.Run(() => Receive(topicId, cancellation.Token));
        }

        private void StopReceiving(string topicId)
        {
            lock (receivers)
            {
                // After removal, a later StartReceiving for the same topic starts a fresh loop
                // with a new token.
                if (receivers.TryGetValue(topicId, out CancellationTokenSource cancellation))
                {
                    cancellation.Cancel();
                    receivers.Remove(topicId);
                }
            }
        }

        private void Receive(string topicId, CancellationToken cancellationToken)
        {
            // A DELETE on messages/head is a destructive read: the message is removed as it is
            // returned. The timeout lets the service hold the request open for up to 20 s.
            string path = SubscriptionPath(topicId, clientId) + "/messages/head?timeout=" + ReceiveTimeoutSeconds;
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    using (HttpResponseMessage response = Send(HttpMethod.Delete, path, null, null, cancellationToken))
                    {
                        // 200 carries a message body. 204 means nothing arrived within the
                        // timeout, and the loop polls again at once. Any other status is logged
                        // and followed by a 5 s pause.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            string message = response.Content.ReadAsStringAsync(cancellationToken).Result;
                            Logger.LogDebug($"ServiceBusActions: message on {topicId}: {message}");
                            // The callback runs on the loop thread. If it throws, the catch below
                            // logs the error and pauses, and the message is not received again
                            // because the read already removed it.
                            callback(message);
                        }
                        else if (response.StatusCode != HttpStatusCode.NoContent)
                        {
                            Logger.LogError($"ServiceBusActions: receiving on {topicId} failed: {(int)response.StatusCode}");
                            // Waiting on the token's handle ends the pause early once receiving is
                            // cancelled.
                            cancellationToken.WaitHandle.WaitOne(TimeSpan.FromSeconds(5));
                        }
                    }
                }
                catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                {
                    // Failures while still running, such as network errors or timeouts, are logged
                    // and retried after 5 s.
                    Logger.LogError($"ServiceBusActions: receiving on {topicId} failed.", ex);
                    cancellationToken.WaitHandle.WaitOne(TimeSpan.FromSeconds(5));
                }
                catch (Exception)
                {
                    // Any exception after cancellation, such as Send aborted by the token, ends
                    // the loop without logging.
                    return;
                }
            }
        }
    }
}

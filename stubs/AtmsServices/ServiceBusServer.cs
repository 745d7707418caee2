// STAND-IN: the Service Bus, through the part of its REST interface that ServiceBusActions uses: topics
// (PUT/DELETE /{topic}), subscriptions (PUT/DELETE /{topic}/subscriptions/{name}), sending (POST /{topic}/messages,
// copied to every subscription) and receive-and-delete (DELETE /{topic}/subscriptions/{name}/messages/head?timeout=s,
// waiting at most 30 s). Requests must carry a SharedAccessSignature made with the key of ConnectionString.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace Synchro.ATMS.Stubs
{
    public sealed class ServiceBusServer : IDisposable
    {
        private const string KeyName = "RootManageSharedAccessKey";
        private readonly string key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        private readonly LoopbackHttpServer server;
        private volatile bool closing;
        private readonly Dictionary<string, Dictionary<string, BlockingCollection<string>>> topics =
            new Dictionary<string, Dictionary<string, BlockingCollection<string>>>(StringComparer.OrdinalIgnoreCase);

        public ServiceBusServer()
        {
            server = new LoopbackHttpServer(Handle);
        }

        public string ConnectionString => $"Endpoint={server.BaseUrl};SharedAccessKeyName={KeyName};SharedAccessKey={key}";

        /// <summary>The topics and their subscriptions' names.</summary>
        public IReadOnlyDictionary<string, string[]> Topics
        {
            get
            {
                lock (topics)
                {
                    return topics.ToDictionary(topic => topic.Key, topic => topic.Value.Keys.ToArray());
                }
            }
        }

        private bool Authorized(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"] ?? "";
            if (!header.StartsWith("SharedAccessSignature ", StringComparison.Ordinal))
                return false;
            var fields = HttpUtility.ParseQueryString(header.Substring("SharedAccessSignature ".Length));
            // The token's sr value only goes into the signature and is never compared with the
            // requested path, so a well-signed token for any resource passes here. The Service Bus
            // also requires that the token's resource covers the address being called.
            if (fields["skn"] != KeyName || !long.TryParse(fields["se"], out long expiry) || expiry < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                return false;
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                string expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(WebUtility.UrlEncode(fields["sr"]) + "\n" + fields["se"])));
                return expected == fields["sig"];
            }
        }

        private void Handle(HttpListenerContext context)
        {
            if (closing)
            {
                LoopbackHttpServer.Reply(context, 503, "", "text/plain");
                return;
            }
            HttpListenerRequest request = context.Request;
            if (!Authorized(request))
            {
                LoopbackHttpServer.Reply(context, 401, "", "text/plain");
                return;
            }
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string method = request.HttpMethod;
            int status;
            string body = "";
            BlockingCollection<string> waitOn;
            lock (topics)
            {
                topics.TryGetValue(path[0], out Dictionary<string, BlockingCollection<string>> subscriptions);
                if (path.Length == 1 && method == "PUT")
                {
                    // The request body is never read, so any topic description sent with the PUT
                    // has no effect here. The Service Bus reads the topic's settings from an Atom
                    // entry in that body.
                    status = subscriptions != null ? 409 : 201;
                    if (subscriptions == null)
                        topics.Add(path[0], new Dictionary<string, BlockingCollection<string>>(StringComparer.OrdinalIgnoreCase));
                }
                else if (path.Length == 1 && method == "DELETE")
                {
                    status = topics.Remove(path[0]) ? 200 : 404;
                }
                else if (subscriptions == null)
                {
                    status = 404;
                }
                else if (path.Length == 2 && path[1] == "messages" && method == "POST")
                {
                    // Only the body text is kept. Broker properties and custom headers of the sent
                    // message are dropped, so a receive returns the bare body, whereas the Service
                    // Bus keeps them and returns them as headers.
                    string message = LoopbackHttpServer.ReadBody(request);
                    foreach (BlockingCollection<string> queue in subscriptions.Values)
                        queue.TryAdd(message);
                    status = 201;
                }
                else if (path.Length == 3 && path[1] == "subscriptions" && method == "PUT")
                {
                    status = subscriptions.ContainsKey(path[2]) ? 409 : 201;
                    if (status == 201)
                        subscriptions.Add(path[2], new BlockingCollection<string>());
                }
                else if (path.Length == 3 && path[1] == "subscriptions" && method == "DELETE")
                {
                    status = subscriptions.Remove(path[2]) ? 200 : 404;
                }
                else if (path.Length == 5 && path[1] == "subscriptions" && path[3] == "messages" && path[4] == "head" && method == "DELETE")
                {
                    status = subscriptions.ContainsKey(path[2]) ? 0 : 404;
                }
                else
                {
                    status = 400;
                }
                waitOn = status == 0 ? subscriptions[path[2]] : null;
            }
            if (waitOn != null)
            {
                int.TryParse(request.QueryString["timeout"], out int seconds);
                status = waitOn.TryTake(out body, TimeSpan.FromSeconds(Math.Clamp(seconds, 0, 30))) ? 200 : waitOn.IsAddingCompleted ? 503 : 204;
            }
            LoopbackHttpServer.Reply(context, status, status == 200 ? body : null, "text/plain");
        }

        public void Dispose()
        {
            // end the waiting receives (answered "unavailable", so that receivers pause) before the server closes
            closing = true;
            lock (topics)
            {
                foreach (BlockingCollection<string> queue in topics.Values.SelectMany(subscriptions => subscriptions.Values))
                    queue.CompleteAdding();
            }
            Thread.Sleep(200);
            server.Dispose();
        }
    }
}

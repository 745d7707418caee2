// STAND-IN: the SendGrid mail service, through the call EmailActions makes: POST /v3/mail/send with
// "Authorization: Bearer <API key>" and the v3 JSON message. A message with the right key and at least one valid
// recipient is kept in Sent and answered 202 Accepted; a wrong key gets 401, a bad message 400.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text.Json;

namespace Synchro.ATMS.Stubs
{
    /// <summary>
    /// Runs a loopback HTTP endpoint that checks a bearer key generated per instance and queues one
    /// Sent entry for each "to" recipient of every accepted message.
    /// </summary>
    public sealed class SendGridServer : IDisposable
    {
        private readonly LoopbackHttpServer server;

        public SendGridServer()
        {
            ApiKey = "SG." + Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            server = new LoopbackHttpServer(Handle);
        }

        public string Host => server.BaseUrl.TrimEnd('/');
        public string ApiKey { get; }

        /// <summary>The messages accepted: recipient, subject and plain-text content.</summary>
        public ConcurrentQueue<(string To, string Subject, string Text)> Sent { get; } = new ConcurrentQueue<(string, string, string)>();

        private static string Error(string message)
        {
            return JsonSerializer.Serialize(new { errors = new[] { new { message } } });
        }

        private void Handle(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/v3/mail/send")
            {
                LoopbackHttpServer.Reply(context, 404, Error("not found"), "application/json");
                return;
            }
            if (context.Request.Headers["Authorization"] != "Bearer " + ApiKey)
            {
                LoopbackHttpServer.Reply(context, 401, Error("The provided authorization grant is invalid, expired, or revoked"), "application/json");
                return;
            }
            // Malformed JSON, or a message without personalizations, throws here instead of
            // getting the 400 reply SendGrid gives.
            using (JsonDocument message = JsonDocument.Parse(LoopbackHttpServer.ReadBody(context.Request)))
            {
                JsonElement root = message.RootElement;
                string subject = root.TryGetProperty("subject", out JsonElement s) ? s.GetString() : null;
                string text = root.TryGetProperty("content", out JsonElement content)
                    ? content.EnumerateArray().Where(c => c.GetProperty("type").GetString() == "text/plain").Select(c => c.GetProperty("value").GetString()).FirstOrDefault()
                    : null;
                // each personalization may carry its own subject
                List<(string To, string Subject, string Text)> mails = root.GetProperty("personalizations").EnumerateArray()
                    .SelectMany(p => p.GetProperty("to").EnumerateArray().Select(to => (to.GetProperty("email").GetString(),
                        p.TryGetProperty("subject", out JsonElement ps) ? ps.GetString() : subject, text)))
                    .ToList();
                // Unlike SendGrid, this stub never checks the from address, ignores cc and bcc,
                // and refuses a message whose only content is HTML.
                if (mails.Count == 0 || text == null || mails.Any(mail => !MailAddress.TryCreate(mail.To, out _) || string.IsNullOrEmpty(mail.Subject)))
                {
                    LoopbackHttpServer.Reply(context, 400, Error("The message needs valid recipients, a subject and content."), "application/json");
                    return;
                }
                foreach (var mail in mails)
                    Sent.Enqueue(mail);
            }
            LoopbackHttpServer.Reply(context, 202, null, "application/json");
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}

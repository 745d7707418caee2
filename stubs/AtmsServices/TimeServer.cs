// STAND-IN: the time server of the clock check (actualtime.cgi). It answers this machine's UTC time, moved by
// Offset, as <timestamp time="microseconds since 1970"/>.
using System;
using System.Globalization;
using System.Net;

namespace Synchro.ATMS.Stubs
{
    public sealed class TimeServer : IDisposable
    {
        private readonly LoopbackHttpServer server;

        public TimeServer()
        {
            server = new LoopbackHttpServer(Handle);
        }

        public string Url => server.BaseUrl + "actualtime.cgi";

        /// <summary>How far the served time is from this machine's clock.</summary>
        public TimeSpan Offset { get; set; } = TimeSpan.Zero;

        private void Handle(HttpListenerContext context)
        {
            long microseconds = (DateTime.UtcNow + Offset - DateTime.UnixEpoch).Ticks / 10;
            LoopbackHttpServer.Reply(context, 200,
                $"<timestamp time=\"{microseconds.ToString(CultureInfo.InvariantCulture)}\" delay=\"0\"/>", "text/xml");
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}

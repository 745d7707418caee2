// STAND-IN support: a small HTTP server on 127.0.0.1 (a free port) that hands each request to a handler on its own
// task. The ATMS stand-ins (CyveTro, time server, Service Bus) run on it in the tests and the COM host example.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Synchro.ATMS.Stubs
{
    public sealed class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Action<HttpListenerContext> handler;

        public LoopbackHttpServer(Action<HttpListenerContext> aHandler)
        {
            handler = aHandler;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Accept);
        }

        /// <summary>The server's address, ending with a slash.</summary>
        public string BaseUrl { get; }

        private void Accept()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                handler(context);
            }
            catch (Exception ex)
            {
                try
                {
                    Reply(context, 500, ex.Message, "text/plain");
                }
                catch (Exception)
                {
                }
            }
        }

        public static string ReadBody(HttpListenerRequest request)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static void Reply(HttpListenerContext context, int status, string body, string contentType)
        {
            context.Response.StatusCode = status;
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = contentType + "; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}

// STAND-IN: the CyveTro secure parameter service (SOAP 1.1, namespace http://online.syrolio.com, operation GetParams).
// GetParams takes the wanted parameter names, comma separated, and answers a JSON object of those it holds
// (the storage connection strings, the Service Bus connection string, ...), as SecureParamsSingleton reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Xml;
using System.Text.Json;

namespace Synchro.ATMS.Stubs
{
    public sealed class CyveTroService : IDisposable
    {
        private const string ServiceNamespace = "http://online.syrolio.com";
        private readonly LoopbackHttpServer server;
        private readonly IReadOnlyDictionary<string, string> parameters;

        public CyveTroService(IReadOnlyDictionary<string, string> aParameters)
        {
            parameters = aParameters;
            server = new LoopbackHttpServer(Handle);
        }

        public string Url => server.BaseUrl + "CyveTro.asmx";

        private void Handle(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST")
            {
                LoopbackHttpServer.Reply(context, 405, "", "text/plain");
                return;
            }
            XmlDocument request = new XmlDocument();
            request.LoadXml(LoopbackHttpServer.ReadBody(context.Request));
            XmlNode names = request.GetElementsByTagName("Params", ServiceNamespace).Cast<XmlNode>().FirstOrDefault();
            if (names == null)
            {
                LoopbackHttpServer.Reply(context, 500, Fault("GetParams needs Params."), "text/xml");
                return;
            }
            Dictionary<string, string> found = names.InnerText.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(parameters.ContainsKey)
                .ToDictionary(name => name, name => parameters[name]);
            string result = SecurityElement.Escape(JsonSerializer.Serialize(found));
            LoopbackHttpServer.Reply(context, 200,
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                $"<GetParamsResponse xmlns=\"{ServiceNamespace}\"><GetParamsResult>{result}</GetParamsResult></GetParamsResponse>" +
                "</s:Body></s:Envelope>", "text/xml");
        }

        private static string Fault(string message)
        {
            return "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><s:Fault>" +
                   $"<faultcode>s:Client</faultcode><faultstring>{SecurityElement.Escape(message)}</faultstring></s:Fault></s:Body></s:Envelope>";
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}

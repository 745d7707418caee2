/*
 * Fetches the integration's named secure parameters from the SOAP service at
 * IntegrationSettings.CyveTroUrl in one call and keeps the parsed name-to-value map for the
 * process. Instance builds the single object lazily under a lock. The constructor either fills
 * CyveTro or throws, so a failed fetch leaves instance null and the next access tries again.
 * Callers such as TableActions read a value by one of the ParamNames keys.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using IntegrationAPI.CyveTro;
using Newtonsoft.Json;

namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// The secure parameters (connection strings, API keys, e-mail templates) fetched once from the CyveTro service.
    /// </summary>
    public sealed class SecureParamsSingleton
    {
        private static readonly string[] ParamNames = { "Blob", "Table", "ServiceBus", "SendGrid", "EmailHTMLContent", "EmailPlainTextContent" };
        private static readonly object padlock = new object();
        private static SecureParamsSingleton instance = null;

        /// <summary>The parameters by name.</summary>
        public IReadOnlyDictionary<string, string> CyveTro { get; }

        private SecureParamsSingleton()
        {
            if (string.IsNullOrEmpty(IntegrationSettings.CyveTroUrl))
                throw new InvalidOperationException("The address of the CyveTro service is not set.");

            // An https address needs transport security on the binding; any other scheme is sent
            // without it.
            BasicHttpBinding binding = IntegrationSettings.CyveTroUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase)
                ? new BasicHttpBinding(BasicHttpSecurityMode.Transport)
                : new BasicHttpBinding(BasicHttpSecurityMode.None);
            // A reply larger than 1 MB is refused by WCF and makes the fetch throw.
            binding.MaxReceivedMessageSize = 1024 * 1024;
            binding.SendTimeout = TimeSpan.FromSeconds(20);
            CyveTroSoapClient client = new CyveTroSoapClient(binding, new EndpointAddress(IntegrationSettings.CyveTroUrl));
            try
            {
                // A single request carries all names, comma separated; the reply must be a JSON
                // object from name to value.
                string result = client.GetParams(string.Join(",", ParamNames));
                CyveTro = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
                client.Close();
            }
            catch
            {
                // Abort instead of Close on failure, because a faulted WCF channel cannot be
                // closed gracefully; rethrowing means no instance is stored.
                client.Abort();
                throw;
            }
        }

        /// <summary>
        /// The parameters, fetched on first use; a failed fetch is tried again on the next use.
        /// </summary>
        public static SecureParamsSingleton Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new SecureParamsSingleton();
                    }
                    return instance;
                }
            }
        }
    }
}

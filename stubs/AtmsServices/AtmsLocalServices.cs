// STAND-IN set-up: starts the CyveTro, time server, Service Bus and SendGrid stand-ins on this machine, points the integration
// API's settings at them, and prepares the storage account (Azurite by default) as the cloud account had it: the
// blob container and the tables of the integration API. The storage connection string is the setting
// SYNCHRO_ATMS_STORAGE (default: Azurite's development account).
using System;
using System.Collections.Generic;
using Azure.Data.Tables;
using Azure.Storage.Blobs;
using Synchro.ATMS.Integration.Actions;
using Synchro.ATMS.Integration.Model;

namespace Synchro.ATMS.Stubs
{
    public sealed class AtmsLocalServices : IDisposable
    {
        private const string BlobContainerName = "synchroatmsintegration";

        public AtmsLocalServices()
        {
            string storage = Environment.GetEnvironmentVariable("SYNCHRO_ATMS_STORAGE");
            if (string.IsNullOrEmpty(storage))
                storage = "UseDevelopmentStorage=true";

            new BlobServiceClient(storage).GetBlobContainerClient(BlobContainerName).CreateIfNotExists();
            TableServiceClient tables = new TableServiceClient(storage);
            foreach (string table in TableActions.TableNames)
                tables.CreateTableIfNotExists(table);

            TimeServer = new TimeServer();
            ServiceBus = new ServiceBusServer();
            SendGrid = new SendGridServer();
            CyveTro = new CyveTroService(new Dictionary<string, string>()
            {
                { "Blob", storage },
                { "Table", storage },
                { "ServiceBus", ServiceBus.ConnectionString },
                { "SendGrid", SendGrid.ApiKey },
                { "EmailHTMLContent", "<p>{AgencyName} asks you to open bucket <b>{BucketGuid}</b> in Synchro.</p>" },
                { "EmailPlainTextContent", "{AgencyName} asks you to open bucket {BucketGuid} in Synchro." }
            });
            IntegrationSettings.CyveTroUrl = CyveTro.Url;
            IntegrationSettings.TimeServerUrl = TimeServer.Url;
            IntegrationSettings.SendGridHost = SendGrid.Host;
        }

        public TimeServer TimeServer { get; }
        public ServiceBusServer ServiceBus { get; }
        public CyveTroService CyveTro { get; }
        public SendGridServer SendGrid { get; }

        public void Dispose()
        {
            CyveTro.Dispose();
            ServiceBus.Dispose();
            SendGrid.Dispose();
            TimeServer.Dispose();
        }
    }
}

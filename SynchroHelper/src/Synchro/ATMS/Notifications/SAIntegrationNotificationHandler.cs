using Synchro.ATMS.Integration.Actions;
using SynchroAPI = Synchro.ATMS.Integration.API.Synchro;

namespace Synchro.ATMS.Notifications
{
    /// <summary>
    /// SynchroHelper's side of the ATMS integration, beside the studio's SAIntegration. While notifications are on and the
    /// user is subscribed to buckets (both kept in the registry by RegistryActions), it holds the integration API with a
    /// callback: the API subscribes this client to each bucket on the Service Bus and hands every message to OnNotification.
    /// A message marks the buckets as changed for the studio; "RefreshSubscriptions" renews the subscriptions.
    /// </summary>
    public class SAIntegrationNotificationHandler
    {
        private readonly RegistryActions registryActions;
        private SynchroAPI synchroAPI;

        public SAIntegrationNotificationHandler()
        {
            registryActions = new RegistryActions();
            // Without notifications switched on and at least one subscribed bucket GUID, no API is
            // created, so OnNotification is never called.
            if (registryActions.RegistryNotificationsActive && registryActions.RegistryGuidCSV.Length > 0)
            {
                synchroAPI = new SynchroAPI(OnNotification);
            }
        }

        private void OnNotification(string message)
        {
            if (message == "RefreshSubscriptions")
            {
                // synchroAPI is only assigned after the SynchroAPI constructor returns, so it is
                // read through a null check.
                synchroAPI?.CreateSubscriptions();
            }
            else
            {
                // Any message other than the refresh request only raises the registry flag. The
                // message text is not looked at further.
                registryActions.BucketsChangedFlag = true;
            }
        }
    }
}

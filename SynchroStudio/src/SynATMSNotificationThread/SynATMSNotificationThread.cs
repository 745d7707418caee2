
/*
 * Checks an ATMS integration for new files once per Execute call and stores the answer in a public
 * flag that other code can read.
 */
namespace SynATMSNotificationThread
{
    using System.Threading.Tasks;
    using System;

    public class TATMSNotificationThread:SynchroStudio.Synchro.SynATMSNotificationBaseThread
    {

        public Boolean FNewFilesAvailable = false;

        public TATMSNotificationThread() { }



        private void DoCheckNotifications()
        {
          var ATMSIntegration = new SynchroStudioCore.Synchro.Models.SynATMSIntegration();
            try
            {
                ATMSIntegration.Init(false);
                FNewFilesAvailable = ATMSIntegration.NewFilesAvailable;
            }
            finally
            {
                // Dispose runs in finally, so the integration is released even if Init throws; in
                // that case the flag keeps its previous value.
                ATMSIntegration.Dispose();
            }

        }
    
        public override void Execute()
        {
                DoCheckNotifications();
        }
    }
}

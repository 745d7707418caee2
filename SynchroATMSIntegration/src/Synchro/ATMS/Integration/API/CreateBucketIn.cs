using System.Collections.Generic;
using System.Net.Mail;

namespace Synchro.ATMS.Integration.API
{
    /// <summary>
    /// Class containing the parameters to create a bucket in the syrolio cloud
    /// </summary>
    public class CreateBucketIn
    {
        /// <summary>
        /// All members are public fields rather than properties, so the reflection helpers
        /// CopyPropertiesFrom and MatchPropertiesFrom never see them.
        /// </summary>
        public string ATMSAgencyID; //The ID of the agency posting the bucket
        public string ATMSName; // The business name of the agency
        public string SynchroName; // The user-friendly name of the agency - this is shown on the ATMSnow UI
        public string ExchangeFolderName; //The folder where data will be "posted" for access via ATMSnow
        public List<MailAddress> SynchroUserEmails; //A list of email addresses of ATMS Now users opening this bucket for the first time
    }
}

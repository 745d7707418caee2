/*
 * Sends one bucket's connection-request email through SendGrid to a list of addresses. The
 * constructor loads the SendGrid key and the HTML and plain-text templates from
 * SecureParamsSingleton, then fills in the bucket's agency name and id. SendEmails sends to each
 * address in turn and hands back the ones that failed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SendGrid;
using SendGrid.Helpers.Mail;
using System.Net.Mail;
using System.Net;
using Synchro.ATMS.Integration.Model;

namespace Synchro.ATMS.Integration.Actions
{
    public class EmailActions
    {
        private static string FromEmail = "connect@notify.example";
        private static string User = "Synchro ATMS Integration";
        private static string EmailSubject = "Connection request from ATMS.now";
        private static string SynchroLink = "http://localhost:44669/";

        private string api;
        private string htmlContent;
        private string plainTextContent;

        public string Api { get => api; set => api = value; }

        /// <summary>
        /// Each instance is tied to one bucket. The {AgencyName} and {BucketGuid} placeholders are
        /// replaced once here, and a template without them is left unchanged.
        /// </summary>
        public EmailActions(IntegrationBucket bucket)
        {
            this.Api = SecureParamsSingleton.Instance.CyveTro["SendGrid"];
            this.htmlContent = SecureParamsSingleton.Instance.CyveTro["EmailHTMLContent"];
            this.htmlContent = this.htmlContent.Replace("{AgencyName}", bucket.ATMSName);
            this.htmlContent = this.htmlContent.Replace("{BucketGuid}", bucket.RowKey.ToString());

            this.plainTextContent = SecureParamsSingleton.Instance.CyveTro["EmailPlainTextContent"];
            this.plainTextContent = this.plainTextContent.Replace("{AgencyName}", bucket.ATMSName);
            this.plainTextContent = this.plainTextContent.Replace("{BucketGuid}", bucket.RowKey.ToString());
        }

        public IEnumerable<MailAddress> SendEmails(List<MailAddress> emails)
        {
            Logger.LogInfo("Entered EmailActions.SendEmails procedure");
            var emailsNotSent = new List<MailAddress>();
            foreach (MailAddress email in emails)
            {
                Logger.LogDebug("Trying to send email to " + email.Address.ToString());
                // Blocks on the async send. Only a 202 response counts as success. An exception is
                // rethrown wrapped in an AggregateException and ends the loop, so it never reaches
                // emailsNotSent.
                if (SendEmail(email.Address).Result)
                {
                    Logger.LogInfo("Email sent successfully to " + email.Address.ToString());
                }
                else
                {
                    Logger.LogError("Could not send email to " + email.Address, null);
                    emailsNotSent.Add(email);
                }
            }

            return emailsNotSent;
        }

        /// <summary>
        /// Builds a new client for each message. ConfigureAwait(false) keeps the continuation off
        /// the caller's context, which SendEmails blocks on.
        /// </summary>
        private async Task<bool> SendEmail(string toEmail)
        {
            var client = new SendGridClient(Api, IntegrationSettings.SendGridHost);
            var from = new EmailAddress(FromEmail, User);
            var subject = EmailSubject;
            var to = new EmailAddress(toEmail, User);
            var msg = MailHelper.CreateSingleEmail(from, to, subject, plainTextContent, htmlContent);
            var response = await client.SendEmailAsync(msg).ConfigureAwait(false);
            return response.StatusCode == System.Net.HttpStatusCode.Accepted;
        }
    }
}

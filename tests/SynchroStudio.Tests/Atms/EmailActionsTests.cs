using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;
using Synchro.ATMS.Integration.Actions;
using Synchro.ATMS.Integration.Model;
using Xunit;

namespace SynchroStudioTests.Atms
{
    [Collection("ATMS")]
    public class EmailActionsTests
    {
        private readonly AtmsServicesFixture fixture;

        public EmailActionsTests(AtmsServicesFixture aFixture)
        {
            fixture = aFixture;
        }

        // The invitation to a bucket goes out through SendGrid with the agency and bucket filled into the template.
        [Fact(Timeout = 60000)]
        public async Task BucketInvitationIsMailedThroughSendGrid()
        {
            await Task.Run(() =>
            {
                IntegrationBucket bucket = new IntegrationBucket(Guid.NewGuid().ToString()) { ATMSName = "Test Agency" };

                IEnumerable<MailAddress> notSent = new EmailActions(bucket).SendEmails(new List<MailAddress>() { new MailAddress("engineer@example.org") });

                Assert.Empty(notSent);
                Assert.Contains(fixture.Services.SendGrid.Sent, mail => mail.To == "engineer@example.org"
                    && mail.Subject == "Connection request from ATMS.now"
                    && mail.Text == $"Test Agency asks you to open bucket {bucket.RowKey} in Synchro.");
            });
        }
    }
}

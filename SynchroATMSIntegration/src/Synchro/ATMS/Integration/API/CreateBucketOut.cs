/*
 * Result of creating a bucket: the bucket itself plus the addresses EmailActions could not send
 * to.
 */
using Synchro.ATMS.Integration.Model;
using System.Collections.Generic;
using System.Net.Mail;

namespace Synchro.ATMS.Integration.API
{
    public class CreateBucketOut
    {
        public IntegrationBucket Bucket { get; set; }
        public IEnumerable<MailAddress> EmailsNotSent;
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// The view model of the ATMS manage view (SynATMSManageFrm): the subscribed exchange folders (buckets) with their
    /// files, subscribing and unsubscribing, the default folder, the user's full name, the notifications toggle and
    /// the files already viewed, over the ATMS integration model.
    /// </summary>
    public class TviewModelATMSManage : SynViewModelBase
    {
        private readonly DataTable FBucketsAndFiles = new DataTable();

        public TviewModelATMSManage()
        {
            // The Rows.Add calls in Refresh give values in this column order, with UploadedOn
            // last.
            foreach (string column in new[] { "BucketGUID", "AgencyName", "FileGUID", "ATMSControllerIDDisplay", "NoteInfoDisplay", "Status", "UploadedBy" })
            {
                FBucketsAndFiles.Columns.Add(column, typeof(string));
            }
            FBucketsAndFiles.Columns.Add("UploadedOn", typeof(DateTime));
        }

        /// <summary>One row per file of each subscribed folder (a folder without files has one row without file, "No files
        /// in bucket."); UploadedBy is the application that put the file there ("Synchro" or the ATMS): the view greys
        /// Synchro's own files and does not import them.</summary>
        public DataView dsBucketsAndFiles => FBucketsAndFiles.DefaultView;

        public List<string> fBucketsThatContainNewFiles { get; private set; } = new List<string>();

        /// <summary>The outcome of the last action, shown in the view's status line.</summary>
        public string Status { get; private set; } = string.Empty;

        private SynATMSIntegration Model => GetModel<SynATMSIntegration>();

        public override void Init()
        {
            Refresh();
        }

        private void Refresh()
        {
            FBucketsAndFiles.Clear();
            // The list has the same '`' and '|' format as in the import view.
            foreach (string bucket in Model.Integration.GetBucketGUIDAgencyList().Split('`', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = bucket.Split('|');
                var files = Model.Integration.GetAllFilesMetadataByBucketId(parts[0]);
                // The agency shown is "field 2 - field 3" only when both exist; otherwise it is
                // the folder's GUID.
                string agency = parts.Length > 3 ? parts[2] + " - " + parts[3] : parts[0];
                if (files.Count == 0)
                {
                    // A folder without files still gets one row, with no file GUID and the Status
                    // "Empty".
                    FBucketsAndFiles.Rows.Add(parts[0], agency, null, "No files in bucket.", null, "Empty", null, null);
                }
                foreach (var file in files)
                {
                    // "New" or "Viewed" is decided per folder: every file of a folder with new
                    // files shows "New".
                    FBucketsAndFiles.Rows.Add(parts[0], agency, file.Id, file.ATMSControllerId, file.NoteInfo,
                        Model.BucketsThatContainNewFiles.Contains(parts[0]) ? "New" : "Viewed", file.CreatedByApp,
                        (object)file.LastModified ?? DBNull.Value);
                }
            }
            // This is a copy, so it changes only on the next Refresh.
            fBucketsThatContainNewFiles = Model.BucketsThatContainNewFiles.ToList();
            UpdateView();
        }

        public bool GetNotificationToggle() => Model.Integration.GetNotificationsActive();

        public void SetNotificationToggle(bool aActive)
        {
            Model.Integration.SetNotificationsActive(aActive);
        }

        public string GetDefaultFullName() => Model.Integration.GetDefaultFullName();

        public void SetDefaultFullName(string aFullName)
        {
            Model.Integration.SetDefaultFullName(aFullName);
        }

        public void SubscribeToBucket(string aBucketGuid)
        {
            // The GUID is trimmed for both the subscription and the message. The subscriber is the
            // default full name.
            Status = Model.Integration.SubscribeToBucket(aBucketGuid.Trim(), GetDefaultFullName())
                ? "Subscribed to exchange folder " + aBucketGuid.Trim() + "."
                : "Could not subscribe to exchange folder " + aBucketGuid.Trim() + ".";
            // Status is set before Refresh, whose UpdateView shows it together with the new list.
            Model.Init(false);
            Refresh();
        }

        public void UnsubscribeFromBucket(string aBucketGuid)
        {
            Status = Model.Integration.UnsubscribeFromBucket(aBucketGuid)
                ? "Unsubscribed from exchange folder " + aBucketGuid + "."
                : "Could not unsubscribe from exchange folder " + aBucketGuid + ".";
            Model.Init(false);
            Refresh();
        }

        /// <summary>The folder that the import and export views open with.</summary>
        public void SetDefaultBucket(string aBucketGuid)
        {
            Model.Integration.SetLastBucketGUID(aBucketGuid);
        }

        public void SetBucketFilesAsViewed(string aBucketGuid)
        {
            // Refresh makes the folder's rows show "Viewed".
            Model.SetBucketFilesAsViewed(aBucketGuid);
            Refresh();
        }
    }
}

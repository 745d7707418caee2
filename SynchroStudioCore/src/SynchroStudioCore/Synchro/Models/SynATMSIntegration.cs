using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using Synchro.ATMS.COMWrapper.Class;
using Synchro.ATMS.Integration.Model;
using SynchroStudio.Models;

namespace SynchroStudioCore.Synchro.Models
{
    /// <summary>
    /// The studio's side of the ATMS integration (model mdlATMSIntegration of the ATMS views and of the notification
    /// thread), over the COM wrapper (ISAIntegration). Init reads the subscribed buckets (exchange folders) and finds
    /// the files that the user has not viewed yet; the viewed files are kept in
    /// ATMSIntegrationModel.ViewedStatusFileName in StatusFolder.
    /// </summary>
    public partial class SynATMSIntegration : TModelBase, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SynATMSIntegration));

        /// <summary>Folder of the ATMS status files (viewed and imported files).</summary>
        public static string StatusFolder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Syrolio", "Synchro Studio 12", "ATMS");

        public ISAIntegration Integration { get; private set; }

        public bool NewFilesAvailable { get; private set; }

        public List<string> BucketsThatContainNewFiles { get; } = new List<string>();

        /// <summary>The error of the last Init, empty when it worked.</summary>
        public string Status { get; private set; } = string.Empty;

        public override bool Init(bool aShowErrors)
        {
            try
            {
                // Each Init creates a new wrapper that replaces any earlier one. If
                // Integration.Init throws after this point, Integration stays set even though Init
                // returns false.
                Integration = new SAIntegration();
                Integration.Init(0, "");
                FindNewFiles();
                Status = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                // Status keeps the error whether or not it is logged.
                Status = e.Message;
                if (aShowErrors)
                {
                    log.Error("ATMS integration: " + e.Message, e);
                }
                return false;
            }
        }

        /// <summary>The subscribed buckets' ids (GetBucketGUIDAgencyList: bucket|creator|agency|folder, separated by `).</summary>
        public List<string> GetSubscribedBucketGuids()
        {
            // Empty entries from a leading, trailing or doubled ` are dropped. An entry without a
            // | gives the whole entry as its id.
            return Integration.GetBucketGUIDAgencyList().Split('`', StringSplitOptions.RemoveEmptyEntries)
                .Select(b => b.Split('|')[0]).ToList();
        }

        private void FindNewFiles()
        {
            // The viewed list is read from disk on every call. Without a status file, every file
            // counts as new.
            HashSet<string> viewed = ReadStatusFile(ATMSIntegrationModel.ViewedStatusFileName);
            BucketsThatContainNewFiles.Clear();
            foreach (string bucket in GetSubscribedBucketGuids())
            {
                // Any stops at the first unviewed file, so a bucket is added once however many new
                // files it has.
                if (Integration.GetAllFilesMetadataByBucketId(bucket).Any(f => !viewed.Contains(f.Id)))
                {
                    BucketsThatContainNewFiles.Add(bucket);
                }
            }
            NewFilesAvailable = BucketsThatContainNewFiles.Count > 0;
        }

        /// <summary>Marks every file of the bucket as viewed.</summary>
        public void SetBucketFilesAsViewed(string aBucketGuid)
        {
            // This merges with the list on disk instead of starting empty, so files marked viewed
            // in other buckets are kept.
            HashSet<string> viewed = ReadStatusFile(ATMSIntegrationModel.ViewedStatusFileName);
            foreach (TimingFileDataModel file in Integration.GetAllFilesMetadataByBucketId(aBucketGuid))
            {
                viewed.Add(file.Id);
            }
            // The folder may not exist on first use. CreateDirectory does nothing when it already
            // exists.
            Directory.CreateDirectory(StatusFolder);
            // The whole list is rewritten in HashSet order, so earlier line order is not kept.
            File.WriteAllLines(Path.Combine(StatusFolder, ATMSIntegrationModel.ViewedStatusFileName), viewed);
            // Refreshing here lets NewFilesAvailable drop once no bucket has unviewed files.
            FindNewFiles();
        }

        private static HashSet<string> ReadStatusFile(string aFileName)
        {
            string file = Path.Combine(StatusFolder, aFileName);
            // A missing file gives an empty set, and duplicate lines collapse into one.
            return File.Exists(file) ? new HashSet<string>(File.ReadAllLines(file)) : new HashSet<string>();
        }

        public void Dispose()
        {
            // This only drops the reference; nothing else is released here.
            Integration = null;
        }
    }
}

using System;
using System.Data;
using System.Linq;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// The view model of the ATMS export view (SynATMSExportFrm): the timing of the intersection selected in the main
    /// window (NodeID) goes, as ATMS staging data (ATMSStagingModel), into the default exchange folder (or the first
    /// subscribed one), with its pattern label and notes. Step Start shows the folders, Complete the validation
    /// (dsValidate: Type 0 for an error, 1 for the export done).
    /// </summary>
    public class TviewModelATMSExport : SynViewModelBase
    {
        /// <summary>
        /// FBuckets holds one row per exchange folder, and FValidate holds one row per export
        /// message.
        /// </summary>
        private readonly DataTable FBuckets = new DataTable();
        private readonly DataTable FValidate = new DataTable();

        public TviewModelATMSExport()
        {
            FBuckets.Columns.Add("BucketGUID", typeof(string));
            FBuckets.Columns.Add("AgencyName", typeof(string));
            FBuckets.Columns.Add("ExchangeFolder", typeof(string));
            FValidate.Columns.Add("Type", typeof(int));
            FValidate.Columns.Add("Message", typeof(string));
        }

        public eStep Step { get; private set; } = eStep.stepSelectBucket;
        public string Notes { get; set; } = string.Empty;
        public string PatternLabel { get; set; } = string.Empty;
        public int NodeID { get; set; }
        public DataView dsBuckets => FBuckets.DefaultView;
        public DataView dsValidate => FValidate.DefaultView;

        private SynATMSIntegration Model => GetModel<SynATMSIntegration>();

        public override void Init()
        {
            FBuckets.Clear();
            // Buckets are separated by a backtick and their fields by '|'. Field 0 is the GUID,
            // field 2 the agency and field 3 the folder; missing fields become empty. For example,
            // "g1|x|A|F1`g2" gives rows (g1, A, F1) and (g2, "", "").
            foreach (string bucket in Model.Integration.GetBucketGUIDAgencyList().Split('`', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = bucket.Split('|');
                FBuckets.Rows.Add(parts[0], parts.Length > 2 ? parts[2] : string.Empty, parts.Length > 3 ? parts[3] : string.Empty);
            }
            StepTo(eStep.stepSelectBucket);
        }

        public string GetNodeIntersectionLabel()
        {
            return "Node " + NodeID + ": " + CoreNode.GetIntersectionName(SynchroDesktopSession.ProjectModel.CurrentNet.NetNode(NodeID));
        }

        public void StepTo(eStep aStep)
        {
            if (aStep == eStep.stepExport)
            {
                // The export runs before Step changes, so UpdateView already sees its validation
                // rows.
                Export();
            }
            Step = aStep;
            UpdateView();
        }

        private void Export()
        {
            FValidate.Clear();
            CoreNetwork net = SynchroDesktopSession.ProjectModel.CurrentNet;
            string name = CoreNode.GetIntersectionName(net.NetNode(NodeID));
            if (name == string.Empty)
            {
                // A blank name is recorded, but staging still runs so that all errors are listed
                // together.
                FValidate.Rows.Add(0, ATMSIntegrationModel.ErrorIntersectionNameBlank);
            }
            var staging = new ATMSStagingModel();
            string error = staging.PopulateFromSynchro(net, NodeID);
            if (!string.IsNullOrEmpty(error))
            {
                FValidate.Rows.Add(0, error);
            }
            // Any error, or no bucket at all, stops the upload. With no buckets and no errors,
            // dsValidate stays empty.
            if (FValidate.Rows.Count > 0 || FBuckets.Rows.Count == 0)
            {
                return;
            }
            string lastBucket = Model.Integration.GetLastBucketGUID();
            // Reuses the last bucket if it is still listed, otherwise the first row.
            string bucket = FBuckets.AsEnumerable().Select(r => r.Field<string>("BucketGUID")).Contains(lastBucket)
                ? lastBucket : FBuckets.Rows[0].Field<string>("BucketGUID");
            // the ATMS controller of the intersection is the one set in its node window (mATMSControllerID)
            string result = Model.Integration.UploadFile(staging.ToJSON(), name, NodeID.ToString(), PatternLabel, Notes, bucket, net.NetNode(NodeID).mATMSControllerID.ToString());
            // An empty upload result means success (Type 1). Any other text is shown as the error
            // (Type 0).
            FValidate.Rows.Add(result == string.Empty ? 1 : 0, result == string.Empty ? "Exported to exchange folder " + bucket + "." : result);
        }
    }
}

/*
 * Walks the user through importing ATMS timing into one node. Steps lists the steps in order;
 * RequestNextStep and RequestPriorStep move through it, and StepTo loads data only on certain
 * moves. Choosing a folder fills FFiles with that folder's files. Entering validation fetches and
 * parses the staging data for the combined Date and Time, adds each problem to FValidate as a Type
 * 0 row, and fills FStaging, FPhases and NodeInfoBlock. Entering import writes FStaging into the
 * node unless a problem row exists. BucketGuid and FileGuid fall back to other rows, so the
 * selections may stay null.
 */
using System;
using System.Collections.Generic;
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
    /// The view model of the ATMS import view (SynATMSImportFrm): an exchange folder, one of its timing files, the date
    /// and time of the plan, then the staging data of the intersection selected in the main window (NodeID) is read,
    /// checked against the intersection's phases (dsValidate), shown (NodeInfoBlock, dsPhase, one row per phase) and
    /// written into its timing (ATMSStagingImport), over the ATMS integration model. Param1 is the file to start on
    /// (the manage view's import).
    /// </summary>
    public class TviewModelATMSImport : SynViewModelBase
    {
        /// <summary>
        /// Order of the steps: RequestNextStep and RequestPriorStep move by index in this array, so
        /// reordering it changes where Next and Back lead.
        /// </summary>
        private static readonly eStep[] Steps =
        {
            eStep.stepSelectBucket, eStep.stepSelectFile, eStep.stepSelectDate, eStep.stepSelectIntersection, eStep.stepValidate,
            eStep.stepPreview, eStep.stepImport, eStep.stepClose
        };

        private readonly DataTable FBuckets = new DataTable();
        private readonly DataTable FFiles = new DataTable();
        private readonly DataTable FValidate = new DataTable();
        /// <summary>
        /// Not readonly: ReadStaging replaces it with the table built from each file's phases, so
        /// dsPhase returns a different view after each read.
        /// </summary>
        private DataTable FPhases = new DataTable();
        /// <summary>
        /// Set only when the staging data was read and parsed. It stays set when
        /// ATMSStagingImport.Validate reports problems, which is why Import also checks FValidate.
        /// </summary>
        private ATMSStagingModel FStaging;

        public TviewModelATMSImport()
        {
            FBuckets.Columns.Add("BucketGUID", typeof(string));
            FBuckets.Columns.Add("AgencyName", typeof(string));
            FBuckets.Columns.Add("ExchangeFolder", typeof(string));
            foreach (string column in new[] { "FileGUID", "ATMSControllerIDDisplay", "IntersectionName", "NoteInfoDisplay", "UploadedBy" })
            {
                FFiles.Columns.Add(column, typeof(string));
            }
            FFiles.Columns.Add("UploadedOn", typeof(DateTime));
            FValidate.Columns.Add("Type", typeof(int));
            FValidate.Columns.Add("Message", typeof(string));
        }

        public eStep Step { get; private set; } = eStep.stepSelectBucket;
        /// <summary>
        /// Only the date part of Date and the time-of-day part of Time are used; ReadStaging adds
        /// them together.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Today;
        public DateTime Time { get; set; } = DateTime.Today;
        public int NodeID { get; set; }
        /// <summary>
        /// The file GUID passed in Param1. FileGuid uses it when the user has not picked a file; an
        /// empty string means there is none.
        /// </summary>
        public string fDefaultFileGuid { get; private set; } = string.Empty;
        public DataView dsBuckets => FBuckets.DefaultView;
        public DataView dsFiles => FFiles.DefaultView;
        public DataView dsValidate => FValidate.DefaultView;
        public DataView dsPhase => FPhases.DefaultView;

        /// <summary>The folder and the file chosen in the view's grids (the first ones when none is chosen).</summary>
        public DataRowView SelectedBucket { get; set; }
        public DataRowView SelectedFile { get; set; }

        public List<string> NodeInfoBlock { get; } = new List<string>();
        public string ImportResult { get; private set; } = string.Empty;

        public string StepLabel => Step switch
        {
            eStep.stepSelectBucket => "Select an exchange folder",
            eStep.stepSelectFile => "Select a timing file",
            eStep.stepSelectDate => "Select the date and time of the plan",
            eStep.stepSelectIntersection => "Select the intersection",
            eStep.stepValidate => "Validation",
            eStep.stepPreview => "Preview",
            _ => "Import"
        };

        /// <summary>
        /// Empty on the validation step when any problem row exists. On preview the forward label
        /// is the import itself, and after the import it is Close.
        /// </summary>
        public string NextLabel => Step == eStep.stepPreview ? "Import" : Step == eStep.stepImport ? "Close" : Step == eStep.stepValidate && FValidate.Rows.Count > 0 ? string.Empty : "Next";
        /// <summary>
        /// After an import, Back reads "Import Another" because RequestPriorStep jumps from
        /// stepImport back to the first step.
        /// </summary>
        public string PreviousLabel => Step == eStep.stepSelectBucket ? string.Empty : Step == eStep.stepImport ? "Import Another" : "Back";

        private SynATMSIntegration Model => GetModel<SynATMSIntegration>();

        /// <summary>
        /// The selected folder's GUID, else the first folder row's, else empty.
        /// </summary>
        private string BucketGuid => (SelectedBucket ?? (FBuckets.Rows.Count > 0 ? FBuckets.DefaultView[0] : null))?["BucketGUID"] as string ?? string.Empty;

        private string FileGuid
        {
            get
            {
                // Fallback order: the user's row, then the row whose GUID equals fDefaultFileGuid,
                // then the first file. With no files the result is empty, and ReadStaging reports
                // that.
                DataRowView file = SelectedFile ?? dsFiles.Cast<DataRowView>().FirstOrDefault(r => r["FileGUID"] as string == fDefaultFileGuid)
                                   ?? (FFiles.Rows.Count > 0 ? FFiles.DefaultView[0] : null);
                return file?["FileGUID"] as string ?? string.Empty;
            }
        }

        public override void Init()
        {
            // Read again on each Init, so a missing or non-string parameter clears the file to
            // start on.
            fDefaultFileGuid = Param1 as string ?? string.Empty;
            FBuckets.Clear();
            // Entries are separated by a backtick and their fields by '|'. Field 0 is the GUID, 2
            // the agency and 3 the folder; field 1 is unused. For example "g|x|A|F" gives the row
            // (g, A, F), and missing fields become empty text.
            foreach (string bucket in Model.Integration.GetBucketGUIDAgencyList().Split('`', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = bucket.Split('|');
                FBuckets.Rows.Add(parts[0], parts.Length > 2 ? parts[2] : string.Empty, parts.Length > 3 ? parts[3] : string.Empty);
            }
            // Preselects the folder used last. If it is not in the list, SelectedBucket stays null
            // and BucketGuid falls back to the first row.
            string last = Model.Integration.GetLastBucketGUID();
            SelectedBucket = dsBuckets.Cast<DataRowView>().FirstOrDefault(r => r["BucketGUID"] as string == last);
            Step = eStep.stepSelectBucket;
            UpdateView();
        }

        public string GetNodeLabelCaption()
        {
            return NodeID + ": " + CoreNode.GetIntersectionName(SynchroDesktopSession.ProjectModel.CurrentNet.NetNode(NodeID));
        }

        public void RequestNextStep()
        {
            if (Step == eStep.stepImport)
            {
                StepTo(eStep.stepClose);
                return;
            }
            // Index plus one, clamped to the last entry, so Next on stepClose stays on stepClose.
            int next = Array.IndexOf(Steps, Step) + 1;
            StepTo(Steps[Math.Min(next, Steps.Length - 1)]);
        }

        public void RequestPriorStep()
        {
            if (Step == eStep.stepImport)
            {
                StepTo(eStep.stepSelectBucket);
                return;
            }
            // Clamped at the first step. Back there calls StepTo on the same step, which loads
            // nothing and only refreshes the view.
            StepTo(Steps[Math.Max(Array.IndexOf(Steps, Step) - 1, 0)]);
        }

        private void StepTo(eStep aStep)
        {
            // Files load only when moving forward from the folder step, so coming back from the
            // date step keeps the list and the chosen file.
            if (aStep == eStep.stepSelectFile && Step == eStep.stepSelectBucket)
            {
                LoadFiles();
            }
            else if (aStep == eStep.stepValidate && Step != eStep.stepPreview)
            {
                // Reads on entering validation from any step but preview, so going back from
                // preview keeps the data already read and its problems.
                ReadStaging();
            }
            else if (aStep == eStep.stepImport)
            {
                // Runs before Step changes, so ImportResult is ready when UpdateView shows the
                // import step.
                Import();
            }
            // The tests above compare against the step being left, so Step changes only after
            // them.
            Step = aStep;
            UpdateView();
        }

        private void LoadFiles()
        {
            FFiles.Clear();
            // Cleared with the list, so FileGuid falls back to fDefaultFileGuid or the first file
            // of the new folder.
            SelectedFile = null;
            if (BucketGuid == string.Empty)
            {
                return;
            }
            // Remembers this folder as the last one, which Init and the export view preselect next
            // time.
            Model.Integration.SetLastBucketGUID(BucketGuid);
            foreach (var file in Model.Integration.GetAllFilesMetadataByBucketId(BucketGuid))
            {
                FFiles.Rows.Add(file.Id, file.ATMSControllerId, file.IntersectionName, file.NoteInfo, file.CreatedByApp,
                    (object)file.LastModified ?? DBNull.Value);
            }
        }

        // The staging data of the file at the chosen date and time, and what stops its import into the node.
        private void ReadStaging()
        {
            // Clears the previous read first, so a failed read leaves nothing from an earlier file
            // for Import to apply.
            FValidate.Clear();
            NodeInfoBlock.Clear();
            FStaging = null;
            if (FileGuid == string.Empty)
            {
                FValidate.Rows.Add(0, "No timing file is selected.");
                return;
            }
            // the wrapper reads the date and time as "MM/dd/yyyy HH:mm:ss"
            string when = (Date.Date + Time.TimeOfDay).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // The invariant culture keeps '/' and ':' as separators in any locale. The same text
            // goes to both wrapper calls, so the check and the read cover the same plan.
            string check = Model.Integration.ValidateStagingData(FileGuid, BucketGuid, when);
            if (!string.IsNullOrEmpty(check))
            {
                FValidate.Rows.Add(0, check);
                return;
            }
            var staging = new ATMSStagingModel();
            string error = string.Empty;
            // On failure FromJSON returns false and puts its message in error; FStaging then stays
            // null.
            if (!staging.FromJSON(Model.Integration.GetStagingData(FileGuid, BucketGuid, when), ref error))
            {
                FValidate.Rows.Add(0, error);
                return;
            }
            // Each mismatch with the node's phases becomes a problem row, but reading continues so
            // the preview still shows the data.
            foreach (string message in ATMSStagingImport.Validate(staging, SynchroDesktopSession.ProjectModel.CurrentNet, NodeID))
            {
                FValidate.Rows.Add(0, message);
            }
            FStaging = staging;
            FPhases = ATMSStagingImport.PhaseTable(staging);
            NodeInfoBlock.Add("Node: " + GetNodeLabelCaption());
            NodeInfoBlock.Add("Pattern: " + staging.Patterns_Number + ", split table: " + staging.Patterns_Split);
            NodeInfoBlock.Add(staging.IsCoordinated()
                ? "Cycle: " + staging.Patterns_Cycle + " s, offset: " + staging.Patterns_Offset + " s"
                : "Free (not coordinated)");
        }

        private void Import()
        {
            // Blocked when nothing was read or any problem row exists; the problem messages, one
            // per line, become the result instead.
            if (FStaging == null || FValidate.Rows.Count > 0)
            {
                ImportResult = string.Join(Environment.NewLine, FValidate.AsEnumerable().Select(r => r.Field<string>("Message")));
                return;
            }
            CoreNetwork net = SynchroDesktopSession.ProjectModel.CurrentNet;
            string error = ATMSStagingImport.ApplyToSynchro(FStaging, net, NodeID);
            // ApplyToSynchro gives an empty string on success and the error text otherwise.
            if (error == string.Empty)
            {
                // Only a successful import remembers the file GUID.
                Model.Integration.SetLastFileGUID(FileGuid);
                ImportResult = "Timing imported into node " + GetNodeLabelCaption() + ".";
            }
            else
            {
                ImportResult = error;
            }
        }
    }
}

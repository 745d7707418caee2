/*
 * Builds DevExpress reports for TIA and either prints them or previews them in this window.
 * FormCreate has to run first because it stores the current network in Net, which
 * CheckForHeaderMacros and DoImpactedReport read. Both report methods copy seven header strings
 * into the report parameters, bind a data source and generate the document. They then send it to
 * the configured printer queue or show it modally in dxpPreviewControl. Closing the window only
 * hides it, so the same instance can preview again.
 */
using DevExpress.DataAccess.ObjectBinding;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.DataModels.TIA;
using SynchroStudio.Synchro.Reports;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIAReportFrm.xaml
    /// </summary>
    public partial class TfrmTIAReport : System.Windows.Window
    {
        /// <summary>
        /// Set by FormCreate and null until then.
        /// </summary>
        SynNetwork Net = null;

        public TfrmTIAReport()
        {
            InitializeComponent();
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            Net = (SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet;
        }
        public string CheckForHeaderMacros(String str, String title)
        {
            // The data timestamp is the scenario's data date cut to midnight plus dataTimeDisp
            // minutes, e.g. dataTimeDisp 480 gives 08:00 on that day. This line reads CurrentNet
            // directly, while the other macros read the Net captured in FormCreate.
            DateTime date = SynchroDesktopSession.ProjectModel.CurrentNet.networkScenario.DataDate.Date.AddMinutes(SynchroDesktopSession.ProjectModel.CurrentNet.networkScenario.dataTimeDisp);
            string temp;
            temp = str;
            temp = temp.Replace("%report_title%", title);
            // '%report_title%' cannot match inside '%report_title2%' because the 2 comes before
            // the closing %, so the second title is always emptied here.
            temp = temp.Replace("%report_title2%", String.Empty);
            temp = temp.Replace("%filename%", ((SynchroStudioCore.Models.V12.Interfaces.ICoreProject)Net.project).FileName);
            temp = temp.Replace("%short_filename%", Path.GetFileName(((SynchroStudioCore.Models.V12.Interfaces.ICoreProject)Net.project).FileName));
            temp = temp.Replace("%date%", SynchroStudioCore.Common.SupportClasses.CommonDateConversions.StandardDateToString(DateTime.Now, false));
            temp = temp.Replace("%analyst%", Net.networkScenario.analyst);
            temp = temp.Replace("%scenario_name%", Net.networkScenario.ScenarioName);
            temp = temp.Replace("%description%", Net.networkScenario.FileDesc);
            temp = temp.Replace("%alternative%", Net.networkScenario.altern);
            temp = temp.Replace("%planid%", Net.networkScenario.dataTiming);
            // Only the full 'Page %page%' text is removed; a '%page%' without that prefix stays in
            // the result.
            temp = temp.Replace("Page %page%", String.Empty);

            // The data date is written in short date format only when dataDateDisp is positive,
            // while the time macro below is filled in either case.
            if (Net.networkScenario.dataDateDisp > 0)
            {
                temp = temp.Replace("%data_date%", date.ToString("d"));
            }
            else
            {

                temp = temp.Replace("%data_date%", String.Empty);
            }
            temp = temp.Replace("%data_time%", date.ToString("t"));

            return temp;
        }
        public void DoDrivewayReport(bool Print, String[] str)
        {
            DrivewayReport report = new DrivewayReport();

            // str must hold at least seven entries; Text1 to Text7 take str[0] to str[6].
            report.Parameters["Text1"].Value = str[0];
            report.Parameters["Text2"].Value = str[1];
            report.Parameters["Text3"].Value = str[2];
            report.Parameters["Text4"].Value = str[3];
            report.Parameters["Text5"].Value = str[4];
            report.Parameters["Text6"].Value = str[5];
            report.Parameters["Text7"].Value = str[6];

            // Each ObjectDataSource builds its provider with the parameterless constructor and
            // calls the named member, and Fill loads the rows before they are federated.
            DevExpress.DataAccess.ObjectBinding.ObjectDataSource driveway = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            driveway.Name = "objectDataSource1";
            driveway.DataSource = typeof(DrivewayReportDataProvider);
            driveway.BeginUpdate();
            driveway.DataMember = "GetDriveways";
            driveway.Constructor = new ObjectConstructorInfo();
            driveway.EndUpdate();
            driveway.Fill();

            DevExpress.DataAccess.ObjectBinding.ObjectDataSource viewTrip = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            viewTrip.Name = "objectDataSource2";
            viewTrip.DataSource = typeof(ViewTripReportDataProvider);
            viewTrip.BeginUpdate();
            viewTrip.DataMember = "GetViewTrips";
            viewTrip.Constructor = new ObjectConstructorInfo();
            viewTrip.EndUpdate();
            viewTrip.Fill();

            DevExpress.DataAccess.DataFederation.FederationDataSource fds = new DevExpress.DataAccess.DataFederation.FederationDataSource();
            var driveSource = new DevExpress.DataAccess.DataFederation.Source("Driveways", driveway, "");
            var viewSource = new DevExpress.DataAccess.DataFederation.Source("ViewTrips", viewTrip, "");
            // Each query projects the named columns from one source under its own name, and the
            // relation and band DataMember paths refer to those names.
            var drivewayQuery = driveSource.From().Select("DevID", "DrivewayID", "Name", "DrivewayDesc", "NodeID", "Approach").Build("Driveways");
            var tripQuery = viewSource.From().Select("DevID", "DrivewayID", "OriginID", "Route", "InDisp", "VolIn", "OutDisp", "VolOut", "Name", "RouteID").Build("ViewTrips");

            fds.Queries.AddRange(new[] { drivewayQuery, tripQuery });
            // Driveways is the master and ViewTrips the detail, matched on both DevID and
            // DrivewayID, so each driveway row gets only the trips with the same pair of keys.
            DevExpress.DataAccess.DataFederation.FederationMasterDetailInfo relation = new DevExpress.DataAccess.DataFederation.FederationMasterDetailInfo(
                "Driveways",
                "ViewTrips",
                new[]
                {
                    new DevExpress.DataAccess.DataFederation.FederationRelationColumnInfo("DevID", "DevID"),
                    new DevExpress.DataAccess.DataFederation.FederationRelationColumnInfo("DrivewayID", "DrivewayID")
                });

            fds.Relations.Add(relation);

            // The result schema is rebuilt after the queries and relation are added and before any
            // band binds to fds.
            fds.RebuildResultSchema();
            var detailReport = report.Bands["DrivewaysBand"] as DevExpress.XtraReports.UI.DetailReportBand;
            detailReport.DataSource = fds;
            detailReport.DataMember = "Driveways";
            // Set the subreport DataSource and DataMember.
            var tripReport = detailReport.Bands["ViewTripsBand"] as DevExpress.XtraReports.UI.DetailReportBand;
            tripReport.DataSource = fds;
            // The nested band binds to the relation path under the Driveways query, so it lists
            // the trips of the current master row.
            tripReport.DataMember = "Driveways.DrivewaysViewTrips";

            report.CreateDocument();
            // Print sends the document straight to the printer queue selected in PrintHelper;
            // otherwise the report goes into the preview control and the window opens modally.
            if (Print)
            {
                report.Print(SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PrinterQueue.FullName);
            }
            else
            {
                dxpPreviewControl.DocumentSource = report;
                this.ShowDialog();
            }
        }
        public void DoImpactedReport(bool Print, String[] str)
        {
            ImpactedReport impactedReport = new ImpactedReport();

            impactedReport.Parameters["Text1"].Value = str[0];
            impactedReport.Parameters["Text2"].Value = str[1];
            impactedReport.Parameters["Text3"].Value = str[2];
            impactedReport.Parameters["Text4"].Value = str[3];
            impactedReport.Parameters["Text5"].Value = str[4];
            impactedReport.Parameters["Text6"].Value = str[5];
            impactedReport.Parameters["Text7"].Value = str[6];

            DevExpress.DataAccess.ObjectBinding.ObjectDataSource impactedNodes = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            impactedNodes.Name = "objectDataSource1";
            impactedNodes.DataSource = typeof(ImpactedReportDataProvider);
            impactedNodes.BeginUpdate();
            impactedNodes.DataMember = "Nodes";
            // The network captured by FormCreate is passed to the ImpactedReportDataProvider
            // constructor as its net argument, and the Nodes member supplies the rows.
            var netParameter = new DevExpress.DataAccess.ObjectBinding.Parameter() { Name = "net", Type = typeof(SynNetwork), Value = Net };
            impactedNodes.Constructor = new ObjectConstructorInfo(netParameter);
            impactedNodes.EndUpdate();
            impactedNodes.Fill();

            // Unlike the driveway report, the whole report binds to this single source, with no
            // federation or nested bands.
            impactedReport.DataSource = impactedNodes;

            impactedReport.CreateDocument();
            if (Print)
            {
                impactedReport.Print(SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PrinterQueue.FullName);
            }
            else
            {
                dxpPreviewControl.DocumentSource = impactedReport;
                this.ShowDialog();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps this window instance usable for later
            // previews.
            Hide();
            e.Cancel = true;
        }
    }
}

/*
 * Exports a chosen set of reports for the current network into one file. It reads OutFile and the
 * ReportSet name array from the action's properties and loads the saved report settings. It then
 * replaces their report type set with the parsed names and hands the result to a report writer.
 */
using SynReportUnit;
using SynchroStudioCore.Models;
using System;
using SynchroStudio.Synchro;
using SynchroStudioCore.Automation.Handlers;
using SynchroStudioCore.Common.SupportClasses;
using System.Linq;

namespace SynchroStudio.Automation.Handlers;

internal class ExportReportsHandler : IAutoActionHandler
{
    public string OutFile;
    public string[] ReportSet;

    public void Handle(SynchroProjectModel synchroProjectModel, dynamic props)
    {
        OutFile = props.OutFile;
        ReportSet = props.ReportSet.ToObject<string[]>();

        var net = (SynchroStudioCore.Synchro.SynNetwork)synchroProjectModel.CurrentNet;
        var rec = new TReportInfo(net, GrapHelpUnitUnit.REGKEY_REPORT70);

        rec.ReadFromIni(false);
        // Cleared after loading so that only the requested reports run, not those stored in the
        // settings.
        rec.FReportTypeSet.Clear();

        foreach (string reportId in ReportSet)
        {
            // Each name must match a TReportType member exactly, since Enum.Parse here is
            // case-sensitive and throws on an unknown name.
            TReportType reportType = (TReportType)Enum.Parse(typeof(TReportType), reportId);
            rec.FReportTypeSet.Add(reportType);
        }

        var wr = new SynTReportWriter(ref rec, net);

        wr.DoRunReport(OutFile, null);

        wr.Dispose();
    }

    public string GetExample()
    {
        string reportsHelp = string.Join(",", Enum.GetNames(typeof(TReportType)).ToList());

        return $@"Action: Run multiple reports combined into a single file
                Example: {{Name: {GetName()}, Properties: {{""OutFile"": ""c:\test\CSReports.txt"", ""ReportSet"": [""rptHCMUNsig"",""rptPhase""]}}}}

                Available reports:
                {reportsHelp}

                ";
    }

    public string GetName()
    {
        return "ExportReports";
    }
}

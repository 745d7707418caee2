/*
 * Builds the signalized-intersection bicycle summary table for one node and renders it. The node
 * must be a CoreSignal. An HCM6th_Signal_Bicycle object reads its bike parameters and runs the
 * calculation, and its per-approach mBicycleLanes entries supply the values. Output goes into the
 * shared FReportImage, titled through FPrintContext and filtered by the row selections in
 * FReportInfo. The order of calls matters: the label column is filled and closed first,
 * DoReportSetupColumns runs next, then one value column is filled per approach, and Render runs
 * last.
 */
using System;
using DevExpress.XtraReports.UI;
using DevExpress.Printing.Core.Native;
using DevExpress.Xpf.Printing;
using log4net;
using SynchroStudio.Common.Abstractions;
using SynchroStudio.Common.Services;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics.Imaging;
using SynchroStudio.Graphics.Printing;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Reports.Factories;
using SynchroStudio.Synchro.Reports.Formatter;
using SynchroStudio.Synchro.Reports.Interfaces;
using SynchroStudio.Synchro.Reports.Models;
using SynchroStudio.Synchro.Reports.Settings;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Trans;
using SynchroStudioCore.Utility.Utilities;
using SynchroStudioCore.Interfaces.Settings;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Index;
using SynchroStudioCore.Presentation;
using WpfFlowDirection = System.Windows.FlowDirection;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        // HCM 6th Signal Bicycle Reports
        void DoCreateReportHCM6thBicycle(SynchroStudioCore.Models.V12.Core.CoreNode oCNode)
        {
            int iApp, i;
            string sTemp = string.Empty;
            string sMetric = string.Empty;
            int iDecimal;

            SynchroStudioCore.Models.V12.Core.CoreSignal oCSignal;
            SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_Signal_Bicycle oHCM6th_Signal_Bicycle = new SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_Signal_Bicycle();
            SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs.HCM6th_Signal_BicycleLane oHCM_BicycleLane = new SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs.HCM6th_Signal_BicycleLane();

            // Clearing comes first, so an early return for a non-signal node, a failed parameter
            // read or a failed calculation leaves the image empty, and Render is never reached.
            FReportImage.clear();
            // Only CoreSignal nodes get this report. Any other node type, and null (for which `is`
            // is false), returns with no output.
            if (oCNode is SynchroStudioCore.Models.V12.Core.CoreSignal)
                oCSignal = (SynchroStudioCore.Models.V12.Core.CoreSignal)oCNode;
            else
                return;

            oHCM6th_Signal_Bicycle = new SynchroStudioCore.Synchro.Models.HCM.HCM6th.HCM6th_Signal_Bicycle();
            // A fresh calculation object is built for each call. If the bike parameters can't be
            // read, the method stops before any title or row is written.
            if (!oHCM6th_Signal_Bicycle.ReadBikeParameters(oCSignal)) return;

            // Everything from the titles to Render happens only when CalculateHCMBicycle returns
            // true. A false result silently produces nothing.
            if (oHCM6th_Signal_Bicycle.CalculateHCMBicycle(oCSignal))
            {
                // The intersection name from GetIntNameEx(true) becomes the second title line,
                // under the report title set just below.
                FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

                // The unit suffix is appended only to the width labels. For example, a metric
                // network gives "Cross Street Width (m)", and any other gives "Cross Street Width
                // (ft)".
                sMetric = (Graphics.NetManagerHelper.gNetManager.NetIsMetric() == true) ? " (m)" : " (ft)"; 

                // iDecimal is the decimal count passed with every width row: 2 for metric
                // networks, 1 otherwise. Other rows use fixed counts.
                if (Graphics.NetManagerHelper.gNetManager.NetIsMetric()) iDecimal = 2; else iDecimal = 1;

                FReportImage.title = "";
                FPrintContext.SetTitle("HCM 6th Signals-Bicycles");

                // The first column holds the row labels. Each conditional label here has a
                // matching conditional value in the per-approach loop below, tested in the same
                // order. A row added or moved in one place must change in the other, or values
                // land beside the wrong labels.
                FReportImage.AddRowString("Approach");
                // Each test looks up the row set selected for the bicycle summary sub-report under
                // HCM reports. A row appears only when its ReportRowType is in that set, so an
                // empty set leaves just the "Approach" row.
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleBikeFr)) FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleVehTotalFr)) FReportImage.AddRowString("Total Flow Rate (veh/h)");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleBikeEffGreenTime)) FReportImage.AddRowString("Effct. Green for Bike (s)");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleCrossStreetWidth)) FReportImage.AddRowString("Cross Street Width" + sMetric);
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleThuLaneNumber)) FReportImage.AddRowString("Through Lanes Number");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleThuLaneWidth)) FReportImage.AddRowString("Through Lane Width" + sMetric);
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleBikeLaneWidth)) FReportImage.AddRowString("Bicycle Lane Width" + sMetric);
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleStripedPlLaneWidth)) FReportImage.AddRowString("Striped Parking Lane Width" + sMetric);
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicyclePavedShoulderWidth)) FReportImage.AddRowString("Paved Shoulder Width" + sMetric);
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleCurbIsPresent)) FReportImage.AddRowString("Curb Is Present?");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleOnStreetParking)) FReportImage.AddRowString("On Street Parking?");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleLaneCapacity)) FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleDelay)) FReportImage.AddRowString("Bicycle Delay (s/bike)");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleCompliance)) FReportImage.AddRowString("Bicycle Compliance");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleLOSScore)) FReportImage.AddRowString("Bicycle LOS Score");
                if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleLOS)) FReportImage.AddRowString("Bicycle LOS");

                // The label section is closed and the first column finished before any value
                // column starts. The tab layout is also set here, before the columns are set up.
                FReportImage.SetSectionBottom();
                FReportImage.FinishFirstColumn();
                FReportImage.AddTabs6();

                // The loop below reads the column count and each column's approach id from
                // FReportImage, so this setup for the bicycle sub-report and this node has to run
                // before it. It is called with default options.
                DoReportSetupColumns(SubReportType.HCM6SignalSignalBicycleSummary, default(SetOf<TReportOptionsEnum>), oCNode);
                try
                {
                    // Each pass fills one column for one approach. Any exception thrown inside the
                    // loop skips the remaining rows and columns.
                    for (i = 0; i < FReportImage.mReportImageColNum; i++)
                    {
                        FReportImage.StartColumn();
                        // The current row is reset to the top, so this column's first value sits
                        // beside the "Approach" label.
                        FReportImage.SetCurFirstRow();
                        // The approach id is used directly as the index into mBicycleLanes and
                        // minus one into the label array. For example, id 1 reads mBicycleLanes[1]
                        // and APPROACH_WORLD_POINT_LABELS[0].
                        iApp = FReportImage.mReportColumnAppId[i];
                        oHCM_BicycleLane = oHCM6th_Signal_Bicycle.mBicycleLanes[iApp];

                        FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[iApp - 1]);
                        // Flow rates are written as whole numbers, with a decimal count of 0.
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleBikeFr))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mBicycleFlowRate, 0);
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleVehTotalFr))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mVehTotalFlowRate, 0);
                        // The effective green time is passed with a decimal count of 1.
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleBikeEffGreenTime))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mBicycleEffGreenTime, 1);
                        // The cross street width is an overridable value, so OverridableToInt
                        // turns it into the integer that AddRowInteger needs. The other widths are
                        // passed as they are.
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleCrossStreetWidth))
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oHCM_BicycleLane.mCrossStreetWidth), iDecimal);
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleThuLaneNumber))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mThroughLanesNumber, 0);
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleThuLaneWidth))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mThroughLaneWidth, iDecimal);
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleBikeLaneWidth))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mBicycleLaneWidth, iDecimal);
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleStripedPlLaneWidth))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mStripedParkingWidth, iDecimal);
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicyclePavedShoulderWidth))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mPavedShoulderWidth, iDecimal);
                        // The curb and parking flags are written as the text "Yes" or "No", not as
                        // numbers.
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleCurbIsPresent))
                        {
                            if (oHCM_BicycleLane.mCurbIsPresent)
                                FReportImage.AddRowString("Yes");
                            else
                                FReportImage.AddRowString("No");
                        }
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleOnStreetParking))
                        {
                            if (oHCM_BicycleLane.mOnStreetParking)
                                FReportImage.AddRowString("Yes");
                            else
                                FReportImage.AddRowString("No");
                        }
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleLaneCapacity))
                            FReportImage.AddRowInteger(oHCM_BicycleLane.mBicycleLaneCapacity, 0);
                        // The delay is multiplied by 10 and rounded to an integer, then paired
                        // with a decimal count of 1. For example, 12.25 becomes 122.5, and
                        // AwayFromZero rounds it to 123 where banker's rounding would give 122.
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleDelay))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oHCM_BicycleLane.mBicycleDelay * 10F), MidpointRounding.AwayFromZero), 1);
                        // Compliance and LOS are strings produced by the calculation and are
                        // written unchanged.
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleCompliance))
                            FReportImage.AddRowString(oHCM_BicycleLane.mBicycleCompliance);
                        // The LOS score is multiplied by 100 and rounded, then paired with a
                        // decimal count of 2. For example, 3.125 becomes 312.5, which rounds away
                        // from zero to 313.
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleLOSScore))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oHCM_BicycleLane.mBicycleLOSScore * 100F), MidpointRounding.AwayFromZero), 2);
                        if (FReportInfo.IncludedReports[ReportType.HCMReports][SubReportType.HCM6SignalSignalBicycleSummary].ReportRows.Contains(ReportRowType.HCM6thSignalBicycleLOS))
                            FReportImage.AddRowString(oHCM_BicycleLane.mBicycleLOS);
                    }
                }
                catch (Exception exr)
                {
                    // A failure while filling the columns goes to PrepareAndRaiseException with
                    // its message, this method's source label, error level _TLError1 and the
                    // "Main" tag.
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exr.Message, "SynTReportWriter.DoCreateReportHCM6thBicycle", TExceptionLevel._TLError1, "Main");
                }
                // Rendering combines the filled image with the print context titles and the report
                // info. It is reached only on the successful-calculation path.
                FReportImage.Render(FPrintContext, FReportInfo);
                // The reference to the calculation object is dropped once the report has been
                // rendered.
                oHCM6th_Signal_Bicycle = null;
            }
        }
    }
}

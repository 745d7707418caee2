/*
 * Builds and renders one bicycle report, following the HCM 7th signal method, for each signal node
 * reached from the given node. For each node, an HCM7th_Signal_Bicycle object first reads the bike
 * parameters and then runs the calculation. If either step fails, the node is skipped. The first
 * report column holds the row labels, and only rows enabled for the srtHCM7th_Bcyle sub-report are
 * included. Then one column per approach is filled with that approach's lane results, checking the
 * same row conditions in the same order. The shared FReportImage is cleared at the start of each
 * node and rendered at its end, so each signal produces its own report page.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;
using Microsoft.Office.Interop.Excel;
using System;
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.ViewModels;
using SynchroStudio.Graphics;
using SynchroStudio.Graphics.SupportClasses;
using SynchroStudio.Graphics.ToolWindows;
using SynchroStudio.Presentation.ViewModels;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.ReportWriterHelpers;
using SynchroStudioCore.Common.Exceptions;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Results;
using SynchroStudioCore.Models.Results.Enums;
using SynchroStudioCore.Models.Results.PostProcessing;
using SynchroStudioCore.Models.Results.PostProcessing.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Database;
using SynchroStudioCore.Synchro.Models.HCM.HCM2000;
using SynchroStudioCore.Synchro.Models.HCM.HCM2000.Enums;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Enums;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Synchro.Results;
using SynchroStudioCore.Synchro.Results.Enums;
using SynchroStudioCore.Synchro.SignalModels.ControlMethods.Enums;
using SynchroStudioCore.Synchro.SignalModels.ControlMethods.NEMA;
using SynchroStudioCore.Synchro.SignalModels.ControlMethods.NEMA.Enums;
using SynchroStudioCore.Synchro.SignalModels.ControlMethods.TwoLane;
using SynchroStudioCore.Synchro.SignalModels.SignalStructs;
using SynchroStudioCore.Synchro.TimeFormats.TimeSteps;
using SynchroStudioCore.Synchro.TrafficLight;
using SynchroStudioCore.Views;
using SynchroStudioCore.Models.AccessControl.Exceptions;
using SynchroStudioCore.Models.AccessControl;
using SynchroStudioCore.Models.Filters.Utility;
using SynchroStudioCore.Models.Filters;
using SynchroStudio.Graphics.Filters.Manager;
using SynchroStudio.Common.TreeViews;
using SynchroStudioCore.Models.Recent;
using SynchroStudioCore.Synchro.Filters;
using System.Linq;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Generates HCM 7th signal bicycle reports
        /// </summary>
        /// <param name="oCNode">Intersection node of interest</param>
        public void DoCreateReportHCM7thBicycle(CoreNode oCNode)
        {
            oCNode.DoApplyNodeSelectOnNodeChange();
            // The lambda runs once per node that ForEachNode hands it. Each "return" below only
            // ends the current callback, not DoCreateReportHCM7thBicycle.
            oCNode.ForEachNode(node => 
            {

                CoreSignal oSignal;
                // k indexes report columns and i holds the approach id of the current column; both
                // are reassigned inside the column loop.
                int k = 0;
                int i = 0;
                string sLengthUnit = string.Empty;
                int iPrecision = 0;
                // Each callback works on its own calculator object, so no bicycle results carry
                // over from one node to the next.
                HCM7th_Signal_Bicycle oHCM7thSignal_Bicycle = new HCM7th_Signal_Bicycle();

                HCM7th_Signal_BicycleLane oHCM7thSignal_BicycleLane = new HCM7th_Signal_BicycleLane();

                // The image is cleared before the signal check, so a non-signal node leaves it
                // empty and nothing is rendered for that node.
                FReportImage.clear();
                if (node is CoreSignal)
                    oSignal = (CoreSignal)node;
                else
                    return ;

                // Reading must come before calculating, because CalculateHCMBicycle works on the
                // parameters loaded for this signal. A false result from either step skips the
                // node without adding a title or rendering anything.
                oHCM7thSignal_Bicycle = new HCM7th_Signal_Bicycle();
                if (!oHCM7thSignal_Bicycle.ReadBikeParameters(oSignal))
                    return ;

                if (!oHCM7thSignal_Bicycle.CalculateHCMBicycle(oSignal))

                    return ;

                // The second title line comes from GetIntNameEx(true) called on oCNode.
                FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));


                // The unit suffix goes on the width labels, and iPrecision is the decimals
                // argument for the width values: 2 for metres, 1 for feet.
                if (NetManagerHelper.gNetManager.NetIsMetric())
                {
                    sLengthUnit = " (m)";
                    iPrecision = 2;
                }
                else
                {
                    sLengthUnit = " (ft)";
                    iPrecision = 1;
                }
                // The image title is blanked, and the visible heading is set through the print
                // context instead.
                FReportImage.title = string.Empty;
                FPrintContext.SetTitle("HCM 7th Signals-Bicycles");

                // Label rows must match the value rows written in the column loop one for one.
                // Both use the same ReportRows checks in the same order, so adding, removing or
                // reordering a row in one list without the other puts values beside the wrong
                // labels.
                FReportImage.AddRowString("Approach");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BikeFlowRate))
                    FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_VehFlowRate))
                    FReportImage.AddRowString("Total Flow Rate (veh/h)");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BikeEffGreenTime))
                    FReportImage.AddRowString("Effct. Green for Bike (s)");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_CrossStrWidth))
                    FReportImage.AddRowString("Cross Street Width"+ sLengthUnit);
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_ThroughLanesNumber))
                    FReportImage.AddRowString("Through Lanes Number");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_ThroughLaneWidth))
                    FReportImage.AddRowString("Through Lane Width" + sLengthUnit);
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BikeLaneWidth))
                    FReportImage.AddRowString("Bicycle Lane Width" + sLengthUnit);
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_StriedParkWidth))
                    FReportImage.AddRowString("Striped Parking Lane Width" + sLengthUnit);
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_PaveShoulderWidth))
                    FReportImage.AddRowString("Paved Shoulder Width" + sLengthUnit);
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_CurbIsPresent))
                    FReportImage.AddRowString("Curb Is Present?");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_OnsStrPark))
                    FReportImage.AddRowString("On Street Parking?");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleLaneCapacity))
                    FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleDelay))
                    FReportImage.AddRowString("Bicycle Delay (s/bike)");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleCompliance))
                    FReportImage.AddRowString("Bicycle Compliance");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleLOSScore))
                    FReportImage.AddRowString("Bicycle LOS Score");
                if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleLOS))
                    FReportImage.AddRowString("Bicycle LOS");
                // Closes the label column. Only after that do the tab setup and column setup run,
                // followed by the loop that reads mReportImageColNum and mReportColumnAppId.
                FReportImage.SetSectionBottom();
                FReportImage.FinishFirstColumn();
                FReportImage.AddTabs6();
                // No extra report options are passed, so the columns are set up from the
                // sub-report type and this node alone.
                DoReportSetupColumns(SubReportType.srtHCM7th_Bcyle, new SetOf<TReportOptionsEnum>(), node);
                // Only the column-filling loop is guarded. Failures in reading, calculating or
                // building labels happen outside this try.
                try
                {
                    // One pass per value column. With zero columns, only the label column is
                    // rendered.
                    for (k = 0; k <= FReportImage.mReportImageColNum - 1; k++)
                    {
                        FReportImage.StartColumn();
                        // Each value column restarts at the first row, so its entries line up with
                        // the labels written earlier.
                        FReportImage.SetCurFirstRow();

                        // The approach id serves two lookups. It indexes mBicycleLanes directly
                        // and APPROACH_WORLD_POINT_LABELS at i - 1, so the label table is offset
                        // by one from the ids. For example, id 1 uses label index 0. An id of 0
                        // would index -1 and throw, and the catch below handles it.
                        i = FReportImage.mReportColumnAppId[k];
                        oHCM7thSignal_BicycleLane = oHCM7thSignal_Bicycle.mBicycleLanes[i];

                        // Fills the "Approach" row with the approach's label.
                        FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1]);
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BikeFlowRate))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mBicycleFlowRate, 0);
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_VehFlowRate))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mVehTotalFlowRate, 0);
                        // The effective green time is written with a decimals argument of 1,
                        // unlike the flow rates, which use 0.
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BikeEffGreenTime))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mBicycleEffGreenTime, 1);
                        // Cross street width goes through OverridableToInt to get the integer the
                        // row writer takes, then uses the same unit precision as the other widths.
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_CrossStrWidth))
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oHCM7thSignal_BicycleLane.mCrossStreetWidth), iPrecision);
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_ThroughLanesNumber))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mThroughLanesNumber, 0);
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_ThroughLaneWidth))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mThroughLaneWidth, iPrecision);
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BikeLaneWidth))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mBicycleLaneWidth, iPrecision);
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_StriedParkWidth))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mStripedParkingWidth, iPrecision);
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_PaveShoulderWidth))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mPavedShoulderWidth, iPrecision);
                        // Each else belongs to the inner if. When the row is not enabled, nothing
                        // is written, so the column stays aligned with the label list. When it is
                        // enabled, the flag becomes "Yes" or "No".
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_CurbIsPresent))
                            if (oHCM7thSignal_BicycleLane.mCurbIsPresent == true)
                                FReportImage.AddRowString("Yes");
                            else
                                FReportImage.AddRowString("No");
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_OnsStrPark))
                            if (oHCM7thSignal_BicycleLane.mOnStreetParking == true)
                                FReportImage.AddRowString("Yes");
                            else
                                FReportImage.AddRowString("No");
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleLaneCapacity))
                            FReportImage.AddRowInteger(oHCM7thSignal_BicycleLane.mBicycleLaneCapacity, 0);
                        // Delay is scaled by 10 and rounded half away from zero, then written with
                        // a decimals argument of 1. For example, a delay of 12.25 becomes 122.5,
                        // rounds to 123, and pairs with one decimal for 12.3.
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleDelay))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oHCM7thSignal_BicycleLane.mBicycleDelay * 10), MidpointRounding.AwayFromZero), 1);
                        // Compliance is a text value from the calculation and is written as-is.
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleCompliance))
                            FReportImage.AddRowString(oHCM7thSignal_BicycleLane.mBicycleCompliance);
                        // The LOS score is scaled by 100 and rounded half away from zero, then
                        // written with a decimals argument of 2. For example, a score of 2.125
                        // becomes 212.5, rounds to 213, and pairs with two decimals for 2.13.
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleLOSScore))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oHCM7thSignal_BicycleLane.mBicycleLOSScore * 100), MidpointRounding.AwayFromZero), 2);
                        // The LOS grade is text and is written unchanged.
                        if (FReportInfo.IncludedReports[ReportType.rtSignalAnalysis][SubReportType.srtHCM7th_Bcyle].ReportRows.Contains(ReportRowType.rt_3rd_edHCM7th_Bcyle_BicycleLOS))
                            FReportImage.AddRowString(oHCM7thSignal_BicycleLane.mBicycleLOS);
                    }
                }
                catch (Exception E)
                {
                    // The exception message goes to PrepareAndRaiseException, along with a label
                    // naming this report method.
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "SynTReportWriter.DoCreateReportHCM7thBicycle");
                }


                // Rendering happens once per signal node, after every column is filled, and uses
                // the current print context and report settings.
                FReportImage.Render(FPrintContext, this.FReportInfo);
                oHCM7thSignal_Bicycle = null;
            });
        }
    }
}

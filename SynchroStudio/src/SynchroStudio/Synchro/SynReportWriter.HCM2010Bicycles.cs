/*
 * For every signalized intersection in the network, runs the HCM 2010 bicycle calculation and
 * renders one report page for it: a first column of row labels, then one value column per
 * approach. Which rows appear is decided by the row set chosen for the HCM2010_SIGNAL_BICYCLE
 * sub-report, and the same test gates both the label and the value of a row. The shared
 * FReportImage, FPrintContext and FReportInfo members of the partial class carry the page. For
 * each node the page is cleared, parameters are read, the calculation runs, titles and labels are
 * written, columns are set up and filled, and the page is rendered.
 */
using System;
using System.Resources;
using System.Windows;
using DevExpress.DataAccess.Excel;
using DevExpress.Xpf.Dialogs;
using SynchroStudioCore.Common.NetGraphicsItemsHelper;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics.NetGraphicsItemsHelper.PathFinderHelper;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Optimizer;
using SynchroStudioCore.Models.VISSIM;
using SynchroStudioCore.Synchro.Models.TimeOfDay.TODSignals;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models.MEP;
using SynchroStudioCore.Synchro.Models.ATC;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM2000;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using static SynchroStudio.Common.SupportClasses.SynchroDesktopSession;
using System.Linq;
using System.Printing;
using System.Security.Policy;
using System.Reflection.Emit;
using Enums = SynchroStudioCore.Models.Reports.Enums;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Walks the intersection nodes and builds one HCM 2010 Signals-Bicycles page per signal. A
        /// node that is not a CoreSignal, or whose bicycle read or calculation fails, gets no page.
        /// </summary>
        private void DoReportHCM2010Signals_Bicycles()
        {
            var oCNode = this.oCNode;
            // The iterator visits only nodes that have an intersection and are of type
            // Intersection. Every other node type never reaches the delegate.
            var it = oCNode.GetIterator(
                BaseEnumerationFilter.HasIntersection,
                CoreNode.NodeType.Intersection);

            // A return inside this delegate ends only the current node, so the loop moves on to
            // the next intersection.
            it.ForEach<CoreIntersection>(delegate (CoreIntersection node)
            {
                int i, j;
                String tLenStr = String.Empty;
                // Set to the second argument of the length rows below. It is 2 for metric networks
                // and 1 otherwise.
                int columnW = 0;        
                HCM2010_Signal_Bicycle bikeCalc = new HCM2010_Signal_Bicycle();
                // This first instance is replaced in every column by the approach's entry from
                // bikeCalc.mBicycleLanes.
                HCM2010_Signal_BicycleLane bikeLane = new HCM2010_Signal_BicycleLane();

                // Clearing at the start of each node keeps rows from the previous intersection's
                // page off this one. It happens before the early returns, so a skipped node still
                // leaves the image empty.
                FReportImage.clear();
                CoreSignal node1;
                // Only signals are reported, and any other intersection is skipped here.
                if (node is CoreSignal)
                {
                    node1 = (CoreSignal)node;
                }
                else return;
                bikeCalc = new HCM2010_Signal_Bicycle();

                // Parameters must be read before CalculateHCMBicycle runs. A false result from
                // either step skips the node without rendering.
                if (!bikeCalc.ReadBikeParameters(node1)) return;

                if (!bikeCalc.CalculateHCMBicycle(node1)) return;

                // The secondary title is the intersection's name, so each page is labelled with
                // its node.
                FPrintContext.SetTitle2(node.GetIntNameEx(true));

                // Picks the unit suffix added to the width labels, and the argument passed with
                // the width values, from the network's unit system.
                if (NetManagerHelper.gNetManager.NetIsMetric()) { tLenStr = " (m)"; columnW = 2; } else { tLenStr = " (ft)"; columnW = 1; }

                FReportImage.title = String.Empty;

                FPrintContext.SetTitle("HCM 2010 Signals-Bicycles");
                FReportImage.AddRowString("Approach");

                // Each label test here must match the value test in the column loop, in the same
                // order, or the values shift against their labels. Note that TOTAL_FLOW_RATE
                // labels the bicycle flow and FLOW_RATE labels the vehicle flow, and the value
                // rows below keep that same pairing.
                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_TOTAL_FLOW_RATE))
                    FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_FLOW_RATE))
                    FReportImage.AddRowString("Total Flow Rate (veh/h)");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_EFF_GREEN_TIME))
                    FReportImage.AddRowString("Effct. Green for Bike (s)");

                // Width labels carry the unit suffix chosen above, such as " (m)" on a metric
                // network.
                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_CROSS_STREET_WIDTH))
                    FReportImage.AddRowString("Cross Street Width" + tLenStr);

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_THROUGH_LANES_NUM))
                    FReportImage.AddRowString("Through Lanes Number");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_THROUGH_LANE_WIDTH))
                    FReportImage.AddRowString("Through Lane Width" + tLenStr);

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_LANE_WIDTH))
                    FReportImage.AddRowString("Bicycle Lane Width" + tLenStr);

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_SHOULDER_WIDTH))
                    FReportImage.AddRowString("Paved Shoulder Width" + tLenStr);

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_CURB_IS_PRESENT))
                    FReportImage.AddRowString("Curb Is Present?");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_ON_STREET_PARKING))
                    FReportImage.AddRowString("On Street Parking?");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_LANE_CAPACITY))
                    FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_DELAY))
                    FReportImage.AddRowString("Bicycle Delay (s/bike)");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_COMPLIANCE))
                    FReportImage.AddRowString("Bicycle Compliance");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_LOS_SCORE))
                    FReportImage.AddRowString("Bicycle LOS Score");

                if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_LOS))
                    FReportImage.AddRowString("Bicycle LOS");

                // Closes the label section and the first column before the value columns are
                // started.
                FReportImage.SetSectionBottom();
                FReportImage.FinishFirstColumn();
                FReportImage.AddTabs6();
                // The column loop below reads mReportImageColNum and mReportColumnAppId, so the
                // column setup for this node runs first. No extra report options are passed.
                this.DoReportSetupColumns(Enums.SubReportType.HCM2010_SIGNAL_BICYCLE, new SetOf<TReportOptionsEnum>(), node);

                try
                {
                    i = 0;

                    // One pass per set-up column. With zero columns the page holds only the label
                    // column.
                    while (i <= FReportImage.mReportImageColNum - 1)
                    {
                        FReportImage.StartColumn();
                        // Moves the cursor back to the first row, so this column's values line up
                        // with the labels written earlier.
                        FReportImage.SetCurFirstRow();

                        // j is the approach id for this column. It indexes mBicycleLanes directly
                        // and the approach label table at j - 1, so for j = 1 the heading comes
                        // from label index 0.
                        j = FReportImage.mReportColumnAppId[i];
                        bikeLane = bikeCalc.mBicycleLanes[j];
                        FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[j - 1]);

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_TOTAL_FLOW_RATE))
                            FReportImage.AddRowInteger(bikeLane.mBicycleFlowRate, 0);

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_FLOW_RATE))
                            FReportImage.AddRowInteger(bikeLane.mVehTotalFlowRate, 0);

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_EFF_GREEN_TIME))
                            FReportImage.AddRowInteger(bikeLane.mBicycleEffGreenTime, 1);

                        // The cross street width goes through OverridableToInt before it is added.
                        // The other widths are passed as they are.
                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_CROSS_STREET_WIDTH))
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(bikeLane.mCrossStreetWidth), columnW);

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_THROUGH_LANES_NUM))
                            FReportImage.AddRowInteger(bikeLane.mThroughLanesNumber, 0);

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_THROUGH_LANE_WIDTH))
                            FReportImage.AddRowInteger(bikeLane.mThroughLaneWidth, columnW);

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_LANE_WIDTH))
                            FReportImage.AddRowInteger(bikeLane.mBicycleLaneWidth, columnW);

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_SHOULDER_WIDTH))
                            FReportImage.AddRowInteger(bikeLane.mPavedShoulderWidth, columnW);

                        // The else binds to the inner if, so a selected row always writes a value:
                        // Yes when the flag is true and No when it is false.
                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_CURB_IS_PRESENT))
                            if (bikeLane.mCurbIsPresent)
                                FReportImage.AddRowString("Yes");
                            else
                                FReportImage.AddRowString("No");

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_ON_STREET_PARKING))
                            if (bikeLane.mOnStreetParking)
                                FReportImage.AddRowString("Yes");
                            else
                                FReportImage.AddRowString("No");

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_LANE_CAPACITY))
                            FReportImage.AddRowInteger(bikeLane.mBicycleLaneCapacity, 0);

                        // The delay is scaled by 10, rounded half away from zero and passed with
                        // 1, which matches that factor. For example, 4.25 s becomes 42.5 and then
                        // 43.
                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_DELAY))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bikeLane.mBicycleDelay * 10), MidpointRounding.AwayFromZero), 1);

                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_COMPLIANCE))
                            FReportImage.AddRowString(bikeLane.mBicycleCompliance);

                        // The LOS score is scaled by 100 and passed with 2. For example, 2.125
                        // becomes 212.5 and rounds away from zero to 213.
                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_LOS_SCORE))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bikeLane.mBicycleLOSScore * 100), MidpointRounding.AwayFromZero), 2);

                        // The LOS letter and the compliance text above are written as strings,
                        // exactly as the calculation produced them.
                        if (FReportInfo.IncludedReports[Enums.ReportType.HCM2010][Enums.SubReportType.HCM2010_SIGNAL_BICYCLE].ReportRows.Contains(Enums.ReportRowType.HCM2010_SIGNAL_BICYCLE_Bicycle_LOS))
                            FReportImage.AddRowString(bikeLane.mBicycleLOS);

                        i++;
                    }
                }
                catch (Exception e)
                {
                    // Any exception while filling the columns is reported at ELCatchAndCorrect
                    // level rather than rethrown here. Execution then falls through to rendering
                    // with whatever rows were already added.
                    CommonExceptions.PrepareAndRaiseException(
                        SynchroDesktopSession.ProjectModel,
                        e.Message,
                        "SynTReportWriter.DoCreateReportHCM2010Bicycle", TExceptionLevel.ELCatchAndCorrect, "Main");
                }
                // Renders this node's page with the print context and report info, so each
                // processed signal produces its own page.
                FReportImage.Render(FPrintContext, FReportInfo);
                // Drops the calculator reference, since a new one is created for the next node.
                bikeCalc = null;
            }
            );
        }
    }
}

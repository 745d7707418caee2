/*
 * Builds the HCM 2010 roundabout table for one intersection in FReportImage and renders it through
 * FPrintContext. The node must pass a chain of guards before anything is drawn: it has to be an
 * unsignalized roundabout, an HCM2010_Roundabout calculator has to accept it, and its validity
 * text must pass IsRoundaboutInvalid. CalculateLegs is then called, and a label column is built in
 * three sections (Intersection, Approach, Lane), holding only the row types enabled in
 * FReportInfo. Each data column from DoReportSetupColumns then writes one entry per label row, in
 * the same order and under the same checks. Intersection values go only in the first column,
 * approach values only in NB columns, and lane values depend on whether the column is LEFT, NB or
 * CIRCLE.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Writes the report for one node into the shared FReportImage and FPrintContext fields, so
        /// it must not run while another report is using them. If any guard returns early, nothing
        /// is rendered. Otherwise the method ends with a single Render call, which runs even after
        /// an exception inside the column loop has been handed to the exception helper and that
        /// helper returns.
        /// </summary>
        private void DoCreateReportHCM2010Roundabout(CoreIntersection node)
        {
            // Runs before every guard, so an early return leaves FReportImage in whatever state
            // clear() produces, rather than holding rows from a report built earlier on the same
            // writer.
            FReportImage.clear();

            // A null node also fails this type test, so a null argument returns quietly here
            // instead of failing on the nodeScenario access below.
            if (!(node is CoreUnsig))
            {
                return;
            }

            // Unsignalized nodes of any other control type produce no output. The cast to
            // CoreUnsig further down depends on the type test above having passed.
            if (node.nodeScenario.mUnsigNodeType != ControlTypeEnum.ROUNDABOUT)
            {
                return;
            }

            // The calculator is created per call and lives only in this method. It holds every
            // computed value read below: intersection delay and LOS, the per-leg figures in
            // mRoundaboutLegs and the per-lane figures inside each leg.
            HCM2010_Roundabout oCNode = new HCM2010_Roundabout(FReportWriterNet);

            // SetRoundaboutNode binds the calculator to this node by its id. A false result ends
            // the method with nothing added to the image and no title set.
            if (!oCNode.SetRoundaboutNode(FReportWriterNet, node.mNodeId))
            {
                return;
            }


            // The title is reset and the standard tab layout is chosen before the main title is
            // set. From here on the print context carries this report's title even if validation
            // below stops the method.
            FReportImage.title = string.Empty;
            FPrintContext.StdTabs(false);

            FPrintContext.SetTitle("HCM 2010 Roundabout");

            // The validity check returns text, not a flag. IsRoundaboutInvalid decides from that
            // text whether to stop. The cast is safe because the type test at the top has already
            // passed.
            string text = oCNode.IsValidHCMRoundabout((CoreUnsig)node);
            if (IsRoundaboutInvalid(text))
            {
                return;
            }

            // The second title line is the intersection name the calculator produces. It is set
            // only for nodes that passed validation.
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            // Runs once, after validation and before any delay, LOS, leg or lane field of oCNode
            // is read in the column loop below.
            oCNode.CalculateLegs();
            // The label column is built first. Every header and every enabled row added here must
            // be matched by exactly one entry, in the same order, in every data column. If they
            // are not, values land under the wrong labels. The data loop therefore repeats each of
            // the Contains tests below.
            FReportImage.AddRowString("Intersection");

            // Each optional row exists only when its ReportRowType is in the ReportRows set for
            // the roundabout sub-report. If no row types are enabled, the table keeps just the
            // three section headers, and each data column writes just its three header entries.
            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_INT_DELAY))
            {
                FReportImage.AddRowString("Intersection Delay, s/veh");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_INT_LOS))
            {
                FReportImage.AddRowString("Intersection LOS");
            }

            // The right-line format is added to the current row once the Intersection rows are
            // done, before the Approach header is added. It therefore belongs to whichever row
            // closed that section: the last enabled row, or the header itself if none was enabled.
            FReportImage.AddCurRowFormat(TLineFormat.RIGHTLINE);

            // The Approach section is filled with values only in columns whose direction is NB.
            // Every other column writes blanks for the header and for each enabled row.
            FReportImage.AddRowString("Approach");
            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_ENTRY_LANES))
            {
                FReportImage.AddRowString("Entry Lanes");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_CIR_LANES))
            {
                FReportImage.AddRowString("Conflicting Circle Lanes");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_ADJ_APP_FLOW))
            {
                // In the data columns this row reads the leg's mLegAdjVehFlowRate. The next row,
                // labeled demand flow, reads mLegPassCarFlowRate.
                FReportImage.AddRowString("Adj Approach Flow, veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_DEMAND_FLOW))
            {
                FReportImage.AddRowString("Demand Flow Rate, veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_CIR_VEH))
            {
                FReportImage.AddRowString("Vehicles Circulating, veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_EXIT_VEH))
            {
                FReportImage.AddRowString("Vehicles Exiting, veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_FOLLOW_HEADWAY))
            {
                // Unlike the other approach rows, the follow-up headway value in the data columns
                // comes from a calculator method called with the node's approach, not from a
                // stored leg field.
                FReportImage.AddRowString("Follow-Up Headway, s");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_PED_VOL))
            {
                FReportImage.AddRowString("Ped Vol Crossing Leg, #/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_PED_CAP))
            {
                FReportImage.AddRowString("Ped Cap Adj");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_DELAY))
            {
                FReportImage.AddRowString("Approach Delay, s/veh");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_APP_LOS))
            {
                FReportImage.AddRowString("Approach LOS");
            }

            // Closes the Approach section in the same way the Intersection section was closed,
            // before the Lane header is added.
            FReportImage.AddCurRowFormat(TLineFormat.RIGHTLINE);

            // The Lane section is filled by the LEFT, NB and CIRCLE columns, which show the left,
            // through and bypass lane of their approach. A column with any other direction adds no
            // entries to this section.
            FReportImage.AddRowString("Lane");
            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_DESIGNATED_MOVE))
            {
                FReportImage.AddRowString("Designated Moves");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_ASSUMED_MOVE))
            {
                FReportImage.AddRowString("Assumed Moves");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_CHANNELIZED))
            {
                FReportImage.AddRowString("RT Channelized");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_LANE_UTIL))
            {
                FReportImage.AddRowString("Lane Util");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_CRITICAL_HEADWAY))
            {
                FReportImage.AddRowString("Critical Headway, s");
            }

            // These four entry rows read two pairs of lane fields in the data columns. Entry Flow
            // and Cap Entry Lane show the passenger-car figures mPasCarFlowRate and
            // mPasCarCapacity. Flow Entry and Cap Entry show the vehicle figures mVehFlowRate and
            // mVehCapacity.
            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_ENTRY_FLOW))
            {
                FReportImage.AddRowString("Entry Flow, veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_CAP_ENTRY_LANE_VEH))
            {
                FReportImage.AddRowString("Cap Entry Lane, veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_ENTRY_HV_ADJUST_FACTOR))
            {
                FReportImage.AddRowString("Entry HV Adj Factor");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_ENTRY_FLOW_EXCL_PED))
            {
                FReportImage.AddRowString("Flow Entry, veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_ENTRY_CAP_VEH))
            {
                FReportImage.AddRowString("Cap Entry, veh/h");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_V_C_RATIO))
            {
                FReportImage.AddRowString("V/C Ratio");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_CONTROL_DELAY))
            {
                FReportImage.AddRowString("Control Delay, s/veh");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_LOS))
            {
                FReportImage.AddRowString("LOS");
            }

            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout].ReportRows.Contains(
                ReportRowType.ROUNDABOUT_LANE_QUEUE))
            {
                FReportImage.AddRowString("95th %tile Queue, veh");
            }

            // Ends the label column. The section bottom and FinishFirstColumn are set here, before
            // any data column is started.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            // This call has to come before the loop. The loop reads the column count, each
            // column's approach id and each column's direction from FReportImage right after it.
            // The option set passed is empty.
            DoReportSetupColumns(SubReportType.HCM2010Roundabout, new SetOf<TReportOptionsEnum>(), node);

            // The count is captured once, so the loop runs over the columns that existed after
            // setup. With zero columns the loop body never runs, and only the label column is
            // rendered.
            int num3 = FReportImage.mReportImageColNum;
            int num;
            int num2;
            try
            {
                // The counters are declared outside the try so that the loop is the only part
                // inside it. An exception in one column stops all the columns after it but still
                // reaches Render.
                num = 0;
                while (num <= num3 - 1)
                {
                    // Each data column starts writing at the first row. Its n-th added entry then
                    // sits beside the n-th label, which is why the entry order below copies the
                    // label order exactly.
                    FReportImage.StartColumn();
                    FReportImage.SetCurFirstRow();

                    // The approach id indexes mRoundaboutLegs and node.mApproachs directly, but
                    // indexes the label array with one subtracted. For id 1, the label is element
                    // 0, the leg is mRoundaboutLegs[1] and the approach is mApproachs[1].
                    num2 = FReportImage.mReportColumnAppId[num];
                    // The direction decides the column's content: NB fills the Approach section
                    // and the through lane, LEFT fills the left lane, and CIRCLE fills the bypass
                    // lane.
                    DirectionEnum direction = FReportImage.mReportColumnDir[num];
                    

                    // Every data column adds a blank entry beside the Intersection header row.
                    FReportImage.AddRowString(string.Empty);

                    // Intersection-wide delay and LOS appear once, in the first data column,
                    // whatever that column's direction. All later columns put blanks in those
                    // rows.
                    if (num == 0)
                    {
                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_INT_DELAY))
                        {
                            // The delay is multiplied by ten and rounded to an integer, matching
                            // the 1 passed alongside. The ×1000 values below are passed with 3 in
                            // the same way. For example, 18.25 s becomes 182.5 and rounds away
                            // from zero to 183, where to-even rounding would give 182.
                            FReportImage.AddRowInteger(
                                (int)Math.Round(Convert.ToDouble(oCNode.mRoundaboutDelay * 10f),
                                    MidpointRounding.AwayFromZero), 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_INT_LOS))
                        {
                            // The LOS letter is copied from the calculator as a string, without
                            // formatting.
                            FReportImage.AddRowString(oCNode.mRoundaboutLOS);
                        }
                    }
                    else
                    {
                        // Blanks keep later columns aligned. They are added under exactly the same
                        // row tests as the values in the first column.
                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_INT_DELAY))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_INT_LOS))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }
                    }

                    // Only NB columns carry approach values. Each approach is expected to have one
                    // such column, and it also shows the through lane further down.
                    if (direction == DirectionEnum.NB)
                    {
                        // This text goes beside the Approach header row. With one subtracted from
                        // the id, id 2 takes label element 1.
                        FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[num2 - 1]);
                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_ENTRY_LANES))
                        {
                            // The entry lane count comes from the calculator's leg, shown as a
                            // whole number with 0 decimals.
                            FReportImage.AddRowInteger(
                                oCNode.mRoundaboutLegs[num2].mRoundaboutEntryLanes, 0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_CIR_LANES))
                        {
                            // The conflicting circle lane count is read from the node's own
                            // approach object rather than from the calculator leg.
                            FReportImage.AddRowInteger(node.mApproachs[num2].CirculatingLanesNumber(), 0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_ADJ_APP_FLOW))
                        {
                            // The Adj Approach Flow row shows the leg's mLegAdjVehFlowRate, passed
                            // as an integer without rounding.
                            FReportImage.AddRowInteger(
                                oCNode.mRoundaboutLegs[num2].mLegAdjVehFlowRate,
                                0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_DEMAND_FLOW))
                        {
                            // The Demand Flow Rate row shows the leg's mLegPassCarFlowRate, the
                            // passenger-car figure, not the adjusted vehicle flow shown in the row
                            // above.
                            FReportImage.AddRowInteger(
                                oCNode.mRoundaboutLegs[num2].mLegPassCarFlowRate,
                                0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_CIR_VEH))
                        {
                            // The circulating and exiting flows come from the same leg and are
                            // passed as whole numbers with 0 decimals.
                            FReportImage.AddRowInteger(
                                oCNode.mRoundaboutLegs[num2].mCirculatingFlowRate,
                                0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_EXIT_VEH))
                        {
                            FReportImage.AddRowInteger(
                                oCNode.mRoundaboutLegs[num2].mExitingFlowRate,
                                0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_FOLLOW_HEADWAY))
                        {
                            // The headway is not multiplied here. The integer OverridableToInt
                            // returns for the approach's follow-up headway is passed as is, with 3
                            // decimals.
                            FReportImage.AddRowInteger(
                                GrapHelpUnitUnit.OverridableToInt(
                                    oCNode.GetRoundaboutFollowUpHeadway(node.mApproachs[num2])), 3);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_PED_VOL))
                        {
                            // The pedestrian volume crossing this leg is passed straight through
                            // as a whole number.
                            FReportImage.AddRowInteger(
                                oCNode.mRoundaboutLegs[num2].mPedFlowRate, 0);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_PED_CAP))
                        {
                            // The factor is multiplied by 1000 to go with the 3 passed alongside.
                            // For example, 0.9375 becomes 937.5, which rounds away from zero to
                            // 938.
                            FReportImage.AddRowInteger(
                                (int)Math.Round(
                                    Convert.ToDouble(
                                        oCNode.mRoundaboutLegs[num2].mPedCapacityAdjustment * 1000f),
                                    MidpointRounding.AwayFromZero), 3);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_DELAY))
                        {
                            // Approach delay follows the same ×10 rule as intersection delay. For
                            // example, 9.75 s becomes 97.5, which rounds to 98.
                            FReportImage.AddRowInteger(
                                (int)Math.Round(
                                    Convert.ToDouble(
                                        oCNode.mRoundaboutLegs[num2].mApproachDelay * 10f),
                                    MidpointRounding.AwayFromZero), 1);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_LOS))
                        {
                            // The approach LOS string is copied from the leg unchanged.
                            FReportImage.AddRowString(
                                oCNode.mRoundaboutLegs[num2].mApproachLOS);
                        }
                    }
                    else
                    {
                        // Columns other than NB add a blank for the Approach header, followed by
                        // one blank for each enabled approach row.
                        FReportImage.AddRowString(string.Empty);
                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_ENTRY_LANES))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_CIR_LANES))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_ADJ_APP_FLOW))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_DEMAND_FLOW))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_CIR_VEH))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_EXIT_VEH))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_FOLLOW_HEADWAY))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_PED_VOL))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_PED_CAP))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_DELAY))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }

                        if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                            .ReportRows.Contains(ReportRowType.ROUNDABOUT_APP_LOS))
                        {
                            FReportImage.AddRowString(string.Empty);
                        }
                    }

                    // A LEFT column shows the left-lane slot of its approach's leg. The lane slots
                    // are indexed by the lane type's integer value.
                    if (direction == DirectionEnum.LEFT)
                    {
                        HCM2010_RoundaboutLane hcm2010_RoundaboutLane =
                            oCNode.mRoundaboutLegs[num2].mRoundaboutLanes[
                                (int)HCM2010_RoundaboutLaneType._HCM2010_RB_L_LANE];
                        string text2 = string.Empty;
                        int mDesignatedMoves = hcm2010_RoundaboutLane.mDesignatedMoves;
                        // A lane whose designated moves equal HCM_RB_NONE_MOVE is treated as
                        // absent. Its column then gets a blank lane name and a blank for every
                        // enabled lane row, so it still lines up.
                        if (mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                        {
                            HCM2010_RoundaboutLaneType hcm2010_RoundaboutLaneType =
                                HCM2010_RoundaboutLaneType._HCM2010_RB_L_LANE;
                            // The lane type name fills the entry beside the Lane header. The name
                            // table is indexed by the same lane type value used to pick the lane
                            // slot.
                            FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)hcm2010_RoundaboutLaneType]);

                            // The move string is built from the L, T and R bits in that fixed
                            // order. A lane whose designated moves hold the L and R bits but not T
                            // shows "LR". If no bits are set, the string stays empty.
                            if ((mDesignatedMoves & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                            {
                                text2 += "L";
                            }

                            if ((mDesignatedMoves & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                            {
                                text2 += "T";
                            }

                            if ((mDesignatedMoves & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                            {
                                text2 += "R";
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_DESIGNATED_MOVE))
                            {
                                // The move text is built before this row test, but it is added
                                // only when the Designated Moves row is enabled.
                                FReportImage.AddRowString(text2);
                            }

                            // The buffer is reset so that assumed moves start from an empty
                            // string. The assumed moves have no none-check of their own, so a
                            // value with no L, T or R bit shows as an empty entry.
                            text2 = string.Empty;
                            int mAssumedMoves = hcm2010_RoundaboutLane.mAssumedMoves;
                            if ((mAssumedMoves & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                            {
                                text2 += "L";
                            }

                            if ((mAssumedMoves & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                            {
                                text2 += "T";
                            }

                            if ((mAssumedMoves & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                            {
                                text2 += "R";
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_ASSUMED_MOVE))
                            {
                                FReportImage.AddRowString(text2);
                            }

                            // Left and through lanes are never channelized right turns, so this
                            // row gets a blank. Only the bypass column fills it.
                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CHANNELIZED))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LANE_UTIL))
                            {
                                // Lane utilization is multiplied by 1000 and passed with 3
                                // decimals. For example, 0.8125 becomes 812.5, which rounds away
                                // from zero to 813.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane.mLaneUtilization * 1000f),
                                        MidpointRounding.AwayFromZero), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CRITICAL_HEADWAY))
                            {
                                // The critical headway is looked up by approach id and lane type,
                                // then turned into an integer by OverridableToInt and passed with
                                // 3 decimals, unscaled here.
                                FReportImage.AddRowInteger(
                                    GrapHelpUnitUnit.OverridableToInt(
                                        oCNode.GetRoundaboutCriticalHeadway(num2, hcm2010_RoundaboutLaneType
                                            )), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW))
                            {
                                // The passenger-car entry flow is passed as an integer as it
                                // stands, without the rounding step used for the capacity below.
                                FReportImage.AddRowInteger(
                                    hcm2010_RoundaboutLane.mPasCarFlowRate, 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_CAP_ENTRY_LANE_VEH))
                            {
                                // Capacity is rounded to a whole number, with halves going away
                                // from zero. For example, 1079.5 becomes 1080.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane.mPasCarCapacity),
                                        MidpointRounding.AwayFromZero), 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_HV_ADJUST_FACTOR))
                            {
                                // The heavy vehicle factor is multiplied by 1000 and passed with 3
                                // decimals. For example, 0.984375 becomes 984.375, which rounds to
                                // 984.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane.mLaneHeavyVehAdjustFactor * 1000f),
                                        MidpointRounding.AwayFromZero), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW_EXCL_PED))
                            {
                                // This row's label is "Flow Entry", and it shows mVehFlowRate, the
                                // vehicle flow, rounded to a whole number. It is distinct from the
                                // passenger-car Entry Flow row above.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane.mVehFlowRate),
                                        MidpointRounding.AwayFromZero), 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_CAP_VEH))
                            {
                                // Vehicle capacity is rounded to a whole number with halves going
                                // away from zero, in the same way as passenger-car capacity.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(hcm2010_RoundaboutLane.mVehCapacity), MidpointRounding.AwayFromZero),
                                    0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_V_C_RATIO))
                            {
                                // The volume-to-capacity ratio is multiplied by 1000 and passed
                                // with 3 decimals. For example, 1.0625 becomes 1062.5, which
                                // rounds to 1063.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(Convert.ToDouble(hcm2010_RoundaboutLane.mVolumeToCapacity * 1000f),
                                        MidpointRounding.AwayFromZero), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CONTROL_DELAY))
                            {
                                // Lane control delay follows the ×10, 1-decimal rule used for the
                                // other delays.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane.mControlDelay * 10f),
                                        MidpointRounding.AwayFromZero), 1);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LOS))
                            {
                                // The lane LOS string is taken from the lane unchanged.
                                FReportImage.AddRowString(
                                    hcm2010_RoundaboutLane.mLegLaneLOS);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_QUEUE))
                            {
                                // The 95th percentile queue is rounded to whole vehicles. For
                                // example, 2.5 becomes 3 and 0.4 becomes 0.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane.mLane95PercentileQueue),
                                        MidpointRounding.AwayFromZero), 0);
                            }
                        }
                        else
                        {
                            // An absent left lane still gets a blank lane name and a blank for
                            // each enabled lane row, in label order.
                            FReportImage.AddRowString(string.Empty);
                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_DESIGNATED_MOVE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_ASSUMED_MOVE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CHANNELIZED))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LANE_UTIL))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CRITICAL_HEADWAY))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_CAP_ENTRY_LANE_VEH))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_HV_ADJUST_FACTOR))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW_EXCL_PED))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_CAP_VEH))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_V_C_RATIO))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CONTROL_DELAY))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LOS))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_QUEUE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }
                        }
                    }
                    else if (direction == DirectionEnum.NB)
                    {
                        // An NB column also shows the through-lane slot, so one NB column holds
                        // both the approach values above and the through lane values below.
                        HCM2010_RoundaboutLane hcm2010_RoundaboutLane3 =
                            oCNode.mRoundaboutLegs[num2].mRoundaboutLanes[
                                (int)HCM2010_RoundaboutLaneType._HCM2010_RB_T_LANE];
                        string text3 = string.Empty;
                        int mDesignatedMoves2 = hcm2010_RoundaboutLane3.mDesignatedMoves;
                        // As with the left lane, a through lane whose designated moves equal
                        // HCM_RB_NONE_MOVE counts as absent and gets blanks.
                        if (mDesignatedMoves2 != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                        {
                            HCM2010_RoundaboutLaneType hcm2010_RoundaboutLaneType2 =
                                HCM2010_RoundaboutLaneType._HCM2010_RB_T_LANE;
                            // The lane name for this entry comes from the through lane type, which
                            // is also passed to the critical headway lookup below.
                            FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)hcm2010_RoundaboutLaneType2]);
                            if ((mDesignatedMoves2 & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                            {
                                text3 += "L";
                            }

                            if ((mDesignatedMoves2 & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                            {
                                text3 += "T";
                            }

                            if ((mDesignatedMoves2 & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                            {
                                text3 += "R";
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_DESIGNATED_MOVE))
                            {
                                FReportImage.AddRowString(text3);
                            }

                            text3 = string.Empty;
                            int mAssumedMoves2 = hcm2010_RoundaboutLane3.mAssumedMoves;
                            if ((mAssumedMoves2 & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
                            {
                                text3 += "L";
                            }

                            if ((mAssumedMoves2 & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
                            {
                                text3 += "T";
                            }

                            if ((mAssumedMoves2 & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
                            {
                                text3 += "R";
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_ASSUMED_MOVE))
                            {
                                FReportImage.AddRowString(text3);
                            }

                            // As with the left lane, the RT Channelized row is left blank for the
                            // through lane.
                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CHANNELIZED))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LANE_UTIL))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane3.mLaneUtilization * 1000f),
                                        MidpointRounding.AwayFromZero), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CRITICAL_HEADWAY))
                            {
                                // The critical headway lookup uses the through lane type, so its
                                // result can differ from the left lane of the same approach.
                                FReportImage.AddRowInteger(
                                    GrapHelpUnitUnit.OverridableToInt(
                                        oCNode.GetRoundaboutCriticalHeadway(num2, hcm2010_RoundaboutLaneType2
                                            )), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW))
                            {
                                FReportImage.AddRowInteger(
                                    hcm2010_RoundaboutLane3.mPasCarFlowRate, 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_CAP_ENTRY_LANE_VEH))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane3.mPasCarCapacity),
                                        MidpointRounding.AwayFromZero), 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_HV_ADJUST_FACTOR))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane3.mLaneHeavyVehAdjustFactor * 1000f),
                                        MidpointRounding.AwayFromZero), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW_EXCL_PED))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane3.mVehFlowRate),
                                        MidpointRounding.AwayFromZero), 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_CAP_VEH))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(hcm2010_RoundaboutLane3.mVehCapacity), MidpointRounding.AwayFromZero),
                                    0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_V_C_RATIO))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(hcm2010_RoundaboutLane3.mVolumeToCapacity * 1000f),
                                        MidpointRounding.AwayFromZero), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CONTROL_DELAY))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane3.mControlDelay * 10f),
                                        MidpointRounding.AwayFromZero), 1);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LOS))
                            {
                                FReportImage.AddRowString(
                                    hcm2010_RoundaboutLane3.mLegLaneLOS);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_QUEUE))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane3.mLane95PercentileQueue),
                                        MidpointRounding.AwayFromZero), 0);
                            }
                        }
                        else
                        {
                            // The blanks for a missing through lane copy the lane row order
                            // exactly, as the left-lane blank branch does.
                            FReportImage.AddRowString(string.Empty);
                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_DESIGNATED_MOVE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_ASSUMED_MOVE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CHANNELIZED))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LANE_UTIL))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CRITICAL_HEADWAY))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_CAP_ENTRY_LANE_VEH))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_HV_ADJUST_FACTOR))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW_EXCL_PED))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_CAP_VEH))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_V_C_RATIO))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CONTROL_DELAY))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LOS))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_QUEUE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }
                        }
                    }
                    else if (direction == DirectionEnum.CIRCLE)
                    {
                        // A CIRCLE column shows the bypass-lane slot of its approach's leg.
                        HCM2010_RoundaboutLane hcm2010_RoundaboutLane5 =
                            oCNode.mRoundaboutLegs[num2].mRoundaboutLanes[
                                (int)HCM2010_RoundaboutLaneType._HCM2010_RB_BYPASS_LANE];
                        int mDesignatedMoves3 = hcm2010_RoundaboutLane5.mDesignatedMoves;
                        // The bypass lane is shown only when its designated moves equal
                        // HCM_RB_BYPASS_MOVE exactly. This is an equality test, not the bit test
                        // used for the other lanes, so any other value, combined bits included,
                        // leads to the blank branch.
                        if (mDesignatedMoves3 == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                        {
                            HCM2010_RoundaboutLaneType hcm2010_RoundaboutLaneType3 =
                                HCM2010_RoundaboutLaneType._HCM2010_RB_BYPASS_LANE;
                            // The bypass lane's name fills the entry beside the Lane header, in
                            // the same way as for the left and through lanes.
                            FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)hcm2010_RoundaboutLaneType3]);
                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_DESIGNATED_MOVE))
                            {
                                // The designated and assumed moves for a shown bypass lane are the
                                // fixed text "R"; the lane's move bits are not read.
                                FReportImage.AddRowString("R");
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_ASSUMED_MOVE))
                            {
                                FReportImage.AddRowString("R");
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CHANNELIZED))
                            {
                                // The right-turn channel type comes from the node's approach. Any
                                // type above RT_CHANNELIZED_FREE is shown with the name at the
                                // RT_CHANNELIZED_FREE index. Other types are shown with the name
                                // at their own index.
                                if (node.mApproachs[num2].mRightChannelType >
                                    GrapHelpUnitUnit.RT_CHANNELIZED_FREE)
                                {
                                    FReportImage.AddRowString(
                                        GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[
                                            GrapHelpUnitUnit.RT_CHANNELIZED_FREE]);
                                }
                                else
                                {
                                    FReportImage.AddRowString(
                                        GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[
                                            (int)node.mApproachs[num2].
                                                mRightChannelType]);
                                }
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LANE_UTIL))
                            {
                                // A bypass lane has no lane utilization or critical headway in
                                // this report, so both rows get blanks.
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CRITICAL_HEADWAY))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW))
                            {
                                // From the entry flow onward, the bypass lane uses the same
                                // fields, multipliers and rounding as the left and through lanes.
                                FReportImage.AddRowInteger(
                                    hcm2010_RoundaboutLane5.mPasCarFlowRate, 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_CAP_ENTRY_LANE_VEH))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane5.mPasCarCapacity),
                                        MidpointRounding.AwayFromZero), 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_HV_ADJUST_FACTOR))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane5.mLaneHeavyVehAdjustFactor * 1000f),
                                        MidpointRounding.AwayFromZero), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW_EXCL_PED))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane5.mVehFlowRate),
                                        MidpointRounding.AwayFromZero), 0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_CAP_VEH))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(hcm2010_RoundaboutLane5.mVehCapacity), MidpointRounding.AwayFromZero),
                                    0);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_V_C_RATIO))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(hcm2010_RoundaboutLane5.mVolumeToCapacity * 1000f),
                                        MidpointRounding.AwayFromZero), 3);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CONTROL_DELAY))
                            {
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane5.mControlDelay * 10f),
                                        MidpointRounding.AwayFromZero), 1);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LOS))
                            {
                                FReportImage.AddRowString(
                                    hcm2010_RoundaboutLane5.mLegLaneLOS);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_QUEUE))
                            {
                                // The bypass queue is rounded to whole vehicles, with halves going
                                // away from zero, as for the other lanes.
                                FReportImage.AddRowInteger(
                                    (int)Math.Round(
                                        Convert.ToDouble(
                                            hcm2010_RoundaboutLane5.mLane95PercentileQueue),
                                        MidpointRounding.AwayFromZero), 0);
                            }
                        }
                        else
                        {
                            // A CIRCLE column without a bypass lane gets a blank lane name and a
                            // blank for each enabled lane row.
                            FReportImage.AddRowString(string.Empty);
                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_DESIGNATED_MOVE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_ASSUMED_MOVE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CHANNELIZED))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LANE_UTIL))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CRITICAL_HEADWAY))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_CAP_ENTRY_LANE_VEH))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_HV_ADJUST_FACTOR))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_FLOW_EXCL_PED))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_ENTRY_CAP_VEH))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_V_C_RATIO))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_CONTROL_DELAY))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_LOS))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }

                            if (FReportInfo.IncludedReports[ReportType.Roundabout][SubReportType.HCM2010Roundabout]
                                .ReportRows.Contains(ReportRowType.ROUNDABOUT_LANE_QUEUE))
                            {
                                FReportImage.AddRowString(string.Empty);
                            }
                        }
                    }

                    // The counter is advanced at the end of the body. An exception thrown earlier
                    // in this column skips the increment, and the catch below leaves the loop.
                    num++;
                }
            }
            catch (Exception ex)
            {
                // Any exception from building the columns is passed, with its message and this
                // method's name, to the project-level helper at the _OVERRIDE_ERROR level. If that
                // helper returns, execution continues to Render with the columns completed so far.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "SynTReportWriter.DoCreateReportHCM2010Roundabout", TExceptionLevel._OVERRIDE_ERROR, "Main");
            }

            // Rendering happens once, after the label column and all data columns have been
            // written.
            FReportImage.Render(FPrintContext, FReportInfo);
            // Drops the local reference to the calculator once the table has been rendered.
            oCNode = null;
        }
    }
}

/*
 * Builds the HCM 7th signalized intersection summary page for one signal node. The single method
 * runs the HCM 7th computation and writes a label column. It then adds one data column per
 * reported lane group and a timer section with one column for each phase from 1 to 8. After that
 * come an intersection summary and optional notes, and then the image is rendered. Rows are placed
 * by position, so each data column must append values in the same order and count as the label
 * column. Every value comes from the node's mHCM7th arrays after PerformComputation and
 * CalcHCMDelay have run.
 */
using System;
using System.Linq;

using System.Windows;
using AdditionalClasses;

using StrHelpersUnit;
using CommonConstants;
using DevExpress.Xpf.Printing;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.TimePlan;
using SynchroStudio.Models.V12.ReportData;
using SynchroStudio.Models.V12.Traffic;
using SynNodeSUnit;
using SynApproachsUnit;
using SynNetworkSUnit;
using SynTimePlansUnit;


namespace SynReportUnit
{
	public partial class TReportWriter : IDisposable
	{
        /// <summary>
        /// Fills and renders the page for oCNode. Nodes that are not TSSignal produce nothing. A
        /// computation error renders a one-row page that holds only the error text.
        /// </summary>
        public void TReportWriterDoSignalHCM7thPage(TCNode oCNode)
        {
            string aErrorStr = string.Empty;
            int cCycleIdx;
            int kKIdx;
            int iIdx;
            int jIdx;
            int cApproachId;
            GrapHelpUnit.DirectionEnum dDirection;
            GrapHelpUnit.DirectionEnum dPrimeDir;
            // These two hold the outermost shared neighbours of the current lane group.
            // GetShareDirections fills them by ref for each column.
            GrapHelpUnit.DirectionEnum dRightestDirectionInApproach = GrapHelpUnit.DirectionEnum.LN_NONE;
            GrapHelpUnit.DirectionEnum dLeftestDir = GrapHelpUnit.DirectionEnum.LN_NONE;
            int nCellNoIntSummary;
            int nQuePercentile;
            int nColIdx;
            TSApproach oApproach;
            string strTemp = string.Empty;
            float fDelay;
            int nNema;
            int nPrimeNema;
            int nThruNema;
            TSSignal oNode;
            TSLaneGroup oLaneGroup;
            double dMovementPlatoonRatio;
            double dQueueLength;
            int iApproachesIdx;
            long nIntSatFlowN;
            // The include and exclude lists are comma-separated movement names. They are built
            // from each approach's rightmost channelized right turn and are used only for the
            // Notes section.
            string sApproachesToBeIncluded = string.Empty;
            string sApproachesToBeExcluded = string.Empty;
            // A fresh support object per call, so no computation state carries over from a
            // previous page.
            HCM7thSignalSupport.SignalHCM7thSupport m_HCM7thSignalSupport = new HCM7thSignalSupport.SignalHCM7thSupport();
            // necessary clear for previous report image object
            this.FReportImage.clear();
            // Only signalized nodes have an HCM 7th page. Other node types return with the image
            // already cleared.
            if (!(oCNode is TSSignal))
                return;
            this.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            oNode = (TSSignal)oCNode;
            // Runs the HCM 7th engine on the node. On success it returns an empty string; any
            // other value is the message shown in place of the report.
            aErrorStr = m_HCM7thSignalSupport.PerformComputation(ref oNode, false);
            // On failure only the title and the message row are rendered, and the method returns
            // before any value columns are built.
            if (aErrorStr != string.Empty)
            {
                this.FReportImage.title = string.Empty;
                this.FPrintContext.SetTitle("HCM 7th Signalized Intersection Summary");
                this.FReportImage.NoColumnHeader();
                this.FReportImage.AddRowString(aErrorStr);
                this.FReportImage.Render(this.FPrintContext, this.FReportInfo);
                return;
            }

            // Delay is computed only after a successful computation, so the delay and LOS rows
            // below read fresh values.
            oNode.CalcHCMDelay();
            // header
            this.FReportImage.title = " ";
            this.FPrintContext.SetTitle("HCM 7th Signalized Intersection Summary");
            // This first column holds the row labels. Each data column below must add exactly one
            // row per label, in this order.
            this.FReportImage.AddRowString("Movement");
            this.FReportImage.bDoColumnPic = true;
            // Remembers which row holds the lane configurations, for use with bDoColumnPic when
            // columns are drawn.
            this.FReportImage.laneConfigRow = this.FReportImage.UsedRows();
            this.FReportImage.AddRowString("Lane Configurations");
            this.FReportImage.AddRowString("Traffic Volume (veh/h)");
            this.FReportImage.AddRowString("Future Volume (veh/h)");
            this.FReportImage.AddRowString("Initial Q (Qb), veh");
            // With no CAV share there is one adjustment row. With a positive share there are three
            // CAV rows, and the data columns mirror this with one or three values.
            if (this.FReportWriterNet.mCAVProportion <= 0)
                this.FReportImage.AddRowString("Lane Width Adj.");
            else
            {
                this.FReportImage.AddRowString("CAV(" + this.FReportWriterNet.mCAVProportion + "%) Base Sat Fl (vphpl)");
                this.FReportImage.AddRowString("CAV(" + this.FReportWriterNet.mCAVProportion + "%) Prot LT Lane Adj.");
                this.FReportImage.AddRowString("CAV(" + this.FReportWriterNet.mCAVProportion + "%) Perm LT Lane Adj.");
            }
            this.FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
            this.FReportImage.AddRowString("Parking Bus, Adj");
            this.FReportImage.AddRowString("Work Zone On Approach");
            this.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
            this.FReportImage.AddRowString("Adj Flow Rate, veh/h");
            this.FReportImage.AddRowString("Peak Hour Factor");
            this.FReportImage.AddRowString("Percent Heavy Veh, %");
            this.FReportImage.AddRowString("Cap, veh/h");
            this.FReportImage.AddRowString("Arrive On Green");
            this.FReportImage.AddRowString("Sat Flow, veh/h");
            // Marks the current row with a line format, which separates the saturation-flow rows
            // from the lane-group results.
            this.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
            this.FReportImage.AddRowString("Grp Volume(v), veh/h");
            this.FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
            this.FReportImage.AddRowString("Q Serve(g_s), s");
            this.FReportImage.AddRowString("Cycle Q Clear(g_c), s");
            this.FReportImage.AddRowString("Prop In Lane");
            this.FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
            this.FReportImage.AddRowString("V/C Ratio(X)");
            this.FReportImage.AddRowString("Avail Cap(c_a), veh/h");
            this.FReportImage.AddRowString("HCM Platoon Ratio");
            this.FReportImage.AddRowString("Upstream Filter(I)");
            this.FReportImage.AddRowString("Uniform Delay (d), s/veh");
            this.FReportImage.AddRowString("Incr Delay (d2), s/veh");
            this.FReportImage.AddRowString("Initial Q Delay(d3), s/veh");
            // The back-of-queue percentile comes from the network setting and appears in the row
            // label. For example, a setting of 95 gives "%ile BackOfQ(95%),veh/ln".
            nQuePercentile = ((TSNetwork)oNode.GetNodeNet()).GetQueueLengthPercentile();
            this.FReportImage.AddRowString("%ile BackOfQ(" + System.Convert.ToString(nQuePercentile) + "%),veh/ln");
            this.FReportImage.AddRowString("Unsig. Movement Delay, s/veh");
            this.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
            this.FReportImage.AddRowString("LnGrp LOS");
            this.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
            this.FReportImage.AddRowString("Approach Vol, veh/h");
            this.FReportImage.AddRowString("Approach Delay, s/veh");
            this.FReportImage.AddRowString("Approach LOS");
            // Records the last label row as the bottom of this section, so ToSectionBottomRow can
            // return here after the data columns.
            this.FReportImage.SetSectionBottom();
            this.FReportImage.FinishFirstColumn();

            // detail
            this.DoReportSetupColumns(TReportType.rtSIGNALIZEDINTERSECTIONHCM7th, new SetOf<TReportOptionsEnum>() { TReportOptionsEnum.irVolumeInputs }, oNode);
            nCellNoIntSummary = this.FReportImage.mReportImageColNum;
            // Footnotes start empty for this page.
            this.FFootNotes = new SetOf<TFootNotesEnum>();
            GrapHelpUnit.GrapHelpUnitUnit.ResetbOverridden();
            // Each iteration starts a new column at the first row. It fills the column only when
            // the node has a lane group for that column's approach and direction; otherwise the
            // column stays empty.
            for (nColIdx = 0; nColIdx <= nCellNoIntSummary - 1; nColIdx++)
            {
                this.FReportImage.StartColumn();
                this.FReportImage.SetCurFirstRow();
                cApproachId = this.FReportImage.mReportColumnAppId[nColIdx];
                dDirection = this.FReportImage.mReportColumnDir[nColIdx];
                oLaneGroup = (TSLaneGroup)oNode.GetLG(cApproachId, dDirection);
                if (oLaneGroup != null)
                {
                    // Rows are appended in label order, starting with the movement name and the
                    // lane count.
                    this.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(cApproachId, dDirection));
                    oApproach = oLaneGroup.SLaneGroupSApproach();
                    strTemp = GrapHelpUnit.GrapHelpUnitUnit.dStr(oLaneGroup.mLaneGroupLanesNumber);
                    // The text is marked "<" when the rightmost shared neighbour is set as shared,
                    // and ">" when the leftmost one is. For example, 2 lanes shared on both sides
                    // read "<2>".
                    oLaneGroup.SLaneGroupSApproach().GetShareDirections(dDirection, ref dLeftestDir, ref dRightestDirectionInApproach);
                    if (dRightestDirectionInApproach != GrapHelpUnit.DirectionEnum.LN_NONE && oApproach.lngrps[(byte)dRightestDirectionInApproach].mIsSharedBySettings)
                        strTemp = "<" + strTemp;
                    if (dLeftestDir != GrapHelpUnit.DirectionEnum.LN_NONE && oApproach.lngrps[(byte)dLeftestDir].mIsSharedBySettings)
                        strTemp += ">";
                    this.FReportImage.AddRowString(strTemp);
                    this.FReportImage.AddRowInteger(Convert.ToInt32(oLaneGroup.laneGroupScenario.mLaneGroupVolume), 0);
                    this.FReportImage.AddRowInteger(Convert.ToInt32(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(oLaneGroup)), 0);
                    // A NEMA number of 0 means the movement is not mapped to a phase. That column
                    // then gets only its movement, lane, volume and future-volume rows.
                    nNema = oNode.mHCM7th.ApproachMovementToNema(cApproachId, dDirection);
                    if (nNema != 0)
                    {
                        // The prime and through NEMA numbers are looked up once per column. The
                        // prime one decides which column shows the approach totals, and the
                        // through one indexes the approach arrays.
                        dPrimeDir = oApproach.FindPrimeDirection();
                        nPrimeNema = oNode.mHCM7th.ApproachMovementToNema(cApproachId, dPrimeDir);
                        nThruNema = oNode.mHCM7th.ApproachMovementToNema(cApproachId, GrapHelpUnit.DirectionEnum.LN_THRU);
                        // In every mHCM7th array used here the first index is fixed at 1, and the
                        // second index is the NEMA number.
                        this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oNode.mHCM7th.IntInitialQueN[1, nNema]), MidpointRounding.AwayFromZero), 0);
                        if (this.FReportWriterNet.mCAVProportion <= 0)
                            this.FReportImage.AddRowFloat(oNode.mHCM7th.parameters.LaneWidthAdjFac[1, nNema], 2);
                        else
                        {
                            // The CAV base saturation flow is shown only for movements that are
                            // neither protected nor permitted left turns. Each of the three CAV
                            // rows still gets a value or a blank, to keep the rows aligned.
                            if (!HCM7thSignalSupport_ReadTrafficCharacteristics.SignalHCM7thSupportTrafficCharacteristics.IsProtectedLeftTurn(oLaneGroup) && !HCM7thSignalSupport_ReadTrafficCharacteristics.SignalHCM7thSupportTrafficCharacteristics.IsPermittedLeftTurn(oLaneGroup))
                                this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oNode.mHCM7th.parameters.CAVBaseSatFlow[1, nNema]), MidpointRounding.AwayFromZero), 0);
                            else
                                this.FReportImage.AddRowString(string.Empty);
                            // The protected-left factor applies only to a purely protected left.
                            // Protected-plus-permitted falls through to the permitted row below.
                            if (HCM7thSignalSupport_ReadTrafficCharacteristics.SignalHCM7thSupportTrafficCharacteristics.IsProtectedLeftTurn(oLaneGroup) && !HCM7thSignalSupport_ReadTrafficCharacteristics.SignalHCM7thSupportTrafficCharacteristics.IsPermittedLeftTurn(oLaneGroup))
                                this.FReportImage.AddRowFloat(oNode.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, nNema], 2);
                            else
                                this.FReportImage.AddRowString(string.Empty);
                            if (HCM7thSignalSupport_ReadTrafficCharacteristics.SignalHCM7thSupportTrafficCharacteristics.IsPermittedLeftTurn(oLaneGroup))
                                this.FReportImage.AddRowFloat(oNode.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, nNema], 2);
                            else
                                this.FReportImage.AddRowString(string.Empty);
                        }
                        // NEMA phases 2, 4, 6 and 8 get a blank pedestrian-bike adjustment row.
                        // All other phases print their factor.
                        switch (nNema)
                        {
                            case 2:
                            case 4:
                            case 6:
                            case 8:
                                this.FReportImage.AddRowString(string.Empty);
                                break;
                            default:
                                this.FReportImage.AddRowFloat(oNode.mHCM7th.IntPedBikeSatFlowAdjN[1, nNema], 2);
                                break;
                        }
                        this.FReportImage.AddRowFloat(oNode.mHCM7th.IntParkBusSatFlowAdjN[1, nNema], 2);
                        // The work-zone flag belongs to the approach, so it is printed only in the
                        // column of the approach's prime direction. Other columns get a blank.
                        if (oLaneGroup.LaneGroupApproach().FindPrimeDirection() == oLaneGroup.mLaneGroupDirection)
                        {
                            if (oLaneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                                this.FReportImage.AddRowString("Yes");
                            else
                                this.FReportImage.AddRowString("No");
                        }
                        else
                            this.FReportImage.AddRowString(string.Empty);
                        // The "Adj Sat Flow" row is rounded half away from zero. For example,
                        // 1784.5 prints as 1785.
                        this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oNode.mHCM7th.IntSatFlowN[1, nNema]), MidpointRounding.AwayFromZero), 0);
                        this.FReportImage.AddRowFloat(oNode.mHCM7th.IntVolumeN[1, nNema], 0);
                        // The peak hour factor is stored as a percent: 92 prints as 0.92.
                        this.FReportImage.AddRowFloat(oLaneGroup.laneGroupScenario.mPeakHourFactor / 100d, 2);
                        this.FReportImage.AddRowFloat(oNode.mHCM7th.IntPctHeavyVehN[1, nNema], 0);
                        // Despite its name, this variable holds the capacity, rounded. It is
                        // capped at HCM7th_MAX_CAPACITY before it is printed in the "Cap" row.
                        nIntSatFlowN = (int)Math.Round(Convert.ToDouble(oNode.mHCM7th.IntCapacityN[1, nNema]), MidpointRounding.AwayFromZero);
                        if (nIntSatFlowN > CommonConstantsUnit.HCM7th_MAX_CAPACITY)
                        {
                            nIntSatFlowN = CommonConstantsUnit.HCM7th_MAX_CAPACITY;
                        }
                        // Right-turn columns with applicable unsignalized volume show a blank
                        // capacity, because their delay is reported from the unsignalized value
                        // instead.
                        if (new GrapHelpUnit.DirectionEnum[] { GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN, GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2 }.Contains(oLaneGroup.mLaneGroupDirection) && oLaneGroup.IsUnsigVolumeApplicable())
                            this.FReportImage.AddRowString(string.Empty);
                        else
                            this.FReportImage.AddRowInteger((int)nIntSatFlowN, 0);
                        this.FReportImage.AddRowFloat(oNode.mHCM7th.IntPortionOnGreenN[1, nNema], 2);

                        // This writes the "Sat Flow" row from each timer slot (0 to 8) and lane
                        // position (1 to 3) whose assigned phase equals this column's NEMA. Each
                        // match appends one row.
                        for (iIdx = 0; iIdx <= 8; iIdx++)
                        {
                            for (jIdx = 1; jIdx <= 3; jIdx++)
                            {
                                if (oNode.mHCM7th.TimerPhaseAssign[1, iIdx, jIdx] == nNema)
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerMvmtSatFlow[1, iIdx, jIdx], 0);
                            }
                        }
                        // A second scan of the same slots writes the lane-group block, from "Grp
                        // Volume" through "LnGrp LOS", once for each matching slot and position.
                        for (iIdx = 0; iIdx <= 8; iIdx++)
                        {
                            for (jIdx = 1; jIdx <= 3; jIdx++)
                            {
                                if (oNode.mHCM7th.TimerPhaseAssign[1, iIdx, jIdx] == nNema)
                                {
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGroupVolume[1, iIdx, jIdx], 0);
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGroupSatFlow[1, iIdx, jIdx], 0);
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerQueServeTime[1, iIdx, jIdx], 1);
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerQueClearTime[1, iIdx, jIdx], 1);
                                    // Position 1 reports the share of lefts in the inside lane and
                                    // position 3 the share of rights in the outside lane. Position
                                    // 2 leaves "Prop In Lane" blank.
                                    switch (jIdx)
                                    {
                                        case 1:
                                            this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerPortionLeftsInsideLane[1, iIdx], 2);
                                            break;
                                        case 3:
                                            this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerPortionRightsOutsideLane[1, iIdx], 2);
                                            break;
                                        default:
                                            this.FReportImage.AddRowString(string.Empty);
                                            break;
                                    }
                                    // For unsignalized right turns, the capacity, v/c and
                                    // available capacity rows are blanked together, matching the
                                    // blank "Cap" row above.
                                    if (new GrapHelpUnit.DirectionEnum[] { GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN, GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2 }.Contains(oLaneGroup.mLaneGroupDirection) && oLaneGroup.IsUnsigVolumeApplicable())
                                    {
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGroupCapacity[1, iIdx, jIdx], 0);
                                        this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerVolumeToCapacity(iIdx, jIdx), 2);
                                        this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGroupAvailCapacity[1, iIdx, jIdx], 0);
                                    }
                                    // The platoon ratio is looked up by the lane group's local
                                    // index and rounded half up to two decimals. For example,
                                    // 0.333 gives floor(33.8)/100 = 0.33, and 1.335 gives 1.34.
                                    dMovementPlatoonRatio = oNode.mHCM7th.GetMovementPlatoonRatio(HCM7thSignalSupport_ParseData.SignalHCM7thSupportParseData.GetCurrentLocalIndex(oNode, oLaneGroup));
                                    this.FReportImage.AddRowFloat((System.Math.Floor((0.5 + (dMovementPlatoonRatio * 100))) / 100), 2);
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGroupFilterFactor[1, iIdx, jIdx], 2);
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGroupUniformDelay[1, iIdx, jIdx], 1);
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGroupIncDelay[1, iIdx, jIdx], 1);
                                    this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGroupD3Delay[1, iIdx, jIdx], 1);
                                    // Back of queue is (uniform queue + incremental queue) × the
                                    // percentile factor + the initial-queue term. For example,
                                    // (4.0 + 1.0) × 1.5 + 0.5 = 8.0 veh/ln.
                                    dQueueLength = (oNode.mHCM7th.TimerGroupUniformQueue[1, iIdx, jIdx] + oNode.mHCM7th.TimerGroupIncQueue[1, iIdx, jIdx]) * oNode.mHCM7th.TimerGroupQueFactor[1, iIdx, jIdx] + oNode.mHCM7th.TimerGroupQ3Queue[1, iIdx, jIdx];
                                    this.FReportImage.AddRowFloat(dQueueLength, 1);
                                    // The unsignalized delay row is filled only when the movement
                                    // qualifies and the user chose to include it.
                                    if (oLaneGroup.IsUnsigVolumeApplicable() && oLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                        this.FReportImage.AddRowFloat(oNode.mHCM7th.IntUnsigDelayN[1, nNema], 2);
                                    else
                                        this.FReportImage.AddRowString(string.Empty);
                                    // Unsignalized movements take their lane-group delay from the
                                    // scenario value, which is stored in hundredths. For example,
                                    // 1250 prints 12.5 s, and its LOS comes from the same 12.5.
                                    // When not included, the delay is 0.0 with a blank LOS.
                                    if (oLaneGroup.IsUnsigVolumeApplicable())
                                    {
                                        if (oLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                        {
                                            this.FReportImage.AddRowFloat(oLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100d, 1);
                                            this.FReportImage.AddRowString(oNode.mHCM7th.LOSByDelay(oLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100f));
                                        }
                                        else
                                        {
                                            this.FReportImage.AddRowFloat(0, 1);
                                            this.FReportImage.AddRowString(string.Empty);
                                        }
                                    }
                                    else
                                    {
                                        this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerControlDelay(iIdx, jIdx), 1);
                                        // A v/c above 1 forces LOS F whatever the delay. A
                                        // positive v/c uses the movement LOS, and a v/c of zero
                                        // leaves the LOS blank.
                                        if (oNode.mHCM7th.TimerVolumeToCapacity(iIdx, jIdx) > 1)
                                            this.FReportImage.AddRowString("F");
                                        else if (oNode.mHCM7th.TimerVolumeToCapacity(iIdx, jIdx) > 0)
                                            this.FReportImage.AddRowString(oNode.mHCM7th.MovementLOS(cApproachId, dDirection));
                                        else
                                            this.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                            }
                        }
                        // Approach totals appear only in the column whose NEMA equals the prime
                        // direction's NEMA, and they are read at the through movement's NEMA
                        // index. Other columns get three blanks.
                        if (nNema == nPrimeNema)
                        {
                            this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oNode.mHCM7th.IntApproachVolume[1, nThruNema]), MidpointRounding.AwayFromZero), 0);
                            fDelay = oNode.mHCM7th.IntApproachDelay[1, nThruNema];
                            this.FReportImage.AddRowFloat(fDelay, 1);
                            // An approach with no volume gets no LOS letter, even though its delay
                            // value is still printed.
                            if (oNode.mHCM7th.IntApproachVolume[1, nThruNema] == 0)
                                this.FReportImage.AddRowString(string.Empty);
                            else
                                this.FReportImage.AddRowString(oNode.mHCM7th.LOSByDelay(fDelay));
                        }
                        else
                        {
                            this.FReportImage.AddRowString(string.Empty);
                            this.FReportImage.AddRowString(string.Empty);
                            this.FReportImage.AddRowString(string.Empty);
                        }
                        // Returns to the section's top row so the next column starts level with
                        // the first label.
                        this.FReportImage.ToSectionTopRow();
                    }
                }
            }
            // Moves below the tallest part of the lane-group section before the timer section
            // starts.
            this.FReportImage.ToSectionBottomRow();

            // timer
            this.FReportImage.StartNewSection();
            this.FReportImage.AddRowString("Timer - Assigned Phs");
            this.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
            this.FReportImage.AddRowString("Change Period (Y+Rc), s");
            this.FReportImage.AddRowString("Max Green Setting (Gmax), s");
            this.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
            this.FReportImage.AddRowString("Green Ext Time (p_c), s");
            this.FReportImage.SetSectionBottom();
            this.FReportImage.FinishFirstColumn();
            // Phases 1 to 8 each get a column. Each column is filled from the timer slot whose
            // position 0 holds that phase number; a phase with no slot leaves its column empty.
            for (cCycleIdx = 1; cCycleIdx <= 8; cCycleIdx++)
            {
                this.FReportImage.ToSectionTopRow();
                this.FReportImage.StartColumn();
                for (kKIdx = 0; kKIdx <= 8; kKIdx++)
                {
                    if (oNode.mHCM7th.TimerPhaseAssign[1, kKIdx, 0] == cCycleIdx)
                    {
                        this.FReportImage.AddRowInteger(oNode.mHCM7th.TimerPhaseAssign[1, kKIdx, 0], 0);
                        this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerDuration[1, kKIdx], 1);

                        // When the intergreen equals yellow plus red clearance, both values print
                        // as numbers. Otherwise they print as text with a "*" prefix, which points
                        // to the clearance-time note below.
                        if (SynReportUnitUnit.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(kKIdx, oNode.mHCM7th))
                        {
                            this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerIntergreen[1, kKIdx], 1);
                            this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerMaxGreen[1, kKIdx], 1);
                        }
                        else
                        {
                            this.FReportImage.AddRowString("* " + oNode.mHCM7th.TimerIntergreen[1, kKIdx].ToString("F1"));
                            this.FReportImage.AddRowString("* " + oNode.mHCM7th.TimerMaxGreen[1, kKIdx].ToString("F1"));
                        }
                        // Position 0 of the queue-clear array holds the phase-level value, unlike
                        // the lane positions 1 to 3 used in the lane-group rows.
                        this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerQueClearTime[1, kKIdx, 0], 1);
                        this.FReportImage.AddRowFloat(oNode.mHCM7th.TimerGreenExtension[1, kKIdx], 1);
                    }
                }
            }
            this.FReportImage.ToSectionBottomRow();

            // Intersection Summary
            this.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
            this.FReportImage.AddRowString("Intersection Summary");
            // The intersection delay and its LOS both come from NodeDelay, so the two always
            // match. The label and value share one row string.
            this.FReportImage.AddRowString("HCM 7th Control Delay, s/veh\t\t\t\u0006" + oNode.mHCM7th.NodeDelay().ToString("F1"));
            this.FReportImage.AddRowString("HCM 7th LOS\t\t\t\u0006" + oNode.mHCM7th.LOSByDelay(oNode.mHCM7th.NodeDelay()));

            sApproachesToBeExcluded = string.Empty;
            sApproachesToBeIncluded = string.Empty;
            // The loop checks approach slots 1 to 9. Only an approach whose rightmost lane group
            // is a right-turn channel that is not signal-controlled is listed. It goes in the
            // included or excluded list, depending on that lane group's unsignalized-delay choice.
            for (iApproachesIdx = 1; iApproachesIdx <= 9; iApproachesIdx++)
            {
                if (oNode.mApproachs[iApproachesIdx] != null)
                {
                    oLaneGroup = (TSLaneGroup)oNode.mApproachs[iApproachesIdx].lngrps[(byte)oNode.mApproachs[iApproachesIdx].FindRightestDirection()];
                    if (oNode.mApproachs[iApproachesIdx].LaneGroupIsRightChannel(oNode.mApproachs[iApproachesIdx].FindRightestDirection()) &&
                        oNode.mApproachs[iApproachesIdx].mRightChannelType != GrapHelpUnit.GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                    {
                        if (oLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude == true)
                        {
                            // A comma and space go before every name except the first. For
                            // example, two included approaches produce "A, B".
                            if (sApproachesToBeIncluded != string.Empty)
                                sApproachesToBeIncluded += ", ";
                            sApproachesToBeIncluded += GrapHelpUnit.GrapHelpUnitUnit.MovementStr(oNode.mApproachs[iApproachesIdx].mApproachId, oLaneGroup.mLaneGroupDirection);
                        }
                        else
                        {
                            if (sApproachesToBeExcluded != string.Empty)
                                sApproachesToBeExcluded += ", ";
                            sApproachesToBeExcluded += GrapHelpUnit.GrapHelpUnitUnit.MovementStr(oNode.mApproachs[iApproachesIdx].mApproachId, oLaneGroup.mLaneGroupDirection);
                        }
                    }
                }
            }
            // The Notes section is written only when at least one node note applies or either
            // unsignalized list has entries.
            if (this.DoAreAnyNotesApplicableToSignalHCM7thReport(oNode) || (sApproachesToBeIncluded != string.Empty) || (sApproachesToBeExcluded != string.Empty))
            {
                this.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                this.FReportImage.AddRowString("Notes");

                // Each approval flag on the node scenario adds its own fixed sentence, in this
                // order.
                if (oNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    this.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                if (oNode.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                    this.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                if (oNode.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                    this.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                if (oNode.nodeScenario.mHCM7thUserApproavedIgnoreUTurns)
                    this.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                // This note explains the "*" marks on the timer rows for phases whose clearance
                // times were adjusted.
                if (SynReportUnitUnit.DoHCM7thIsClearanceTimesChanged(oNode.mHCM7th))
                    this.FReportImage.AddRowString("* HCM 7th computational engine requires equal clearance times for the phases crossing the barrier.");
                if (oNode.nodeScenario.mHCM7thUserApprovedOverlapModification)
                    this.FReportImage.AddRowString("User approved changes to right turn type.");
                // One sentence is added for each approach slot with the shared left-right flag, so
                // several flagged approaches repeat the same sentence.
                for (iApproachesIdx = 1; iApproachesIdx <= 9; iApproachesIdx++)
                {
                    if (oNode.mApproachs[iApproachesIdx] != null && oNode.mApproachs[iApproachesIdx].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                        this.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Vendorco's interpretation of HCM 7th to continue analysis.");
                }
                // The included and excluded lists appear in separate sentences, so both can show
                // when approaches differ.
                if (sApproachesToBeIncluded != string.Empty)
                    this.FReportImage.AddRowString("Unsignalized Delay for [" + sApproachesToBeIncluded + "] is included in calculations of the approach delay and intersection delay.");
                if (sApproachesToBeExcluded != string.Empty)
                    this.FReportImage.AddRowString("Unsignalized Delay for [" + sApproachesToBeExcluded + "] is excluded from calculations of the approach delay and intersection delay.");
            }
            // Sets the column-picture flag again before rendering and passes the node, its time
            // plan and whether color display is chosen.
            this.FReportImage.bDoColumnPic = true;
            this.FReportImage.SetReportImageNode(oNode, (TSTimePlan)oNode.GetTimePlan(), this.FReportInfo.Display == CommonEnumerations.eReportDisplay.rptColor);
            // Draws the finished image into the print context. This is the only render call on the
            // success path.
            this.FReportImage.Render(this.FPrintContext, this.FReportInfo);
        }
	}
}

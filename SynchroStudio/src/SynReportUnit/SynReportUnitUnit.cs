/*
 * Builds the HCM 7th signalized intersection capacity report for one node in the writer's report
 * image, then renders it. For a signal, it first runs the HCM 7th support computation. A non-empty
 * result string is rendered alone as the whole report. Otherwise the signal's HCM delay is
 * calculated and every figure is read from the signal's mHCM7th results. The report has four
 * parts: a movement section with one column per set-up lane group column, a timer section with one
 * column per NEMA phase 1 to 8, an intersection summary, and optional notes. Each section writes
 * its label column first, and the data columns then add cells, blanks or skipped rows by position
 * against those labels.
 */
using System;
using System.Windows.Threading;
using System.Linq;

using Ispirer.Wrapper;
using AdditionalClasses;
using LogHelpUnit;

using CommonRoundingUnit;
using CommonConstants;
using CommonEnumerations;
using UsersUnit;
using GrapConstUnit;
using CommonFuncUnit;
using GrapHelpUnit;
using HCM6thSignalSupport;
using HCM7thSignalSupport;
using HCM7thSignalSupport_ReadTrafficCharacteristics;
using HCM7thSignalSupport_ParseData;
using UtilityUnit;
using CommonUnitsSupport;
using SelectHCMModelUnit;

using SynchroFile;
using PlanSettingsUnit;
using ReportInfoUnit;
using PrintFleetFormUnit;
using SynCordRingShortSettingsUnit;
using ReportDefaultOptionsUnit;
using SynchroATMS;

using SynApproachsUnit;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynBRSettingsUnit;
using SynSwitchSettingsUnit;
using SynPlanSettingsUnit;
using SynFactorTableOverrideSettingsUnit;

using SynPermissiveSettingsUnit;
using SynEnhanceIntersSettingsUnit;
using SynAccelDecelSettingsUnit;
using SynAdvsDetectorsUnit;
using SynSetbackDetector;
using SynDetectorUnit;
using SynResponsePatternUnit;
using SynRestrictedQueueUnit;
using SynPerTimingUnit;
using SynTimingVolumeUnit;
using SynBackupUnit;
using SynBackupSettingsUnit;
using SynAdaptiveUnit;
using SynAdaptDemandUnit;
using SynAdaptConstraintUnit;
using SynDilemmaZoneUnit;
using SynPhaseSettingsUnit;
using SynTimingsUnit;
using SynLagsUnit;
using SynPedestriansUnit;
using SynPhaseIntervalUnit;
using SynAlternativeUnit;
using SynTimePlansUnit;
using SynCoordinationSettingsUnit;
using SynOffsetTransitionSettingsUnit;
using SynOverlapsUnit;
using SynDiamondTiUnit;
using SynInterchangeUnit;
using SynDisplayUnit;
using SynUDOffsetSettingsUnit;
using SynColorsUnit;

using SynReportImgUnit;
using CommonLCSUnit;
using SynControllerOptionsUnit;
using SynControllerTab;
using SynReportTab;
using SynTimeBoard;
using System.Data.OleDb;
using CommonSgLocUnit;
using SynBridgeTab;
using SynTimePlanTab;
using SynCarousel;

using SynSafetyModelSettingsUnit;
using SynBikeModelSettingsUnit;
using SynBikeModelUnit;
using CommonCoordMVPrioritySettingsUnit;
using CommonPhaseSettingsUnit;
using CommonMCCPhaseSettingsUnit;
using CommonNetworkUnit;
using SynScreenLineUnit;
using SynScreenLineSignalUnit;
using SynStopSignSettingsUnit;
using SynVissimSettingsUnit;
using SynTIAIntegrationDM;
using SynTIAIntegrationSettingsUnit;
using SynTIAIntegration;
using IoLinkUnit;
using SynEVSettingsUnit;
using SynEVUnit;
using LogUnit;
using SynchroJSON;
using Converters;
using SynchroStudio;
using SynchroStudio.Models.V12.Core;
using SynMasterConnectionClient;
using SynTransitSettingsUnit;
using QuickAccessHelpUnit;
using WarningUnit;
using MessageUnit;
using SynRobotic;
using SynchroStudioEnumerations;
using SynReportConstantsUnit;
using SynThemeUnit;
using TrafficSimulationBridge;
using Synchro.Run.VISSIM;

namespace SynReportUnit
{
    /// <summary>
    /// A report file writer class to write the content 
    /// of the report to file. This class will also be used
    /// to generate the report image of each report type.
    /// </summary>
    public partial class TReportWriter : IDisposable
    {
        /// <summary>
        /// Static, so it works only through the passed writer's FReportImage, FPrintContext,
        /// FReportInfo and FReportWriterNet. The order matters: PerformComputation must return an
        /// empty string before CalcHCMDelay runs, and only after both do the mHCM7th arrays, timer
        /// values and delays read below hold this signal's results. Any node type is accepted, but
        /// only a TSSignal produces output.
        /// </summary>
        public static void SyncroReport_RenderSignalHCM7thReportNode(TCIntersection node, TReportWriter bhn)
        {
            int stepVal = 0;
            int j = 0;
            int k = 0;
            int l = 0;
            DirectionEnum DirForLG = DirectionEnum.LN_NONE;
            DirectionEnum leftShareDir = DirectionEnum.LN_NONE;
            DirectionEnum rightShareDir = DirectionEnum.LN_NONE;
            string volStr = string.Empty;
            TSApproach approach = null;
            TSLaneGroup lagrp = null;
            TSSignal sig = null;
            DirectionEnum DirForHCM = DirectionEnum.LN_NONE;
            int ApproachId = 0;
            int tbNemaIdx = 0;
            int NemaIdxWithMaxV = 0;
            int addIdx = 0;
            double val = 0;
            double rplatoonratio = 0;
            // A new support object is created on each call and used only for the
            // PerformComputation gate below, so no computation object is shared between reports.
            HCM7thSignalSupport.SignalHCM7thSupport mSignalHCM7thSupport = new HCM7thSignalSupport.SignalHCM7thSupport();
            long Capacity = 0;
            // Upper bound taken from the shared constants. The Cap row clamps each rounded
            // capacity to it before printing.
            long HCM7th_MAX_CAPACITY = CommonConstants.CommonConstantsUnit.HCM7th_MAX_CAPACITY;

            double d = 0;

            string bSignalHCM7thSupportReportString = string.Empty;
            string UnsignalizedMovementUsedInHCM7th = string.Empty;
            string LOSCalcUnsignDelayEnabled = string.Empty;

            // Cleared before the type test, so a node that is not a TSSignal leaves the writer
            // with an empty image and nothing rendered.
            bhn.FReportImage.clear();
            if (node is TSSignal)
            {
                // The second title comes from the node name and is set before the gate, so both
                // the message-only report and the full report carry it.
                bhn.FPrintContext.SetTitle2(node.GetIntNameEx(true));

                sig = (TSSignal)node;

                // PerformComputation takes the signal by ref and returns text. An empty string
                // lets the full report proceed; any other text becomes the entire report.
                bSignalHCM7thSupportReportString = mSignalHCM7thSupport.PerformComputation(ref sig, false);
                // Message-only report: an empty title, no column header and one row holding the
                // returned text. It is rendered at once, and the early return skips CalcHCMDelay
                // and every table below.
                if (bSignalHCM7thSupportReportString != String.Empty)
                {
                    bhn.FReportImage.title = String.Empty;
                    bhn.FPrintContext.SetTitle("HCM 7th Signalized Intersection Capacity Analysis");
                    bhn.FReportImage.NoColumnHeader();
                    bhn.FReportImage.AddRowString(bSignalHCM7thSupportReportString);
                    bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
                    return;
                }
                // Reached only when the computation returned an empty string. The mHCM7th values
                // printed from here on are read after this call.
                sig.CalcHCMDelay();

                bhn.FReportImage.title = " ";
                bhn.FPrintContext.SetTitle("HCM 7th Signalized Intersection Capacity Analysis");
                bhn.FReportImage.AddRowString("Movement");
                bhn.FReportImage.bDoColumnPic = true;
                // Captured just before the Lane Configurations label is added, so it marks where
                // that row starts for the column picture turned on above.
                bhn.FReportImage.laneConfigRow = bhn.FReportImage.UsedRows();



                // Label column of the movement section. Each data column in the loop below adds
                // its cells in this same order, so adding or removing a label here needs the
                // matching cell added or removed there too.
                bhn.FReportImage.AddRowString("Lane Configurations");
                bhn.FReportImage.AddRowString("Traffic Volume (veh/h)");
                bhn.FReportImage.AddRowString("Future Volume (veh/h)");
                bhn.FReportImage.AddRowString("Number");
                bhn.FReportImage.AddRowString("Initial Q, veh");
                // With a CAV proportion of zero or less, the single Lane Width Adj. row is used.
                // Above zero it is replaced by three CAV rows whose labels carry the proportion,
                // e.g. 20 gives 'CAV(20%) Base Sat Fl (vphpl)'. The data columns make the same
                // choice on the same test.
                if (bhn.FReportWriterNet.mCAVProportion <= 0)
                    bhn.FReportImage.AddRowString("Lane Width Adj.");
                else
                {
                    bhn.FReportImage.AddRowString("CAV(" + bhn.FReportWriterNet.mCAVProportion + "%) Base Sat Fl (vphpl)");
                    bhn.FReportImage.AddRowString("CAV(" + bhn.FReportWriterNet.mCAVProportion + "%) Prot LT Lane Adj.");
                    bhn.FReportImage.AddRowString("CAV(" + bhn.FReportWriterNet.mCAVProportion + "%) Perm LT Lane Adj.");
                }

                bhn.FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
                bhn.FReportImage.AddRowString("Parking Bus Adj");
                bhn.FReportImage.AddRowString("Work Zone On Approach");
                bhn.FReportImage.AddRowString("Lanes Open During Work Zone");
                bhn.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");

                bhn.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                bhn.FReportImage.AddRowString("Peak Hour Factor");
                bhn.FReportImage.AddRowString("Percent Heavy Veh, %");
                bhn.FReportImage.AddRowString("Opposing Right Turn Influence");
                bhn.FReportImage.AddRowString("Cap, veh/h");
                bhn.FReportImage.AddRowString("HCM Platoon Ratio");
                bhn.FReportImage.AddRowString("Prop Arrive On Green");
                bhn.FReportImage.AddRowString("Unsig. Movement Delay");
                bhn.FReportImage.AddRowString("Ln Grp Delay, s/veh");
                bhn.FReportImage.AddRowString("Ln Grp LOS");
                bhn.FReportImage.AddRowString("Approach Vol, veh/h");
                bhn.FReportImage.AddRowString("Approach Delay, s/veh");
                bhn.FReportImage.AddRowString("Approach LOS");
                bhn.FReportImage.SetSectionBottom();

                // After the label column is closed, the data columns are laid out by the same
                // setup used for the volume-input report. That setup supplies the
                // mReportImageColNum, mReportColumnAppId and mReportColumnDir values read in the
                // loop.
                bhn.FReportImage.FinishFirstColumn();
                bhn.DoReportSetupColumns(TReportType.rptVolumeInput,
                            new SetOf<TReportOptionsEnum>().Add(TReportOptionsEnum.irVolumeInputs), sig);

                // One data column per set-up column k. The approach id and direction stored for k
                // pick the lane group. When the signal has no lane group for that pair, the column
                // is started but receives no cells.
                for (k = 0; k <= bhn.FReportImage.mReportImageColNum - 1; k++)
                {
                    // Each column restarts at the first row, so its first cell lines up with the
                    // Movement label.
                    bhn.FReportImage.StartColumn();
                    bhn.FReportImage.SetCurFirstRow();
                    ApproachId = bhn.FReportImage.mReportColumnAppId[k];
                    DirForLG = bhn.FReportImage.mReportColumnDir[k];
                    lagrp = (TSLaneGroup)sig.GetLG(ApproachId, DirForLG);

                    if (lagrp != null)
                    {
                        bhn.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(ApproachId, DirForLG));
                        approach = lagrp.SLaneGroupSApproach();

                        // Lane configuration cell: the lane count, with '<' in front when the
                        // right-hand neighbouring lane group is shared by settings and '>' after
                        // it when the left-hand one is. For example, 2 lanes with both neighbours
                        // shared show '<2>', and with neither shared show '2'.
                        volStr = GrapHelpUnitUnit.dStr(lagrp.mLaneGroupLanesNumber);
                        // GetShareDirections returns the left and right neighbours of DirForLG
                        // through ref. LN_NONE on a side means no neighbour there, and that side
                        // gets no marker.
                        lagrp.SLaneGroupSApproach().GetShareDirections(DirForLG, ref leftShareDir, ref rightShareDir);
                        if (rightShareDir != DirectionEnum.LN_NONE && approach.lngrps[(byte)rightShareDir].mIsSharedBySettings)
                            volStr = "<" + volStr;
                        if (leftShareDir != DirectionEnum.LN_NONE && approach.lngrps[(byte)leftShareDir].mIsSharedBySettings)
                            volStr += ">";

                        bhn.FReportImage.AddRowString(volStr);
                        // Traffic volume is the scenario volume. Future volume comes from the TIA
                        // integration helper for this lane group.
                        bhn.FReportImage.AddRowInteger(lagrp.laneGroupScenario.mLaneGroupVolume);
                        bhn.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lagrp));

                        //HCM7th Defintion
                        tbNemaIdx = sig.mHCM7th.ApproachMovementToNema((int)ApproachId, DirForLG);
                        // A NEMA index of 0 means the movement has no HCM 7th phase mapping. The
                        // column then gets fifteen blank cells instead of HCM values.
                        if (tbNemaIdx == 0)
                        {
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            // Three NEMA indexes are used. tbNemaIdx addresses this movement's own
                            // values. NemaIdxWithMaxV, from the approach's prime direction,
                            // decides which column of the approach carries the approach totals.
                            // addIdx, from the through movement, is where those totals are read.
                            DirForHCM = approach.FindPrimeDirection();
                            NemaIdxWithMaxV = sig.mHCM7th.ApproachMovementToNema((int)ApproachId, DirForHCM);
                            addIdx = sig.mHCM7th.ApproachMovementToNema((int)ApproachId, DirectionEnum.LN_THRU);
                            // 150, Movement #
                            bhn.FReportImage.AddRowInteger(tbNemaIdx);

                            // Every per-movement HCM array here is read with 1 as the first index
                            // and the NEMA index second. Rounding is away from zero, so an initial
                            // queue of 2.5 shows as 3, where default banker's rounding would give
                            // 2.
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(sig.mHCM7th.IntInitialQueN[1, tbNemaIdx]), MidpointRounding.AwayFromZero));

                            // Without CAV, the lane-width factor is shown to two decimals. With
                            // CAV, each of the three CAV rows gets exactly one cell, either a
                            // value or a blank, chosen by the left-turn type of the lane group.
                            if (bhn.FReportWriterNet.mCAVProportion <= 0)
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.parameters.LaneWidthAdjFac[1, tbNemaIdx], 2);
                            else
                            {
                                // Base saturation flow appears only for movements that are neither
                                // protected nor permitted left turns. The protected factor appears
                                // only for protected-only lefts, and the permitted factor for any
                                // permitted left. So a left that is both protected and permitted
                                // shows just the permitted factor.
                                if (!SignalHCM7thSupportTrafficCharacteristics.IsProtectedLeftTurn(lagrp) && !SignalHCM7thSupportTrafficCharacteristics.IsPermittedLeftTurn(lagrp))
                                    bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(sig.mHCM7th.parameters.CAVBaseSatFlow[1, tbNemaIdx]), MidpointRounding.AwayFromZero));
                                else
                                    bhn.FReportImage.AddRowString(string.Empty);

                                if (SignalHCM7thSupportTrafficCharacteristics.IsProtectedLeftTurn(lagrp) && !SignalHCM7thSupportTrafficCharacteristics.IsPermittedLeftTurn(lagrp))
                                    bhn.FReportImage.AddRowFloat(sig.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, tbNemaIdx], 2);
                                else
                                    bhn.FReportImage.AddRowString(string.Empty);

                                if (SignalHCM7thSupportTrafficCharacteristics.IsPermittedLeftTurn(lagrp))
                                    bhn.FReportImage.AddRowFloat(sig.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, tbNemaIdx], 2);
                                else
                                    bhn.FReportImage.AddRowString(string.Empty);
                            }
                            // The ped-bike adjustment is left blank for NEMA 2, 4, 6 and 8 and
                            // shown to two decimals for every other index.
                            switch (tbNemaIdx)
                            {
                                case 2:
                                case 4:
                                case 6:
                                case 8:
                                    bhn.FReportImage.AddRowString(string.Empty);
                                    break;
                                default:
                                    bhn.FReportImage.AddRowFloat(sig.mHCM7th.IntPedBikeSatFlowAdjN[1, tbNemaIdx], 2); //Pedestrian
                                    break;
                            }
                            // 30, Parking  Bus Adjustment 
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.IntParkBusSatFlowAdjN[1, tbNemaIdx], 2);

                            // Work zone Yes/No appears only in the column of the approach's prime
                            // direction, so it is stated once per approach.
                            if (lagrp.LaneGroupApproach().FindPrimeDirection() == lagrp.mLaneGroupDirection)
                            {
                                // 170, Work Zone On Approach 
                                if (lagrp.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                                    bhn.FReportImage.AddRowString("Yes");
                                else
                                    bhn.FReportImage.AddRowString("No");
                            }
                            else
                            {
                                // Columns that are not the prime direction still get a blank, so
                                // the Lanes Open row stays on its label.
                                bhn.FReportImage.AddRowString(string.Empty);
                            }

                            // 180, Lanes Open During Work Zone 
                            if (new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(lagrp.mLaneGroupDirection) ||
                                !lagrp.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach ||
                                 (lagrp.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach && lagrp.mLaneGroupLanesNumber == 0))
                            {
                                // Lanes Open is blank in three cases: right-turn groups,
                                // approaches without a work zone, and, when a work zone is
                                // present, groups with zero lanes. Otherwise the overridable lane
                                // count is converted with OverridableToInt.
                                bhn.FReportImage.AddRowString(string.Empty);
                            }
                            else
                            {
                                bhn.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(lagrp.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone));
                            }

                            // 190, Adj Sat FLow 
                            bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(sig.mHCM7th.IntSatFlowN[1, tbNemaIdx]), MidpointRounding.AwayFromZero));


                            // Movement Volume 
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.IntVolumeN[1, tbNemaIdx]);

                            // Peak Hour Factor 
                            bhn.FReportImage.AddRowFloat(lagrp.laneGroupScenario.mPeakHourFactor / 100d, 2);

                            // Heavy Vehicle Adjust 
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.IntPctHeavyVehN[1, tbNemaIdx]);

                            // The Peak Hour Factor cell above divides the stored value by 100,
                            // e.g. 92 shows as 0.92. Opposing right turn influence is filled only
                            // for the odd NEMA indexes 1, 3, 5 and 7. The stored text is compared
                            // with 'Yes' exactly, so any other value prints 'No', and even indexes
                            // get a blank.
                            switch (tbNemaIdx)
                            {
                                case 1:
                                case 3:
                                case 5:
                                case 7:
                                    if (sig.mHCM7th.IntRightLaneInfluenceN[1, tbNemaIdx] == "Yes")
                                        bhn.FReportImage.AddRowString("Yes");
                                    else
                                        bhn.FReportImage.AddRowString("No");
                                    break;
                                default:
                                    bhn.FReportImage.AddRowString(string.Empty);
                                    break;
                            }
                            // Capacity is rounded away from zero, kept as a long, clamped to
                            // HCM7th_MAX_CAPACITY, and cast to int only when printed.
                            Capacity = (int)Math.Round(Convert.ToDouble(sig.mHCM7th.IntCapacityN[1, tbNemaIdx]), MidpointRounding.AwayFromZero);
                            if (Capacity > HCM7th_MAX_CAPACITY)
                                Capacity = HCM7th_MAX_CAPACITY;

                            // Right-turn groups whose unsignalized volume applies show no
                            // capacity. Every other mapped movement shows the clamped value.
                            if (new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(lagrp.mLaneGroupDirection) && lagrp.IsUnsigVolumeApplicable())
                            {
                                bhn.FReportImage.AddRowString(string.Empty);
                            }
                            else
                            {
                                bhn.FReportImage.AddRowInteger((int)Capacity);
                            }

                            // The platoon ratio is looked up by the lane group's local index, then
                            // rounded half up to two decimals. For example, 0.667 scales to 66.7,
                            // plus 0.5 gives 67.2, floored to 67 and printed as 0.67.
                            rplatoonratio = sig.mHCM7th.GetMovementPlatoonRatio(SignalHCM7thSupportParseData.GetCurrentLocalIndex(sig, lagrp));
                            rplatoonratio = Math.Floor(0.5 + rplatoonratio * 100) / 100;

                            bhn.FReportImage.AddRowFloat(rplatoonratio, 2);

                            // Proportion arriving on green is printed as stored, to two decimals.
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.IntPortionOnGreenN[1, tbNemaIdx], 2);

                            // The unsignalized delay row is filled only when the group's
                            // unsignalized volume applies and its scenario chooses to include that
                            // delay. Any other group gets a blank.
                            if (lagrp.IsUnsigVolumeApplicable() && lagrp.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                            {
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.IntUnsigDelayN[1, tbNemaIdx], 2);
                            }
                            else
                            {
                                bhn.FReportImage.AddRowString(string.Empty);
                            }

                            // Lane group delay and LOS have three cases. When unsignalized volume
                            // applies and its delay is included, the scenario's stored delay
                            // divided by 100 is used, e.g. 1234 gives 12.34 at one decimal, with
                            // its LOS. When it applies but is excluded, the row shows 0.0 with a
                            // blank LOS. Every other group uses the engine's movement control
                            // delay and LOS.
                            if (lagrp.IsUnsigVolumeApplicable())
                            {
                                if (lagrp.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                {
                                    bhn.FReportImage.AddRowFloat(lagrp.laneGroupScenario.mHCM7thIntUnsigDelayN / 100d, 1);
                                    bhn.FReportImage.AddRowString(sig.mHCM7th.LOSByDelay(lagrp.laneGroupScenario.mHCM7thIntUnsigDelayN / 100f));
                                }
                                else
                                {
                                    bhn.FReportImage.AddRowFloat(0, 1);
                                    bhn.FReportImage.AddRowString(string.Empty);
                                }

                            }
                            else
                            {
                                // Here delay and LOS are looked up by approach id and direction,
                                // not by NEMA index.
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.MovementControlDelay(ApproachId, DirForLG), 1);
                                bhn.FReportImage.AddRowString(sig.mHCM7th.MovementLOS(ApproachId, DirForLG));
                            }

                            // Approach volume, delay and LOS appear only in the prime-direction
                            // column and are read at the through movement's index. LOS is blank
                            // when that approach volume is zero. Other columns get three blanks
                            // instead.
                            if (tbNemaIdx == NemaIdxWithMaxV)
                            {
                                bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(sig.mHCM7th.IntApproachVolume[1, addIdx]), MidpointRounding.AwayFromZero));
                                // Approach Delay 
                                val = (double)sig.mHCM7th.IntApproachDelay[1, addIdx];
                                bhn.FReportImage.AddRowFloat(val, 1);
                                // LOS 
                                if (sig.mHCM7th.IntApproachVolume[1, addIdx] == 0)
                                    bhn.FReportImage.AddRowString(string.Empty);
                                else
                                    bhn.FReportImage.AddRowString(sig.mHCM7th.LOSByDelay((float)val));
                            }
                            else
                            {
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                            }
                        }
                    }
                }
                // The timer section begins below the movement section. Its label column lists the
                // per-phase timer rows that the phase loop later fills in the same order.
                bhn.FReportImage.ToSectionBottomRow();
                bhn.FReportImage.StartNewSection();
                bhn.FReportImage.AddRowString("   Timer:");
                bhn.FReportImage.AddRowString("Assigned Phs");
                bhn.FReportImage.AddRowString("Case No");
                bhn.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                bhn.FReportImage.AddRowString("Change Period (Y+Rc), s");
                bhn.FReportImage.AddRowString("Max Green (Gmax), s");
                bhn.FReportImage.AddRowString("Max Allow Headway (MAH), s");
                bhn.FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
                bhn.FReportImage.AddRowString("Green Ext Time (g_e), s");
                bhn.FReportImage.AddRowString("Prob of Phs Call (p_c)");
                bhn.FReportImage.AddRowString("Prob of Max Out (p_x)");


                // Three movement-data blocks follow: left, through and right. Each is a section
                // header row plus two rows. The phase loop skips one row for each header so its
                // values land on Assigned Mvmt and Mvmt Sat Flow.
                for (j = 1; j <= 3; j++)
                {
                    bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    if (j == 1) bhn.FReportImage.AddRowString("Left-Turn Movement Data");
                    else if (j == 2) bhn.FReportImage.AddRowString("Through Movement Data");
                    else if (j == 3) bhn.FReportImage.AddRowString("Right-Turn Movement Data");
                    bhn.FReportImage.AddRowString("Assigned Mvmt");
                    bhn.FReportImage.AddRowString("Mvmt Sat Flow, veh/h");
                }

                // Three lane-group blocks follow. The left block adds eight permitted-left rows
                // and the right block three protected-right rows, each set between lfLine markers.
                // The phase loop adds the same extra rows at slot values 1 and 3.
                for (j = 1; j <= 3; j++)
                {
                    bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    if (j == 1) bhn.FReportImage.AddRowString("Left Lane Group Data");
                    else if (j == 2) bhn.FReportImage.AddRowString("Middle Lane Group Data");
                    else if (j == 3) bhn.FReportImage.AddRowString("Right Lane Group Data");
                    bhn.FReportImage.AddRowString("Assigned Mvmt");
                    bhn.FReportImage.AddRowString("Lane Assignment");
                    bhn.FReportImage.AddRowString("Lanes in Grp");
                    bhn.FReportImage.AddRowString("Grp Vol (v), veh/h");
                    bhn.FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
                    bhn.FReportImage.AddRowString("Q Serve Time (g_s), s");
                    bhn.FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");

                    if (j == 1)
                    {
                        bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        bhn.FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
                        bhn.FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
                        bhn.FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
                        bhn.FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
                        bhn.FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
                        bhn.FReportImage.AddRowString("Time to First Blk (g_f), s");
                        bhn.FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
                        bhn.FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
                        bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);

                    }
                    else if (j == 3)
                    {
                        bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        bhn.FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
                        bhn.FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
                        bhn.FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
                        bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);

                    }


                    bhn.FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
                    bhn.FReportImage.AddRowString("V/C Ratio (X)");
                    bhn.FReportImage.AddRowString("Avail Cap (c_a), veh/h");
                    bhn.FReportImage.AddRowString("Upstream Filter (I)");
                    bhn.FReportImage.AddRowString("Uniform Delay (d1), s/veh");
                    bhn.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                    bhn.FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
                    bhn.FReportImage.AddRowString("Control Delay (d), s/veh");
                    bhn.FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");                 // 510
                    bhn.FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");                 // 520
                    bhn.FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");                 // 530
                    // The network's queue length percentile is inserted into the back-of-queue
                    // label, e.g. 95 gives '%ile Back of Q (95%), veh/ln'.
                    stepVal = sig.GetNodeNet().GetQueueLengthPercentile();                    // 940
                    bhn.FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");            // 590
                    bhn.FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(stepVal) + "%), veh/ln");  // 580
                    bhn.FReportImage.AddRowString("%ile Storage Ratio (RQ%)");                // 600
                    bhn.FReportImage.AddRowString("Initial Q (Qb), veh");                     // 610
                    bhn.FReportImage.AddRowString("Final (Residual) Q (Qe), veh");            // 620
                    bhn.FReportImage.AddRowString("Sat Delay (ds), s/veh");                   // 630
                    bhn.FReportImage.AddRowString("Sat Q (Qs), veh");                         // 640
                    bhn.FReportImage.AddRowString("Sat Cap (cs), veh/h");                     // 650
                    bhn.FReportImage.AddRowString("Initial Q Clear Time (tc), h");            // 660

                }
                // The timer label column is closed. The columns are then set up again with the
                // volume-input options before the phase columns are written.
                bhn.FReportImage.SetSectionBottom();
                bhn.FReportImage.FinishFirstColumn();
                bhn.FReportImage.AddTabs6();

                // Parameters

                bhn.DoReportSetupColumns(TReportType.rptVolumeInput,
                            new SetOf<TReportOptionsEnum>().Add(TReportOptionsEnum.irVolumeInputs), sig);
                // The footnote set is replaced with an empty one and the overridden markers are
                // reset, after the column setup and before any phase value is added.
                bhn.FFootNotes = new SetOf<TFootNotesEnum>();
                GrapHelpUnitUnit.ResetbOverridden();

                // One timer column per NEMA phase, 1 to 8 (tbNemaIdx = k + 1). Each column goes
                // back to the top row of the timer section so its cells line up with the labels.
                // The first cell, the NEMA number, sits on the Timer: row.
                for (k = 0; k <= 7; k++)
                {
                    bhn.FReportImage.ToSectionTopRow();
                    tbNemaIdx = k + 1;
                    if (k < 8)
                    {
                        bhn.FReportImage.StartColumn();
                        bhn.FReportImage.AddRowInteger(tbNemaIdx);
                        // A nonzero assignment at slot 0 means the phase has timer data, so the
                        // ten rows from Assigned Phs to Prob of Max Out are written. Otherwise
                        // SkipRows(10) passes over exactly those ten rows, keeping the blocks
                        // below aligned.
                        if (sig.mHCM7th.TimerPhaseAssign[1, tbNemaIdx, 0] != 0)
                        {
                            bhn.FReportImage.AddRowInteger(sig.mHCM7th.TimerPhaseAssign[1, tbNemaIdx, 0]);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.caseNo[1, tbNemaIdx], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerDuration[1, tbNemaIdx], 1);

                            // When the intergreen check fails, Change Period and Max Green are
                            // written as text with a '* ' prefix at one decimal. This ties them to
                            // the asterisk note in the Notes section.
                            if (SynReportUnitUnit.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(tbNemaIdx, sig.mHCM7th))
                            {
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerIntergreen[1, tbNemaIdx], 1);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerMaxGreen[1, tbNemaIdx], 1);
                            }
                            else
                            {
                                bhn.FReportImage.AddRowString("* " + sig.mHCM7th.TimerIntergreen[1, tbNemaIdx].ToString("F1"));
                                bhn.FReportImage.AddRowString("* " + sig.mHCM7th.TimerMaxGreen[1, tbNemaIdx].ToString("F1"));
                            }

                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerMaxAllowHdwy[1, tbNemaIdx], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerQueClearTime[1, tbNemaIdx, 0], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGreenExtension[1, tbNemaIdx], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerProbOfPhaseCall[1, tbNemaIdx], 2);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerProbMaxOut[1, tbNemaIdx], 2);
                        }
                        else
                        {
                            bhn.FReportImage.SkipRows(10);
                        }

                        // Movement slots 1 to 3 follow the left, through and right block order.
                        // One row is skipped for each block header, and an unassigned slot skips
                        // its two rows.
                        for (l = 1; l <= 3; l++)
                        {
                            bhn.FReportImage.SkipRows(1);
                            if (sig.mHCM7th.TimerPhaseAssign[1, tbNemaIdx, l] != 0)
                            {
                                bhn.FReportImage.AddRowInteger(sig.mHCM7th.TimerPhaseAssign[1, tbNemaIdx, l]);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerMvmtSatFlow[1, tbNemaIdx, l]);
                            }
                            else
                            {
                                bhn.FReportImage.SkipRows(2);
                            }
                        }

                        // Lane-group slots 1 to 3 are written in full whatever their assignment. A
                        // slot with no assignment therefore prints its stored values rather than
                        // blanks.
                        for (l = 1; l <= 3; l++)
                        {
                            bhn.FReportImage.SkipRows(1);

                            bhn.FReportImage.AddRowInteger(sig.mHCM7th.TimerPhaseAssign[1, tbNemaIdx, l]);
                            bhn.FReportImage.AddRowString(sig.mHCM7th.TimerGroupAssignedLanes[1, tbNemaIdx, l]);
                            bhn.FReportImage.AddRowInteger(sig.mHCM7th.TimerGroupLanes[1, tbNemaIdx, l]);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupVolume[1, tbNemaIdx, l]);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupSatFlow[1, tbNemaIdx, l]);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerQueServeTime[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerQueClearTime[1, tbNemaIdx, l], 1);

                            // Slot 1 adds the eight permitted-left values and slot 3 the three
                            // protected-right values, each set between lfLine markers. These match
                            // the extra labels of the left and right lane-group blocks.
                            if (l == 1)
                            {
                                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerPermSatFlow[1, tbNemaIdx]);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGdiffSatFlow[1, tbNemaIdx]);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerPermEffGreen[1, tbNemaIdx], 1);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerPermServeTime[1, tbNemaIdx], 1);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerPermQueServeTime[1, tbNemaIdx], 1);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerTimeToFirstBlk[1, tbNemaIdx], 1);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerQueServeTimeBeforeBlk[1, tbNemaIdx], 1);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerPortionLeftsInsideLane[1, tbNemaIdx], 2);
                                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);


                            }
                            else if (l == 3)
                            {
                                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerProtRTSatFlow[1, tbNemaIdx], 1);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerProtRTEffGreen[1, tbNemaIdx], 1);
                                bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerPortionRightsOutsideLane[1, tbNemaIdx], 2);
                                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);

                            }

                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupCapacity[1, tbNemaIdx, l]);
                            // V/C and control delay come from methods that take the NEMA index and
                            // slot, not from stored arrays like the rows around them.
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerVolumeToCapacity(tbNemaIdx, l), 2);

                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupAvailCapacity[1, tbNemaIdx, l]);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupFilterFactor[1, tbNemaIdx, l], 2);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupUniformDelay[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupIncDelay[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupD3Delay[1, tbNemaIdx, l], 1);
                            d = sig.mHCM7th.TimerControlDelay(tbNemaIdx, l);
                            bhn.FReportImage.AddRowFloat(d, 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupUniformQueue[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupIncQueue[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupQ3Queue[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupQueFactor[1, tbNemaIdx, l], 2);
                            // Percentile back of queue is (Q1 + Q2) times f_B, plus Q3. For
                            // example, Q1 4.0, Q2 1.0, f_B 1.5 and Q3 0.5 give 5.0 × 1.5 + 0.5 =
                            // 8.0 veh/ln.
                            val = (sig.mHCM7th.TimerGroupUniformQueue[1, tbNemaIdx, l] +
                                sig.mHCM7th.TimerGroupIncQueue[1, tbNemaIdx, l]) *
                                sig.mHCM7th.TimerGroupQueFactor[1, tbNemaIdx, l] +
                                sig.mHCM7th.TimerGroupQ3Queue[1, tbNemaIdx, l];
                            bhn.FReportImage.AddRowFloat(val, 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupStorageRatio[1, tbNemaIdx, l], 2);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupInitialQue[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupFinalQue[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupSaturatedDelay[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupSaturatedQueue[1, tbNemaIdx, l], 1);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupSaturatedCapacity[1, tbNemaIdx, l]);
                            bhn.FReportImage.AddRowFloat(sig.mHCM7th.TimerGroupQueClearTime[1, tbNemaIdx, l], 1);
                        }
                    }
                }
                // The summary follows the timer section as a new section. In each row string the
                // label and value are joined by tabs and a fixed separator character. LOS is
                // derived from the same node delay that is shown to one decimal.
                bhn.FReportImage.ToSectionBottomRow();
                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                bhn.FReportImage.AddRowString("Intersection Summary");
                bhn.FReportImage.AddRowString("HCM 7th Control Delay, s/veh" + "\t\t\t\u0006" + sig.mHCM7th.NodeDelay().ToString("F1"));
                bhn.FReportImage.AddRowString("HCM 7th LOS" + "\t\t\t\u0006" + sig.mHCM7th.LOSByDelay(sig.mHCM7th.NodeDelay()));



                // These two lists collect right-channel movements, as comma-separated movement
                // strings. One holds movements whose unsignalized delay is included; the other
                // holds those whose delay is excluded.
                LOSCalcUnsignDelayEnabled = string.Empty;
                UnsignalizedMovementUsedInHCM7th = string.Empty;
                // Approach slots 1 to 9 are scanned, and null slots are skipped. Only the
                // rightmost lane group counts, and only when it is a right channel whose type is
                // not RT_CHANNELIZED_SIGNAL. Its include flag decides the list, e.g. two included
                // movements A and B give 'A, B'.
                for (k = 1; k <= 9; k++)
                {
                    if (sig.mApproachs[k] != null)
                    {
                        lagrp = (TSLaneGroup)sig.mApproachs[k].lngrps[(byte)sig.mApproachs[k].FindRightestDirection()];
                        if (sig.mApproachs[k].LaneGroupIsRightChannel(sig.mApproachs[k].FindRightestDirection()) && sig.mApproachs[k].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {
                            if (lagrp.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                            {
                                if (LOSCalcUnsignDelayEnabled != string.Empty) LOSCalcUnsignDelayEnabled += ", ";
                                LOSCalcUnsignDelayEnabled += GrapHelpUnitUnit.MovementStr(sig.mApproachs[k].mApproachId, lagrp.mLaneGroupDirection);
                            }
                            else
                            {
                                if (UnsignalizedMovementUsedInHCM7th != string.Empty) UnsignalizedMovementUsedInHCM7th += ", ";
                                UnsignalizedMovementUsedInHCM7th += GrapHelpUnitUnit.MovementStr(sig.mApproachs[k].mApproachId, lagrp.mLaneGroupDirection);
                            }
                        }
                    }
                }

                // The Notes block appears when the writer reports applicable notes or either list
                // is non-empty. Inside it, each scenario flag adds its own line.
                if (bhn.DoAreAnyNotesApplicableToSignalHCM7thReport(sig) || LOSCalcUnsignDelayEnabled != string.Empty || UnsignalizedMovementUsedInHCM7th != string.Empty)
                {
                    bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    bhn.FReportImage.AddRowString("Notes");
                    if (sig.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        bhn.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    }

                    if (sig.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                    {
                        bhn.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    }

                    if (sig.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                    {
                        bhn.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    }

                    if (sig.nodeScenario.mHCM7thUserApproavedIgnoreUTurns)
                    {
                        bhn.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    }

                    // The asterisk note is added when DoHCM7thIsClearanceTimesChanged returns true
                    // for the HCM 7th data.
                    if (SynReportUnitUnit.DoHCM7thIsClearanceTimesChanged(sig.mHCM7th))
                    {
                        bhn.FReportImage.AddRowString("* HCM 7th Edition computational engine requires equal clearance times for the phases crossing the barrier.");
                    }

                    if (sig.nodeScenario.mHCM7thUserApprovedOverlapModification)
                    {
                        bhn.FReportImage.AddRowString("User approved changes to right turn type.");
                    }

                    // The shared left-right note is added once for each approach with its flag
                    // set, so several flagged approaches repeat the same line.
                    for (k = 1; k <= 9; k++)
                    {
                        if (sig.mApproachs[k] != null && sig.mApproachs[k].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                        {
                            bhn.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Northway's interpretation of HCM 7th to continue analysis.");
                        }
                    }

                    // Each list's text is placed in square brackets inside its note sentence.
                    if (LOSCalcUnsignDelayEnabled != string.Empty)
                    {
                        bhn.FReportImage.AddRowString("Unsignalized Delay for ["+ LOSCalcUnsignDelayEnabled + "] is included in calculations of the approach delay and intersection delay.");
                    }

                    if (UnsignalizedMovementUsedInHCM7th != string.Empty)
                    {
                        bhn.FReportImage.AddRowString("Unsignalized Delay for [" + UnsignalizedMovementUsedInHCM7th + "] is excluded from calculations of the approach delay and intersection delay.");
                    }
                }
                // Final rendering uses standard tabs and keeps the column picture on. The node
                // image is set with the signal's time plan and a colour flag that is true only
                // when the report display is rptColor.
                bhn.FPrintContext.StdTabs(false);
                bhn.FReportImage.bDoColumnPic = true;
                bhn.FReportImage.SetReportImageNode(sig, (TSTimePlan)sig.GetTimePlan(), bhn.FReportInfo.Display == eReportDisplay.rptColor);
                bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
            }
        }
    }
}

/*
 * Gathers per-scenario measures of effectiveness for scenario comparison reports, and writes link
 * coordination and roundabout error sections into the report image. DoCalcs walks the scenarios
 * listed in FReportInfo.FReportScenarios and points FReportWriterNet at each network in turn. It
 * recalculates that network and sums lane group results into approach, intersection, arterial and
 * network totals, which it stores in FNetMOEs and FArtMOEs, indexed by the running count
 * FNumScenarios. When it finishes, it restores the network that was active at entry and sets
 * FStatsAvail. ReportCoordinationData and IsRoundaboutInvalid both write rows into the shared
 * FReportImage, so what they output depends on its current state.
 */
using SynchroStudio.Synchro.Views;
using System;
using SynchroStudioCore;
using SynchroStudioCore.Synchro;
using SynchroStudio.Synchro;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynMOECalcUnit;
using SynchroStudioCore.Synchro.Helpers;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        /// <summary>
        /// Builds the scenario comparison statistics that later report sections read. It does work
        /// only when rptNet1 or rptFile2 is requested and the project ends up saved.
        /// </summary>
        public void DoCalcs()
        {
            TReportType tReportType;
            SynLaneGroup currentLaneGroup;

            int arterialIdx;
            TMOEReportInfo artInfo = new TMOEReportInfo();
            TMOEReportInfo apprInfo = new TMOEReportInfo();
            TMOEReportInfo intInfo = new TMOEReportInfo();
            var directionIdx = 0;
            var intersectionIdx = 0;
            DirectionEnum curDir;
            CoreNode currentNode;
            var netId = Guid.Empty;

            // The set product is an intersection. If neither rptNet1 nor rptFile2 is in the
            // requested report types, no scenario data is needed and no state changes.
            if ((new SetOf<TReportType>(TReportType.rptNet1, TReportType.rptFile2) * FReportInfo.FReportTypeSet) == new SetOf<TReportType>()) return;

            FReportWriterNet.CalcNetMOEs(CommonConstants.ALL_NODES);
            FReportWriterNet.CalcNatCycs(CommonConstants.ALL_NODES);
            // Scenarios are loaded from the saved project, so unsaved changes must be saved first.
            // Cancel at the prompt returns here, and a save that still leaves changes pending
            // returns at the second check below.
            if (((ICoreProject)FReportWriterNet.project).UnsavedChanges)
                if (SynCustMessage.MessageDlgAsk("OK to Save File\nFile must be saved before scenario comparison reports are run."
                    , TMsgDlgType.mtInformation, new SetOf<TMsgDlgBtn>(TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel)
                    , 0, "Save Report") == System.Windows.MessageBoxResult.Cancel)
                    return;
            // When the main form is null no save happens, so the following UnsavedChanges check
            // returns if the project is still dirty.
            SynMainFrmModel.frmSynchroMain?.Save1Click(this, null);
            if (((ICoreProject)FReportWriterNet.project).UnsavedChanges)
                return;
            artInfo = new TMOEReportInfo();
            apprInfo = new TMOEReportInfo();
            intInfo = new TMOEReportInfo();

            // FNumScenarios is the index into FNetMOEs, FStatTracker and the third dimension of
            // FArtMOEs. It advances once per non-empty scenario slot, and the first Guid.Empty
            // ends the list, even if later slots up to MAX_FILES hold ids.
            FNumScenarios = 0;
            // The starting network id is captured because FReportWriterNet is reassigned to every
            // scenario below and has to be restored at the end.
            netId = FReportWriterNet.NetworkID;
            for (var networkIdx = 0; networkIdx <= CommonConstants.MAX_FILES; networkIdx++)
            {
                if (FReportInfo.FReportScenarios[networkIdx] == Guid.Empty)
                    break;
                // Every later call in this iteration runs against the scenario network fetched
                // here, not the network the report was opened on.
                FReportWriterNet = (SynNetwork)((ICoreProject)FReportWriterNet.project).GetNetworkById(FReportInfo.FReportScenarios[networkIdx]);
                // Accumulators are created lazily and cleared each run, so totals from an earlier
                // DoCalcs call never carry over.
                if (FNetMOEs[FNumScenarios] == null)
                    FNetMOEs[FNumScenarios] = new TMOEReportInfo();
                FNetMOEs[FNumScenarios].ClearMOEReportInfo();
                if (FStatTracker[FNumScenarios] == null)
                    FStatTracker[FNumScenarios] = new TStatTracker();
                FStatTracker[FNumScenarios].setInfo(FReportWriterNet, Convert.ToString(FReportInfo.FCurZone));
                // The network is recalculated before its MOEs and natural cycles, so the totals
                // reflect this scenario's own timings.
                FReportWriterNet.RecalculateNetwork(true, true);
                FReportWriterNet.CalcNetMOEs(CommonConstants.ALL_NODES);
                FReportWriterNet.CalcNatCycs(CommonConstants.ALL_NODES);
                SynMainFrmModel.frmSynchroMain.SetStatus("Analyzing Scenario: " + FReportWriterNet.networkScenario.ScenarioName,
                    CommonConstants.TEMP_BLUE_COLOR.ToInt());
                // Clears the arterial accumulators for each report type from rptNet1 to rptFile2
                // in enum order. Each arterial list ends at its first empty name.
                for (tReportType = TReportType.rptNet1; tReportType <= TReportType.rptFile2; ++tReportType)
                {
                    for (arterialIdx = 0; arterialIdx <= CommonConstants.MAX_ARTERIAL; ++arterialIdx)
                    {
                        if (FReportInfo.FArterials[(int)tReportType, arterialIdx] == string.Empty)
                            break;
                        if (FArtMOEs[(int)tReportType, arterialIdx, FNumScenarios] == null)
                            FArtMOEs[(int)tReportType, arterialIdx, FNumScenarios] = new TMOEReportInfo();
                        FArtMOEs[(int)tReportType, arterialIdx, FNumScenarios].ClearMOEReportInfo();
                    }
                }

                // Node ids run from 1 to mMaxNodeId inclusive, and null or non-intersection nodes
                // are skipped. Unsignalized nodes get their HCM calculation before the scope
                // check, so out-of-scope ones are still recalculated.
                for (intersectionIdx = 1; intersectionIdx <= FReportWriterNet.mMaxNodeId; intersectionIdx++)
                {
                    currentNode = FReportWriterNet.NetNode(intersectionIdx);
                    if (!(currentNode?.IsIntersection() == true)) continue;
                    if (currentNode is CoreUnsig)
                        SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)currentNode);
                    // Only intersections inside the current zone or report node selection add to
                    // the totals.
                    if (!FReportWriterNet.IsIntInScope(intersectionIdx, FReportInfo.FCurZone, FReportInfo.FReportNodeId))
                        continue;
                    intInfo.ClearMOEReportInfo();
                    // Approach directions 1 through 9 are tried, and an approach with no adjacent
                    // node contributes nothing.
                    for (directionIdx = 1; directionIdx <= 9; directionIdx++)
                    {
                        if (currentNode.GetAdjacentNodeId(directionIdx) == 0)
                            continue;
                        apprInfo.ClearMOEReportInfo();
                        // Lane group movements run from LN_LEFT_TURN up to byte value 6. A missing
                        // lane group, or one with zero total volume, is skipped. artInfo is handed
                        // to UpdateMoeReportInfo for each lane group and then added into apprInfo.
                        for (curDir = DirectionEnum.LN_LEFT_TURN; (byte)curDir <= 6; ++curDir)
                        {
                            currentLaneGroup = (SynLaneGroup)currentNode.GetLG(directionIdx, curDir);
                            if (currentLaneGroup == null || currentLaneGroup.laneGroupScenario.mLGTotalVolume == 0)
                                continue;
                            currentLaneGroup.UpdateMoeReportInfo(artInfo, false, true);
                            apprInfo.AddMOEReportInfo(artInfo);
                        }

                        // An approach total goes to an arterial only when that report type asks
                        // for arterial detail and NameIsArterial matches the approach name. One
                        // approach can therefore add to several arterials, or to the same arterial
                        // under both report types.
                        for (tReportType = TReportType.rptNet1; tReportType <= TReportType.rptFile2; ++tReportType)
                        {
                            if (!FReportInfo.FMOEReportDetail[(int)tReportType].Contains(TMOEReportDetailEnum.rdArterial))
                                continue;
                            for (arterialIdx = 0; arterialIdx <= CommonConstants.MAX_ARTERIAL; ++arterialIdx)
                            {
                                if (FReportInfo.FArterials[(int)tReportType, arterialIdx] == string.Empty)
                                    break;
                                if (!GrapHelpUnitUnit.NameIsArterial(currentNode.GetApproachName(directionIdx),
                                        FReportInfo.FArterials[(int)tReportType, arterialIdx]))
                                    continue;
                                FArtMOEs[(int)tReportType, arterialIdx, FNumScenarios].AddMOEReportInfo(apprInfo);
                            }
                        }
                        // Intersection totals take every in-scope approach, whether or not it
                        // matched an arterial.
                        intInfo.AddMOEReportInfo(apprInfo);
                    }
                    FNetMOEs[FNumScenarios].AddMOEReportInfo(intInfo);
                }
                FNumScenarios++;
            }
            ((ICoreProject)FReportWriterNet.project).SetActiveNetwork(netId);
            FReportWriterNet = (SynNetwork)((ICoreProject)FReportWriterNet.project).GetNetworkById(netId);
            // Tells later report code that the per-scenario statistics are filled.
            FStatsAvail = true;
            artInfo = null;
            apprInfo = null;
            intInfo = null;
        }

        /// <summary>
        /// Writes one coordination section for the link leaving approachId at nodeId, using the
        /// factors from UpdateApproachCoordFactor. Nothing is written when that result reports no
        /// coordination. FindNextIntersection returns the downstream node and sets its approach id
        /// by ref, and CrossLink on each end's approach supplies the cross street names used in the
        /// title and the cycle rows.
        /// </summary>
        void ReportCoordinationData(int nodeId, int approachId, SetOf<sHereOrThereEnum> thisAndNext)
        {
            CoordFactorInfo coordinationInformation =
                FReportWriterNet.UpdateApproachCoordFactor(nodeId, approachId, thisAndNext);
            if (coordinationInformation.noCoordination)
                return;
            var intersection = FReportWriterNet.NetNode(nodeId);
            int downstreamIntersectionApproachID = 0;
            var downstreamIntersectionID = intersection.FindNextIntersection(approachId, ref downstreamIntersectionApproachID, false);
            var downstreamIntersection = FReportWriterNet.NetNode(downstreamIntersectionID);
            var upstreamIntersectionApproachName = intersection.GetApproachName(approachId);
            int crossAppId = intersection.GetApproach(approachId).CrossLink();
            var upstreamIntersectionCrossApproachName = intersection.GetApproachName(crossAppId);
            crossAppId = downstreamIntersection.GetApproach(downstreamIntersectionApproachID).CrossLink();
            var downstreamIntersectionCrossApproachName = downstreamIntersection.GetApproachName(crossAppId);
            string commentString = string.Empty;

            // Clearing first drops any previous section, so the image holds only this link's
            // table.
            FReportImage.clear();
            FReportImage.title = "Link: " + upstreamIntersectionApproachName + ", " + upstreamIntersectionCrossApproachName
                       + " to " + downstreamIntersectionCrossApproachName;
            FReportImage.NoColumnHeader();
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            FReportImage.AddRowString("Variable\tValue\tComments");
            // Travel time is compared raw against 800 and 40 but printed divided by 10, so a raw
            // 800 prints as 80. Values above 800 say it is too far, values from 41 to 800 say it
            // is okay, and 40 or below say coordination is required.
            if (coordinationInformation.travelTime > 800)
                commentString = "Travel Time too far for coordination";
            else if (coordinationInformation.travelTime > 40)
                commentString = "Travel Time okay For Coordination";
            else
                commentString = "Distance small enough to require coordination";

            FReportImage.AddRowString("Travel Time (s)" + '\t' + GrapHelpUnitUnit.dStr(coordinationInformation.travelTime / 10) + "\t" + commentString);
            FReportImage.AddRowString("CF1" + '\t' + GrapHelpUnitUnit.dStr(coordinationInformation.coordFactor1));

            // storageSpace is a fraction checked against 0.8 and printed as a percent rounded half
            // to even. For example, 0.825 becomes 82.5, which rounds to 82.
            if (coordinationInformation.storageSpace > .8)
                commentString = "Traffic exceeds 80% of storage, coordination needed";
            else
                commentString = "Storage Space is adequate";

            FReportImage.AddRowString("Traffic / Storage Space" + '\t' + GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble((coordinationInformation.storageSpace * 100)), MidpointRounding.ToEven), 2) + "\t" + commentString);
            FReportImage.AddRowString("CF2" + '\t' + GrapHelpUnitUnit.dStr(coordinationInformation.coordFactor2));

            // Proportion bands are below 55, 55 to below 80, and 80 or more.
            if (coordinationInformation.platoonProportion < 55)
                commentString = "Traffic even across cycle, coordination not appropriate";
            else if (coordinationInformation.platoonProportion < 80)
                commentString = "Traffic moderately platooned";
            else
                commentString = "Traffic heavily platooned, coordination is appropriate";

            FReportImage.AddRowString("Proportion of Traffic In Platoon" + '\t' + GrapHelpUnitUnit.formatDecL(coordinationInformation.platoonProportion, 2) + "\t" + commentString);
            FReportImage.AddRowString("Ap, platoon adjustment" + '\t' + GrapHelpUnitUnit.dStr(coordinationInformation.platoonAdjustment));

            // Volume bands are below 500, 500 to below 1000, and 1000 or more vehicles per hour.
            if (coordinationInformation.mainStreetVolume < 500)
                commentString = "Low Volumes, coordination is lower priority";
            else if (coordinationInformation.mainStreetVolume < 1000)
                commentString = "Moderate Volumes";
            else
                commentString = "High Volumes, coordination is high priority";

            FReportImage.AddRowString("Main Street Volume (vph)" + '\t' + GrapHelpUnitUnit.dStr(coordinationInformation.mainStreetVolume) + "\t" + commentString);
            FReportImage.AddRowString("Av, volume adjustment" + '\t' + GrapHelpUnitUnit.dStr(coordinationInformation.volumeAdjustment));

            // The comment is reset to empty below 200, so the volume comment does not carry into
            // the Cycle Length Increase row. The cycle length rows in between print no comment at
            // all.
            if (coordinationInformation.cycleLengthIncrease >= 400)
                commentString = "Large increase in cycle length";
            else if (coordinationInformation.cycleLengthIncrease >= 200)
                commentString = "Moderate increase in cycle length";
            else
                commentString = string.Empty;

            FReportImage.AddRowString("Cycle Length" + '\t' + GrapHelpUnitUnit.formatDec10(coordinationInformation.cycleLength1) + "\tat " + upstreamIntersectionCrossApproachName);
            FReportImage.AddRowString("Cycle Length" + '\t' + GrapHelpUnitUnit.formatDec10(coordinationInformation.cycleLength2) + "\tat " + downstreamIntersectionCrossApproachName);
            FReportImage.AddRowString("Combined Cycle Length" + '\t' + GrapHelpUnitUnit.formatDec10(coordinationInformation.combinedCycleLength));
            FReportImage.AddRowString("Cycle Length Increase" + '\t' + GrapHelpUnitUnit.formatDec10(coordinationInformation.cycleLengthIncrease) + "\t" + commentString);
            FReportImage.AddRowString("Ac, Cycle Adjustment" + '\t' + GrapHelpUnitUnit.dStr(coordinationInformation.cycleAdjustment));

            // The bands are inclusive at the top, so exactly 30 is "definitely not", 50 is
            // "probably not" and 70 is "probably".
            if (coordinationInformation.coordinatabilityFactor <= 30)
                commentString = "Coordination definitely not recommended";
            else if (coordinationInformation.coordinatabilityFactor <= 50)
                commentString = "Coordination probably not recommended";
            else if (coordinationInformation.coordinatabilityFactor <= 70)
                commentString = "Coordination probably recommended";
            else
                commentString = "Coordination definitely recommended";

            FReportImage.AddRowString("CF, Coordinatability Factor" + '\t' + GrapHelpUnitUnit.dStr(coordinationInformation.coordinatabilityFactor) + '\t' + commentString);
        }

        /// <summary>
        /// A non-empty roundabout result is treated as an error message. It is rendered as its own
        /// row without clearing the image first, and true is returned so the caller can skip the
        /// normal output. An empty string leaves the image untouched and returns false.
        /// </summary>
        bool IsRoundaboutInvalid(string roundaboutResult)
        {
            if (roundaboutResult != string.Empty)
            {
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(roundaboutResult);
                FReportImage.Render(FPrintContext, FReportInfo);
                return true;
            }
            return false;
        }
    }
}

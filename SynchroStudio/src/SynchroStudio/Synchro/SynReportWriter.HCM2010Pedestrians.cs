/*
 * Builds the HCM 2010 pedestrian report for a signalized intersection and renders it into the
 * report image. The work is wrapped in an action that is handed to RunOnMainThread, and it uses
 * the shared writer state FReportImage, FPrintContext and FReportInfo. The action first runs the
 * pedestrian calculation for the signal. It then writes a label column whose rows depend on the
 * enabled report rows, sets up one data column per approach, and fills each column with values in
 * the same order and under the same row checks. Finally it renders. Non-signal nodes and failed
 * calculations stop the action before anything is rendered.
 */
#region Using directives

using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

#endregion

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Sets up the per-intersection report action and runs it through RunOnMainThread. The page
        /// title comes from oCNode, while the data comes from the node passed into the action.
        /// </summary>
        private void DoCreateReportHCM2010Ped(CoreNode oCNode)
        {
            Action<CoreIntersection> action = node =>
            {
                // These locals are overwritten before they are read. approachId and the crosswalk,
                // waiting-area and corner locals are reassigned for every column in the loop.
                int approachId = 0;
                int column = 0;
                string lengthUnit = string.Empty;
                string areaUnit = string.Empty;
                string speedUnit = string.Empty;
                int decimals = 0;
                // Holds the pedestrian calculation for the signal. Every value printed below is
                // read from its mCrosswalks results.
                HCM2010_SignalPed i = new HCM2010_SignalPed();
                HCM2010_Signal_Crosswalk j = default(HCM2010_Signal_Crosswalk);
                HCM2010_Signal_CrosswalkWaitingArea waitingArea = default(HCM2010_Signal_CrosswalkWaitingArea);
                HCM2010_Signal_Corner corner = default(HCM2010_Signal_Corner);

                // Clears the image before the type check, so an early return leaves an empty image
                // and skips the Render call at the end.
                FReportImage.clear();
                // Only CoreSignal nodes are reported. For any other intersection type the action
                // returns, so no report is drawn.
                if (!(node is CoreSignal signal))
                    return;

                i = new HCM2010_SignalPed();
                // The calculation must succeed before any title or rows are written. A false
                // result ends the action, which leaves the image cleared and unrendered.
                if (!i.CalculateHCMPed(signal))
                    return;

                FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                // Picks unit labels and the decimal count used for length rows. Metric lengths get
                // 2 decimals and imperial lengths get 1. Area, speed and the scaled rows use fixed
                // counts instead.
                if (NetManagerHelper.gNetManager.NetIsMetric())
                {
                    lengthUnit = "(m)";
                    areaUnit = "(sq.m)";
                    speedUnit = "(km/h)";
                    decimals = 2;
                }
                else
                {
                    lengthUnit = "(ft)";
                    areaUnit = "(sq.ft)";
                    speedUnit = "(mph)";
                    decimals = 1;
                }

                // The image's own title is emptied, while the report heading goes to the print
                // context.
                FReportImage.title = string.Empty;
                FPrintContext.SetTitle("HCM 2010 Signals-Pedestrians");

                // First Column Rows
                FReportImage.AddRowString("Approach");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCrosswalkLength))
                    FReportImage.AddRowString("Crosswalk Length " + lengthUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCrosswalkWidth))
                    FReportImage.AddRowString("Crosswalk Width " + lengthUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedTotalLanesCrossed))
                    FReportImage.AddRowString("Total Number of Lanes Crossed");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightTurnIslands))
                    FReportImage.AddRowString("Number of Right-Turn Islands");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedControlType))
                    FReportImage.AddRowString("Type of Control");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedSignalPhase))
                    FReportImage.AddRowString("Corresponding Signal Phase");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedEffectiveWalkTime))
                    FReportImage.AddRowString("Effective Walk Time (s)");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightCornerSizeA))
                    FReportImage.AddRowString("Right Corner Size A " + lengthUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightCornerSizeB))
                    FReportImage.AddRowString("Right Corner Size B " + lengthUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightCornerCurbRadius))
                    FReportImage.AddRowString("Right Corner Curb Radius " + lengthUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightCornerTotalArea))
                    FReportImage.AddRowString("Right Corner Total Area " + areaUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedLeftRightFlowRate))
                    FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightLeftFlowRate))
                    FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedSidewalkFlowRate))
                    FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedPermLeftFlowInWalk))
                    FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedPermRightFlowInWalk))
                    FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRTORFlowInWalk))
                    FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010Ped85thPercentileSpeed))
                    FReportImage.AddRowString("85th percentile speed " + speedUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCornerAreaPerPed))
                    FReportImage.AddRowString("Right Corner Area per Ped " + areaUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCornerQualityOfService))
                    FReportImage.AddRowString("Right Corner Quality of Service");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCirculationArea))
                    FReportImage.AddRowString("Ped. Circulation Area " + areaUnit);
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCirculationCode))
                    FReportImage.AddRowString("Crosswalk Circulation Code");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedDelay))
                    FReportImage.AddRowString("Pedestrian Delay (s/p)");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedComplianceCode))
                    FReportImage.AddRowString("Pedestrian Compliance Code");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCrosswalkScore))
                    FReportImage.AddRowString("Pedestrian Crosswalk Score");
                if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCrosswalkLOS))
                    FReportImage.AddRowString("Pedestrian Crosswalk LOS");

                // Closes the label column before the data columns are set up. The loop below needs
                // the column count and the per-column approach ids, so DoReportSetupColumns must
                // run first.
                FReportImage.SetSectionBottom();
                FReportImage.FinishFirstColumn();
                FReportImage.AddTabs6();
                DoReportSetupColumns(SubReportType.prHCM2010PedSignals, default(SetOf<TReportOptionsEnum>), node);

                // A failure while filling any column is caught below and raised as a warning.
                // Rendering still happens afterwards with whatever rows were already added.
                try
                {
                    // Walks columns 0 to mReportImageColNum - 1. When the count is zero, only the
                    // label column is rendered.
                    for (column = 0; column <= FReportImage.mReportImageColNum - 1; column++)
                    {
                        // Each column restarts at the first row so its values line up with the
                        // labels added earlier.
                        FReportImage.StartColumn();
                        FReportImage.SetCurFirstRow();
                        // The approach id is used directly as the key into mCrosswalks, but as id
                        // - 1 into the label table. For example, id 3 reads mCrosswalks[3] and
                        // APPROACH_WORLD_POINT_LABELS[2].
                        approachId = FReportImage.mReportColumnAppId[column];
                        j = i.mCrosswalks[approachId];

                        // This top cell matches the always-present "Approach" label and is added
                        // without a row check.
                        FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1]);
                        // Length passes through OverridableToInt before printing, while width on
                        // the next row is passed to AddRowInteger unconverted. Both use the
                        // unit-dependent decimal count.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCrosswalkLength))
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(j.mCrosswalkLength), decimals);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCrosswalkWidth))
                            FReportImage.AddRowInteger(j.mCrosswalkWidth, decimals);
                        // Lane and island counts are printed with 0 decimals.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedTotalLanesCrossed))
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(j.mCrossVehLanesNumber), 0);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightTurnIslands))
                            FReportImage.AddRowInteger(j.mRTIslandsNumber, 0);
                        // The control type value indexes HCM_PED_CONTROL_STRINGS, so it has to be
                        // a valid index into that table.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedControlType))
                            FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[j.mCrosswalkControlType]);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedSignalPhase))
                            FReportImage.AddRowInteger(j.mCrosswalkPhase, 0);
                        // Effective walk time always uses 1 decimal, whatever the unit system.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedEffectiveWalkTime))
                            FReportImage.AddRowInteger(j.mEffectiveWalkTime, 1);

                        // The right corner supplies the next four rows. Size A, size B and radius
                        // follow the unit-dependent decimal count, while total area is converted
                        // with OverridableToInt and always uses 2.
                        corner = (HCM2010_Signal_Corner)j.mRightCorner;
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightCornerSizeA))
                            FReportImage.AddRowInteger(corner.mCornerSizeA, decimals);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightCornerSizeB))
                            FReportImage.AddRowInteger(corner.mCornerSizeB, decimals);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightCornerCurbRadius))
                            FReportImage.AddRowInteger(corner.mCornerRadius, decimals);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightCornerTotalArea))
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea), 2);

                        // Waiting area 0 supplies the left-to-right flow row. Waiting area 1 below
                        // supplies the right-to-left row, so the two indexes must stay paired with
                        // those labels.
                        waitingArea = j.mWaitingAreas[0];
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedLeftRightFlowRate))
                            FReportImage.AddRowInteger(waitingArea.mLeavingPedFlow, 0);

                        waitingArea = j.mWaitingAreas[1];
                        // Re-reads the same right corner as before, here for the sidewalk flow and
                        // the corner service rows.
                        corner = (HCM2010_Signal_Corner)j.mRightCorner;
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRightLeftFlowRate))
                            FReportImage.AddRowInteger(waitingArea.mLeavingPedFlow, 0);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedSidewalkFlowRate))
                            FReportImage.AddRowInteger(corner.mSidewalkPedFlow, 0);
                        // The three vehicle flows in walk come straight from the crosswalk fields,
                        // with 0 decimals.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedPermLeftFlowInWalk))
                            FReportImage.AddRowInteger(j.mWalkExitPermLTurnVehFlow, 0);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedPermRightFlowInWalk))
                            FReportImage.AddRowInteger(j.mWalkExitPermRTurnVehFlow, 0);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedRTORFlowInWalk))
                            FReportImage.AddRowInteger(j.mWalkEnterRTORVehFlow, 0);
                        // The 85th percentile speed is converted with OverridableToInt and shown
                        // with 0 decimals in km/h or mph, as chosen above.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010Ped85thPercentileSpeed))
                            FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(j.mVeh85thPercentileSpeed), 0);
                        // Area per pedestrian is scaled by ten, rounded with ties away from zero,
                        // and paired with 1, the same digit count used in the scaling. For
                        // example, 12.46 becomes 124.6 and then 125, and 2.25 becomes 22.5 and
                        // then 23.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCornerAreaPerPed))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(corner.mCornerCirculationAreaPerPed * 10f), MidpointRounding.AwayFromZero), 1);
                        // Quality of service, circulation code, compliance code and LOS are
                        // printed through ToString rather than as numbers.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCornerQualityOfService))
                            FReportImage.AddRowString(corner.mCornerQualityOfService.ToString());
                        // Circulation area uses the same times-ten rounding as the corner area per
                        // pedestrian.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCirculationArea))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(j.mPedCirculationArea * 10f), MidpointRounding.AwayFromZero), 1);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCirculationCode))
                            FReportImage.AddRowString(j.mPedCirculationAreaCode.ToString());
                        // Delay uses the same times-ten scaling. For example, 23.46 s/p becomes
                        // 234.6, which rounds to 235 and is paired with 1.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedDelay))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(j.mPedestrianDelay * 10f), MidpointRounding.AwayFromZero), 1);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedComplianceCode))
                            FReportImage.AddRowString(j.mPedestrianComplianceCode.ToString());
                        // The crosswalk score is scaled by one hundred and paired with 2. For
                        // example, 2.347 becomes 234.7, which rounds to 235.
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCrosswalkScore))
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(j.mPedestrianCrosswalkScore * 100f), MidpointRounding.AwayFromZero), 2);
                        if (FReportInfo.IncludedReports[ReportType.ciOutput][SubReportType.prHCM2010PedSignals].ReportRows.Contains(ReportRowType.ciHCM2010PedCrosswalkLOS))
                            FReportImage.AddRowString(j.mPedestrianCrosswalkLOS.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Raises the caught message as a warning-level exception with this method's
                    // context string. Execution then continues to Render, so a partial table can
                    // still be drawn.
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynTReportWriter.DoCreateReportHCM2010Ped", TExceptionLevel.elWarning, "Main");
                }
                // Renders once, after all columns, using the print context titles set above and
                // the report info.
                FReportImage.Render(FPrintContext, FReportInfo);
                // Drops the reference to the calculation object once the image has been rendered.
                i = null;
            };

            // All of the report building above runs inside this action, which is passed to
            // RunOnMainThread.
            RunOnMainThread(action);
        }
    }
}

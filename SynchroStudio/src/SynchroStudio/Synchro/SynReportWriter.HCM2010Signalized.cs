/*
 * Builds the HCM 2010 signalized intersection summary report for one signal node. It first runs
 * the HCM 2010 computation on the signal. If that returns an error text, it renders only the
 * message. Otherwise it fills the report image reached through ya in three stacked sections: a
 * movement table with one column per movement chosen by column setup, a timer table with one
 * column per phase 1 to 8, and an intersection summary with optional notes. Each section writes a
 * label column first, then value columns whose rows must follow the labels in the same order and
 * under the same row-inclusion checks. Finally the image is bound to the node and its time plan
 * and rendered.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter: ISynReportWriter
    {
      private sealed partial class ak
      {
      /// <summary>
      /// Every value shown is read from signal.mHCM2010 after the computation has run, so nothing
      /// that reads it may move above PerformHCM2010Computation. The set of rows comes from the
      /// ReportRows list of the intersection-summary subreport. The same Contains check appears
      /// once for a label and again in each value column. Adding or removing a row means changing
      /// both places together, or the values slide out of line with their labels.
      /// </summary>
      internal void DoReportSignalHCM2010(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
      {
        // Locals are declared once and reused for every column, timer and phase, and nothing
        // resets them between passes. Any code that reads one must set it earlier in the same
        // pass.
        string errorMessage = string.Empty;
        int columnCount = 0;
        int appId = 0;
        DirectionEnum direction = default(DirectionEnum);
        DirectionEnum rightShareDirection = default(DirectionEnum);
        DirectionEnum leftShareDirection = default(DirectionEnum);
        DirectionEnum primeDirection = default(DirectionEnum);
        int columnIndex = 0;
        int nema = 0;
        int primeNema = 0;
        SynchroStudioCore.Synchro.SynApproach approach;
        string laneConfig = string.Empty;
        float approachDelay = 0f;
        int approachNema = 0;
        int timerIndex = 0;
        int movementIndex = 0;
        SynchroStudioCore.Synchro.SynSignal signal;
        SynchroStudioCore.Synchro.SynLaneGroup laneGroup;
        double platoonRatio = 0.0;
        double backOfQueue = 0.0;
        int queuePercentile = 0;
        int phase = 0;
        int timer = 0;
        long capacity = 0L;

        // Clearing happens before the type check, so a node that is not a signal leaves an empty
        // image behind, because that path returns before Render.
        ya.FReportImage.clear();

        // Only signal nodes carry the HCM 2010 data read below. Any other node ends the report
        // here and nothing is rendered.
        if (!(node is SynchroStudioCore.Synchro.SynSignal))
        {
          return;
        }

        // The secondary title is set before the computation, so the error path below keeps it as
        // well.
        ya.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
        signal = (SynchroStudioCore.Synchro.SynSignal) node;
        // The computation receives the signal by reference with the flag true and returns an error
        // text. Only string.Empty counts as success.
        errorMessage = SynchroStudio.Synchro.Models.HCMSignalizedComputation.PerformHCM2010Computation(ref signal, true);

        // On failure the report keeps the normal main title but drops the column header. It shows
        // the message as its single row and renders at once, so no table is built from the results
        // of a computation that reported an error.
        if (errorMessage != string.Empty)
        {
          ya.FReportImage.title = string.Empty;
          ya.FPrintContext.SetTitle("HCM 2010 Signalized Intersection Summary");
          ya.FReportImage.NoColumnHeader();
          ya.FReportImage.AddRowString(errorMessage);
          ya.FReportImage.Render(
            ya.FPrintContext,
            ya.FReportInfo);
          return;
        }

        // Runs only on the success path, after the computation and before the first result is read
        // for display.
        signal.CalcHCMDelay();

        ya.FReportImage.title = string.Empty;
        ya.FPrintContext.SetTitle("HCM 2010 Signalized Intersection Summary");
        // Row labels form the first column. 'Movement' is always present and is the row that each
        // value column fills with its movement name.
        ya.FReportImage.AddRowString("Movement");
        ya.FReportImage.bDoColumnPic = true;
        // UsedRows is read right after the Movement row, so laneConfigRow holds the index at which
        // the Lane Configurations row starts. It is set together with bDoColumnPic.
        ya.FReportImage.laneConfigRow = ya.FReportImage.UsedRows();

        // Each optional label is added only when its row type is in the subreport's ReportRows.
        // The value columns repeat these exact checks in this exact order, so a row left out here
        // must also be left out there.
        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.LaneConfigTop))
        {
          ya.FReportImage.AddRowString("Lane Configurations");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.TrafficVolume))
        {
          ya.FReportImage.AddRowString("Traffic Volume (veh/h)");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.FutureTrafficVolume))
        {
          ya.FReportImage.AddRowString("Future Volume (veh/h)");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_NumberOfMovement))
        {
          ya.FReportImage.AddRowString("Number");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_InitialQueuePerLane))
        {
          ya.FReportImage.AddRowString("Initial Q (Qb), veh");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_PedBikeAdjacentParkingLaneAdjustmentFactor))
        {
          ya.FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_ParkingAdjustmentFactor))
        {
          ya.FReportImage.AddRowString("Parking Bus, Adj");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_AdjustedLaneGroupSaturationFlow))
        {
          ya.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_AdjustedFlowRate))
        {
          ya.FReportImage.AddRowString("Adj Flow Rate, veh/h");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_NumberOfLanes))
        {
          ya.FReportImage.AddRowString("Adj No. of Lanes");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.PeakHourFactor))
        {
          ya.FReportImage.AddRowString("Peak Hour Factor");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_PercentHeavyVehicles))
        {
          ya.FReportImage.AddRowString("Percent Heavy Veh, %");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_Capacity))
        {
          ya.FReportImage.AddRowString("Cap, veh/h");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_LaneGroupArrivalOnGreen))
        {
          ya.FReportImage.AddRowString("Arrive On Green");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_SatFlow))
        {
          ya.FReportImage.AddRowString("Sat Flow, veh/h");
        }

        // The standard row format is applied at the current row, between the per-movement input
        // rows and the per-timer group rows. The value columns add no formats of their own, so
        // this break lines up across all columns.
        ya.FReportImage.AddCurRowFormat(TLineFormat.StdRow);

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_CurrentPhaseUthroughVolume))
        {
          ya.FReportImage.AddRowString("Grp Volume(v), veh/h");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_CurrentPhaseUthroughSatFlow))
        {
          ya.FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.VehcileQueueServeTime))
        {
          ya.FReportImage.AddRowString("Q Serve(g_s), s");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.CycleQueueClear))
        {
          ya.FReportImage.AddRowString("Cycle Q Clear(g_c), s");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_PortionInLane))
        {
          ya.FReportImage.AddRowString("Prop In Lane");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_LaneGroupCapacity))
        {
          ya.FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_LaneGroupVolumeToCapacityRatio))
        {
          ya.FReportImage.AddRowString("V/C Ratio(X)");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.CapacityAdjustedForQueueBlockingInDownstreamLane))
        {
          ya.FReportImage.AddRowString("Avail Cap(c_a), veh/h");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.PlatoonRatio))
        {
          ya.FReportImage.AddRowString("HCM Platoon Ratio");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.LaneGroupUpstreamFilter))
        {
          ya.FReportImage.AddRowString("Upstream Filter(I)");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.UniformDelay))
        {
          ya.FReportImage.AddRowString("Uniform Delay (d), s/veh");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.IncrDelay))
        {
          ya.FReportImage.AddRowString("Incr Delay (d2), s/veh");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_InitialQueueDelay))
        {
          ya.FReportImage.AddRowString("Initial Q Delay(d3),s/veh");
        }

        // The percentile is read from the network that owns the signal and only shapes the label
        // text. For example, 95 gives '%ile BackOfQ(95%),veh/ln'. The back-of-queue value itself
        // is computed from the queue arrays in the column loop.
        queuePercentile =
          ((CoreNetwork) ((SynNetwork) ((CoreNode) signal).GetNodeNet())).GetQueueLengthPercentile();

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_PercentileBackOfQueue))
        {
          ya.FReportImage.AddRowString(
            "%ile BackOfQ(" + Convert.ToString(queuePercentile) + "%),veh/ln");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.LaneGroupAverageDelay))
        {
          ya.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.LaneGroupLOS))
        {
          ya.FReportImage.AddRowString("LnGrp LOS");
        }

        // This is the second format break. It comes before the approach-level rows, which only the
        // prime column of each approach fills with values.
        ya.FReportImage.AddCurRowFormat(TLineFormat.StdRow);

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_IntApproachVolume))
        {
          ya.FReportImage.AddRowString("Approach Vol, veh/h");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.OneApproachAvrDelay))
        {
          ya.FReportImage.AddRowString("Approach Delay, s/veh");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_IntApproachCriticalLOS))
        {
          ya.FReportImage.AddRowString("Approach LOS");
        }

        // Closing the section and the first column fixes the label rows. Each value column then
        // starts at the first row and walks down the same list.
        ya.FReportImage.SetSectionBottom();
        ya.FReportImage.FinishFirstColumn();
        // The options passed to column setup hold only SigniticantMovementsOnly, so columns are
        // created just for the movements that option selects.
        SetOf<TReportOptionsEnum> reportOptions = default(SetOf<TReportOptionsEnum>);
        reportOptions.Add(TReportOptionsEnum.SigniticantMovementsOnly);
        ya.DoReportSetupColumns(
          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18,
          reportOptions,
          signal);
        // Column setup fills mReportColumnAppId and mReportColumnDir for each column. columnCount
        // is read after setup, so the loop below covers exactly those columns.
        columnCount = ya.FReportImage.mReportImageColNum;
        // Footnotes and the project-wide overridden flag are reset before any value is written, so
        // this report starts with none set.
        ya.FFootNotes = new SetOf<TFootNotesEnum>();
        SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

        // Each pass writes one movement column from top to bottom. A column whose approach and
        // direction have no lane group gets no rows at all. A column whose movement maps to no
        // phase gets only the movement name and the lane, volume and future volume rows.
        for (columnIndex = 0; columnIndex <= columnCount - 1; columnIndex++)
        {
          // StartColumn followed by SetCurFirstRow puts writing back at the section's first row
          // for the new column.
          ya.FReportImage.StartColumn();
          ya.FReportImage.SetCurFirstRow();
          appId = ya.FReportImage.mReportColumnAppId[columnIndex];
          direction = ya.FReportImage.mReportColumnDir[columnIndex];
          // The lane group is looked up by the approach id and direction stored for this column
          // during setup. A null result skips the whole column.
          laneGroup = (SynchroStudioCore.Synchro.SynLaneGroup) ((CoreNode) signal).GetLG(appId, direction);

          if (laneGroup != null)
          {
            // The movement name built from approach id and direction fills the row under the
            // 'Movement' label.
            ya.FReportImage.AddRowString(
              GrapHelpUnitUnit.MovementStr(
                appId,
                direction));
            approach = laneGroup.SLaneGroupSApproach();
            // Lane configuration starts as the lane count in text. It gains '<' when the left
            // share direction is set and that lane group is marked shared by settings, and '>' on
            // the same test for the right. For example, two lanes shared on both sides print as
            // '<2>', and shared only on the left as '<2'.
            laneConfig = GrapHelpUnitUnit.dStr(
              (int) ((CoreLaneGroup) laneGroup).mLaneGroupLanesNumber);
            ((CoreApproach) laneGroup.SLaneGroupSApproach()).GetShareDirections(
              direction,
              ref rightShareDirection,
              ref leftShareDirection);
            // The share direction is compared with zero first, so lngrps is only indexed with a
            // non-zero direction. The byte cast turns the direction into that index.
            if ((byte) leftShareDirection != (byte) 0 &&
                ((CoreApproach) approach).lngrps[(int) (byte) leftShareDirection].mIsSharedBySettings)
            {
              laneConfig = "<" + laneConfig;
            }

            if ((byte) rightShareDirection != (byte) 0 &&
                ((CoreApproach) approach).lngrps[(int) (byte) rightShareDirection].mIsSharedBySettings)
            {
              laneConfig += ">";
            }

            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                  SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                  .ReportRows.Contains(ReportRowType.LaneConfigTop))
            {
              ya.FReportImage.AddRowString(laneConfig);
            }

            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                  SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                  .ReportRows.Contains(ReportRowType.TrafficVolume))
            {
              // This is the scenario's lane group volume as entered, cast to int. It is not the
              // adjusted flow rate shown further down.
              ya.FReportImage.AddRowInteger(
                (int) ((CoreLaneGroup) laneGroup).laneGroupScenario.mLaneGroupVolume, 0);
            }

            if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                  SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                  .ReportRows.Contains(ReportRowType.FutureTrafficVolume))
            {
              // Future volume comes from the TIA integration helper for this lane group and is
              // written as a whole number.
              ya.FReportImage.AddRowInteger(
                SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup) laneGroup), 0);
            }

            // The approach and direction map to a phase number. Zero means no phase, and then
            // every remaining row of this column is skipped, including the approach rows.
            nema = ((HCM_SignalBase) signal.mHCM2010).ApproachMovementToNema(appId, direction);
            if (nema != 0)
            {
              // primeNema is the phase of the approach's prime direction and decides which column
              // of the approach carries the approach rows. approachNema is the phase of the
              // approach's through movement and is the index the approach values are read from.
              primeDirection = ((CoreApproach) approach).FindPrimeDirection();
              primeNema = ((HCM_SignalBase) signal.mHCM2010).ApproachMovementToNema(appId, primeDirection);
              approachNema = ((HCM_SignalBase) signal.mHCM2010).ApproachMovementToNema(appId,
                DirectionEnum.Thru);

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_NumberOfMovement))
              {
                ya.FReportImage.AddRowInteger(nema, 0);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(
                      ReportRowType.HCM2010_InitialQueuePerLane))
              {
                // Every HCM result array in this method is read with first index 1; the
                // per-movement arrays here take the phase as second index. The initial queue is
                // rounded half away from zero, so 2.5 prints as 3 rather than the banker's 2.
                ya.FReportImage.AddRowInteger(
                  (int) System.Math.Round(
                    Convert.ToDouble(((HCM_SignalBase) signal.mHCM2010)
                      .IntInitialQueN[1, nema]),
                    MidpointRounding.AwayFromZero), 0);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(
                      ReportRowType.HCM2010_PedBikeAdjacentParkingLaneAdjustmentFactor))
              {
                // Phases 2, 4, 6 and 8 show a blank cell for this factor, and every other phase
                // shows IntPedBikeSatFlowAdjN to two decimals. Both branches add exactly one row,
                // so the column stays aligned.
                switch (nema)
                {
                  case 2:
                  case 4:
                  case 6:
                  case 8:
                    ya.FReportImage.AddRowString(string.Empty);
                    break;
                  default:
                    ya.FReportImage.AddRowFloat(
                      ((HCM_SignalBase) signal.mHCM2010)
                      .IntPedBikeSatFlowAdjN[1, nema], 2);
                    break;
                }
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(
                      ReportRowType.HCM2010_ParkingAdjustmentFactor))
              {
                ya.FReportImage.AddRowFloat(
                  ((HCM_SignalBase) signal.mHCM2010)
                  .IntParkBusSatFlowAdjN[1, nema], 2);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(
                      ReportRowType.HCM2010_AdjustedLaneGroupSaturationFlow))
              {
                // Saturation flow is rounded half away from zero before the int cast. For example,
                // 1710.5 prints as 1711.
                ya.FReportImage.AddRowInteger(
                  (int) System.Math.Round(
                    (double) ((HCM_SignalBase) signal.mHCM2010)
                    .IntSatFlowN[1, nema],
                    MidpointRounding.AwayFromZero), 0);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_AdjustedFlowRate))
              {
                // The adjusted flow rate goes through AddRowFloat with zero decimals rather than
                // through an integer row.
                ya.FReportImage.AddRowFloat((double) ((HCM_SignalBase) signal.mHCM2010)
                  .IntVolumeN[1, nema], 0);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_NumberOfLanes))
              {
                ya.FReportImage.AddRowInteger(((HCM_SignalBase) signal.mHCM2010)
                  .IntLanesN[1, nema], 0);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.PeakHourFactor))
              {
                // Peak hour factor is stored as a percentage and divided by 100, so 92 prints as
                // 0.92.
                ya.FReportImage.AddRowFloat(
                  (double) ((CoreLaneGroup) laneGroup).laneGroupScenario.mPeakHourFactor / 100.0, 2);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(
                      ReportRowType.HCM2010_PercentHeavyVehicles))
              {
                ya.FReportImage.AddRowFloat(((HCM_SignalBase) signal.mHCM2010)
                  .IntPctHeavyVehN[1, nema], 0);
              }

              // Capacity is rounded half away from zero, then capped at HCM2010_MAX_CAPACITY
              // before display, so any larger computed value prints as the cap. It is held as a
              // long and cast to int when written.
              capacity = (int) System.Math.Round(
                (double) ((HCM_SignalBase) signal.mHCM2010)
                .IntCapacityN[1, nema], MidpointRounding.AwayFromZero);

              if (capacity > CommonConstants.HCM2010_MAX_CAPACITY)
              {
                capacity = CommonConstants.HCM2010_MAX_CAPACITY;
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_Capacity))
              {
                ya.FReportImage.AddRowInteger((int) capacity, 0);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(
                      ReportRowType.HCM2010_LaneGroupArrivalOnGreen))
              {
                ya.FReportImage.AddRowFloat(((HCM_SignalBase) signal.mHCM2010)
                  .IntPortionOnGreenN[1, nema], 2);
              }

              // The Sat Flow row is filled by scanning timer slots 0 to 8 and movement slots 1 to
              // 3 for entries assigned to this phase. Each match adds one row, so a phase found in
              // no slot leaves this cell empty.
              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_SatFlow))
              {
                for (timerIndex = 0;
                     timerIndex <= 8;
                     timerIndex++)
                {
                  for (movementIndex = 1;
                       movementIndex <= 3;
                       movementIndex++)
                  {
                    if (((HCM_SignalBase)signal.mHCM2010)
                      .TimerPhaseAssign[1, timerIndex, movementIndex] == nema)
                    {
                      ya.FReportImage.AddRowFloat(((HCM_SignalBase) signal.mHCM2010)
                        .TimerMvmtSatFlow[1, timerIndex, movementIndex], 0);
                    }
                  }
                }
              }

              // The same slot scan drives the whole per-timer group block. Its rows come from the
              // Timer arrays, indexed by the matching timer and movement slot rather than by phase
              // number.
              for (timerIndex = 0;
                   timerIndex <= 8;
                   timerIndex++)
              {
                for (movementIndex = 1;
                     movementIndex <= 3;
                     movementIndex++)
                {
                  if (((HCM_SignalBase)signal.mHCM2010)
                    .TimerPhaseAssign[1, timerIndex, movementIndex] == nema)
                  {
                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(
                            ReportRowType.HCM2010_CurrentPhaseUthroughVolume))
                    {
                      ya.FReportImage.AddRowFloat(
                        ((HCM_SignalBase) signal.mHCM2010)
                        .TimerGroupVolume[1, timerIndex, movementIndex], 0);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(
                            ReportRowType.HCM2010_CurrentPhaseUthroughSatFlow))
                    {
                      ya.FReportImage.AddRowFloat(
                        ((HCM_SignalBase) signal.mHCM2010)
                        .TimerGroupSatFlow[1, timerIndex, movementIndex], 0);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(
                            ReportRowType.VehcileQueueServeTime))
                    {
                      ya.FReportImage.AddRowFloat(
                        (double) ((HCM_SignalBase) signal.mHCM2010)
                        .TimerQueServeTime[1, timerIndex, movementIndex], 1);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(ReportRowType.CycleQueueClear))
                    {
                      ya.FReportImage.AddRowFloat(
                        (double) ((HCM_SignalBase) signal.mHCM2010)
                        .TimerQueClearTime[1, timerIndex, movementIndex], 1);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(
                            ReportRowType.HCM2010_PortionInLane))
                    {
                      // Proportion in lane depends on the slot position. Slot 1 shows
                      // TimerPortionLeftsInsideLane for the timer, slot 3 shows
                      // TimerPortionRightsOutsideLane, and slot 2 shows a blank. Exactly one row
                      // is added in every case.
                      switch (movementIndex)
                      {
                        case 1:
                          ya.FReportImage.AddRowFloat(
                            ((HCM_SignalBase) signal.mHCM2010)
                            .TimerPortionLeftsInsideLane[1, timerIndex], 2);
                          break;
                        case 3:
                          ya.FReportImage.AddRowFloat(
                            (double) ((HCM_SignalBase) signal.mHCM2010)
                            .TimerPortionRightsOutsideLane[1, timerIndex], 2);
                          break;
                        default:
                          ya.FReportImage.AddRowString(string.Empty);
                          break;
                      }
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(
                            ReportRowType.HCM2010_LaneGroupCapacity))
                    {
                      ya.FReportImage.AddRowFloat(((HCM_SignalBase) signal.mHCM2010)
                        .TimerGroupCapacity[1, timerIndex, movementIndex], 0);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(
                            ReportRowType.HCM2010_LaneGroupVolumeToCapacityRatio))
                    {
                      // The v/c ratio comes from the TimerVolumeToCapacity method rather than an
                      // array. The same call is made again for the LOS row below.
                      ya.FReportImage.AddRowFloat(
                        (double) ((HCM_SignalBase) signal.mHCM2010)
                        .TimerVolumeToCapacity(timerIndex, movementIndex), 2);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(
                            ReportRowType.CapacityAdjustedForQueueBlockingInDownstreamLane))
                    {
                      ya.FReportImage.AddRowFloat(
                        ((HCM_SignalBase) signal.mHCM2010)
                        .TimerGroupAvailCapacity[1, timerIndex, movementIndex], 0);
                    }

                    // Platoon ratio is looked up by the lane group's local index in the project's
                    // HCM 2010 node data, not by timer slot.
                    platoonRatio = ((HCM_SignalBase) signal.mHCM2010).GetMovementPlatoonRatio(
                      HCM2010_SignalSupportParseData.GetCurrentLocalIndex(
                        SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData,
                        signal, (CoreLaneGroup) laneGroup));

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(ReportRowType.PlatoonRatio))
                    {
                      // Adding 0.5 before Floor rounds to two decimals with halves going up. For
                      // example, 0.994 gives floor(99.9)/100 = 0.99, and 1.125 gives
                      // floor(113.0)/100 = 1.13.
                      ya.FReportImage.AddRowFloat(
                        System.Math.Floor(0.5 + platoonRatio * 100.0) / 100.0, 2);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(
                            ReportRowType.LaneGroupUpstreamFilter))
                    {
                      ya.FReportImage.AddRowFloat(((HCM_SignalBase) signal.mHCM2010)
                        .TimerGroupFilterFactor[1, timerIndex, movementIndex], 2);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(ReportRowType.UniformDelay))
                    {
                      ya.FReportImage.AddRowFloat(
                        (double) ((HCM_SignalBase) signal.mHCM2010)
                        .TimerGroupUniformDelay[1, timerIndex, movementIndex], 1);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(ReportRowType.IncrDelay))
                    {
                      ya.FReportImage.AddRowFloat(
                        (double) ((HCM_SignalBase) signal.mHCM2010)
                        .TimerGroupIncDelay[1, timerIndex, movementIndex], 1);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(ReportRowType.HCM2010_InitialQueueDelay))
                    {
                      ya.FReportImage.AddRowFloat(
                        (double) ((HCM_SignalBase) signal.mHCM2010)
                        .TimerGroupD3Delay[1, timerIndex, movementIndex], 1);
                    }

                    // Back of queue is the uniform queue plus the incremental queue, times the
                    // queue factor, plus TimerGroupQ3Queue. For example, (4.0 + 1.0) × 1.2 + 0.5 =
                    // 6.5 veh/ln. It is computed for every matching slot, even when its row is not
                    // shown.
                    backOfQueue = (((HCM_SignalBase) signal.mHCM2010)
                                .TimerGroupUniformQueue[1, timerIndex, movementIndex] +
                                ((HCM_SignalBase) signal.mHCM2010)
                                .TimerGroupIncQueue[1, timerIndex, movementIndex])
                               *
                               ((HCM_SignalBase) signal.mHCM2010)
                               .TimerGroupQueFactor[1, timerIndex, movementIndex] +
                               ((HCM_SignalBase) signal.mHCM2010)
                               .TimerGroupQ3Queue[1, timerIndex, movementIndex];
                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(ReportRowType.HCM2010_PercentileBackOfQueue))
                    {
                      ya.FReportImage.AddRowFloat(backOfQueue, 1);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(ReportRowType.LaneGroupAverageDelay))
                    {
                      ya.FReportImage.AddRowFloat(
                        (double) ((HCM_SignalBase) signal.mHCM2010)
                        .TimerControlDelay(timerIndex, movementIndex), 1);
                    }

                    if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                          SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                          .ReportRows.Contains(ReportRowType.LaneGroupLOS))
                    {
                      // LOS follows the slot's volume-to-capacity ratio. Above 1.0 it forces 'F'.
                      // Any positive ratio uses MovementLOS for the column's approach and
                      // direction. Zero or below leaves the cell blank. For example, a ratio of
                      // 1.05 prints F whatever the delay.
                      if (
                        ((HCM_SignalBase) signal.mHCM2010).TimerVolumeToCapacity(timerIndex, movementIndex) >
                        1.0)
                        ya.FReportImage.AddRowString("F");
                      else if (((HCM_SignalBase) signal.mHCM2010).TimerVolumeToCapacity(timerIndex,
                                 movementIndex) > 0.0f)
                      {
                        ya.FReportImage.AddRowString(((HCM_SignalBase) signal.mHCM2010)
                          .MovementLOS(appId, direction));
                      }
                      else
                      {
                        ya.FReportImage.AddRowString(string.Empty);
                      }
                    }
                  }
                }
              }

              // Only the column of the approach's prime phase fills the approach rows. Every other
              // column adds blanks in the same rows, so each column ends on the same row count.
              if (nema == primeNema)
              {
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.HCM2010_IntApproachVolume))
                {
                  // Approach volume is rounded half away from zero. For example, 412.5 prints as
                  // 413.
                  ya.FReportImage.AddRowInteger(
                    (int) System.Math.Round(
                      Convert.ToDouble(((HCM_SignalBase) signal.mHCM2010)
                        .IntApproachVolume[1, approachNema]), MidpointRounding.AwayFromZero), 0);
                }

                // Approach delay is read with approachNema, so every column of an approach would
                // show the through movement's figure. It is kept in approachDelay for the LOS call
                // below.
                approachDelay = ((HCM_SignalBase) signal.mHCM2010).IntApproachDelay[1, approachNema];
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.OneApproachAvrDelay))
                {
                  ya.FReportImage.AddRowFloat((double) approachDelay, 1);
                }

                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.HCM2010_IntApproachCriticalLOS))
                {
                  // An approach with exactly zero volume shows a blank LOS instead of a grade from
                  // LOSByDelay.
                  if (((HCM_SignalBase) signal.mHCM2010).IntApproachVolume[1, approachNema] == 0.0)
                  {
                    ya.FReportImage.AddRowString(string.Empty);
                  }
                  else
                  {
                    ya.FReportImage.AddRowString(
                      ((HCM_SignalBase) signal.mHCM2010).LOSByDelay(approachDelay));
                  }
                }
              }
              else
              {
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.HCM2010_IntApproachVolume))
                {
                  ya.FReportImage.AddRowString(string.Empty);
                }

                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.OneApproachAvrDelay))
                {
                  ya.FReportImage.AddRowString(string.Empty);
                }

                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.HCM2010_IntApproachCriticalLOS))
                {
                  ya.FReportImage.AddRowString(string.Empty);
                }
              }

              // Once the column is written, the position returns to the section's top row before
              // the next column starts.
              ya.FReportImage.ToSectionTopRow();
            }
          }
        }

        // The timer section is stacked below the movement section, starting after its bottom row.
        // Its label column begins with 'Timer', the row each phase column fills with its phase
        // number.
        ya.FReportImage.ToSectionBottomRow();
        ya.FReportImage.StartNewSection();
        ya.FReportImage.AddRowString("Timer");

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_AssignedPhase))
        {
          ya.FReportImage.AddRowString("Assigned Phs");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_PhaseDuration))
        {
          ya.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_Intergreen))
        {
          ya.FReportImage.AddRowString("Change Period (Y+Rc), s");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_MaximumGreen))
        {
          ya.FReportImage.AddRowString("Max Green Setting (Gmax), s");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_MaximumQueueClear))
        {
          ya.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_GreenExtension))
        {
          ya.FReportImage.AddRowString("Green Ext Time (p_c), s");
        }

        ya.FReportImage.SetSectionBottom();
        ya.FReportImage.FinishFirstColumn();

        // There is one column per phase, 1 to 8. For each phase, timers 0 to 8 are scanned for a
        // slot-0 assignment equal to that phase. A phase that no timer carries gets only its
        // number, and each matching timer adds a full set of rows.
        for (phase = 1; phase <= 8; phase++)
        {
          // Here ToSectionTopRow comes before StartColumn, unlike the movement loop, so each phase
          // column begins at this section's top.
          ya.FReportImage.ToSectionTopRow();
          ya.FReportImage.StartColumn();
          ya.FReportImage.AddRowInteger(phase, 0);
          for (timer = 0; timer <= 8; timer++)
          {
            if (((HCM_SignalBase) signal.mHCM2010).TimerPhaseAssign[1, timer, 0] ==
                phase)
            {
              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_AssignedPhase))
              {
                // Assigned Phs repeats the value from the same slot 0 that matched the scan, so it
                // equals the column's phase.
                ya.FReportImage.AddRowInteger(((HCM_SignalBase) signal.mHCM2010)
                  .TimerPhaseAssign[1, timer, 0], 0);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_PhaseDuration))
              {
                ya.FReportImage.AddRowFloat(
                  (double) ((HCM_SignalBase) signal.mHCM2010)
                  .TimerDuration[1, timer], 1);
              }

              // When this check passes, change period and max green print as plain numbers.
              // Otherwise both print as text prefixed with '* ', for example '* 4.5'. The same
              // mark appears on the clearance note the Notes section can add.
              if (SynConstants.DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(
                    timer, signal.mHCM2010))
              {
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.HCM2010_Intergreen))
                {
                  ya.FReportImage.AddRowFloat(
                    (double) ((HCM_SignalBase) signal.mHCM2010)
                    .TimerIntergreen[1, timer], 1);
                }

                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.HCM2010_MaximumGreen))
                {
                  ya.FReportImage.AddRowFloat(
                    (double) ((HCM_SignalBase) signal.mHCM2010)
                    .TimerMaxGreen[1, timer], 1);
                }
              }
              else
              {
                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.HCM2010_Intergreen))
                {
                  ya.FReportImage.AddRowString(
                    "* " + ((HCM_SignalBase) signal.mHCM2010)
                    .TimerIntergreen[1, timer].ToString("F1"));
                }

                if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                      SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                      .ReportRows.Contains(ReportRowType.HCM2010_MaximumGreen))
                {
                  ya.FReportImage.AddRowString(
                    "* " + ((HCM_SignalBase) signal.mHCM2010).TimerMaxGreen[1, timer]
                    .ToString("F1"));
                }
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_MaximumQueueClear))
              {
                // Max queue clear time reads TimerQueClearTime at movement slot 0, while the
                // movement block above read slots 1 to 3.
                ya.FReportImage.AddRowFloat(((HCM_SignalBase) signal.mHCM2010)
                  .TimerQueClearTime[1, timer, 0], 1);
              }

              if (ya.FReportInfo.IncludedReports[ReportType.HCM2010Signal][
                    SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
                    .ReportRows.Contains(ReportRowType.HCM2010_GreenExtension))
              {
                ya.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM2010)
                  .TimerGreenExtension[1, timer], 1);
              }
            }
          }
        }

        // The intersection summary starts with a bordered row placed after the timer section's
        // bottom.
        ya.FReportImage.ToSectionBottomRow();
        ya.FReportImage.AddCurRowFormat(TLineFormat.Border);
        ya.FReportImage.AddRowString("Intersection Summary");

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_NodeDelay))
        {
          // Label and value share one string, split by tabs and a control character, with the
          // value at one decimal. For example, a node delay of 23.46 shows as 23.5.
          ya.FReportImage.AddRowString(
            "HCM 2010 Ctrl Delay, s/veh\t\t\t\u0006" + ((HCM_SignalBase)signal.mHCM2010)
            .NodeDelay().ToString("F1"));
        }

        if (
          ya.FReportInfo.IncludedReports[
            ReportType.HCM2010Signal][SubReportType.Report_HCM2010Signal_Intersection_Summary_C18]
            .ReportRows.Contains(ReportRowType.HCM2010_IntersectionLOS))
        {
          // Intersection LOS comes from LOSByDelay on the same NodeDelay call used in the row
          // above, so the grade follows that delay.
          ya.FReportImage.AddRowString(
            "HCM 2010 LOS\t\t\t\u0006" + ((HCM_SignalBase) signal.mHCM2010)
            .LOSByDelay(((HCM_SignalBase) signal.mHCM2010).NodeDelay()));
        }

        // The Notes block is written only when DoAreAnyNotesApplicableToSignalHCM2010Report
        // returns true. Inside it, each condition adds its own line, so several notes can appear
        // together.
        if (ya.DoAreAnyNotesApplicableToSignalHCM2010Report(signal))
        {
          ya.FReportImage.AddCurRowFormat(TLineFormat.Border);
          ya.FReportImage.AddRowString("Notes");

          if (signal.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
          {
            ya.FReportImage.AddRowString(
              "User approved pedestrian interval to be less than phase max green.");
          }

          if (signal.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
          {
            ya.FReportImage.AddRowString(
              "User approved volume balancing among the lanes for turning movement.");
          }

          if (signal.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
          {
            ya.FReportImage.AddRowString(
              "User approved coversion from \'Pt-Pm\' to \'Perm\' turn type from shared lane.");
          }

          // The U-turn note needs both an existing U-turn and the user's approval to ignore
          // U-turns.
          if (HCMSignalizedCommon.VerifyIfUTurnExists(signal) &&
              signal.nodeScenario.mHCM2010UserApprovedIgnoreUTurns)
          {
            ya.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
          }

          // This note is driven by DoHCM2010IsClearanceTimesChanged and carries the same '* ' mark
          // used in the timer rows.
          if (SynConstants.DoHCM2010IsClearanceTimesChanged(signal.mHCM2010))
          {
            ya.FReportImage.AddRowString(
              "* HCM 2010 computational engine requires equal clearance times for the phases crossing the barrier.");
          }

          if (signal.nodeScenario.mHCM2010UserApprovedOverlapModification)
          {
            ya.FReportImage.AddRowString("User approved changes to right turn type.");
          }

          // Approach slots 1 to 9 are scanned, skipping nulls. The shared left-right line is added
          // once for each approach that carries the flag.
          for (movementIndex = 1;
               movementIndex <= 9;
               movementIndex++)
          {
            if (signal.mApproachs[movementIndex] != null && signal.mApproachs[movementIndex].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
            {
              ya.FReportImage.AddRowString(
                "Shared L-R not supported by HCM Engine. Results calculated based on Contoso\'s interpretation of HCM 2010 to continue analysis.");
            }
          }

        }

        // bDoColumnPic is set again before the image is bound to the signal and its time plan. The
        // last argument tells SetReportImageNode whether the display target is the printer.
        ya.FReportImage.bDoColumnPic = true;
        ya.FReportImage.SetReportImageNode(signal,
          (SynchroStudioCore.Synchro.SynTimePlan) signal.GetTimePlan(),
          ya.FReportInfo.Display == eReportDisplay.Printer);
        // Render is the last step. Every row and column must be in place before it, because
        // nothing is added after this call.
        ya.FReportImage.Render(
          ya.FPrintContext,
          ya.FReportInfo);
      }
      }
    }
}

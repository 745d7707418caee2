/*
 * Builds the report for one intersection by filling a shared report image, then rendering it
 * through the owner's print context. DoRunReport drives the work in a fixed order: it clears the
 * image and picks a row-skip set, then DoSetupRows writes the label column and the intersection
 * summary. DoReportSetupColumns lays out the columns, DoAddData fills each column, and
 * DoOutputRows appends footnotes and renders. The three lambdas share the owner's FReportImage,
 * FFootNotes and FPrintContext. DoAddData adds footnote flags that DoOutputRows later turns into
 * footnote text, so the footnote set must be reset before the columns are filled and read only
 * after all of them are done.
 */
#pragma warning disable WPF0011
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.Enums;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Database;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Mappers;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Models.Reports;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.UnitControllers;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Reports;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Extensions;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioPresentation.Providers;


namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
      #region
      private sealed partial class DoRunReportClosure
      {
        internal void DoRunReport(SubReportType rpt, bool isCombined, CoreNode @int)
        {
          // Runs last, after every column holds its data. It appends a footnote text line for each
          // flag that DoAddData raised, records where the split picture goes, picks the page title
          // and renders the image.
          SynReportWriter.DoRunReport_DoOutputRows DoOutputRows = (SynReportWriter.DoRunReport_DoOutputRows) ((DoOutputRows_rpt, DoOutputRows_int) =>
          {
            // Moves the cursor past the last used row so the footnotes go below both the data rows
            // and the intersection summary.
            owner.FReportImage.SetCurAfterLastRow();
            // RunInAlone is added after a column whose formatting left IsAnyReportValueOverridden
            // set, so this line explains the "*" that marks user-entered values.
            if (owner.FFootNotes.Contains(TFootNotesEnum.RunInAlone))
              owner.FReportImage.AddRowString("*    User Entered Value");
            // Set by the first queue row when its value came back negative; that row prefixes "~"
            // to match this footnote.
            if (owner.FFootNotes.Contains(TFootNotesEnum.RunInDeltaCapTheorQ))
            {
              owner.FReportImage.AddRowString("~    Volume exceeds capacity, queue is theoretically infinite.");
              owner.FReportImage.AddRowString("     Queue shown is maximum after two cycles.");
            }
            // Set by the second queue row when its value was negative; that row prefixes "#".
            if (owner.FFootNotes.Contains(TFootNotesEnum.RunInDeltaCapStarQ))
            {
              owner.FReportImage.AddRowString("#    95th percentile volume exceeds capacity, queue may be longer.");
              owner.FReportImage.AddRowString("     Queue shown is maximum after two cycles.");
            }
            // Set from the metered flag returned by CalcQueueInfo, and it matches the "m" prefix
            // on the second queue row.
            if (owner.FFootNotes.Contains(TFootNotesEnum.RunInDeltaCapMeteredQ))
              owner.FReportImage.AddRowString("m    Volume for 95th percentile queue is metered by upstream signal.");
            // The de facto footnotes are raised by the v/c row when CheckForDefactoLane reports a
            // de facto lane, and they match its "dl" and "dr" suffixes.
            if (owner.FFootNotes.Contains(TFootNotesEnum.RunInDefactoLeft))
              owner.FReportImage.AddRowString("dl    Defacto Left Lane.  Recode with 1 though lane as a left lane.");
            if (owner.FFootNotes.Contains(TFootNotesEnum.RunInDefactoRight))
              owner.FReportImage.AddRowString("dr    Defacto Right Lane.  Recode with 1 though lane as a right lane.");
            if (owner.FFootNotes.Contains(TFootNotesEnum.RunInLaneGroupLocked))
              owner.FReportImage.AddRowString("@    Some critical lane groups may be at other intersections sharing controller.");
            // Raised by the protected and permitted phase rows when PhaseBlockConflicts reports a
            // conflict; those rows append "!".
            if (owner.FFootNotes.Contains(TFootNotesEnum.RunInPhaseConflict))
              owner.FReportImage.AddRowString("!    Phase conflict between lane groups.");
            // For signals, when the intersection summary and its summary column are wanted,
            // nSplitPicRow is set to the row count after the footnotes, so the split picture
            // starts just below them.
            if (owner.FReportInfo.IncludedReports[ReportType.Synchro].ContainsKey(SubReportType.IntersectionSummary) && owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryColumn))
            {
              if (owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.SignalOperations) || owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.ControlPhasing))
              {
                if (DoOutputRows_int is CoreSignal)
                  owner.FReportImage.nSplitPicRow = owner.FReportImage.UsedRows();
              }
            }
            // Resets tabs, turns on the column picture and blanks the image title, so the page
            // title set next is the one that shows.
            owner.FPrintContext.StdTabs(false);
            owner.FReportImage.bDoColumnPic = true;
            owner.FReportImage.title = " ";
            // When combined reports are shown and at least one Synchro subreport is included, more
            // than one gets the combined title and exactly one gets that subreport's own title. In
            // all other cases, including combined mode with none included, the title comes from
            // DoOutputRows_rpt. The final else belongs to the outer if.
            if (owner.FReportInfo.ShowCombinedSynchroReports && owner.FReportInfo.IncludedReports[ReportType.Synchro].Count > 0)        
              if (owner.FReportInfo.IncludedReports[ReportType.Synchro].Count > 1)
                owner.FPrintContext.SetTitle(MessageConstants.SynchroCombinedReportTitle);
              else
                owner.FPrintContext.SetTitle(MessageConstants.ReportTitles[owner.FReportInfo.IncludedReports[ReportType.Synchro].FirstOrDefault<KeyValuePair<SubReportType, SubReportConfiguration>>().Key]);
            else
              owner.FPrintContext.SetTitle(MessageConstants.ReportTitles[DoOutputRows_rpt]);
            // Binds the node and its time plan to the image. The last argument is true only when
            // the report is displayed on screen rather than printed.
            owner.FReportImage.SetReportImageNode(DoOutputRows_int, (SynTimePlan)DoOutputRows_int.GetTimePlan(), owner.FReportInfo.Display == eReportDisplay.Screen);
            owner.FReportImage.Render(owner.FPrintContext, owner.FReportInfo);
          });
          // Writes the label column, one line per included data row, then the intersection summary
          // lines below it. Its row filter must match DoAddData's filter exactly so that every
          // data column lines up row by row with these labels.
          SynReportWriter.DoRunReport_DoSetupRows DoSetupRows = (SynReportWriter.DoRunReport_DoSetupRows) ((DoSetupRows_rpt, DoSetupRows_int, DoSetupRows_skips) =>
          {
            string str1 = string.Empty;
            string str2 = string.Empty;
            string str3 = string.Empty;
            string str6 = string.Empty;
            double num2 = 0.0;
            SIM_ActuatedPercentile actuatedPercentile = SIM_ActuatedPercentile.GR10_PERCENTILE;
            int num1 = 0;
            // Unit suffixes for labels: imperial by default, swapped to metric below. A row
            // flagged FEET, for example, gets "(ft)" or "(m)".
            str2 = "(ft)";
            str3 = "(mph)";
            if (owner.FReportWriterNet.mIsMetric)
            {
              str2 = "(m)";
              str3 = "(k/h)";
            }
            // Walks every row index from 0 through SynConstants.drLast in order. The same order is
            // used in DoAddData, so row n of each column matches label n.
            for (int index2 = 0; index2 <= SynConstants.drLast; ++index2)
            {
              if (owner.IsSynchroReportsRowIncluded(rpt, (eDataRows)index2))
              {
                str1 = SynConstants.SIM_REPORT_ROW_INFO[index2].lbl;
                // Signals drop rows flagged UNSIG_ROW, and other nodes drop rows flagged SIG_ROW.
                // A row flagged neither way appears for both kinds.
                if (DoSetupRows_int is CoreSignal && !SynConstants.SIM_REPORT_ROW_INFO[index2].rOpts.Contains(sRowOptsEnum.UNSIG_ROW) || !(DoSetupRows_int is CoreSignal) && !SynConstants.SIM_REPORT_ROW_INFO[index2].rOpts.Contains(sRowOptsEnum.SIG_ROW))
                {
                    SetOf<TRowSkipOptionsEnum> rskipOpts = SynConstants.SIM_REPORT_ROW_INFO[index2].rSkipOpts;
                    SetOf<TRowSkipOptionsEnum> tSet2_1 = new SetOf<TRowSkipOptionsEnum>();
                    // A row with no skip options always shows. A row with skip options shows only
                    // when the * of the skip set and its own options is not the empty set. If the
                    // skip set is SynConstants.TSkips, chosen when unrelated rows are not skipped,
                    // the outcome depends on that set's members.
                    if (rskipOpts == tSet2_1 || !(DoSetupRows_skips * SynConstants.SIM_REPORT_ROW_INFO[index2].rSkipOpts == tSet2_1))
                    {
                      // UsedRows is read before the label is added, so laneConfigRow holds the
                      // index of the lane-configuration row itself.
                      if (SynConstants.SIM_REPORT_ROW_INFO[index2].rOpts.Contains(sRowOptsEnum.CANALIZED))
                        owner.FReportImage.laneConfigRow = owner.FReportImage.UsedRows();
                      if (SynConstants.SIM_REPORT_ROW_INFO[index2].rOpts.Contains(sRowOptsEnum.FEET))
                        str1 += str2;
                      if (SynConstants.SIM_REPORT_ROW_INFO[index2].rOpts.Contains(sRowOptsEnum.MPH))
                        str1 += str3;
                      // Gallon rows get their unit here from mIsMetric directly, because no
                      // prepared suffix was set up for them above.
                      if (SynConstants.SIM_REPORT_ROW_INFO[index2].rOpts.Contains(sRowOptsEnum.GALLONS))
                        str1 += owner.FReportWriterNet.mIsMetric ? "(l)" : "(gal)";
                      owner.FReportImage.AddRowString(str1);
                    }
                }
              }
            }
            // Closes the data section and the first column. FDataRows keeps the number of rows the
            // data columns must fill, and the summary lines added after this point lie below that
            // count.
            owner.FReportImage.SetSectionBottom();
            owner.FReportImage.FinishFirstColumn();
            owner.FDataRows = owner.FReportImage.UsedRows();
            owner.FReportImage.AddCurRowFormat(TLineFormat.Thin);
            // The summary block is written only when the IntersectionSummary subreport is
            // included. Every line in it is also gated by its own row flag and by which subreports
            // the summary applies to.
            if (owner.FReportInfo.IncludedReports[ReportType.Synchro].ContainsKey(SubReportType.IntersectionSummary))
            {
              owner.FReportImage.AddRowString("Intersection Summary");
              if (owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.LanesVolumesTimings) && owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.AreaType))
              {
                if (DoSetupRows_int.bCBD)
                  owner.FReportImage.AddRowString("Area Type:\tCBD");
                else
                  owner.FReportImage.AddRowString("Area Type:\tOther");
              }
              // The time plan is cast without a check, and it is also handed to the image so that
              // later rendering uses the same node and plan.
              SynTimePlan timePlan = (SynTimePlan) DoSetupRows_int.GetTimePlan();
              owner.FReportImage.@int = DoSetupRows_int;
              owner.FReportImage.tp = timePlan;
              if (DoSetupRows_int is CoreSignal)
              {
                if (owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.SignalOperations) || owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.ControlPhasing) || owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.PhasePlan))
                {
                  if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.CycleLength))
                    owner.FReportImage.AddRowString("Cycle Length: " + GrapHelpUnitUnit.formatDec10((int) timePlan.timePlanScenario.mTimePlanCycle));
                  if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.ActuatedCycleLength))
                  {
                    // Sums actCycles over every percentile from THIRD through GR10_PERCENTILE and
                    // divides by 5.0, rounding half away from zero. For example, values 600, 700,
                    // 800, 900 and 1000 sum to 4000 and give 800 before formatDec10.
                    for (actuatedPercentile = SIM_ActuatedPercentile.THIRD; actuatedPercentile <= SIM_ActuatedPercentile.GR10_PERCENTILE; ++actuatedPercentile)
                      num1 += timePlan.actCycles[(int) actuatedPercentile];
                    owner.FReportImage.AddRowString("Actuated Cycle Length: " + GrapHelpUnitUnit.formatDec10((int) Math.Round((double) num1 / 5.0, MidpointRounding.AwayFromZero)));
                  }
                  // The offset line is shown only for plans that are not actuated, and only when
                  // the ControlPhasing subreport and the offset row are both included. The
                  // reference and forced-off flags choose what DoGetOffsetString adds.
                  if (!timePlan.TimePlanControlTypeIsActuated() && owner.IsSynchroSubReportIncluded(rpt, SubReportType.ControlPhasing) && owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.OffsetInformation))
                    owner.FReportImage.AddRowString(owner.DoGetOffsetString(timePlan, owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.OffsetReference), owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.OffsetIsForcedOff)));
                }
                if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.NaturalCycleLength))
                  owner.FReportImage.AddRowString("Natural Cycle: " + GrapHelpUnitUnit.formatDec10((int) timePlan.timePlanScenario.mNaturalCycle));
              }
              if (owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.SignalOperations) || owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.ControlPhasing) || owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.PhasePlan))
              {
                if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.ControlType))
                {
                  // A node with no time plan takes its controller type from the node scenario's
                  // unsignalized type. Both values index the same string table through a byte
                  // cast.
                  if (timePlan != null)
                    owner.FReportImage.AddRowString("Control Type: " + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int) (byte) timePlan.timePlanScenario.mTimePlanControlType]);
                  else
                    owner.FReportImage.AddRowString("Control Type: " + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int) (byte) DoSetupRows_int.nodeScenario.mUnsigNodeType]);
                }
              }
              if (DoSetupRows_int is CoreSignal)
              {
                if (owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.SignalOperations) || owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.ControlPhasing))
                {
                  if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.MaximumVCRatio))
                  {
                    // findMaxVC gives the largest v/c ratio in the plan, shown with two decimals.
                    // GetIntLOS fills num2 with the intersection delay and returns the LOS text
                    // used a few lines below.
                    double maxVc = timePlan.findMaxVC();
                    owner.FReportImage.AddRowString("Maximum v/c Ratio: " + GrapHelpUnitUnit.FormatFloatE(maxVc, 2));
                    str6 = ((SynSignal) DoSetupRows_int).GetIntLOS(ref num2);
                  }
                  // Runs whether or not the max v/c row was written, so num2 and str6 are always
                  // filled before the delay and LOS rows read them.
                  str6 = ((SynSignal) DoSetupRows_int).GetIntLOS(ref num2);
                  str1 = string.Empty;
                  // Delay and LOS share one line, with tabs between them. If neither row flag is
                  // set, str1 stays empty and no line is added.
                  if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionDelay))
                    str1 = str1 + "Intersection Signal Delay (s/veh): " + GrapHelpUnitUnit.FormatFloatE(num2, 1);
                  if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionLevelOfService))
                    str1 = str1 + "\t\t\t\t\tIntersection LOS: " + str6;
                  if (str1 != string.Empty)
                    owner.FReportImage.AddRowString(str1);
                }
              }
              // Runs the ICU calculation before ICUTotal is read below. It runs for any node when
              // the summary is shown, although only signals print the result.
              SynNodeSModel.PerformICUCalc((CoreIntersection) DoSetupRows_int);
              if (DoSetupRows_int is CoreSignal)
              {
                if (owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.SignalOperations) || owner.IsSummaryApplicableParametersIncluded(rpt, SubReportType.ControlPhasing))
                {
                  str1 = string.Empty;
                  // ICUTotal is a fraction, and it is shown as a percentage with one decimal;
                  // 0.734 prints as 73.4%. ICULos maps the same fraction to a level-of-service
                  // text.
                  if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.ICUTotal))
                    str1 = str1 + "Intersection Capacity Utilization " + GrapHelpUnitUnit.FormatFloatE(((CoreIntersection) DoSetupRows_int).ICUTotal * 100.0, 1) + "%";
                  if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.ICULos))
                    str1 = str1 + "\t\t\t\t\tICU Level of Service " + SynNodeSModel.ICULos(((CoreIntersection) DoSetupRows_int).ICUTotal);
                  if (str1 != string.Empty)
                    owner.FReportImage.AddRowString(str1);
                  if (owner.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.AnalysisPeriod))
                    owner.FReportImage.AddRowString("Analysis Period (min) " + GrapHelpUnitUnit.dStr(owner.FReportWriterNet.networkScenario.mAnalysisPeriodMins));
                }
              }
              // The percentile cycle lines appear only for actuated signal plans when the
              // PhasePlan subreport is included. They read actCycles from index 5 down to 1, for
              // 90th down to 10th.
              if (DoSetupRows_int is CoreSignal && owner.IsSynchroSubReportIncluded(rpt, SubReportType.PhasePlan) && timePlan.TimePlanControlTypeIsActuated())
              {
                if (owner.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.PhasePlan].ReportRows.Contains(ReportRowType.NinetyPercentileActuatedCycleLength))
                  owner.FReportImage.AddRowString("90th %ile Actuated Cycle: " + GrapHelpUnitUnit.formatDec10((int) timePlan.actCycles[5]));
                if (owner.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.PhasePlan].ReportRows.Contains(ReportRowType.SeventyPercentileActuatedCycleLength))
                  owner.FReportImage.AddRowString("70th %ile Actuated Cycle: " + GrapHelpUnitUnit.formatDec10((int) timePlan.actCycles[4]));
                if (owner.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.PhasePlan].ReportRows.Contains(ReportRowType.FiftyPercentileActuatedCycleLength))
                  owner.FReportImage.AddRowString("50th %ile Actuated Cycle: " + GrapHelpUnitUnit.formatDec10((int) timePlan.actCycles[3]));
                if (owner.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.PhasePlan].ReportRows.Contains(ReportRowType.ThirtyPercentileActuatedCycleLength))
                  owner.FReportImage.AddRowString("30th %ile Actuated Cycle: " + GrapHelpUnitUnit.formatDec10((int) timePlan.actCycles[2]));
                if (owner.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.PhasePlan].ReportRows.Contains(ReportRowType.TenPercentileActuatedCycleLength))
                  owner.FReportImage.AddRowString("10th %ile Actuated Cycle: " + GrapHelpUnitUnit.formatDec10((int) timePlan.actCycles[1]));
              }
              // Adds the node's notes as the last part of the summary.
              owner.DoAddNotes(DoSetupRows_int);
            }
          });
          // Fills data column c for intersection DoAddData_int. It runs the lane-group
          // calculations once, then walks the same rows as DoSetupRows, and for each shown row it
          // adds exactly one cell, a blank or a skipped row. Rows without their own case add
          // nothing.
          SynReportWriter.DoRunReport_DoAddData DoAddData = (SynReportWriter.DoRunReport_DoAddData) ((DoAddData_rpt, DoAddData_c, DoAddData_int, DoAddData_skips) =>
          {
            SIM_LeftRightTypeEnum left = SIM_LeftRightTypeEnum.LEFT_LANE_TYPE;
            SIM_StorageType kind = SIM_StorageType.LEFT_STORAGE;
            // These values keep their defaults (zeros) unless the lane group has volume and the
            // node is a signal. The delay, queue, fuel and blocking rows then read those defaults.
            TBlockingInfo blockingInfo = default(TBlockingInfo);
            SynPhase synPhase;
            SynTimePlan synTimePlan;
            SynApproach synApproach;
            SynLaneGroup synLaneGroup;
            DirectionEnum directionEnum1 = DirectionEnum.tdNBR;
            DirectionEnum directionEnum2 = DirectionEnum.tdNBR;
            int num1 = 0;
            int shareParam1 = 0;
            int index3 = 0;
            string str1 = string.Empty;
            DelayInfo Info1 = default(DelayInfo);
            DelayInfo Info2 = default(DelayInfo);
            double num3 = 0.0;
            bool flag1 = false;
            bool flag2 = false;
            bool WasDefactoLane = false;
            bool WasDefactoRight = false;
            // Two queue lengths from CalcQueueInfo. A negative entry flags an over-capacity queue,
            // and it is shown as the absolute value with "~" for entry 0 or "#" for entry 1.
            int[] numArray = new int[2];
            int num4 = 0;
            int distance = 0;
            int speed = 0;
            // Every column starts writing at the first row, so its cells line up with the labels
            // written by DoSetupRows.
            owner.FReportImage.SetCurFirstRow();
            // DirOfColumn holds the column's approach index and optionOfColumn holds its
            // direction. An approach index of 10 or more gives no lane group, and such a column is
            // labelled by the phase number in lgIndex.
            int DirOfColumn = owner.FReportImage.mReportColumnAppId[DoAddData_c];
            DirectionEnum optionOfColumn = owner.FReportImage.mReportColumnDir[DoAddData_c];
            synLaneGroup = DirOfColumn < 10 ? (SynLaneGroup)DoAddData_int.GetLG(DirOfColumn, optionOfColumn) : (SynLaneGroup)null;
            // The column parameter is used as a phase number. A value of 0 means no phase object
            // is looked up, and the SIGN rows are blanked.
            int lgIndex = owner.FReportImage.mReportColumnParam[DoAddData_c];
            synApproach = synLaneGroup != null ? (SynApproach)synLaneGroup.SLaneGroupSApproach() : (SynApproach)null;
            synPhase = (SynPhase)null;
            synTimePlan = (SynTimePlan)null;
            if (DoAddData_int is CoreSignal)
            {
              synTimePlan = (SynTimePlan) DoAddData_int.GetTimePlan();
              if (lgIndex > 0)
                synPhase = (SynPhase) ((CoreTimePlan) synTimePlan).GetCPhaseObject(lgIndex);
            }
            num4 = 0;
            num3 = 0.0;
            // Delay, v/c, blocking, fuel and queue values are calculated only for signal lane
            // groups with nonzero total volume, and only the fuel and queue parts depend on their
            // row groups being included.
            if (synLaneGroup != null && ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLGTotalVolume > 0 && DoAddData_int is CoreSignal)
            {
              synLaneGroup.CalcLGDelays(ref Info1);
              synLaneGroup.CalcVCRatioAct(ref Info2);
              synLaneGroup.BlockingInfo(ref blockingInfo);
              if (owner.IsAnySynchroReportsRowGroupIncluded(rpt, ReportRowGroupType.Fuel))
              {
                DoAddData_int.GetTimeDistEx(DirOfColumn, ref distance, true);
                speed = DoAddData_int.GetSpeedEx(DirOfColumn, true);
                // Fuel input: lane-group delay converted from seconds to hours, stops, lane-group
                // volume, and speed and distance from the approach. For example, a delay of 7200 s
                // gives 2.0 hours.
                double Hours = ((CoreLaneGroup) synLaneGroup).mLaneGroupDelay / 3600.0;
                num4 = (int) ((CoreLaneGroup) synLaneGroup).stops;
                int num5 = num4;
                double num6 = num3;
                SynLaneGroup synLaneGroup1 = synLaneGroup;
                SetOf<sVolAdjustsEnum> volAdjusts = new SetOf<sVolAdjustsEnum>();
                volAdjusts.Add(sVolAdjustsEnum.LG_VOLUME);
                int LGTotVol = ((CoreLaneGroup) synLaneGroup1).GetLGVolSpec(volAdjusts);
                int LocSpdMph = speed;
                int LocDistFt = distance;
                int num7 = owner.FReportWriterNet.mIsMetric ? 1 : 0;
                double num8 = SynMOECalcHelper.CalcFuel(Hours, num5, LGTotVol, LocSpdMph, LocDistFt, num7 != 0);
                // num3 starts at 0.0, so it equals this lane group's fuel. The emission rows
                // multiply it by a per-unit factor.
                num3 = num6 + num8;
              }
              if (owner.IsAnySynchroReportsRowGroupIncluded(rpt, ReportRowGroupType.Queue))
                synLaneGroup.CalcQueueInfo(ref numArray, false, false, ref flag1);
            }
            // Must walk rows in the same order and with the same filter as DoSetupRows. Any change
            // to the inclusion test has to be made in both places, or the columns shift against
            // the labels.
            for (int index4 = 0; index4 <= SynConstants.drLast; ++index4)
            {
              if (owner.IsSynchroReportsRowIncluded(rpt, (eDataRows)index4))
              {
                str1 = SynConstants.SIM_REPORT_ROW_INFO[index4].lbl;
                if (DoAddData_int is CoreSignal && !SynConstants.SIM_REPORT_ROW_INFO[index4].rOpts.Contains(sRowOptsEnum.UNSIG_ROW) || !(DoAddData_int is CoreSignal) && !SynConstants.SIM_REPORT_ROW_INFO[index4].rOpts.Contains(sRowOptsEnum.SIG_ROW))
                {
                    SetOf<TRowSkipOptionsEnum> rskipOpts = SynConstants.SIM_REPORT_ROW_INFO[index4].rSkipOpts;
                    SetOf<TRowSkipOptionsEnum> tSet2 = new SetOf<TRowSkipOptionsEnum>();
                    if (rskipOpts == tSet2 || !(DoAddData_skips * SynConstants.SIM_REPORT_ROW_INFO[index4].rSkipOpts == tSet2))
                    {
                      // flag2 starts true and each rule below can clear it. A cleared row still
                      // gets a blank cell so that the alignment holds.
                      flag2 = true;
                      if (SynConstants.SIM_REPORT_ROW_INFO[index4].rOpts.Contains(sRowOptsEnum.UPPER_ROW))
                      {
                        // Rows 103 and 104 are the approach delay and approach LOS cases further
                        // down. They are hidden when there is no lane group or when the approach
                        // delay rounds to "0.0", while other UPPER_ROW rows need a lane group with
                        // volume.
                        if (index4 == 104 || index4 == 103)
                        {
                          if (synLaneGroup == null)
                            flag2 = false;
                          else if (GrapHelpUnitUnit.FormatFloatE(synApproach.AppDelay(), 1) == "0.0")
                            flag2 = false;
                        }
                        else if (synLaneGroup == null || ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLGTotalVolume == 0)
                          flag2 = false;
                      }
                      if (SynConstants.SIM_REPORT_ROW_INFO[index4].rOpts.Contains(sRowOptsEnum.SIGN) && lgIndex == 0)
                        flag2 = false;
                      // MAIN rows appear only in the column whose direction equals the approach's
                      // prime direction, so each approach shows them once.
                      if (SynConstants.SIM_REPORT_ROW_INFO[index4].rOpts.Contains(sRowOptsEnum.MAIN))
                      {
                        if (synApproach == null)
                          flag2 = false;
                        else if ((int) synApproach.FindPrimeDirection() != (int) optionOfColumn)
                          flag2 = false;
                      }
                      // TERM rows need a lane group whose direction the approach can phase.
                      if (SynConstants.SIM_REPORT_ROW_INFO[index4].rOpts.Contains(sRowOptsEnum.TERM))
                      {
                        if (synLaneGroup == null || !DoAddData_int.mApproachs[DirOfColumn].IsPhaseable(optionOfColumn))
                          flag2 = false;
                      }
                      SetOf<TReportOptionsEnum> noPhasingOpts = new SetOf<TReportOptionsEnum>();
                      noPhasingOpts.Add(TReportOptionsEnum.NoPhasing);
                      // Rows whose options are exactly NoPhasing are blanked for zero-lane lane
                      // groups that are not on the approach's prime direction.
                      if (SynConstants.SIM_REPORT_ROW_INFO[index4].opts == noPhasingOpts && synLaneGroup != null && ((CoreLaneGroup) synLaneGroup).mLaneGroupLanesNumber == 0 && ((CoreLaneGroup) synLaneGroup).mLaneGroupDirection != DoAddData_int.mApproachs[DirOfColumn].FindPrimeDirection())
                        flag2 = false;
                      // Only LGID rows may show in a column with no lane group. Every case below
                      // that is not flagged LGID may therefore assume synLaneGroup is not null.
                      if (!SynConstants.SIM_REPORT_ROW_INFO[index4].rOpts.Contains(sRowOptsEnum.LGID) && synLaneGroup == null)
                        flag2 = false;
                      // Detector index per row: rows 45 to 51 give 0, and from row 52 each block
                      // of five rows moves to the next detector. Row 57 gives (57-52)/5+1 = 2.
                      // Rows 45 to 71 are blanked when that index is not below the lane group's
                      // detector count.
                      int num6 = 0;
                      if (index4 >= 52)
                        num6 = (index4 - 52) / 5 + 1;
                      if (index4 >= 45 && index4 <= 71 && synLaneGroup != null && num6 >= ((CoreLaneGroup) synLaneGroup).mDetectsNumber)
                        flag2 = false;
                      if (flag2)
                      {
                        switch (index4)
                        {
                          case 0:
                            // A column with a lane group, or with no phase number, shows its
                            // movement name. A phase-only column shows "Ø" followed by the phase
                            // number.
                            if (synLaneGroup != null || lgIndex == 0)
                            {
                              owner.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(DirOfColumn, optionOfColumn));
                              continue;
                            }
                            owner.FReportImage.AddRowString("Ø" + GrapHelpUnitUnit.dStr(lgIndex));
                            continue;
                          case 1:
                            str1 = GrapHelpUnitUnit.dStr((int) ((CoreLaneGroup) synLaneGroup).mLaneGroupLanesNumber);
                            // A shared neighbour on one side prefixes "<" and a shared neighbour
                            // on the other side appends ">". For example, 2 lanes shared on the
                            // directionEnum1 side print "<2".
                            synApproach.GetShareDirections(optionOfColumn, ref directionEnum2, ref directionEnum1);
                            if (directionEnum1 != DirectionEnum.tdNBR && synApproach.lngrps[(int) (byte) directionEnum1].mIsSharedBySettings)
                              str1 = "<" + str1;
                            if (directionEnum2 != DirectionEnum.tdNBR && synApproach.lngrps[(int) (byte) directionEnum2].mIsSharedBySettings)
                              str1 += ">";
                            owner.FReportImage.AddRowString(str1);
                            continue;
                          case 4:
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mIdealSatFlow, 0);
                            continue;
                          case 5:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist((int) ((CoreLaneGroup) synLaneGroup).mLaneWidth));
                            continue;
                          case 6:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr((int) synApproach.mGrade) + "%");
                            continue;
                          case 7:
                            // Storage values are indexed 0 for left storage and 1 for right. A
                            // movement with neither type skips the row instead of writing a blank.
                            // Rows 8 and 9 follow the same rule.
                            kind = synApproach.StorageType(optionOfColumn);
                            if (kind == SIM_StorageType.LEFT_STORAGE)
                            {
                              owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist((int) synApproach.mStorageLength[0]));
                              continue;
                            }
                            if (kind == SIM_StorageType.RIGHT_STORAGE)
                            {
                              owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist((int) synApproach.mStorageLength[1]));
                              continue;
                            }
                            owner.FReportImage.SkipRows(1);
                            continue;
                          case 8:
                            kind = synApproach.StorageType(optionOfColumn);
                            if (kind == SIM_StorageType.LEFT_STORAGE)
                            {
                              owner.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(synApproach.mFStorageLanes[0]), 0);
                              continue;
                            }
                            if (kind == SIM_StorageType.RIGHT_STORAGE)
                            {
                              owner.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(synApproach.mFStorageLanes[1]), 0);
                              continue;
                            }
                            owner.FReportImage.SkipRows(1);
                            continue;
                          case 9:
                            kind = synApproach.StorageType(optionOfColumn);
                            if (kind == SIM_StorageType.LEFT_STORAGE)
                            {
                              owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist(synApproach.mTaper[0]));
                              continue;
                            }
                            if (kind == SIM_StorageType.RIGHT_STORAGE)
                            {
                              owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist(synApproach.mTaper[1]));
                              continue;
                            }
                            owner.FReportImage.SkipRows(1);
                            continue;
                          case 10:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, ((CoreLaneGroup) synLaneGroup).mLaneUtilFactorOv, 2));
                            continue;
                          case 11:
                            // The product of the FRPB and FLPB factors shows only when it is below
                            // 1. It is scaled by 100 to pair with the 2 passed to AddRowInteger,
                            // so 0.97 × 1.0 becomes 97.
                            if (((CoreLaneGroup) synLaneGroup).FRPB * ((CoreLaneGroup) synLaneGroup).FLPB < 1.0)
                            {
                              owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(((CoreLaneGroup) synLaneGroup).FRPB * ((CoreLaneGroup) synLaneGroup).FLPB * 100.0), MidpointRounding.AwayFromZero), 2);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 12:
                            // These factors are stored multiplied by 1000, so a value below 1000
                            // means a factor below 1. At 1000 or more the cell is left blank.
                            if (GrapHelpUnitUnit.OverridableToInt(((CoreLaneGroup) synLaneGroup).mFfRT1000) < 1000)
                            {
                              owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, ((CoreLaneGroup) synLaneGroup).mFfRT1000, 3));
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 13:
                            if (GrapHelpUnitUnit.OverridableToInt(((CoreLaneGroup) synLaneGroup).mFfLT1000[0]) < 1000)
                            {
                              owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, ((CoreLaneGroup) synLaneGroup).mFfLT1000[0], 3));
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 14:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, ((CoreLaneGroup) synLaneGroup).laneGroupScenario.FSatFlowRateProt, 0));
                            continue;
                          case 15:
                            if (GrapHelpUnitUnit.OverridableToInt(((CoreLaneGroup) synLaneGroup).mFfLT1000[1]) < 1000)
                            {
                              owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, ((CoreLaneGroup) synLaneGroup).mFfLT1000[1], 3));
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 16:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, ((CoreLaneGroup) synLaneGroup).laneGroupScenario.FSatFlowRatePerm, 0));
                            continue;
                          case 17:
                            // Turn on red is shown only for columns whose direction is at or above
                            // tdNTR or below tdSTR, and only when the lane group can turn on red.
                            // In every other case the cell is blank.
                            if (optionOfColumn >= DirectionEnum.tdNTR || optionOfColumn < DirectionEnum.tdSTR)
                            {
                              if (synLaneGroup.PossibleTurnOnRed())
                              {
                                owner.FReportImage.AddRowString(((CoreLaneGroup) synLaneGroup).mNoRTOR ? "No" : "Yes");
                                continue;
                              }
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 18:
                            if (((CoreLaneGroup) synLaneGroup).GetSatFlowRateRTOR() > 0)
                            {
                              owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, ((CoreLaneGroup) synLaneGroup).mSatFlowRateRTOR, 0));
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 19:
                            owner.FReportImage.AddRowInteger((int) ((CoreApproach) synApproach).approachScenario.mApproachSpeed, 0);
                            continue;
                          case 20:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist(((CoreApproach) synApproach).InputApproachLinkDistance()));
                            continue;
                          case 21:
                            owner.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(((CoreApproach) synApproach).approachScenario.FTravelTime), 1);
                            continue;
                          case 2:
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLaneGroupVolume, 0);
                            continue;
                          case 3:
                            owner.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup) synLaneGroup), 0);
                            continue;
                          case 22:
                            // Conflicting pedestrians are left blank for through movements and
                            // when the count is zero.
                            if (optionOfColumn != DirectionEnum.tdSTR && ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLaneGroupConflictPeds > 0)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLaneGroupConflictPeds, 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 23:
                            if (((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLGConflictingBicycles > 0)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLGConflictingBicycles, 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 24:
                            owner.FReportImage.AddRowInteger(((CoreLaneGroup) synLaneGroup).GetPeakHourFactor(), 2);
                            continue;
                          case 25:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.growthFactor) + "%");
                            continue;
                          case 26:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mHeavyVehicles) + "%");
                            continue;
                          case 27:
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mBusStops, 0);
                            continue;
                          case 28:
                            if (((CoreLaneGroup) synLaneGroup).laneGroupScenario.mIsParking)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mParkingNumber, 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 29:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(((CoreApproach) synApproach).approachScenario.PercMidBlock) + "%");
                            continue;
                          case 30:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate((CoreLaneGroup) synLaneGroup)));
                            continue;
                          case 31:
                            if (((CoreLaneGroup) synLaneGroup).mLaneGroupLanesNumber > 0 && DoAddData_int.mApproachs[DirOfColumn].LaneGroupIsSharedWithMain(optionOfColumn))
                            {
                              owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(GrapHelpUnitUnit.OverridableToInt(((CoreLaneGroup) synLaneGroup).laneGroupScenario.FPercShared)) + "%");
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 32:
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLGTotalVolume, 0);
                            continue;
                          case 33:
                            owner.FReportImage.AddRowString(CommonConstants.gridlocks[(int) ((CoreLaneGroup) synLaneGroup).mEnterBlockedIntersection]);
                            continue;
                          case 34:
                            owner.FReportImage.AddRowString(CommonConstants.alignments[(int) ((CoreLaneGroup) synLaneGroup).mLaneGroupAlignment]);
                            continue;
                          case 35:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist(GrapHelpUnitUnit.OverridableToInt(((CoreApproach) synApproach).FMedianWidth)));
                            continue;
                          case 36:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist(((CoreApproach) synApproach).mInputLinkOffset));
                            continue;
                          case 37:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist(synApproach.CWWidth));
                            continue;
                          case 38:
                            if ((int) ((CoreApproach) synApproach).TWLTL != 0)
                            {
                              owner.FReportImage.AddRowString("Yes");
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 39:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, ((CoreLaneGroup) synLaneGroup).mFheadwayFact, 2));
                            continue;
                          case 40:
                            if (optionOfColumn != DirectionEnum.tdSTR)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mTurnSpeed, 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 41:
                            owner.FReportImage.AddRowInteger((int) (byte) ((CoreLaneGroup) synLaneGroup).mDetectsNumber, 0);
                            continue;
                          case 42:
                            owner.FReportImage.AddRowString(((CoreLaneGroup) synLaneGroup).DetectTemplate);
                            continue;
                          case 43:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist((int) ((CoreLaneGroup) synLaneGroup).mLeadingDetectorPositionPlusSize));
                            continue;
                          case 44:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist((int) ((CoreLaneGroup) synLaneGroup).mTrailingDetectorPosition));
                            continue;
                          case 45:
                          case 52:
                          case 57:
                          case 62:
                          case 67:
                            // One case per detector block. num6, worked out above, picks the
                            // detector: row 52 reads detector 1 and row 67 reads detector 4.
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist((int) ((CoreLaneGroup) synLaneGroup).mLaneGroupDetects[num6].mDetectorPosition));
                            continue;
                          case 46:
                          case 53:
                          case 58:
                          case 63:
                          case 68:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist((int) ((CoreLaneGroup) synLaneGroup).mLaneGroupDetects[num6].mDetectorSize));
                            continue;
                          case 47:
                          case 54:
                          case 59:
                          case 64:
                          case 69:
                            // Only the low two bits of the detector type select its text.
                            owner.FReportImage.AddRowString(CommonConstants.detectTypes[((CoreLaneGroup) synLaneGroup).mLaneGroupDetects[num6].mDetectorType.ToInt32() & 3]);
                            continue;
                          case 48:
                          case 55:
                          case 60:
                          case 65:
                          case 70:
                            str1 = string.Empty;
                            // Lists the positive channel numbers among the four entries, separated
                            // by commas. The trailing comma is then removed, so channels 2 and 5
                            // print "2,5" and no channels print an empty cell.
                            for (index3 = 0; index3 <= 3; ++index3)
                            {
                              if (((CoreLaneGroup) synLaneGroup).mLaneGroupDetects[num6].channels[index3] > 0)
                                str1 = str1 + GrapHelpUnitUnit.dStr((int) ((CoreLaneGroup) synLaneGroup).mLaneGroupDetects[num6].channels[index3]) + ",";
                            }
                            if (str1.Length > 0)
                              str1 = str1.Remove(str1.Length - 1, 1);
                            owner.FReportImage.AddRowString(str1);
                            continue;
                          case 49:
                          case 56:
                          case 61:
                          case 66:
                          case 71:
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).mLaneGroupDetects[num6].mDetectorExtendTicks, 1);
                            continue;
                          case 50:
                            // Detector queue and delay have rows only for detector 0.
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).mLaneGroupDetects[num6].queue, 1);
                            continue;
                          case 51:
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).mLaneGroupDetects[num6].Delay, 1);
                            continue;
                          case 72:
                            // A node that is not a SynSignal logs an error and returns. This ends
                            // the whole column, so its remaining rows get no cells.
                            if (!(DoAddData_int is SynSignal))
                            {
                              SynchroDesktopSession.ProjectModel.ErrorLog.AddError("SynTReportWriter.AddData", "Node is not SynSignal");
                              return;
                            }
                            str1 = GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int) ((CoreSignal) DoAddData_int).GetLaneGroupTurnType(DirOfColumn, optionOfColumn)];
                            // The "NA" turn type is shown blank for lane groups that carry no
                            // volume.
                            if (((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLGTotalVolume == 0 && str1 == "NA")
                              str1 = string.Empty;
                            owner.FReportImage.AddRowString(str1);
                            continue;
                          case 73:
                            // Protected phases come from row 0 of mControlPhaseIds. A conflict
                            // appends "!" and raises the phase-conflict footnote. A column without
                            // a phaseable lane group shows its phase number if it has one.
                            if (synLaneGroup != null && DoAddData_int.mApproachs[DirOfColumn].IsPhaseable(optionOfColumn))
                            {
                              str1 = GrapHelpUnitUnit.EncodePhaseStr(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mControlPhaseIds.GetRow<int>(0), " ");
                              if (((SynSignal) DoAddData_int).PhaseBlockConflicts(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mControlPhaseIds.GetRow<int>(0), SIM_ProtPermPhaseType.PROT_PHASE, DirOfColumn, optionOfColumn))
                              {
                                owner.FFootNotes = owner.FFootNotes + TFootNotesEnum.RunInPhaseConflict;
                                str1 += "!";
                              }
                              owner.FReportImage.AddRowString(str1);
                              continue;
                            }
                            if (lgIndex > 0)
                            {
                              owner.FReportImage.AddRowInteger(lgIndex, 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 74:
                            // Permitted phases come from row 1 of mControlPhaseIds and are marked
                            // in the same way as protected phases.
                            str1 = GrapHelpUnitUnit.EncodePhaseStr(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mControlPhaseIds.GetRow<int>(1), " ");
                            if (((SynSignal) DoAddData_int).PhaseBlockConflicts(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mControlPhaseIds.GetRow<int>(1), SIM_ProtPermPhaseType.PERM_PHASE, DirOfColumn, optionOfColumn))
                            {
                              owner.FFootNotes = owner.FFootNotes + TFootNotesEnum.RunInPhaseConflict;
                              str1 += "!";
                            }
                            owner.FReportImage.AddRowString(str1);
                            continue;
                          case 75:
                            // Extension phases are listed, but the conflict check's result is not
                            // used, so this row never gets "!".
                            str1 = GrapHelpUnitUnit.EncodePhaseStr(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mExtendPhaseIdsBlock, " ");
                            ((SynSignal) DoAddData_int).PhaseBlockConflicts(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mExtendPhaseIdsBlock, SIM_ProtPermPhaseType.PROT_PHASE, DirOfColumn, optionOfColumn);
                            owner.FReportImage.AddRowString(str1);
                            continue;
                          case 76:
                            if (((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLGSwitchPhase > 0)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLGSwitchPhase, 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 86:
                            // Lead/lag is shown only for phase numbers above 0 that have a swap
                            // partner. In every other case the row is skipped.
                            if (lgIndex <= 0 || ((CoreTimePlan) synTimePlan).SwappedPositionPhaseId(lgIndex) == (byte) 0)
                            {
                              owner.FReportImage.SkipRows(1);
                              continue;
                            }
                            if (((CoreTimePlan) synTimePlan).GetLagging(lgIndex))
                            {
                              owner.FReportImage.AddRowString("Lag");
                              continue;
                            }
                            owner.FReportImage.AddRowString("Lead");
                            continue;
                          case 87:
                            // Same gate as the lead/lag row. Passing it means lgIndex > 0 on a
                            // signal, so synPhase was looked up at the start of the column.
                            if (lgIndex <= 0 || ((CoreTimePlan) synTimePlan).SwappedPositionPhaseId(lgIndex) == (byte) 0)
                            {
                              owner.FReportImage.SkipRows(1);
                              continue;
                            }
                            if (((CorePhase) synPhase).fSwappable)
                            {
                              owner.FReportImage.AddRowString("Yes");
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 79:
                            if (synLaneGroup != null)
                            {
                              // A lane-group column shows the largest split among its control
                              // phases, and a phase-only column shows that phase's max split.
                              owner.FReportImage.AddRowInteger(synTimePlan.GetMaxSplit(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mControlPhaseIds), 1);
                              continue;
                            }
                            if (synPhase != null)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).fmaxSplit, 1);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 80:
                            if (synLaneGroup != null)
                            {
                              // The lane-group path scales by 1000 and formats one decimal, while
                              // the phase path scales by 100 and prints a whole number. A split of
                              // 250 in a cycle of 900 gives about 278 on the first path and about
                              // 27 on the second.
                              owner.FReportImage.AddRowString(GrapHelpUnitUnit.formatDecL(DelphiFunctions.MulDiv(synTimePlan.GetMaxSplit(((CoreLaneGroup) synLaneGroup).laneGroupScenario.mControlPhaseIds), 1000, (int) ((CoreTimePlan) synTimePlan).timePlanScenario.mTimePlanCycle), 1) + "%");
                              continue;
                            }
                            if (synPhase != null)
                            {
                              owner.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(DelphiFunctions.MulDiv((int) ((CorePhase) synPhase).fmaxSplit, 100, (int) ((CoreTimePlan) synTimePlan).timePlanScenario.mTimePlanCycle)) + "%");
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 77:
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mPhaseMinGreen, 1);
                            continue;
                          case 78:
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).fminSplit, 1);
                            continue;
                          case 81:
                            // Max green is the max split minus the phase's yellow plus all-red
                            // time.
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).fmaxSplit - ((CorePhase) synPhase).PhaseYelPlusRedTime(), 1);
                            continue;
                          case 82:
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mPhaseYellowTime, 1);
                            continue;
                          case 83:
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mPhaseAllRedtime, 1);
                            continue;
                          case 85:
                            // Lost time rows are left blank for columns with no lane group or with
                            // zero lanes.
                            if (synLaneGroup == null || ((CoreLaneGroup) synLaneGroup).mLaneGroupLanesNumber == 0)
                            {
                              owner.FReportImage.AddRowString("");
                              continue;
                            }
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).GetLostTime10(), 1);
                            continue;
                          case 84:
                            if (synLaneGroup == null || ((CoreLaneGroup) synLaneGroup).mLaneGroupLanesNumber == 0)
                            {
                              owner.FReportImage.AddRowString("");
                              continue;
                            }
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).laneGroupScenario.mLostTimeAdjust, 1);
                            continue;
                          case 88:
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mVehicleExtension10, 1);
                            continue;
                          case 89:
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mMinimumGap10, 1);
                            continue;
                          case 90:
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mTimeBeforeReduce, 1);
                            continue;
                          case 91:
                            owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mTimeToReduce, 1);
                            continue;
                          case 92:
                            owner.FReportImage.AddRowString(PhaseUnitUnit.RecallStrings[(int) (byte) ((CoreTimePlan) synTimePlan).GetRecall(lgIndex)]);
                            continue;
                          case 93:
                            if (((CorePhase) synPhase).mIsPedestrianPhase)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mWalkTime, 1);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 94:
                            if (((CorePhase) synPhase).mIsPedestrianPhase)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).mFlashDontWalkTime, 1);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 95:
                            if (((CorePhase) synPhase).mIsPedestrianPhase)
                            {
                              owner.FReportImage.AddRowInteger((int) ((CorePhase) synPhase).nNumPeds, 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 96:
                            // When the Delay or BlockedVolume row groups are included, effective
                            // green comes from the actuated v/c result Info2; otherwise it comes
                            // from the delay result Info1.
                            if (owner.IsAnySynchroReportsRowGroupIncluded(rpt, ReportRowGroupType.Delay, ReportRowGroupType.BlockedVolume))
                            {
                              owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(Info2.gr10), MidpointRounding.AwayFromZero), 1);
                              continue;
                            }
                            owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(Info1.gr10), MidpointRounding.AwayFromZero), 1);
                            continue;
                          case 97:
                            if (owner.IsAnySynchroReportsRowGroupIncluded(rpt, ReportRowGroupType.Delay, ReportRowGroupType.BlockedVolume))
                            {
                              // The g/C ratio is gr10*100/cyc10, rounded half away from zero and
                              // passed with 2. For example, 300 and 900 give 33.33, which becomes
                              // 33.
                              num1 = (int) Math.Round(Info2.gr10 * 100.0 / Info2.cyc10, MidpointRounding.AwayFromZero);
                              owner.FReportImage.AddRowInteger(num1, 2);
                              continue;
                            }
                            num1 = (int) Math.Round(Info1.gr10 * 100.0 / Info1.cyc10, MidpointRounding.AwayFromZero);
                            owner.FReportImage.AddRowInteger(num1, 2);
                            continue;
                          case 98:
                            // Copying Info2.x into Info1.x here also changes the value read by the
                            // later delay rows 99 to 101, because rows are handled in ascending
                            // order. If this row is not included, those rows keep Info1's own
                            // ratio.
                            if (owner.IsAnySynchroReportsRowGroupIncluded(rpt, ReportRowGroupType.Delay, ReportRowGroupType.BlockedVolume))
                              Info1.x = Info2.x;
                            if (Info1.x >= 0.0)
                            {
                              // A de facto lane shows the returned value with two decimals and
                              // "dl" or "dr" in place of the v/c ratio, and raises the matching
                              // footnote. A negative ratio prints "no cap".
                              shareParam1 = synLaneGroup.CheckForDefactoLane(ref WasDefactoLane, ref WasDefactoRight);
                              if (WasDefactoLane || WasDefactoRight)
                              {
                                if (WasDefactoLane)
                                  owner.FFootNotes = owner.FFootNotes + TFootNotesEnum.RunInDefactoLeft;
                                if (WasDefactoRight)
                                  owner.FFootNotes = owner.FFootNotes + TFootNotesEnum.RunInDefactoRight;
                                str1 = GrapHelpUnitUnit.formatDecL(shareParam1, 2);
                                if (WasDefactoLane)
                                  str1 += "dl";
                                else
                                  str1 += "dr";
                                owner.FReportImage.AddRowString(str1);
                                continue;
                              }
                              owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(Info1.x * 100.0), MidpointRounding.AwayFromZero), 2);
                              continue;
                            }
                            owner.FReportImage.AddRowString("no cap");
                            continue;
                          case 99:
                            if (Info1.x >= 0.0)
                            {
                              // Delays are shown tenfold with 1 only when they lie within
                              // DELAY_MIN_VALUE (inclusive) to DELAY_MAX_VALUE (exclusive).
                              // Outside that range the cell shows "Error", and with a negative v/c
                              // it is blank.
                              if (Info1.delayControl >= CommonConstants.DELAY_MIN_VALUE && Info1.delayControl < CommonConstants.DELAY_MAX_VALUE)
                              {
                                owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(10.0 * Info1.delayControl), MidpointRounding.AwayFromZero), 1);
                                continue;
                              }
                              owner.FReportImage.AddRowString("Error");
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 100:
                            if (Info1.x >= 0.0)
                            {
                              if (Info1.delayBlock >= CommonConstants.DELAY_MIN_VALUE && Info1.delayBlock < CommonConstants.DELAY_MAX_VALUE)
                              {
                                owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(10.0 * Info1.delayBlock), MidpointRounding.AwayFromZero), 1);
                                continue;
                              }
                              owner.FReportImage.AddRowString("Error");
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 101:
                            // Unlike the two delay rows above, total delay shows "Error" rather
                            // than a blank when the v/c ratio is negative.
                            if (Info1.x >= 0.0 && Info1.mTotalDelay >= CommonConstants.DELAY_MIN_VALUE && Info1.mTotalDelay < CommonConstants.DELAY_MAX_VALUE)
                            {
                              owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(10.0 * Info1.mTotalDelay), MidpointRounding.AwayFromZero), 1);
                              continue;
                            }
                            owner.FReportImage.AddRowString("Error");
                            continue;
                          case 102:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(Info1.mTotalDelay));
                            continue;
                          case 103:
                            // The approach delay's error sentinel prints as "Error". Any other
                            // value is shown with one decimal.
                            if (synApproach.AppDelay() == CommonConstants.APPROACH_DELAY_ERROR_VALUE)
                            {
                              owner.FReportImage.AddRowString("Error");
                              continue;
                            }
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.FormatFloatE(synApproach.AppDelay(), 1));
                            continue;
                          case 104:
                            owner.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(synApproach.AppDelay()));
                            continue;
                          case 105:
                            // Actuated green and termination code come in pairs from the highest
                            // percentile down. actinfo indexes 5 down to 1 follow the same order
                            // as the percentile arguments.
                            owner.FReportImage.AddRowInteger(synPhase.GetActGreen(SIM_ActuatedPercentile.GR10_PERCENTILE), 1);
                            continue;
                          case 106:
                            owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int) synPhase.actinfo[5].tcTermCode]);
                            continue;
                          case 107:
                            owner.FReportImage.AddRowInteger(synPhase.GetActGreen(SIM_ActuatedPercentile.NINTH), 1);
                            continue;
                          case 108:
                            owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int) synPhase.actinfo[4].tcTermCode]);
                            continue;
                          case 109:
                            owner.FReportImage.AddRowInteger(synPhase.GetActGreen(SIM_ActuatedPercentile.SEVENTH), 1);
                            continue;
                          case 110:
                            owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int) synPhase.actinfo[3].tcTermCode]);
                            continue;
                          case 111:
                            owner.FReportImage.AddRowInteger(synPhase.GetActGreen(SIM_ActuatedPercentile.FIFTH), 1);
                            continue;
                          case 112:
                            owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int) synPhase.actinfo[2].tcTermCode]);
                            continue;
                          case 113:
                            owner.FReportImage.AddRowInteger(synPhase.GetActGreen(SIM_ActuatedPercentile.THIRD), 1);
                            continue;
                          case 114:
                            owner.FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int) synPhase.actinfo[1].tcTermCode]);
                            continue;
                          case 115:
                            // num4 holds the stop count only when the fuel group was calculated,
                            // and otherwise it is 0. A negative count prints "Error".
                            if (num4 >= 0)
                            {
                              owner.FReportImage.AddRowInteger(num4, 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("Error");
                            continue;
                          case 116:
                            if (num3 >= 0.0)
                            {
                              owner.FReportImage.AddRowInteger((int) Math.Round(num3, MidpointRounding.AwayFromZero), 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("Error");
                            continue;
                          case 117:
                            // Emissions are fuel multiplied by the factor for the current unit
                            // system and rounded. A negative fuel value blanks the CO row, while
                            // the NOx and VOC rows skip their row instead.
                            if (num3 >= 0.0)
                            {
                              if (owner.FReportWriterNet.mIsMetric)
                                owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(num3 * owner.FReportWriterNet.mEmissionsMetricCO), MidpointRounding.AwayFromZero), 0);
                              else
                                owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(num3 * owner.FReportWriterNet.mEmissionsImperialCO), MidpointRounding.AwayFromZero), 0);
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 118:
                            if (num3 >= 0.0)
                            {
                              if (owner.FReportWriterNet.mIsMetric)
                                owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(num3 * owner.FReportWriterNet.mEmissionsMetricNOX), MidpointRounding.AwayFromZero), 0);
                              else
                                owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(num3 * owner.FReportWriterNet.mEmissionsImperialNOX), MidpointRounding.AwayFromZero), 0);
                              continue;
                            }
                            owner.FReportImage.SkipRows(1);
                            continue;
                          case 119:
                            if (num3 >= 0.0)
                            {
                              if (owner.FReportWriterNet.mIsMetric)
                                owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(num3 * owner.FReportWriterNet.mEmissionsMetricVOC), MidpointRounding.AwayFromZero), 0);
                              else
                                owner.FReportImage.AddRowInteger((int) Math.Round(Convert.ToDouble(num3 * owner.FReportWriterNet.mEmissionsImperialVOC), MidpointRounding.AwayFromZero), 0);
                              continue;
                            }
                            owner.FReportImage.SkipRows(1);
                            continue;
                          case 120:
                            owner.FReportImage.AddRowInteger((int) ((CoreLaneGroup) synLaneGroup).vehsCutoff, 0);
                            continue;
                          case 121:
                            // A negative queue length prints its absolute value with "~" and
                            // raises the matching footnote. For example, -350 becomes "~" plus the
                            // formatted 350.
                            str1 = owner.FReportWriterNet.FormatDist(Math.Abs(numArray[0]));
                            if (numArray[0] < 0)
                            {
                              str1 = "~" + str1;
                              owner.FFootNotes = owner.FFootNotes + TFootNotesEnum.RunInDeltaCapTheorQ;
                            }
                            owner.FReportImage.AddRowString(str1);
                            continue;
                          case 122:
                            str1 = owner.FReportWriterNet.FormatDist(Math.Abs(numArray[1]));
                            if (numArray[1] < 0)
                            {
                              str1 = "#" + str1;
                              owner.FFootNotes = owner.FFootNotes + TFootNotesEnum.RunInDeltaCapStarQ;
                            }
                            // When CalcQueueInfo reported metering, "m" goes in front of any "#"
                            // that is already there.
                            if (flag1)
                            {
                              str1 = "m" + str1;
                              owner.FFootNotes.Include(TFootNotesEnum.RunInDeltaCapMeteredQ);
                            }
                            owner.FReportImage.AddRowString(str1);
                            continue;
                          case 123:
                            owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist(((CoreApproach) synApproach).ApproachLengthAdj80()));
                            continue;
                          case 124:
                            left = SIM_LeftRightTypeEnum.LEFT_LANE_TYPE;
                            // Directions at or above tdNTR read right-hand storage and the rest
                            // read left. Through movements and zero storage print blank.
                            if (optionOfColumn >= DirectionEnum.tdNTR)
                              left = SIM_LeftRightTypeEnum.RIGHT_LANE_TYPE;
                            if (optionOfColumn != DirectionEnum.tdSTR && ((CoreApproach) synApproach).mStorageLength[(int) left] > 0)
                            {
                              owner.FReportImage.AddRowString(owner.FReportWriterNet.FormatDist((int) ((CoreApproach) synApproach).mStorageLength[(int) left]));
                              continue;
                            }
                            owner.FReportImage.AddRowString("");
                            continue;
                          case 125:
                            // Capacity and the reductions from starvation, spillback and storage
                            // come from BlockingInfo, and they are all zero when it was not run.
                            owner.FReportImage.AddRowInteger(blockingInfo.cap, 0);
                            continue;
                          case 126:
                            owner.FReportImage.AddRowInteger(blockingInfo.reducedCapStarve, 0);
                            continue;
                          case 127:
                            owner.FReportImage.AddRowInteger(blockingInfo.reducedCapSpill, 0);
                            continue;
                          case 128:
                            owner.FReportImage.AddRowInteger(blockingInfo.reducedCapStore, 0);
                            continue;
                          case 129:
                            owner.FReportImage.AddRowFloat(blockingInfo.reducedVC, 2);
                            continue;
                          case 130:
                            owner.FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(int) (byte) ((CoreApproach) synApproach).approachScenario.mApproachUnsigType]);
                            continue;
                          default:
                            continue;
                        }
                      }
                      else
                        owner.FReportImage.AddRowString("");
                    }
                }
              }
            }
            // The flag was cleared before the column loop, so a true value means that formatting
            // some column during this run set it.
            if (SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden)
              owner.FFootNotes = owner.FFootNotes + TFootNotesEnum.RunInAlone;
          });
          // The subtitle is the intersection name taken from the closure's oCNode.
          owner.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
          owner.FReportImage.clear();
          // Rows are normally limited to those that DoFindRelevantRows finds for this
          // intersection. When unrelated rows are not skipped, the fixed SynConstants.TSkips set
          // is used instead, and the same set is passed to both setup and data so that they filter
          // alike.
          SetOf<TRowSkipOptionsEnum> tSet1 = owner.DoFindRelevantRows(@int);
          if (!owner.FReportInfo.SkipUnrelatedRows)
            tSet1 = SynConstants.TSkips;
          DoSetupRows(rpt, @int, tSet1);
          // Column layout is set after the labels exist and before any data is added. The loop
          // below reads mReportImageColNum only after this call.
          owner.DoReportSetupColumns(rpt, owner.GetOldSynchroReportsOptions(rpt), @int);
          // Footnotes and the override flag are reset just before the columns are filled, so
          // DoOutputRows reports only what this intersection's columns raised.
          owner.FFootNotes = new SetOf<TFootNotesEnum>();
          SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
          for (int c = 0; c <= owner.FReportImage.mReportImageColNum - 1; ++c)
          {
            // Each column is started before it is filled, and DoAddData then writes from the first
            // row down.
            owner.FReportImage.StartColumn();
            DoAddData(rpt, c, @int, tSet1);
          }
          // Footnotes and rendering come last, once every column has raised its flags.
          DoOutputRows(rpt, @int);
        }
      }
      #endregion
    }
}

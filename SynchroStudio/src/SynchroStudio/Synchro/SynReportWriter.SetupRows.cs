/*
 * Lays out the left-hand label column and the intersection summary block of a Synchro report for
 * one intersection. DoSetupRows walks the report row table, drops rows that do not suit the node
 * type, the skip options or the report selection, adds unit suffixes and writes each label into
 * FReportImage. It then closes that column, stores the used-row count in FDataRows and starts a
 * new column. If the Intersection Summary sub-report is selected, it writes area type, cycle
 * lengths, offset, control type, v/c, delay, LOS, ICU results, analysis period and actuated
 * percentile cycles, each behind its own row check, and ends with DoAddNotes.
 */
using SynchroStudio.Utility;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using SynchroStudioCore.Common.Extensions;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Drawing;
using SynchroStudioCore.Models.Drawing.Enums;
using SynchroStudioCore.Models.Drawing.Types;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.SignalObjects;
using SynchroStudioCore.Models.SignalObjects.BRP;
using SynchroStudioCore.Models.SignalObjects.GraphicObjects;
using SynchroStudioCore.Models.SignalObjects.LaneData;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Core.BRB;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Config;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Enums;
using SynchroStudioCore.Synchro.Extensions;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Snapshots.Models;
using SynchroStudioCore.Synchro.Types;
using SynchroStudioCore.Synchro.Providers;
using System;
using System.Linq;
using System.Printing;
using Util = SynchroStudio.Utility.Util;
using SynchroStudioCore.Common.SupportClasses.Enums;
using SynchroStudio.Common.Interfaces;
using SynchroStudio.Common.Models;
using SynchroStudioCore.Adapters;
using SynchroStudio.Synchro.Extensions;
using SynchroStudio.Synchro.Utilities;
using SynchroStudio.Synchro.Constants;
using SynchroStudio.Synchro.Interfaces;
using Synchro.Models.V12;
using SynchroStudioCore.Synchro.Commands;

namespace SynchroStudio.Synchro {
  public partial class SynReportWriter : ISynReportWriter {
    void DoSetupRows(SubReportType rpt, CoreNode @int, SetOf<TRowSkipOptionsEnum> skips) {
      Double totalVC, intDelay = 0;
      String str = string.Empty, psStr = string.Empty;
      SIM_ActuatedPercentile up;
      Int32 cSum;
      SynTimePlan tp;
      String icuLOS;
      Int32 i;
      String distUnitStr = "(ft)", speedUnitStr = "(mph)";   //set defaults for english
      // In metric networks the distance and speed suffixes change; the gallon suffix is chosen
      // inside the loop from the same flag.
      if (((CoreNetwork)FReportWriterNet).mIsMetric) {
        distUnitStr = "(m)";
        speedUnitStr = "(k/h)";
      }
      // Visits every row index from 0 through drLast inclusive, casting the index to eDataRows to
      // test whether the report includes it.
      for (i = 0; i <= SynConstants.drLast; i++) {
        if (IsSynchroReportsRowIncluded(rpt, (eDataRows)i)) {
          str = SynConstants.SIM_REPORT_ROW_INFO[i].lbl;
          // A row flagged Signal is skipped when the node is a CoreSignal, and a row flagged
          // Unsignalized is skipped when it is not.
          if (@int is CoreSignal) {
            if (SynConstants.SIM_REPORT_ROW_INFO[i].rOpts.Contains(sRowOptsEnum.Signal)) {
              continue;
            }
          } else if (SynConstants.SIM_REPORT_ROW_INFO[i].rOpts.Contains(sRowOptsEnum.Unsignalized)) {
            continue;
          }
          // The label is written when the row has no skip options, or when its skip options share
          // a member with skips. For example, a row with {A} is dropped when skips is {B} and kept
          // when skips holds A.
          if (!(SynConstants.SIM_REPORT_ROW_INFO[i].rSkipOpts != default(SetOf<TRowSkipOptionsEnum>) && (skips * SynConstants.SIM_REPORT_ROW_INFO[i].rSkipOpts == default(SetOf<TRowSkipOptionsEnum>)))) {
            if (SynConstants.SIM_REPORT_ROW_INFO[i].rOpts.Contains(sRowOptsEnum.LaneConfig)) {
              // Read before AddRowString, so this holds the used-row count just before the lane
              // configuration label is added.
              FReportImage.laneConfigRow = FReportImage.UsedRows();
            }
            // A row can carry several unit flags; suffixes are appended in distance, speed, gallon
            // order, so a label "X" with distUnit in a metric network becomes "X(m)".
            if (SynConstants.SIM_REPORT_ROW_INFO[i].rOpts.Contains(sRowOptsEnum.distUnit)) {
              str += distUnitStr;
            }
            if (SynConstants.SIM_REPORT_ROW_INFO[i].rOpts.Contains(sRowOptsEnum.speedUnit)) {
              str += speedUnitStr;
            }
            if (SynConstants.SIM_REPORT_ROW_INFO[i].rOpts.Contains(sRowOptsEnum.gallonUnit)) {
              if (((CoreNetwork)FReportWriterNet).mIsMetric) {
                str += "(l)";
              } else {
                str += "(gal)";
              }
            }
            FReportImage.AddRowString(str);
          }
        }
      }

      // This order matters: close the section, end the label column, record the row count in
      // FDataRows, then mark the next row as the start of a new column.
      FReportImage.SetSectionBottom();
      FReportImage.FinishFirstColumn();
      FDataRows = FReportImage.UsedRows();
      FReportImage.AddCurRowFormat(TLineFormat.NewColumn);
      // The summary is looked up under the Signalized report even when the node is not a
      // CoreSignal.
      if (FReportInfo.IncludedReports[ReportType.Signalized].ContainsKey(SubReportType.IntersectionSummary)) {
        FReportImage.AddRowString("Intersection Summary");
        if (IsSummaryApplicableParametersIncluded(rpt, SubReportType.Parameters)) {
          if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryAreaType)
            ) {
            if (@int.bCBD) {
              FReportImage.AddRowString("Area Type:\tCBD");
            } else {
              FReportImage.AddRowString("Area Type:\tOther");
            }
          }
        }
        // The time plan and node are handed to FReportImage before any summary rows are added.
        tp = (SynTimePlan)@int.GetTimePlan();
        FReportImage.@int = @int;
        FReportImage.tp = tp;
        if (@int is CoreSignal) {
          if (IsSummaryApplicableParametersIncluded(rpt, SubReportType.Actuated) ||
              IsSummaryApplicableParametersIncluded(rpt, SubReportType.Offsets) ||
              IsSummaryApplicableParametersIncluded(rpt, SubReportType.ActuatedTimes)) {
            if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryCycleLength)) {
              FReportImage.AddRowString("Cycle Length: " + ((int)((CoreTimePlan)tp).timePlanScenario.mTimePlanCycle).formatDec10());
            }
            if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryActuatedCycleLength)) {
              // Adds the five actuated cycles from ten through ninety and divides by 5; for
              // example, a sum of 401 gives 80.2, which rounds to 80.
              cSum = 0;
              for (up = SIM_ActuatedPercentile.ten; up <= SIM_ActuatedPercentile.ninety; up++) {
                cSum += tp.actCycles[(int)up];
              }
              FReportImage.AddRowString("Actuated Cycle Length: " + ((int)Math.Round(cSum / 5d, MidpointRounding.AwayFromZero)).formatDec10());
            }
            // The offset row appears only for plans that are not actuated and when the Offsets
            // sub-report is selected; the two flags tell DoGetOffsetString whether to add the
            // reference and the cycle-in details.
            if (!((CoreTimePlan)tp).TimePlanControlTypeIsActuated() && IsSynchroSubReportIncluded(rpt, SubReportType.Offsets)) {
              if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryOffset)) {
                FReportImage.AddRowString(DoGetOffsetString(tp, IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryReference),
                  IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryCycIn)));
              }
            }
          }
          if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryNaturalCycle)) {
            FReportImage.AddRowString("Natural Cycle: " + ((int)((CoreTimePlan)tp).timePlanScenario.mNaturalCycle).formatDec10());
          }
        }
        if (IsSummaryApplicableParametersIncluded(rpt, SubReportType.Actuated) ||
            IsSummaryApplicableParametersIncluded(rpt, SubReportType.Offsets) ||
            IsSummaryApplicableParametersIncluded(rpt, SubReportType.ActuatedTimes)) {
          if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryControlType)) {
            // With no time plan, the unsignalized node type indexes the same controller type
            // string table.
            if (tp != null) {
              FReportImage.AddRowString("Control Type: " + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)tp.timePlanScenario.mTimePlanControlType]);
            } else {
              FReportImage.AddRowString("Control Type: " + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)@int.nodeScenario.mUnsigNodeType]);
            }
          }
        }
        if (@int is CoreSignal) {
          if (IsSummaryApplicableParametersIncluded(rpt, SubReportType.Actuated) ||
              IsSummaryApplicableParametersIncluded(rpt, SubReportType.Offsets)) {
            if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryMaximumVoltOverCap)) {
              totalVC = tp.findMaxVC();
              FReportImage.AddRowString("Maximum v/c Ratio: " + totalVC.FormatFloatE(2));
              icuLOS = ((SynSignal)@int).GetIntLOS(ref intDelay);
            }
            // GetIntLOS returns the LOS text and fills intDelay through ref; it runs whether or
            // not the v/c row is shown, so the delay and LOS rows always have values.
            icuLOS = ((SynSignal)@int).GetIntLOS(ref intDelay);
            // Delay and LOS share one row, separated by tabs; if neither is selected no row is
            // added, and if only LOS is selected the row starts with the tabs.
            psStr = string.Empty;
            if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryIntSigDelay)) {
              psStr += "Intersection Signal Delay (s/veh): " + intDelay.FormatFloatE(1);
            }
            if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryIntLOS)) {
              psStr += "\t\t\t\t\tIntersection LOS: " + icuLOS;
            }
            if (psStr != string.Empty) {
              FReportImage.AddRowString(psStr);
            }
          }
        }
        // Runs for every node type and must come before ICUTotal is read below.
        SynNodeSModel.PerformICUCalc((CoreIntersection)@int);                              //get icu total
        if (@int is CoreSignal) {
          if (IsSummaryApplicableParametersIncluded(rpt, SubReportType.Actuated) ||
            IsSummaryApplicableParametersIncluded(rpt, SubReportType.Offsets)) {
            psStr = string.Empty;
            if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryICUPerc)) {
              // ICUTotal is multiplied by 100 for the percent text, so a total of 0.85 prints as
              // about 85 percent.
              psStr += "Intersection Capacity Utilization " + (((CoreIntersection)@int).ICUTotal * 100).FormatFloatE(1) + "%";
            }
            if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryICULos)) {
              // The ICU level of service is derived from the same ICUTotal, not from the
              // delay-based LOS above.
              psStr += "\t\t\t\t\tICU Level of Service " + SynNodeSModel.ICULos(((CoreIntersection)@int).ICUTotal);
            }
            if (psStr != string.Empty) {
              FReportImage.AddRowString(psStr);
            }
            if (IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.IntersectionSummaryAnalysisPeriod)) {
              // The analysis period comes from the network scenario, not from the node.
              FReportImage.AddRowString("Analysis Period (min) " + ((CoreNetwork)FReportWriterNet).networkScenario.mAnalysisPeriodMins.dStr());
            }
          }
        }
        // Percentile cycle rows appear only for signals whose plan is actuated and when Actuated
        // Times is selected; each row is checked in that sub-report's own row list rather than
        // through the summary row check.
        if ((@int is CoreSignal) && (IsSynchroSubReportIncluded(rpt, SubReportType.ActuatedTimes) && tp.TimePlanControlTypeIsActuated())) {
          if (FReportInfo.IncludedReports[ReportType.Signalized][SubReportType.ActuatedTimes].ReportRows.Contains(ReportRowType.NinetiethPercentCycle)) {
            // Rows are written from the 90th down to the 10th percentile, each taken straight from
            // actCycles without averaging.
            FReportImage.AddRowString("90th %ile Actuated Cycle: " + tp.actCycles[(int)SIM_ActuatedPercentile.ninety].formatDec10());
          }
          if (FReportInfo.IncludedReports[ReportType.Signalized][SubReportType.ActuatedTimes].ReportRows.Contains(ReportRowType.SeventiethPercentCycle)) {
            FReportImage.AddRowString("70th %ile Actuated Cycle: " + tp.actCycles[(int)SIM_ActuatedPercentile.seventy].formatDec10());
          }
          if (FReportInfo.IncludedReports[ReportType.Signalized][SubReportType.ActuatedTimes].ReportRows.Contains(ReportRowType.FiftiethPercentCycle)) {
            FReportImage.AddRowString("50th %ile Actuated Cycle: " + tp.actCycles[(int)SIM_ActuatedPercentile.fifty].formatDec10());
          }
          if (FReportInfo.IncludedReports[ReportType.Signalized][SubReportType.ActuatedTimes].ReportRows.Contains(ReportRowType.ThirtiethPercentCycle)) {
            FReportImage.AddRowString("30th %ile Actuated Cycle: " + tp.actCycles[(int)SIM_ActuatedPercentile.thirty].formatDec10());
          }
          if (FReportInfo.IncludedReports[ReportType.Signalized][SubReportType.ActuatedTimes].ReportRows.Contains(ReportRowType.TenthPercentCycle)) {
            FReportImage.AddRowString("10th %ile Actuated Cycle: " + tp.actCycles[(int)SIM_ActuatedPercentile.ten].formatDec10());
          }
        }
        // Notes close the summary block and are added only when the summary is written.
        DoAddNotes(@int);
      }
    }
  }
}

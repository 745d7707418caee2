/*
 * Builds the intersection capacity utilization summary page for one intersection as a table,
 * inside a nested scope that shares the outer writer's report image, print context and report
 * options. It first runs the ICU calculation on the node. It then either hands off to the diagram
 * report or lays out three sections: lane-group movements, approach phasing options and right-turn
 * adjustments, followed by an intersection-wide total line. Each section writes its row labels
 * into a first column, then fills one column per movement or approach, so the label pass and the
 * value pass must test the same row options in the same order for values to line up with their
 * labels. At the end the image is bound to the node and its time plan and rendered.
 */
using System;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

namespace SynchroStudio.Synchro;

public partial class SynReportWriter : ISynReportWriter
{
  private sealed partial class ICUReportScope
  {
    /// <summary>
    /// Writes the summary for pvNode into reportWriter.FReportImage and renders it. When the
    /// summary sub-report is not selected, or the node has a positive ICUDiamondI without the
    /// diagram sub-report, nothing is rendered. The ICU fields read below on the node, its
    /// approaches and its lane groups are the ones filled by PerformICUCalc at the start, so that
    /// call has to stay ahead of every read.
    /// </summary>
    internal void DoICUSummaryReport(CoreIntersection pvNode)
    {
      // Loop counter, reused for the lane-group columns and for the approach positions 1 to 9 in
      // the later sections.
      int a;
      // b holds the pedestrian timing and c the minimum green for the current column, both in
      // seconds.
      double b, c;
      // Share directions filled by reference from GetShareDirections: d decides the "<" prefix and
      // e the ">" suffix on the lane count.
      DirectionEnum d = DirectionEnum.None,
        e = DirectionEnum.None;
      string h;
      SynPhase i;
      SynApproach ap, NextAp;
      SynLaneGroup lg;
      DirectionEnum p;
      int f;
      SynTimePlan tp;
      int cp;

      // The second title comes from oCNode's name and is set before the early returns, so the
      // diagram branch also runs with it in place.
      reportWriter.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
      // Fills the node's ICU results (times, totals, per-lane-group and per-approach values) that
      // every later row reads; it runs even when the method returns early.
      SynNodeSModel.PerformICUCalc(pvNode);
      // The diagram report takes precedence: when it is selected and the node has a positive
      // ICUDiamondI, the diagram is written instead of this table.
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary].ContainsKey(SubReportType.IsCUDia) && pvNode.ICUDiamondI > 0) {
        DoICUDiagramReport(pvNode);
        return;
      }

      // Past this point the summary sub-report must be selected and ICUDiamondI must not be
      // positive; a positive ICUDiamondI without the diagram option produces no output at all.
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary].ContainsKey(SubReportType.IsCUSum)) {
        if (pvNode.ICUDiamondI > 0) {
          return;
        }
      } else {
        return;
      }

      // Starts the first section's label column. Every label added below under a ReportRowType
      // test needs a matching value, or a blank, added in the same order in the column loop
      // further down.
      reportWriter.FReportImage.clear();
      reportWriter.FPrintContext.SetTitle("Intersection Capacity Utilization");
      reportWriter.FReportImage.title = " ";
      reportWriter.FReportImage.AddRowString("Movement");
      reportWriter.FReportImage.bDoColumnPic = true;
      // Stores the row count reached after the "Movement" label as laneConfigRow, so the image
      // knows which row follows the movement header.
      reportWriter.FReportImage.laneConfigRow = reportWriter.FReportImage.UsedRows();
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Lanes)) {
        reportWriter.FReportImage.AddRowString("Lanes");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Volume)) {
        reportWriter.FReportImage.AddRowString("Volume (vph)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Pedestrians)) {
        reportWriter.FReportImage.AddRowString("Pedestrians");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedButton)) {
        reportWriter.FReportImage.AddRowString("Ped Button");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedTiming)) {
        reportWriter.FReportImage.AddRowString("Pedestrian Timing (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.FreeRight)) {
        reportWriter.FReportImage.AddRowString("Free Right");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.IdealFlow)) {
        reportWriter.FReportImage.AddRowString("Ideal Flow");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.LostTime)) {
        reportWriter.FReportImage.AddRowString("Lost Time (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.MinGreen)) {
        reportWriter.FReportImage.AddRowString("Minimum Green (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.RefrCycle)) {
        reportWriter.FReportImage.AddRowString("Refr Cycle Length (s)");
      }

      // Marks the current row with a single-line format, closing the lane and timing inputs block
      // before the volume and saturation rows.
      reportWriter.FReportImage.AddCurRowFormat(TLineFormat.Single);
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.VolumeCombined)) {
        reportWriter.FReportImage.AddRowString("Volume Combined (vph)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.UtilizationFactor)) {
        reportWriter.FReportImage.AddRowString("Lane Utilization Factor");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.TurningFactor)) {
        reportWriter.FReportImage.AddRowString("Turning Factor (vph)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SatFlow)) {
        reportWriter.FReportImage.AddRowString("Saturated Flow (vph)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedInterference)) {
        reportWriter.FReportImage.AddRowString("Ped Intf Time (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedFrequency)) {
        reportWriter.FReportImage.AddRowString("Pedestrian Frequency (%)");
      }

      // Closes the flow block; the protected option rows follow.
      reportWriter.FReportImage.AddCurRowFormat(TLineFormat.Single);
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedOptionAllowed)) {
        reportWriter.FReportImage.AddRowString("Protected Option Allowed");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.RefTime)) {
        reportWriter.FReportImage.AddRowString("Reference Time (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedRefTime)) {
        reportWriter.FReportImage.AddRowString("Adj Reference Time (s)");
      }

      // Closes the protected option block; "Permitted Option" below is a group heading whose data
      // cells are always left blank.
      reportWriter.FReportImage.AddCurRowFormat(TLineFormat.Single);
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedOption)) {
        reportWriter.FReportImage.AddRowString("Permitted Option");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedSatA)) {
        reportWriter.FReportImage.AddRowString("Adj Saturation A (vph)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedRefTimeA)) {
        reportWriter.FReportImage.AddRowString("Reference Time A (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedSatB)) {
        reportWriter.FReportImage.AddRowString("Adj Saturation B (vph");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedRefTimeB)) {
        reportWriter.FReportImage.AddRowString("Reference Time B (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedRefTime)) {
        reportWriter.FReportImage.AddRowString("Reference Time (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedAdjustedRefTime)) {
        reportWriter.FReportImage.AddRowString("Adj Reference Time (s)");
      }

      // Closes the permitted block; "Split Option" below is also a heading with blank data cells.
      reportWriter.FReportImage.AddCurRowFormat(TLineFormat.Single);
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitOption)) {
        reportWriter.FReportImage.AddRowString("Split Option");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTimeCombined)) {
        reportWriter.FReportImage.AddRowString("Ref Time Combined (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTimeSeperate)) {
        reportWriter.FReportImage.AddRowString("Ref Time Seperate (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTime)) {
        reportWriter.FReportImage.AddRowString("Reference Time (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitAdjustedRefTime)) {
        reportWriter.FReportImage.AddRowString("Adj Reference Time (s)");
      }

      // Ends the label column so the value columns can start at the section's first row.
      reportWriter.FReportImage.SetSectionBottom();
      reportWriter.FReportImage.FinishFirstColumn();
      // DoReportSetupColumns receives the Summary option and fills mReportImageColNum and the
      // per-column approach id, direction and parameter arrays that the loop below reads.
      SetOf<TReportOptionsEnum> options = default;
      options.Add(TReportOptionsEnum.Summary);
      reportWriter.DoReportSetupColumns(SubReportType.IsCUSum, options, pvNode);
      // The time plan is only used to look up a phase object for a column's parameter.
      tp = (SynTimePlan) pvNode.GetTimePlan();
      // One pass per data column, each showing a single lane group identified by the approach id f
      // and direction p.
      for (a = 0; a <= reportWriter.FReportImage.mReportImageColNum - 1; a++) {
        reportWriter.FReportImage.StartColumn();
        reportWriter.FReportImage.SetCurFirstRow();
        // Resets the per-column state, so a phase or a minimum green from the previous column
        // never carries over; 4 s is the default minimum green.
        i = null;
        c = 4;
        f = reportWriter.FReportImage.mReportColumnAppId[a];
        p = reportWriter.FReportImage.mReportColumnDir[a];
        lg = (SynLaneGroup) pvNode.GetLG(f, p);
        cp = reportWriter.FReportImage.mReportColumnParam[a];
        // A phase is looked up only for signal nodes with a positive column parameter; otherwise i
        // stays null and the default pedestrian timing and minimum green are used.
        if (pvNode is CoreSignal && cp > 0) {
          i = (SynPhase) tp.GetCPhaseObject(cp);
        }

        // The movement label is written even when no lane group exists; such a column then has no
        // further rows.
        reportWriter.FReportImage.AddRowString(MovementStr(f, p));
        if (lg != null) {
          ap = (SynApproach) lg.SLaneGroupSApproach();
          // Lane count text, with "<" when the lane group in direction d is shared by settings and
          // ">" when the one in direction e is. For example, 2 lanes with both neighbours shared
          // gives "<2>".
          h = dStr(lg.mLaneGroupLanesNumber);
          ap.GetShareDirections(p, ref e, ref d);
          if (d != DirectionEnum.None && ap.lngrps[(byte) d].mIsSharedBySettings) {
            h = "<" + h;
          }

          if (e != DirectionEnum.None && ap.lngrps[(byte) e].mIsSharedBySettings) {
            h += ">";
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Lanes)) {
            reportWriter.FReportImage.AddRowString(h);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Volume)) {
            reportWriter.FReportImage.AddRowFloat(lg.ICUVolAdjusted, 0);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Pedestrians)) {
            // Conflicting pedestrians are shown only for movements other than OnThrough and only
            // when the count is positive; otherwise a blank keeps the row aligned.
            if (p != DirectionEnum.OnThrough && lg.laneGroupScenario.mLaneGroupConflictPeds > 0) {
              reportWriter.FReportImage.AddRowInteger(lg.laneGroupScenario.mLaneGroupConflictPeds, 0);
            } else {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }
          }

          // Ped button and ped timing belong to the approach, so they are printed only in the
          // column of its prime direction and only when the approach's ICU pedestrian frequency is
          // positive; every other column gets blanks.
          if (p == ap.FindPrimeDirection() && ap.ICUPedFreq > 0) {
            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedButton)) {
              if (ap.ICUPedButton) {
                reportWriter.FReportImage.AddRowString("Yes");
              } else {
                reportWriter.FReportImage.AddRowString("No");
              }
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedTiming)) {
              // Pedestrian timing defaults to 16 s. With a pedestrian phase, walk plus flashing
              // don't walk is stored in tenths, so 70 and 110 give (70 + 110) / 10 = 18.0 s.
              b = 16;
              if (i != null && i.mIsPedestrianPhase) {
                b = (i.mWalkTime + i.mFlashDontWalkTime) / 10.0;
              }

              reportWriter.FReportImage.AddRowFloat(b, 1);
            }
          } else {
            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedButton)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedTiming)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.FreeRight)) {
            // Directions from Diagonal1 onward get a Yes/No free-right cell; the remaining
            // directions get a blank.
            if (p >= DirectionEnum.Diagonal1) {
              if (lg.IsFree()) {
                reportWriter.FReportImage.AddRowString("Yes");
              } else {
                reportWriter.FReportImage.AddRowString("No");
              }
            } else {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.IdealFlow)) {
            reportWriter.FReportImage.AddRowInteger(lg.laneGroupScenario.mIdealSatFlow, 0);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.LostTime)) {
            reportWriter.FReportImage.AddRowInteger(lg.GetLostTime10(), 1);
          }

          // Phase minimum green is stored in tenths and is not allowed below 4 s: 30 gives max(4,
          // 3.0) = 4.0, while 70 gives 7.0.
          if (i != null) {
            c = Math.Max(4, i.mPhaseMinGreen / 10.0);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.MinGreen)) {
            reportWriter.FReportImage.AddRowFloat(c, 1);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.RefrCycle)) {
            // The reference cycle length is a network-wide value, so every column repeats the same
            // number.
            reportWriter.FReportImage.AddRowFloat(reportWriter.FReportWriterNet.refCycle, 0);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.VolumeCombined)) {
            reportWriter.FReportImage.AddRowFloat(lg.ICUVolCombined, 0);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.UtilizationFactor)) {
            reportWriter.FReportImage.AddRowFloat(lg.ICULaneUtFact, 2);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.TurningFactor)) {
            reportWriter.FReportImage.AddRowFloat(lg.ICUTurnFactor, 2);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SatFlow)) {
            reportWriter.FReportImage.AddRowFloat(lg.ICUSatFlow, 0);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedInterference)) {
            reportWriter.FReportImage.AddRowFloat(lg.ICUPedIntf, 1);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PedFrequency)) {
            // Pedestrian frequency is an approach value and appears only under the approach's
            // prime direction.
            if (p == ap.FindPrimeDirection()) {
              reportWriter.FReportImage.AddRowFloat(ap.ICUPedFreq, 2);
            } else {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedOptionAllowed)) {
            // The protected-allowed flag is likewise shown once per approach, under its prime
            // direction.
            if (ap.FindPrimeDirection() == p) {
              if (ap.ICUProtAllowed) {
                reportWriter.FReportImage.AddRowString("Yes");
              } else {
                reportWriter.FReportImage.AddRowString("No");
              }
            } else {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }
          }

          // Protected reference times are printed when the approach allows the protected option or
          // the movement is Diagonal1 or later; otherwise both cells are blank. AddRowFloatErr is
          // used here and in the other reference-time rows.
          if (ap.ICUProtAllowed || p >= DirectionEnum.Diagonal1) {
            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.RefTime)) {
              reportWriter.FReportImage.AddRowFloatErr(lg.ICUProtRefTime, 1);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedRefTime)) {
              reportWriter.FReportImage.AddRowFloatErr(lg.ICUProtAdjRef, 1);
            }
          } else {
            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.RefTime)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedRefTime)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }
          }

          // Data cell under the "Permitted Option" heading, kept blank so the rows below stay
          // aligned.
          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedOption)) {
            reportWriter.FReportImage.AddRowString(string.Empty);
          }

          // Permitted option values apply only to directions before Diagonal1; later directions
          // get six blanks, one for each permitted row.
          if (p < DirectionEnum.Diagonal1) {
            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedSatA)) {
              reportWriter.FReportImage.AddRowFloatErr(lg.ICUAdjSatA, 0);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedRefTimeA)) {
              reportWriter.FReportImage.AddRowFloatErr(lg.ICUPermRefTimeA, 1);
            }

            // Saturation B and reference time B are shown only when the approach has
            // ICUPermAllowedB, otherwise "NA" is printed in both cells.
            if (ap.ICUPermAllowedB) {
              if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedSatB)) {
                reportWriter.FReportImage.AddRowFloatErr(lg.ICUAdjSatB, 0);
              }

              if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedRefTimeB)) {
                reportWriter.FReportImage.AddRowFloatErr(lg.ICUPermRefTimeB, 1);
              }
            } else {
              if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedSatB)) {
                reportWriter.FReportImage.AddRowString("NA");
              }

              if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedRefTimeB)) {
                reportWriter.FReportImage.AddRowString("NA");
              }
            }

            // Permitted reference times appear only in the OnThrough column; other directions
            // leave both cells blank.
            if (p == DirectionEnum.OnThrough) {
              if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedRefTime)) {
                reportWriter.FReportImage.AddRowFloatErr(lg.ICUPermRefTime, 1);
              }

              if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedAdjustedRefTime)) {
                reportWriter.FReportImage.AddRowFloatErr(lg.ICUPermAdjRef, 1);
              }
            } else {
              if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedRefTime)) {
                reportWriter.FReportImage.AddRowString(string.Empty);
              }

              if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedAdjustedRefTime)) {
                reportWriter.FReportImage.AddRowString(string.Empty);
              }
            }
          } else {
            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedSatA)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedRefTimeA)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedSatB)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedRefTimeB)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedRefTime)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedAdjustedRefTime)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }
          }

          // Data cell under the "Split Option" heading, always blank.
          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitOption)) {
            reportWriter.FReportImage.AddRowString(string.Empty);
          }

          // Split rows are blank for Diagonal1 and later. For the other directions the combined
          // and separate values come from the lane group, while the split reference time and its
          // adjusted value come from the approach, so every such column of one approach repeats
          // them.
          if (p >= DirectionEnum.Diagonal1) {
            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTimeCombined)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTimeSeperate)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTime)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitAdjustedRefTime)) {
              reportWriter.FReportImage.AddRowString(string.Empty);
            }
          } else {
            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTimeCombined)) {
              reportWriter.FReportImage.AddRowFloatErr(lg.ICUSplitRefCombined, 1);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTimeSeperate)) {
              reportWriter.FReportImage.AddRowFloatErr(lg.ICUSplitRefSeperate, 1);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitRefTime)) {
              reportWriter.FReportImage.AddRowFloatErr(ap.ICUSplitRefTime, 1);
            }

            if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitAdjustedRefTime)) {
              reportWriter.FReportImage.AddRowFloatErr(ap.ICUSplitAdjRef, 1);
            }
          }
        }
      }

      // Moves below the lane-group section and opens the approach summary section with a centered
      // heading row.
      reportWriter.FReportImage.ToSectionBottomRow();
      reportWriter.FReportImage.AddCurRowFormat(TLineFormat.Centered);
      reportWriter.FReportImage.StartNewSection();
      reportWriter.FReportImage.AddRowString("Summary");
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedOption)) {
        reportWriter.FReportImage.AddRowString("Protected Option (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedOption1)) {
        reportWriter.FReportImage.AddRowString("Permitted Option (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitOption1)) {
        reportWriter.FReportImage.AddRowString("Split Option (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Min)) {
        reportWriter.FReportImage.AddRowString("Minimum (s)");
      }

      // Ends the approach summary labels; one column per approach or opposing pair follows.
      reportWriter.FReportImage.SetSectionBottom();
      reportWriter.FReportImage.FinishFirstColumn();
      // Walks approach positions 1 to 9 through ReportColumnApproachId and pairs approach f with
      // approach 10 - f. A column is written only for an existing approach with f <= 5 or with no
      // opposing approach. For example, when approaches 2 and 8 both exist, one column is labelled
      // with both names at f = 2 and f = 8 is skipped; if only 8 exists, it gets its own column.
      for (a = 1; a <= 9; a++) {
        f = ReportColumnApproachId(a);
        ap = (SynApproach) pvNode.GetApproach(f);
        NextAp = (SynApproach) pvNode.GetApproach(10 - f);
        if (ap != null && (f <= 5 || NextAp == null)) {
          reportWriter.FReportImage.StartColumn();
          reportWriter.FReportImage.ToSectionTopRow();
          // Labels are indexed from zero, so approach f uses APPROACH_WORLD_POINT_LABELS[f - 1].
          h = APPROACH_WORLD_POINT_LABELS[f - 1];
          if (NextAp != null) {
            h = h + " " + APPROACH_WORLD_POINT_LABELS[10 - f - 1];
          }

          reportWriter.FReportImage.AddRowString(h);
          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.ProtectedOption)) {
            // Protected option time is shown only when the approach allows it, otherwise "NA". The
            // option values are all read at index f, so a paired column shows the values stored
            // for the first approach of the pair.
            if (ap.ICUProtAllowed) {
              reportWriter.FReportImage.AddRowFloatErr(pvNode.ICUProtTime[f], 1);
            } else {
              reportWriter.FReportImage.AddRowString("NA");
            }
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.PermittedOption1)) {
            reportWriter.FReportImage.AddRowFloatErr(pvNode.ICUPermTime[f], 1);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.SplitOption1)) {
            reportWriter.FReportImage.AddRowFloatErr(pvNode.ICUSplitTime[f], 1);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Min)) {
            reportWriter.FReportImage.AddRowFloatErr(pvNode.ICUDirTime[f], 1);
          }

          reportWriter.FReportImage.AddTabs6();
        }
      }

      // The "Combined" column adds three blank rows under its heading, so ICUCombined lands on the
      // fifth row of the section. It is written regardless of the row options.
      reportWriter.FReportImage.StartColumn();
      reportWriter.FReportImage.ToSectionTopRow();
      reportWriter.FReportImage.AddRowString("Combined");
      reportWriter.FReportImage.AddRowString(string.Empty);
      reportWriter.FReportImage.AddRowString(string.Empty);
      reportWriter.FReportImage.AddRowString(string.Empty);
      reportWriter.FReportImage.AddRowFloatErr(pvNode.ICUCombined, 1);
      // Opens the right-turn section, with one column for each right-turn lane group that has an
      // adjusted reference time.
      reportWriter.FReportImage.AddCurRowFormat(TLineFormat.Centered);
      reportWriter.FReportImage.StartNewSection();
      reportWriter.FReportImage.AddRowString("Right Turns");
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedRefTime1)) {
        reportWriter.FReportImage.AddRowString("Adj Reference Time (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.CrossThruRefTime)) {
        reportWriter.FReportImage.AddRowString("Cross Thru Ref Time (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.OncomingLeftRefTime)) {
        reportWriter.FReportImage.AddRowString("Oncoming Left Ref Time (s)");
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Combined)) {
        reportWriter.FReportImage.AddRowString("Combined (s)");
      }

      reportWriter.FReportImage.SetSectionBottom();
      reportWriter.FReportImage.FinishFirstColumn();
      // Unlike the previous section, each approach is handled separately here, and every direction
      // from Diagonal1 to Diagonal3 is tried.
      for (a = 1; a <= 9; a++) {
        f = ReportColumnApproachId(a);
        ap = (SynApproach) pvNode.GetApproach(f);
        if (ap == null) {
          continue;
        }

        for (p = DirectionEnum.Diagonal1; p <= DirectionEnum.Diagonal3; p++) {
          lg = (SynLaneGroup) pvNode.GetLG(f, p);
          // Lane groups that are missing or have an ICUProtAdjRef of exactly zero get no column.
          if (lg == null || lg.ICUProtAdjRef == 0) {
            continue;
          }

          reportWriter.FReportImage.StartColumn();
          reportWriter.FReportImage.ToSectionTopRow();
          reportWriter.FReportImage.AddRowString(MovementStr(f, p));
          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.AdjustedRefTime1)) {
            reportWriter.FReportImage.AddRowFloatErr(lg.ICUProtAdjRef, 1);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.CrossThruRefTime)) {
            // The node's right-turn arrays are indexed by approach id and the direction's byte
            // value, matching the lane group of this column.
            reportWriter.FReportImage.AddRowFloatErr(pvNode.ICUCrossThruRef[f, (byte) p], 1);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.OncomingLeftRefTime)) {
            reportWriter.FReportImage.AddRowFloatErr(pvNode.ICUOnLeftRef[f, (byte) p], 1);
          }

          if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.Combined)) {
            reportWriter.FReportImage.AddRowFloatErr(pvNode.ICURightTimeSum[f, (byte) p], 1);
          }
        }
      }

      reportWriter.FReportImage.AddCurRowFormat(TLineFormat.Centered);
      reportWriter.FReportImage.StartNewSection();
      reportWriter.FReportImage.AddRowString("Intersection Summary");
      // Builds one text row from the selected intersection values. ICUTotal is a fraction printed
      // as a percentage with one decimal, so 0.734 becomes "73.4%". Its level of service comes
      // from SynNodeSModel.ICULos.
      h = string.Empty;
      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.IntersectionCapacityUtilization)) {
        h = "Intersection Capacity Utilization \t\u0006\u0006\u0006" + FormatFloatE(pvNode.ICUTotal * 100.0, 1) + "%";
      }

      if (reportWriter.FReportInfo.IncludedReports[ReportType.Summary][SubReportType.IsCUSum].ReportRows.Contains(ReportRowType.IcuLevelOfService)) {
        h += "\tICU Level of Service \u0006\u0006\u0006\u0006\u0006" + SynNodeSModel.ICULos(pvNode.ICUTotal);
      }

      // When neither total is selected, h stays empty and no summary row is added.
      if (h != string.Empty) {
        reportWriter.FReportImage.AddRowString(h);
      }

      reportWriter.FReportImage.AddCurRowFormat(TLineFormat.Footnote);
      reportWriter.FReportImage.AddRowString("Reference Times and Phasing Options do not represent an optimized timing plan.");
      // The node and time plan are bound to the image after all rows are in place, with the last
      // argument true only for on-screen display, and Render then draws the finished image through
      // the print context.
      reportWriter.FPrintContext.StdTabs(false);
      reportWriter.FReportImage.SetReportImageNode(pvNode, (SynTimePlan) pvNode.GetTimePlan(), reportWriter.FReportInfo.Display == eReportDisplay.Screen);
      reportWriter.FReportImage.Render(reportWriter.FPrintContext, reportWriter.FReportInfo);
    }
  }
}

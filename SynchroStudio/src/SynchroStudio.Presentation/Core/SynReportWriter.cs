/*
 * Builds a supplemental worksheet for a signalized node that lists, for each lane-group column,
 * the inputs and intermediate results of the permitted left-turn factor calculation. The shared
 * FReportImage is cleared and given its columns, and the row labels are written for each row type
 * enabled in FReportInfo for the LTSupplemental sub-report. Then, for each column, the lane
 * group's left-factor parameters are computed and one value is written per enabled row, in the
 * same order as the labels. Rows whose value does not apply are skipped rather than omitted, so
 * each column stays aligned with the label list. The image is rendered once through FPrintContext
 * after all columns are filled.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudio.Synchro.Interfaces;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Writes the left-turn supplemental worksheet for one node into FReportImage and renders
        /// it; a node that is not a CoreSignal produces no output at all.
        /// </summary>
        private void DoLT_Supplement(CoreNode oCNode)
        {
            if (oCNode is CoreSignal)
            {
                // The report image is shared by the report methods, so rows and columns left over
                // from an earlier sub-report must be cleared before this one is set up.
                FReportImage.clear();
                // The columns are chosen from the node for the LTSupplemental sub-report with an
                // empty option set; each column records an approach id and a direction, which the
                // value loop reads back later.
                DoReportSetupColumns(SubReportType.LTSupplemental, new SetOf<TReportOptionsEnum>(), oCNode);
                // With no columns there is nothing to show, so the method returns before any
                // titles are set or anything is rendered.
                if (FReportImage.mReportImageColNum == 0)
                {
                    return;
                }
                // The intersection name is set as the second title through SetTitle2 and also
                // stored in reportTitle2, so both places hold the same text.
                FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                FPrintContext.SetTitle("Supplemental Worksheet For Permitted Left Turns");
                FPrintContext.reportTitle2 = oCNode.GetIntNameEx(true);
                FReportImage.title = " ";
                FPrintContext.StdTabs(false);
                FReportImage.bDoColumnPic = true;
                // The node's time plan is cast to SynTimePlan. The last argument is true only when
                // the report display is the numeric style.
                FReportImage.SetReportImageNode(oCNode, (SynTimePlan)oCNode.GetTimePlan(), FReportInfo.Display == eReportDisplay.ReportStyleNumeric);
                // This label heads the first row, which each column later fills with its movement
                // string; the labels that follow must keep the same order as the value block in
                // the loop below.
                FReportImage.AddRowString("Lane Group");
                // Each row type is checked on its own against the row set of the LTSupplemental
                // signal sub-report, so only the enabled rows get a label. The same checks are
                // repeated in the same order for each column.
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginCycleLength))
                {
                    FReportImage.AddRowString("Cycle Length (s)");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginActualGreen))
                {
                    FReportImage.AddRowString("Actual Green");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginEffGreen))
                {
                    FReportImage.AddRowString("Eff. Green");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginOppEffGreen))
                {
                    FReportImage.AddRowString("Opp. Eff. Green");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginLanes))
                {
                    FReportImage.AddRowString("Lanes");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginOppLanes))
                {
                    FReportImage.AddRowString("Opp. Lanes");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginAdjLTFlow))
                {
                    FReportImage.AddRowString("Adj. LT Flow");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPropLeftTurns))
                {
                    FReportImage.AddRowString("Prop Left Turns");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPropLTOpp))
                {
                    FReportImage.AddRowString("Prop LT Opp.");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginAdjOppFlow))
                {
                    FReportImage.AddRowString("Adj. Opp. Flow");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginTotalLostTime))
                {
                    FReportImage.AddRowString("Total Lost Time");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginLTC))
                {
                    FReportImage.AddRowString("LTC");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginVolC))
                {
                    FReportImage.AddRowString("Volc");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginRpo))
                {
                    FReportImage.AddRowString("Rpo");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGf))
                {
                    FReportImage.AddRowString("gf");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginQRo))
                {
                    FReportImage.AddRowString("qro");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGq))
                {
                    FReportImage.AddRowString("gq");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGu))
                {
                    FReportImage.AddRowString("gu");
                }
                // The labels for N and PTHo (and EL2 and Gdiff further down) are always written
                // when enabled, even though a column may skip them when its opposing approach has
                // more than one lane.
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginN))
                {
                    FReportImage.AddRowString("n");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPTho))
                {
                    FReportImage.AddRowString("PTHo");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginEL1))
                {
                    FReportImage.AddRowString("EL1");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPL))
                {
                    FReportImage.AddRowString("PL");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginFmin))
                {
                    FReportImage.AddRowString("fmin");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginFm))
                {
                    FReportImage.AddRowString("fm");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginEL2))
                {
                    FReportImage.AddRowString("EL2");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGdiff))
                {
                    FReportImage.AddRowString("Gdiff");
                }
                if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginFlt))
                {
                    FReportImage.AddRowString("fLT");
                }
                // Ends the label section and sets the tab layout before any per-column values are
                // added.
                FReportImage.SetSectionBottom();
                FReportImage.AddTabs6();
                // The loop runs over column indexes 0 through mReportImageColNum - 1 inclusive.
                // Index i picks the approach id and direction that the column setup stored for
                // that column.
                for (int i = 0; i <= FReportImage.mReportImageColNum - 1; i++)
                {
                    // A new column is opened and the row cursor is reset to the first row, so this
                    // column's values start beside the "Lane Group" label.
                    FReportImage.StartColumn();
                    FReportImage.SetCurFirstRow();
                    int appId = FReportImage.mReportColumnAppId[i];
                    DirectionEnum dir = FReportImage.mReportColumnDir[i];
                    // The lane group is looked up by the column's approach id and direction and
                    // cast to SynLaneGroup, which provides the left-factor methods used below.
                    SynLaneGroup synLaneGroup = (SynLaneGroup)oCNode.GetLG(appId, dir);
                    // The ref argument must be assigned before the call, so it starts as null;
                    // AssignedLeftVolumeProportion may set it while returning the left-turn volume
                    // proportion.
                    SynLaneGroup synLaneGroup2 = null;
                    double num = synLaneGroup.AssignedLeftVolumeProportion(ref synLaneGroup2);
                    // The proportion from the previous call feeds the left-factor calculation. Its
                    // out parameter carries all of the intermediate values printed below.
                    synLaneGroup.CalcLeftFactor(num, true, true, out LeftFactorParameters leftFactorParameters);
                    // When no parameters come back, the column is left with no values (not even
                    // the movement string), and the loop moves on to the next column.
                    if (leftFactorParameters == null)
                    {
                        continue;
                    }
                    // This fills the "Lane Group" row with the movement name built from the lane
                    // group's own approach id and direction.
                    FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(synLaneGroup.mLaneGroupApproachId, synLaneGroup.mLaneGroupDirection));
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginCycleLength))
                    {
                        FReportImage.AddRowFloat1Decimal(leftFactorParameters.Cycle);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginActualGreen))
                    {
                        // The green times are rounded to whole values before they go to the
                        // one-decimal writer. For example, GActual 24.5 rounds to even and shows
                        // as 24, and 25.5 shows as 26.
                        FReportImage.AddRowFloat1Decimal((int)Math.Round(leftFactorParameters.GActual, MidpointRounding.ToEven));
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginEffGreen))
                    {
                        FReportImage.AddRowFloat1Decimal((int)Math.Round(leftFactorParameters.GEffective, MidpointRounding.ToEven));
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginOppEffGreen))
                    {
                        FReportImage.AddRowFloat1Decimal((int)Math.Round(leftFactorParameters.Go, MidpointRounding.ToEven));
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginLanes))
                    {
                        // The lane count of this lane group is cast to an integer, while the
                        // opposing lane count below comes from the calculation's parameters.
                        FReportImage.AddRowInteger((int)synLaneGroup.mLaneGroupLanesNumber, 0);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginOppLanes))
                    {
                        FReportImage.AddRowInteger(leftFactorParameters.LaneOp, 0);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginAdjLTFlow))
                    {
                        // The adjusted left-turn flow is rounded to a whole number with banker's
                        // rounding, so 120.5 becomes 120 and 121.5 becomes 122.
                        FReportImage.AddRowInteger((int)Math.Round(leftFactorParameters.VolLT, MidpointRounding.ToEven), 0);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPropLeftTurns))
                    {
                        // The proportion is scaled by 100 and rounded before it is passed as an
                        // integer with 2 as the second argument. For example, PLT 0.257 becomes
                        // 25.7, which rounds to 26.
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.PLT * 100.0), MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPropLTOpp))
                    {
                        // The proportion of opposing left turns is printed only when there is at
                        // most one opposing lane. Otherwise one row is skipped, so the rows after
                        // it still line up with their labels.
                        if (leftFactorParameters.LaneOp <= 1)
                        {
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.PropLeftOp * 100.0), MidpointRounding.ToEven), 2);
                        }
                        else
                        {
                            FReportImage.SkipRows(1);
                        }
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginAdjOppFlow))
                    {
                        FReportImage.AddRowInteger(leftFactorParameters.VolOp, 0);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginTotalLostTime))
                    {
                        // The lost time comes already scaled from GetLostTime10 and is passed with
                        // 1 as the second argument, unlike the ×100 values around it, which use 2.
                        FReportImage.AddRowInteger(synLaneGroup.GetLostTime10(), 1);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginLTC))
                    {
                        // LTC and VOCycle use the same ×100 rounding as the proportions; an LTC of
                        // 0.125 gives 12.5, which rounds to even and becomes 12.
                        FReportImage.AddRowInteger((int)Math.Round(leftFactorParameters.LTC * 100.0, MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginVolC))
                    {
                        FReportImage.AddRowInteger((int)Math.Round(leftFactorParameters.VOCycle * 100.0, MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginRpo))
                    {
                        // Rpo is scaled by 100 and converted to double before it is rounded; a
                        // value of 1.005 becomes 100.5, which rounds to 100.
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.Rpo * 100), MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGf))
                    {
                        // Gf, Gq and Gu are scaled by 10 rather than 100, but are still passed
                        // with 2 as the second argument. For example, Gf 3.46 gives 34.6, which is
                        // rounded to 35.
                        FReportImage.AddRowInteger((int)Math.Round(leftFactorParameters.Gf * 10.0, MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginQRo))
                    {
                        FReportImage.AddRowInteger((int)Math.Round(leftFactorParameters.QRo * 100.0, MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGq))
                    {
                        FReportImage.AddRowInteger((int)Math.Round(leftFactorParameters.Gq * 10.0, MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGu))
                    {
                        FReportImage.AddRowInteger((int)Math.Round(leftFactorParameters.Gu * 10.0, MidpointRounding.ToEven), 2);
                    }
                    // N and PTHo apply only when the opposing approach has at most one lane
                    // (LaneOpApp). With more lanes, each enabled row is skipped instead, so that
                    // later rows keep their positions.
                    if (leftFactorParameters.LaneOpApp <= 1)
                    {
                        if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginN))
                        {
                            FReportImage.AddRowInteger((int)Math.Round(leftFactorParameters.N, MidpointRounding.ToEven), 0);
                        }
                        if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPTho))
                        {
                            // PTHo is printed as the complement of the opposing left-turn share.
                            // For example, PropLeftOp 0.2 gives 100 - 20 = 80.
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(100.0 - leftFactorParameters.PropLeftOp * 100.0), MidpointRounding.ToEven), 2);
                        }
                    }
                    else
                    {
                        // Each skip here is guarded by the same row check as the matching value,
                        // because a skip for a row that is not enabled would push the later values
                        // down by one.
                        if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginN))
                        {
                            FReportImage.SkipRows(1);
                        }
                        if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPTho))
                        {
                            FReportImage.SkipRows(1);
                        }
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginEL1))
                    {
                        // EL1, PL and fmin are printed for every column that has parameters, each
                        // scaled by 100 and rounded to even, so an EL1 of 1.875 shows as 188.
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.EL1 * 100.0), MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginPL))
                    {
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.PL * 100.0), MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginFmin))
                    {
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.FMin * 100.0), MidpointRounding.ToEven), 2);
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginFm))
                    {
                        // fm is printed only for lane groups with more than one lane. A
                        // single-lane group skips the row to keep the alignment.
                        if (synLaneGroup.mLaneGroupLanesNumber > 1)
                        {
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.FM * 100.0), MidpointRounding.ToEven), 2);
                        }
                        else
                        {
                            FReportImage.SkipRows(1);
                        }
                    }
                    // EL2 and Gdiff follow the same opposing-lane rule as N and PTHo. The value is
                    // written when LaneOpApp is at most one, and otherwise one row is skipped for
                    // each enabled row type.
                    if (leftFactorParameters.LaneOpApp <= 1)
                    {
                        if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginEL2))
                        {
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.EL2 * 100.0), MidpointRounding.ToEven), 2);
                        }
                        if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGdiff))
                        {
                            // Gdiff uses the ×10 scale like the other green-time values, so a
                            // GDiff of 2.35 becomes 23.5, which rounds to even and gives 24.
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.GDiff * 10.0), MidpointRounding.ToEven), 2);
                        }
                    }
                    else
                    {
                        if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginEL2))
                        {
                            FReportImage.SkipRows(1);
                        }
                        if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginGdiff))
                        {
                            FReportImage.SkipRows(1);
                        }
                    }
                    if (FReportInfo.IncludedReports[ReportType.SignalReports][SubReportType.LTSupplemental].ReportRows.Contains(ReportRowType.LanesPluginFlt))
                    {
                        // fLT is the last row and matches the last label written above. A PLT of
                        // 0.9 would scale to 90 here before it is passed on.
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(leftFactorParameters.Flt * 100.0), MidpointRounding.ToEven), 2);
                    }
                }
                // The report is rendered once after every column has been processed, including
                // columns that were left empty because no parameters came back, using the current
                // print context and report settings.
                FReportImage.Render(FPrintContext, FReportInfo);
            }
        }
    }
}

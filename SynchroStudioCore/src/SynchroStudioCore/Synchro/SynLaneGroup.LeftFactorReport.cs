using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro
{
    // The permitted left turn report's column of one lane group (the report writer's "Supplemental Worksheet For
    // Permitted Left Turns", which fills the row titles and hands each lane group the values of CalcLeftFactor).
    // One value per row title, in the titles' order: greens and the cycle in tenths of a second, shares as
    // hundredths, the HCM g terms in seconds.
    public partial class SynLaneGroup
    {
        public void DoLeftFactorReport(SIM_ReportRows ri, double PLT, double GDiff, int Cycle, double VolLT, double LTC,
            int VolOp, int LaneOp, int LaneOpApp, double VOCycle, int Rpo, double GActual, double GEffective, double Gf,
            double Go, double QRo, double Gq, double Gu, double PL, double EL1, double FMin, double FM, double N,
            double PropLeftOp, double EL2, double Flt)
        {
            // Every row title gets exactly one add or skip, in the titles' order. A skip keeps the
            // later values under their titles.
            ri.AddRowString(GrapHelpUnitUnit.MovementStr(mLaneGroupApproachId, mLaneGroupDirection));
            ri.AddRowFloat1Decimal(Cycle);
            // Rounded to whole tenths before it is written as a one-decimal value.
            ri.AddRowFloat1Decimal((int)Math.Round(GActual));
            ri.AddRowFloat1Decimal((int)Math.Round(GEffective));
            ri.AddRowFloat1Decimal((int)Math.Round(Go));
            ri.AddRowInteger(mLaneGroupLanesNumber);
            ri.AddRowInteger(LaneOp);
            ri.AddRowInteger((int)Math.Round(VolLT));
            ri.AddRowFloat(PLT, 2);
            // the opposing through share only counts against a single opposing lane
            if (LaneOp <= 1)
            {
                ri.AddRowFloat(PropLeftOp, 2);
            }
            else
            {
                // This skips the one row that PropLeftOp fills with a single opposing lane.
                ri.SkipRows(1);
            }
            ri.AddRowInteger(VolOp);
            ri.AddRowFloat1Decimal(GetLostTime10());
            ri.AddRowFloat(LTC, 2);
            ri.AddRowFloat(VOCycle, 2);
            ri.AddRowInteger(Rpo);
            ri.AddRowFloat(Gf, 1);
            ri.AddRowFloat(QRo, 2);
            ri.AddRowFloat(Gq, 1);
            ri.AddRowFloat(Gu, 1);
            if (LaneOp <= 1)
            {
                ri.AddRowInteger((int)Math.Round(N));
                ri.AddRowFloat(1 - PropLeftOp, 2);
            }
            else
            {
                // This skips the two rows that N and 1 - PropLeftOp fill.
                ri.SkipRows(2);
            }
            ri.AddRowFloat(EL1, 2);
            ri.AddRowFloat(PL, 2);
            ri.AddRowFloat(FMin, 2);
            // fm applies to a group of more than one lane
            if (mLaneGroupLanesNumber > 1)
            {
                ri.AddRowFloat(FM, 2);
            }
            else
            {
                ri.SkipRows(1);
            }
            if (LaneOp <= 1)
            {
                ri.AddRowFloat(EL2, 2);
                ri.AddRowFloat1Decimal((int)Math.Round(GDiff));
            }
            else
            {
                // This skips the two rows that EL2 and GDiff fill.
                ri.SkipRows(2);
            }
            ri.AddRowFloat(Flt, 2);
        }
    }
}

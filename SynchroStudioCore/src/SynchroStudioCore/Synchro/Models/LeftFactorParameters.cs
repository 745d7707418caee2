/*
 * A mutable holder of named numeric values with public getters and setters and no behaviour of its
 * own, so any rules tying the values together live in the code that fills and reads it. Cycle,
 * VolOp, LaneOp, LaneOpApp and Rpo are int; every other property is double, and all start at 0.
 */
namespace SynchroStudioCore.Synchro.Models
{
    public class LeftFactorParameters
    {
        public double PLT { get; set; }
        public double GDiff { get; set; }
        public int Cycle { get; set; }
        public double VolLT { get; set; }
        public double LTC { get; set; }
        public int VolOp { get; set; }
        public int LaneOp { get; set; }
        public int LaneOpApp { get; set; }
        public double VOCycle { get; set; }
        public int Rpo { get; set; }
        public double GActual { get; set; }
        public double GEffective { get; set; }
        public double Gf { get; set; }
        public double Go { get; set; }
        public double QRo { get; set; }
        public double Gq { get; set; }
        public double Gu { get; set; }
        public double PL { get; set; }
        public double EL1 { get; set; }
        public double FMin { get; set; }
        public double FM { get; set; }
        public double N { get; set; }
        public double PropLeftOp { get; set; }
        public double EL2 { get; set; }
        public double Flt { get; set; }
    }
}

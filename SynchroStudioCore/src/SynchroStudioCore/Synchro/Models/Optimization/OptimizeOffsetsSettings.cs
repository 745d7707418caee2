namespace SynchroStudioCore.Synchro.Models.Optimization
{
    // The passes of a network offset optimization (SynOptOffsetFrm): each pass with a step > 0 optimizes the
    // offsets of every signal one at a time in steps of that many tenths of a second (with lead/lag phase
    // order when its LdLg flag and IsLdLg are set); the cluster passes (CF > 0) move groups of signals whose
    // links have a coordinatability factor of at least CF together. The speed setting picks the values
    // (CommonConstants.OffsetsPass*).
    public class OptimizeOffsetsSettings
    {
        public bool IsLdLg { get; set; }
        public bool OptimizeSplits { get; set; }
        public bool Pass1LdLg { get; set; }
        /// <summary>
        /// The step is in tenths of a second, so 10 moves offsets one second at a time. A step of 0
        /// skips the pass.
        /// </summary>
        public int Pass1Step { get; set; }
        /// <summary>
        /// Passes 2 and 4 are the cluster passes. A CF of 0 skips them.
        /// </summary>
        public int Pass2CF { get; set; }
        public bool Pass3LdLg { get; set; }
        public int Pass3Step { get; set; }
        public int Pass4CF { get; set; }
        public bool Pass5LdLg { get; set; }
        public int Pass5Step { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string Zone { get; set; } = string.Empty;
    }
}

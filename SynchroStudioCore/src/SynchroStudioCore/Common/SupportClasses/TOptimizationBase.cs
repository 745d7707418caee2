namespace SynchroStudioCore.Common.SupportClasses
{
    // The base of SimTraffic's optimization data module (TdmSimOptModel): the last optimization run as the timing files
    // write it (TTimingFile): whether the timings come from it, the phase weighting chosen (2 = one weight for all
    // phases) and that weight, in tenths.
    public class TOptimizationBase
    {
        public bool InOpt { get; set; }

        public int PhaseChoice { get; set; }

        /// <summary>
        /// For example, 15 stands for 1.5.
        /// </summary>
        public int Weight { get; set; }
    }
}

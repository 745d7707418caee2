/*
 * Declares two flag enums whose values follow declaration order from zero; for example, fr35Only
 * is 2 and pcMinGreen is 3.
 */
using System;

namespace SynPhasesUnit
{
    [Flags]
    public enum sFlowRecalcsEnum
    {
        frActInfoInternals = 0,
        frIncOpt = 1,
        fr35Only = 2
    }

    [Flags]
    public enum sPhaseChecksEnum
    {
        pcMaxSplit,
        pcMinSplit,
        pcMinSplitPed,
        pcMinGreen
    }
}

using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;

namespace SynNodeSUnit
{
    // The Synchro node unit's ICU calls under the name the reports and node forms use; the calculation is
    // SynNodeSModel's.
    public static class SynNodeSUnitUnit
    {
        public static double PerformICUCalc(CoreIntersection node)
        {
            return SynNodeSModel.PerformICUCalc(node);
        }

        /// <summary>
        /// Maps an ICU value, as PerformICUCalc returns it, to its level-of-service text.
        /// </summary>
        public static string ICULos(double icu)
        {
            return SynNodeSModel.ICULos(icu);
        }
    }
}

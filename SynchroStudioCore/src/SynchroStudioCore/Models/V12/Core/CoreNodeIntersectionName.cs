using System.Linq;

namespace SynchroStudioCore.Models.V12.Core
{
    // The name of an intersection from the street names of its approaches ("Main St & 1st Ave"): used by the TIA
    // window and its impacted-intersection report.
    public partial class CoreNode
    {
        public static string GetIntersectionName(CoreNode aNode)
        {
            if (aNode == null)
                return string.Empty;
            // Null or blank-named approaches are skipped, and names are trimmed before the
            // case-sensitive Distinct, so each street appears once.
            return string.Join(" & ", aNode.mApproachs.Where(a => a != null && !string.IsNullOrWhiteSpace(a.mApproachName))
                .Select(a => a.mApproachName.Trim()).Distinct());
        }
    }
}

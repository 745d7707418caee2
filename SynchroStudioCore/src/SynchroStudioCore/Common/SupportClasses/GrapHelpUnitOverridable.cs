using SynchroStudioCore.Models;

namespace SynchroStudioCore.Common.SupportClasses
{
    public partial class GrapHelpUnitUnit
    {
        // The core model keeps some overridable values (storage lanes, RTOR saturated flow, headway factor) as plain int:
        // written as a value that is not overridden (TLaneFile).
        public static string OverridableToString(SynchroProjectModel synchroProjectModel, int valu, int decs)
        {
            // Wraps the int with IntToOverridable and reuses the overridable overload, so both
            // print the same way.
            return OverridableToString(synchroProjectModel, IntToOverridable(valu), decs);
        }
    }
}

// `x.OverridableToInt()` / `x.DataIsOverridden()` (HCM7th_SignalPed), `text.StrToDouble()` (HCM TWSC presenters):
// GrapHelpUnitUnit's helpers called on the value.
namespace SynchroStudioCore.Common.SupportClasses
{
    public static class OverridableExtensions
    {
        /// <summary>
        /// Each extension only forwards to GrapHelpUnitUnit, so null or bad input behaves as that
        /// helper decides.
        /// </summary>
        public static int OverridableToInt(this Overridable prop) => GrapHelpUnitUnit.OverridableToInt(prop);

        public static bool DataIsOverridden(this Overridable prop) => GrapHelpUnitUnit.DataIsOverridden(prop);

        public static double StrToDouble(this string str) => GrapHelpUnitUnit.StrToDouble(str);
    }
}

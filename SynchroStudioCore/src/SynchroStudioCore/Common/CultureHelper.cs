/*
 * Clones the current thread's culture and forces '.' as the decimal separator and ',' as the group
 * separator for number, currency and percent formats. It then installs the result on the current
 * thread and as the default culture and UI culture for threads created afterwards.
 */
using System;
using System.Globalization;
using System.Threading;

namespace SynchroStudioCore.Common
{
    public static class CultureHelper
    {
        public static void SetDotDecimalAndCommaGroupSeparator()
        {
            string newDecimalSeparator = ".";   // decimal separator = .
            string newGroupSeparator = ",";    // thousands separator = ,


            // Clone returns a writable copy, so the NumberFormat setters below do not fail on a
            // read-only culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture.Clone() as CultureInfo;

            // Set new Decimal Separator properties.
            culture.NumberFormat.NumberDecimalSeparator = newDecimalSeparator;
            culture.NumberFormat.CurrencyDecimalSeparator = newDecimalSeparator;
            culture.NumberFormat.PercentDecimalSeparator = newDecimalSeparator;

            // Set new Group Separator properties.
            culture.NumberFormat.NumberGroupSeparator = newGroupSeparator;
            culture.NumberFormat.CurrencyGroupSeparator = newGroupSeparator;
            culture.NumberFormat.PercentGroupSeparator = newGroupSeparator;

            // Assign the altered CultureInfo to the current thread.
            Thread.CurrentThread.CurrentCulture = culture;

            CultureInfo.DefaultThreadCurrentCulture = culture;
            // The UI default gets this same culture object, not the thread's existing UI culture.
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}

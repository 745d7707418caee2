// The interpolation the HCM 7th Edition CAV adjustments use; their tables hold six values for 0, 20, 40, 60, 80 and
// 100 percent connected and automated vehicles.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public class HCM_CommonMethods
    {
        // Linear interpolation in a table of values at equal steps of the CAV proportion (percent, 0..100).
        public static double CAVInterpolation(double CAVProportion, double[] table)
        {
            // The table must not be empty, or table[0] throws. A single value, or a proportion of
            // 0 or less, gives that first value.
            if (table.Length == 1 || CAVProportion <= 0)
                return table[0];
            double step = 100.0 / (table.Length - 1);
            // This check must come before the index is computed: at 100, a six-value table would
            // give i = 5 and read table[6].
            if (CAVProportion >= 100)
                return table[table.Length - 1];
            // Six values give a step of 20. At 50 percent, i = 2 and t = 0.5, so the result is
            // midway between table[2] and table[3].
            int i = (int)(CAVProportion / step);
            double t = (CAVProportion - i * step) / step;
            return table[i] + t * (table[i + 1] - table[i]);
        }
    }
}

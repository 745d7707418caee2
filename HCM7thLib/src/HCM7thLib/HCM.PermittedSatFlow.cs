/*
 * Computes a permitted left-turn saturation flow from the opposing flow vo and two gap values held
 * on the class, and returns it through S_LT; both parameters are late-bound objects, so the
 * arithmetic is done through runtime operators.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        public virtual void PermittedSatFlow(ref object vo, ref object S_LT)
        {
            if (Operators.ConditionalCompareObjectLess(vo, 0.01, false))
            {
                // This floor keeps the denominator 1 - exp(-vo*gap/3600) above zero; at vo = 0 it
                // would be 1 - 1 = 0.
                vo = 0.01;
            }
            float criticalLeftTurnGap = CriticalLeftTurnGap;
            float followUpLeftTurnGap_excl = FollowUpLeftTurnGap_excl;
            S_LT = Operators.DivideObject(Operators.MultiplyObject(vo, Math.Exp(Conversions.ToDouble(Operators.DivideObject(Operators.MultiplyObject(Operators.NegateObject(vo), criticalLeftTurnGap), 3600)))), 1.0 - Math.Exp(Conversions.ToDouble(Operators.DivideObject(Operators.MultiplyObject(Operators.NegateObject(vo), followUpLeftTurnGap_excl), 3600))));
            // Holds the result at 1.0 or more.
            if (Operators.ConditionalCompareObjectLess(S_LT, 1.0, false))
            {
                S_LT = 1.0;
            }
        }
    }
}

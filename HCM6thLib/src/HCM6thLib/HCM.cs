using System;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM6thLib
{
    public partial class HCM : HCM7thLib.HCM
    {
        public override void PermittedSatFlow(ref object vo, ref object S_LT)
        {
            // At zero opposing flow the numerator and denominator below both become zero, so flow
            // is floored at 0.01, which also changes the caller's vo.
            if (Conversions.ToDouble(vo) < 0.01)
            {
                vo = 0.01;
            }
            float lt_critical_gap = CriticalLeftTurnGap;
            float lt_followUp_gap = FollowUpLeftTurnGap_excl;
            double opposingFlow = Conversions.ToDouble(vo);
            // Exponential gap-acceptance rate from opposing flow, critical gap and follow-up gap;
            // the 3600 divisor converts flow per hour to per second.
            S_LT = (opposingFlow*Math.Exp(-(opposingFlow*lt_critical_gap/3600)))/
                   (1 - Math.Exp(-(opposingFlow*lt_followUp_gap/3600)));
            // Results below one are raised to one.
            if (Conversions.ToDouble(S_LT) < 1)
            {
                S_LT = 1d;
            }
        }
    }
}

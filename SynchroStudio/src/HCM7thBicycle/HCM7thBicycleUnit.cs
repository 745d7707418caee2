/*
 * Holds the default bicycle saturation flow rate of 2000, used when a node stores zero for its own
 * rate.
 */
using GrapHelpUnit;
using SignalUnit;
using LinkUnit;
using SynchroATMSInt;
using Ispirer.AdditionalClasses;
using SynApproachsUnit;

namespace HCM7thBicycle
{
    public class HCM7thBicycleUnit
    {
        public HCM7thBicycleUnit()
        {
        }

        public static readonly int HCM7th_DEFAULT_BICYCLE_SATURATION_FLOW_RATE = 2000;
    }
}

/*
 * Holds the default bicycle saturation flow rate, used when a node sets none.
 */
namespace HCM6thBicycle
{
    public class HCM6thBicycleUnit
    {
        public static readonly int HCM6th_DEFAULT_BICYCLE_SATURATION_FLOW_RATE = 2000;
    }
}

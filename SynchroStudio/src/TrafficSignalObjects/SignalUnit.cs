/*
 * Signal arm styles, where standard is zero and porkchop is one.
 */
namespace SignalUnit
{
    public enum SIM_SignalsArmType
    {
        SIM_STANDARD_SIGNALS_ARM=0,
        SIM_PORKCHOP_SIGNALS_ARM=1
    }
}

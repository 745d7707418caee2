/*
 * Lists three optimization states; ioOff is zero and therefore the default.
 */
namespace SynNetworkSUnit
{
    public enum SIM_NetOptimizationState
    {
        ioOff,
        ioIncr,
        ioOpt
    }
}

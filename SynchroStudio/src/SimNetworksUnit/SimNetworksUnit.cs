/*
 * Lists three optimization states with fixed values 0, 1 and 2.
 */
namespace SimNetworksUnit
{
    public enum SIM_NetOptimizationState { ioOff = 0, ioIncr = 1, ioOpt = 2 }
}

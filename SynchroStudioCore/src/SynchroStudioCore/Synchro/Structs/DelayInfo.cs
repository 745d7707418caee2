/*
 * Bundles one set of delay results: capacity, x, the delay1 and delay2 terms, control and blocking
 * delay, and mTotalDelay, alongside gr10 and cyc10.
 */
namespace SynchroStudioCore.Synchro.Structs;

public struct DelayInfo
{
    public double gr10;
    public int cyc10;
    public double cap;
    public double x;
    public double delay1;
    public double delay2;
    public double delayControl;
    public double delayBlock;
    public double mTotalDelay;
}

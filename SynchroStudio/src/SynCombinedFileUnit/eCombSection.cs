/*
 * Six combined file section kinds, csNet through csPhase, with csNet at 0.
 */
namespace SynCombinedFileUnit
{
    public enum eCombSection
    {
        csNet,
        csNode,
        csLink,
        csLane,
        csTimePLan,
        csPhase
    };
}

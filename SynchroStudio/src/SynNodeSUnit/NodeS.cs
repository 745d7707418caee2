/*
 * Declares an interface that returns a signal lane group for index d and direction lg.
 */
using SynApproachsUnit;
using SynSignalsBoxUnit;
using GrapHelpUnit;

namespace SynNodeSUnit
{
    public interface ITSIntersection
    {
        TSLaneGroup GetSSignalLaneGroup(int d, DirectionEnum lg);
    }
}

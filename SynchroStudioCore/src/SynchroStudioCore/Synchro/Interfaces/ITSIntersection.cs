/*
 * Exposes one lookup that returns a TSLaneGroup for an integer and a direction.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Interfaces
{
    public interface ITSIntersection
    {
        TSLaneGroup GetSSignalLaneGroup(int d, DirectionEnum lg);
    }
}

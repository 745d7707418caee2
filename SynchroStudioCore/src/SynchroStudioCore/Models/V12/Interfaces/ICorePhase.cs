/*
 * Declares the members a signal phase exposes: copying from a concrete CorePhase, visitor
 * traversal, integer timing getters, and a reference back to its network typed as IBaseClass.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICorePhase
    {
        void Accept(NetworkVisitorBase netVisitor);
        void AssignPhase(IBaseClass own, CorePhase src);
        void clear();
        string EndMarker();
        int GetAdjustedOffsetTime(int currentOffset);
        int GetExtendedSplitFinishTime();
        int GetGreen();
        IBaseClass GetPhaseNet();
        eObjType objectType();
        int PhaseYelPlusRedTime();
        void SetMins();
    }
}

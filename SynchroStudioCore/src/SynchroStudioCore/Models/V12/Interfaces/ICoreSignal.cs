/*
 * Declares what a signal node exposes: lane-group turn types are read back as SIM_TurnTypeEnum but
 * set from a string. The copy, duplicate and clear members have the same signatures as in
 * ICoreNode, but this interface does not inherit it.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreSignal
    {
        bool AllowQuick(CoreNode @int);
        void Assign(IBaseClass own, IBaseClass src);
        void clear();
        void Convert(IBaseClass own, IBaseClass src);
        CoreNode Duplicate(IBaseClass own);
        SIM_TurnTypeEnum GetLaneGroupTurnType(int approach_id, DirectionEnum direction);
        CoreTimePlan GetTimePlan();
        eObjType objectType();
        void RemoveInactivePhases();
        void SetLaneGroupTurnType(int approach_id, DirectionEnum direction, string turn_type_string);
    }
}

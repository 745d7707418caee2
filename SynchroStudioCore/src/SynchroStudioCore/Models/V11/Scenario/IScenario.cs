/*
 * Declares one method that receives an owning object, a source object and a TScenarioAssignInfo.
 */
using SynchroStudioCore.Models.V11.Core;

namespace SynchroStudioCore.Models.V11.Scenario {
    public interface IScenarioizedNetObjectBase {
        void AssignWithScenarios(TBaseClass own, TBaseClass src, TScenarioAssignInfo aScenarioAssignInfo);
    }
}

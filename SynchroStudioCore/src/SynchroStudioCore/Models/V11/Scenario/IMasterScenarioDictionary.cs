using System.Linq;
using SynchroStudioCore.Models.V11.Core;

namespace SynchroStudioCore.Models.V11.Scenario {
    // Used when we have multiple dictionaries for scenarios vs shared values
    public interface IMasterScenarioDictionary<out TValue> : IScenarioDictionary where TValue : TScenarioBase {
        // Step 1 of clone of masterScenDict is
        // new clones of masterScenDict and sub are made
        // link them to each other with this function
        void AddChildDictionary(IScenarioDictionary value);

        // Step 3 of cloning of masterScenDict is
        // Now that we are sure we have identical objects making sure sub dicts are happy
        // We remove a scenario object in the secondary dict if it is missing in primary
        // We remove it from primary and pass this up chain if it looks shared
        void RemoveChildDictionary(IScenarioDictionary value);


    }


}

using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    // The detector templates window's Load Defaults: read a defaults project, then take the chosen categories of its
    // network (network settings, detector templates) into this network.
    public partial class SynNetwork
    {
        /// <summary>
        /// Loads the defaults project from defaultsFile, or from the session's defaults (defaults.syn) when no file is
        /// given. Value is true when defaults were read, false when none were found (the basic defaults stand).
        /// </summary>
        public Result<bool> LoadDefaultsProject(CoreProject defaults, string defaultsFile)
        {
            Result<int> loaded;
            if (!string.IsNullOrEmpty(defaultsFile))
            {
                loaded = defaults.LoadFile(defaultsFile);
            }
            else
            {
                IDefaultsProjectProvider provider = project?.ProjectModel?.DefaultsProjectProvider;
                // No provider gives "no defaults" (false), not a failure.
                if (provider == null)
                    return Result.Ok(false);
                loaded = provider.LoadDefaultsProject(defaults);
            }
            if (!loaded.Success)
                return Result.Fail<bool>(loaded.Error);
            // Only a load that returns 0 and yields an active network counts as defaults read. Any
            // other value gives false rather than an error.
            return Result.Ok(loaded.Value == 0 && defaults.ActiveNetwork != null);
        }

        /// <summary>Takes the chosen categories of the defaults project's network into this network.</summary>
        public void SetDefaultSettingsFromProject(CoreProject defaults, SetOf<SIM_DefaultsCategoryEnum> categories)
        {
            // With no defaults network of this type, nothing changes.
            if (defaults?.ActiveNetwork is not CoreNetwork source)
                return;
            if (categories.Contains(SIM_DefaultsCategoryEnum.SIM_NET_DEFAULTS))
            {
                // The settings only: ids, units and the nodes stay this network's.
                Guid networkId = NetworkID;
                Guid scenarioId = networkScenario.scenarioID;
                int maxNodeId = mMaxNodeId;
                int templates = mDetectTemplatesNumber;
                bool metric = mIsMetric;
                assign(source);
                networkScenario.assign(source.networkScenario);
                NetworkID = networkId;
                networkScenario.scenarioID = scenarioId;
                mMaxNodeId = maxNodeId;
                mDetectTemplatesNumber = templates;
                mIsMetric = metric;
                AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
            }
            if (categories.Contains(SIM_DefaultsCategoryEnum.SIM_DETECTOR_TEMPLATES))
            {
                foreach (CoreDetectTemplate template in source.detectTemplates)
                {
                    if (template != null)
                        AddTemplate(template.name, null)?.assign(template);
                }
                AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_DET_TEMP });
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // The members of ICoreNetwork that reach the network's project: its files, its scenarios, the settings
    // shared by its scenarios and the Light edition's limit.
    public partial class CoreNetwork : ICoreNetwork
    {
        // The background dialog's first file name: the project's file with the bitmap extension.
        public string BitmapFilename()
        {
            // A network outside a CoreProject, or a project with no file name, gives an empty
            // string, so the dialog never gets null.
            string fileName = (project as CoreProject)?.FileName;
            return string.IsNullOrEmpty(fileName) ? string.Empty : Path.ChangeExtension(fileName, ".bmp");
        }

        // The settings of new networks (defaults.sim), as the report formats read them when asked for defaults.
        public ISimSettings CreateDefaultIniFileObject()
        {
            return project.ProjectModel.SimSettingsManager.GetSettingsForDefaults();
        }

        // Reads a project file into this network: the file's scenario with this network's id, else its active
        // one. The network keeps its id. Returns the file's version, or -1 when the file cannot be read.
        public virtual int LoadFile(string fname)
        {
            // The file is read into a separate project, so a failed read leaves this network as it
            // was.
            var source = new CoreProject(project.ProjectModel);
            Result<int> loaded = source.LoadFile(fname);
            if (!loaded.Success)
            {
                log.Error($"LoadFile({fname}): {loaded.Error}");
                return -1;
            }
            CoreNetwork net = source.GetNetworkById(NetworkID) ?? source.ActiveNetwork;
            // CopyFrom may bring the source network's id, so this network's id is kept before and
            // put back after.
            Guid id = NetworkID;
            CopyFrom(net);
            NetworkID = id;
            // Content just loaded counts as unchanged.
            mNetworkIsChanged = false;
            return loaded.Value;
        }

        // Makes the project's next scenario the active one (after the last comes the first); temporary copies
        // of a scenario are passed over.
        public void NextScenario()
        {
            StepScenario(1);
        }

        // Makes the project's previous scenario the active one (before the first comes the last).
        public void PreviousScenario()
        {
            StepScenario(-1);
        }

        private void StepScenario(int step)
        {
            if (!(project is CoreProject owner))
            {
                return;
            }
            // This network stays in the list even when it is a temporary copy, so that its
            // position can be found.
            var scenarios = owner.NetworkScenarios.Where(n => n == this || !n.networkScenario.TemporaryCopyOfScenario.HasValue).ToList();
            int i = scenarios.IndexOf(this);
            // With fewer than two scenarios there is nothing to step to.
            if (i < 0 || scenarios.Count < 2)
            {
                return;
            }
            // Adding Count before the modulo keeps the index non-negative: with 3 scenarios, i = 0
            // and step -1 give (0 - 1 + 3) % 3 = 2, the last one.
            owner.SetActiveNetwork(scenarios[(i + step + scenarios.Count) % scenarios.Count].NetworkID);
        }

        // The time-space diagram settings (the scale dialog's) are common to the project: they are given to
        // its other scenarios.
        public void SaveCommonSettings()
        {
            if (!(project is CoreProject owner))
            {
                return;
            }
            foreach (CoreNetwork net in owner.NetworkScenarios)
            {
                if (net == this)
                {
                    continue;
                }
                net.mTimeSpaceHorzScale = mTimeSpaceHorzScale;
                net.mTimeSpaceVertScale = mTimeSpaceVertScale;
                net.TSPercent = TSPercent;
                net.TSShowOptions = TSShowOptions;
                // Cloned, so each scenario gets its own colour array and a later change in one
                // does not reach the others.
                net.crTSFlow = (SynchroColor[])crTSFlow.Clone();
            }
        }

        // The Light edition's intersection limit. The source states no number for it; the Light edition is
        // gated as everywhere else in the code (NetworkUnitUnit.NotAllowedForLightStatus): under Light, a
        // network with any intersection is too large. Other editions have no limit.
        public bool TooManyIntersectionsForLight()
        {
            return NetworkUnitUnit.NotAllowedForLightStatus() && nodes.Any(n => n is CoreIntersection);
        }
    }
}

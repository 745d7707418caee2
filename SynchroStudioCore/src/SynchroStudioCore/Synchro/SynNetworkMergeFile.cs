using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Synchro
{
    // Merge of a file into the network (the merge dialog, the templates of the main window).
    public partial class SynNetwork
    {
        // A Synchro network also reads a combined UTDF .csv into itself (as SynProject opens one).
        public override int LoadFile(string fname)
        {
            if (!string.Equals(Path.GetExtension(fname), ".csv", StringComparison.OrdinalIgnoreCase))
            {
                return base.LoadFile(fname);
            }
            Result<int> read = LoadCSVFile(fname, false);
            // A failed .csv read gives -1. Otherwise the value is the file's UTDF version.
            return read.Success ? read.Value : -1;
        }

        // The scenarios of a project file (the merge dialog's scenario list): each scenario's id as the line and
        // its name as the line's object. A file that cannot be read gives an empty list.
        public void GetScenarioListFromNetworkFile(string fname, ref TStringList scenarios)
        {
            scenarios.Clear();
            var source = new SynProject(project.ProjectModel, false);
            // A .csv gives an empty list.
            if (!string.Equals(Path.GetExtension(fname), ".csv", StringComparison.OrdinalIgnoreCase) && source.LoadFile(fname).Success)
            {
                source.GetScenarioNameList(ref scenarios);
            }
        }

        // Reads fname (a project file, or a combined UTDF .csv) and merges its scenario scenarioId (its active one
        // when Guid.Empty) into this network, node by node under the same ids: lanes, volumes and timing as the
        // options say. A template (moTemplate) is a file whose intersection is renumbered to templatedNodeId
        // before the merge, so its data lands on that node (templatedApproachId: the leg picked, 0 for all).
        // moScenario also takes the scenario's name and description.
        public NetworkMergeResult MergeFile(string fname, SetOf<sMergeOptionsEnum> opts, Guid scenarioId, int templatedNodeId = 0, int templatedApproachId = 0)
        {
            var result = new NetworkMergeResult();
            // The file is read into a separate project, so the open project changes only through
            // the merge below.
            var source = new SynProject(project.ProjectModel, false);
            SynNetwork from;
            if (string.Equals(Path.GetExtension(fname), ".csv", StringComparison.OrdinalIgnoreCase))
            {
                from = source.ActiveNetwork;
                Result<int> read = from.LoadCSVFile(fname, false);
                if (!read.Success)
                {
                    project.ProjectModel?.ErrorLog?.AddError("Merge", $"Unable to read \"{fname}\": {read.Error}");
                    // A file that cannot be read leaves the network untouched and gives an empty
                    // result.
                    return result;
                }
            }
            else
            {
                Result<int> read = source.LoadFile(fname);
                if (!read.Success)
                {
                    project.ProjectModel?.ErrorLog?.AddError("Merge", $"Unable to read \"{fname}\": {read.Error}");
                    return result;
                }
                // A scenario id not found in the file falls back to the file's active network.
                from = (scenarioId != Guid.Empty ? source.GetNetworkById(scenarioId) as SynNetwork : null) ?? source.ActiveNetwork;
            }

            // the merge dialog's "by location" (no moByID) matches the nodes by their place (LocationNetworkMerger);
            // "by ID" and the templates (renumbered onto templatedNodeId) by id
            ISynNetworkMerger merger = opts.Contains(sMergeOptionsEnum.moByID) || opts.Contains(sMergeOptionsEnum.moTemplate)
                ? new IdNetworkMerger(from, this) { TemplatedNodeId = templatedNodeId, TemplatedApproachId = templatedApproachId }
                : new LocationNetworkMerger(from, this);
            BeginTrans(true);
            // EndTrans runs even if the merger throws, so the transaction is always closed and
            // recalculated.
            try
            {
                // the merger does not save the nodes it changes: the whole scenario is kept for undo (TSProject.SaveForUndo)
                (project as SynProject)?.UndoManager.ChangingNetwork(NetworkID, EUndoType.utChanging);
                result = merger.MergeNetworks(opts);
                if (opts.Contains(sMergeOptionsEnum.moScenario))
                {
                    // Only with moScenario do the name and description of the source scenario
                    // replace this network's.
                    networkScenario.AssignScenarioHeader(from.networkScenario.ExportScenarioHeader());
                }
            }
            finally
            {
                EndTrans(new SetOf<EFlagsEnum> { EFlagsEnum.efRecalc });
            }
            mNetworkIsChanged = true;
            return result;
        }
    }
}

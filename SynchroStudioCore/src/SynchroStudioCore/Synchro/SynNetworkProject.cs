using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Synchro
{
    // What the project (SynProject, ScenarioManagerModel, MainUndoRedoManager) asks of a Synchro network.
    public partial class SynNetwork
    {
        // Set once a loaded network has been checked; the time tracker counts from then on.
        public bool FInitTimeTracker;

        /// <summary>
        /// Null when the project is not a CoreProject.
        /// </summary>
        private CoreProject Project => project as CoreProject;

        // Node i's lane groups fitted again to the legs it has (after loading or changing scenario).
        public void LGCleanUp(int i)
        {
            NetNode(i)?.UpdateLaneGroups();
        }

        // Every node checks its links against its neighbours; with bRecalc the network is recalculated after.
        public void CheckLinks(bool bRecalc)
        {
            CheckLinks();
            if (bRecalc)
            {
                RecalculateNetwork(true, true);
            }
        }

        // Feet to metres or back: every node with its legs and lane groups; the network then counts in the new unit.
        public void ConvertUnits(bool toMetric)
        {
            // Already in that unit: nothing changes and no undo is recorded.
            if (mIsMetric == toMetric)
            {
                return;
            }
            // One transaction; each node is saved for undo before it is converted.
            BeginTrans(true);
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (nodes[i] != null)
                {
                    SaveForUndo(i);
                    nodes[i].ConvertUnits(toMetric);
                }
            }
            mIsMetric = toMetric;
            networkScenario.mNetworkCurChanges = networkScenario.mNetworkCurChanges + new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_UNITS };
            EndTrans(new SetOf<EFlagsEnum>());
        }

        // The lane groups' growth factors follow the scenario's TIA growth rate over its future years (percent,
        // compounded), and their development volumes are the ones the session's TIA adds (the TIA window's result,
        // TIATotalVolume); with bForce also when the scenario sets no future years (back to 100%). bRecalc recalculates.
        public void SetFutureVolumes(bool bForce, bool bRecalc)
        {
            int years = networkScenario.FTIAFutureYears;
            if (years <= 0 && !bForce)
            {
                return;
            }
            // Compounded, e.g. 2% over 10 years gives round(100 * 1.02^10) = 122; with bForce and
            // no future years it is 100.
            int growth = years > 0 ? (int)System.Math.Round(100 * System.Math.Pow(1 + networkScenario.FTIAGrowthRate / 100.0, years)) : 100;
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (nodes[i] == null)
                {
                    continue;
                }
                for (int d = 1; d <= 9; d++)
                {
                    CoreApproach app = nodes[i].mApproachs[d];
                    if (app == null)
                    {
                        continue;
                    }
                    foreach (CoreLaneGroup lg in app.lngrps)
                    {
                        if (lg != null)
                        {
                            lg.laneGroupScenario.growthFactor = growth;
                            // the volume that the session's TIA adds to the lane group (TIATotalVolume, vw_TIAVolume)
                            if (Project?.ProjectModel?.DatabaseTIA != null)
                            {
                                lg.laneGroupScenario.iTIADevelopmentVolume = SynchroStudioCore.Synchro.DataModels.TIA.SynTIAIntegrationDMUnit.GetDevelopmentVolumeFromDatabase(lg);
                            }
                        }
                    }
                }
            }
            if (bRecalc)
            {
                RecalculateNetwork(true, true);
            }
        }

        // The scenario's TIA (kept as XML in the scenario) into the session's TIA tables, then its future volumes.
        public void ImportTIA()
        {
            SynchroStudioCore.Models.SynchroProjectModel model = Project?.ProjectModel;
            if (model == null)
            {
                return;
            }
            // The scenario id is set before and after the import, so the imported rows are under
            // this scenario.
            model.DatabaseTIA.ScenarioID = NetworkID.ToString("B");
            if (networkScenario.TIAXML != string.Empty)
            {
                SynTIAXmlModel.ImportTIA(model, networkScenario.TIAXML);
                model.DatabaseTIA.ScenarioID = NetworkID.ToString("B");
            }
            // bForce resets the growth factors even when the scenario sets no future years;
            // nothing is recalculated.
            SetFutureVolumes(true, false);
        }

        // After an undo or redo: the TIA data checked against the network as it now is.
        public void CheckTIA()
        {
            Project?.ProjectModel?.TIAIntegrityThreadModel?.TIAIntegrityCheck(this);
        }

        // The scenario's name and description are about to change: recorded for undo.
        public void ChangingScenarioHeader()
        {
            if (project is SynProject synProject)
            {
                // The undo record is taken only for a SynProject; the change flag is always set.
                synProject.UndoManager.ChangingNetwork(NetworkID, EUndoType.utChanging);
            }
            networkScenario.mNetworkCurChanges = networkScenario.mNetworkCurChanges + new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS };
        }

        // A new scenario copied from source takes source's TIA: its XML, and its rows in the TIA tables under this scenario.
        public void CopyScenarioTIA(CoreNetwork source)
        {
            networkScenario.TIAXML = source.networkScenario.TIAXML;
            ImportTIA();
        }

        // What merging fromNetwork's nodes into this network (same ids) would warn of, without merging.
        public List<NetworkMergeMessageModel> GetMergeValidationMessages(SynNetwork fromNetwork, SetOf<sMergeOptionsEnum> mergeOptions, int templatedNodeId, int templatedApproachId)
        {
            var merger = new IdNetworkMerger(fromNetwork, this) { TemplatedNodeId = templatedNodeId, TemplatedApproachId = templatedApproachId };
            return merger.GetMergeValidationMessages(mergeOptions);
        }
    
        // Merges node src (of another scenario) into node dest of this network (IdNetworkMerger, LocationNetworkMerger):
        // with bRecordUndo dest is saved for undo first; without bCheckGeometry (a node whose geometry is new) the
        // differing geometry is not reported.
        public bool MergeInt(CoreNode dest, CoreNode src, SetOf<sMergeOptionsEnum> mergeOptions, bool bRecordUndo,
            List<NetworkMergeMessageModel> mergeMessages, int selectedApproachId, bool bCheckGeometry)
        {
            if (bRecordUndo)
            {
                // Saved before merging, so an undo restores dest as it was.
                SaveForUndo(dest.mNodeId);
            }
            var messages = new List<NetworkMergeMessageModel>();
            bool merged = dest.mergeInt(src, mergeOptions, messages, selectedApproachId);
            // The messages are gathered even when mergeMessages is null; without bCheckGeometry
            // the geometry difference is dropped.
            mergeMessages?.AddRange(bCheckGeometry ? messages : messages.FindAll(m => m.Message != NetworkMergeMessageType.GeometriesDiffer));
            return merged;
        }
    }
}

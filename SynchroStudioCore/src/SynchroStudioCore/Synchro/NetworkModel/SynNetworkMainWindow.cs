using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // What the main window asks of the network.
    public partial class CoreNetwork
    {
        /// <summary>The file of the project the network belongs to (the simulation settings file sits beside it).</summary>
        public string NetworkFileName => (project as CoreProject)?.FileName ?? string.Empty;

        /// <summary>Whether the time tracker times the work on this network's file (saving a copy under another name ends it).</summary>
        public bool mTimeTrackerAvailable = true;

        /// <summary>
        /// Empties the network (a new file) and gives it the settings of the defaults project (defaults.syn) when the
        /// session's defaults provider has one.
        /// </summary>
        public void ClearAndSetDefaults()
        {
            // The network is cleared first, so it is left empty even when there is no provider or
            // the defaults fail to load.
            clear();
            IDefaultsProjectProvider provider = project?.ProjectModel?.DefaultsProjectProvider;
            if (provider == null)
                return;
            // The defaults load into a separate project, so this network is only changed by the
            // assign below.
            var defaults = new CoreProject(project.ProjectModel);
            if (provider.LoadDefaultsProject(defaults).Success && defaults.ActiveNetwork is CoreNetwork source)
            {
                // The settings only: the network and its scenario keep their ids, the nodes stay out.
                Guid networkId = NetworkID;
                Guid scenarioId = networkScenario.scenarioID;
                // The assign overwrites the ids, which is why they were saved above and are put
                // back below.
                assign(source);
                networkScenario.assign(source.networkScenario);
                NetworkID = networkId;
                networkScenario.scenarioID = scenarioId;
                // mMaxNodeId goes back to 0 so that it does not keep a value from the defaults
                // network.
                mMaxNodeId = 0;
            }
        }

        /// <summary>Closes every open transaction without recalculating (after an error left one open).</summary>
        public void CancelTrans()
        {
            // The count is zeroed and the undo nodes are dropped without being applied, so nothing
            // is recalculated or undone.
            FTransCount = 0;
            FUndoNodes.Clear();
        }
    }
}

namespace SynchroStudioCore.Models.V12.Core
{
    public partial class CoreNode
    {
        /// <summary>What kind of node this is, as the main window and the TIA window name it: N/A (no node), Bend,
        /// External (neither an intersection nor a bend), Signalized or Unsignalized.</summary>
        public static string GetIntersectionType(CoreNode node)
        {
            if (node == null)
                return "N/A";
            // A bend is checked before IsIntersection, so a bend is never reported as External.
            if (node.IsBend())
                return "Bend";
            if (!node.IsIntersection())
                return "External";
            return node is CoreSignal ? "Signalized" : "Unsignalized";
        }
    }
}

namespace SynchroStudioCore.Synchro
{
    public partial class SynNetwork
    {
        /// <summary>The state of the offset optimization that the main window runs step by step.</summary>
        public SIM_NetOptimizationState mNetOptimizationState = SIM_NetOptimizationState.ioOff;

        /// <summary>The time tracker is to be started for this network once its file is loaded.</summary>
        public bool InitTimeTracker
        {
            get => FInitTimeTracker;
            set => FInitTimeTracker = value;
        }

        /// <summary>
        /// Starts timing the work on fileName in the main window's time tracker, unless the tracker is off for this
        /// network or for every file; the network then knows whether its time is tracked.
        /// </summary>
        public void doInitTimeTracker(string fileName)
        {
            // The flag is cleared before trying, so the tracker is asked only once per load, even
            // when opening it fails.
            FInitTimeTracker = false;
            // The && chain short-circuits: DoOpenTimeTracker runs only when neither switch is off
            // and the main view is an ISynMainView. Otherwise tracking counts as unavailable.
            mTimeTrackerAvailable = !FTimeTrackerDisabled && CommonInterfacesInit.MainView is ISynMainView view &&
                                    !view.IsTimeTrackerGlobalDisabled && view.DoOpenTimeTracker(fileName);
        }

        /// <summary>
        /// Saves the selected intersections as a file of their own (Save Part): a copy of this network with the
        /// selected nodes and, as external nodes, the nodes next to them (so the selected intersections keep their
        /// legs, lane groups and volumes); the other nodes go. Written as a partial save of the copy in fileType.
        /// </summary>
        public Result SavePartFile(string fileName, TIntegerValuesList selectedNodeIds, int fileType)
        {
            if (selectedNodeIds == null || selectedNodeIds.Count == 0)
                return Result.Fail("No intersections are selected.");
            // A new project's network has fresh ids. CopyFrom overwrites them, so they are saved
            // here and put back after the copy, and the part file never carries this network's
            // ids.
            var part = new SynProject(project.ProjectModel, false);
            SynNetwork partNet = part.ActiveNetwork;
            Guid networkId = partNet.NetworkID;
            Guid scenarioId = partNet.networkScenario.scenarioID;
            partNet.CopyFrom(this);
            partNet.NetworkID = networkId;
            partNet.networkScenario.scenarioID = scenarioId;
            // This is read once before any deletion, so both passes cover the same id range.
            int lastNodeId = partNet.mMaxNodeId;
            for (int i = 1; i <= lastNodeId; i++)
            {
                CoreNode node = partNet.NetNode(i);
                // A node is kept when it is selected or when it is linked to a selected node in
                // either direction. When selected node s is missing, ?. gives null, and null > 0
                // is false.
                if (node != null && !selectedNodeIds.Contains(i)
                    && !selectedNodeIds.Exists(s => node.FindApproachIdFromNode(s) != 0 || partNet.NetNode(s)?.FindApproachIdFromNode(i) > 0))
                    partNet.DeletingNode(i);
            }
            // In the second pass, every kept intersection that is not selected becomes an external
            // node under the same id. Bends and external nodes stay as they are.
            for (int i = 1; i <= lastNodeId; i++)
            {
                CoreNode node = partNet.NetNode(i);
                if (node == null || selectedNodeIds.Contains(i) || !node.IsIntersection())
                    continue;
                CoreNode external = partNet.MakeNode(eObjType.OT_NODE, i);
                // The external node takes its data from the old node before the old node is
                // replaced.
                external.Convert(partNet, node);
                (node as CoreSignal)?.mSignalTimePlan.RemoveRef(i);
                partNet.setNode(i, external);
            }
            // The save uses the part's own network id, not this network's.
            return part.SaveFile(fileName, fileName, false, fileType, networkId, true);
        }

        /// <summary>Recalculates the flows of the whole network (after an optimization changed its timing).</summary>
        public void RecalcFlows()
        {
            RecalculateNetwork(true, true);
        }
    }

    public partial class SynTimePlan
    {
        /// <summary>Adds a line of the timing log (TimingLogBuilder) to the session's activity log, under "Timing".</summary>
        public static void AddLogMessage(string message)
        {
            // With no error log, the message is dropped.
            SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog?.AddError("Timing", message);
        }

        /// <summary>
        /// Optimize > Intersection Offset, run by the progress window's worker: the offset of this plan's signal moves
        /// over the cycle in steps of aStep seconds (1 when none is given) to the lowest delay of the signal and its
        /// neighbours (SynNetwork.OptIntOffset); the worker is told the network's delay afterwards. The network's
        /// optimization state becomes OptNetStep, which ends the main window's loop (also when the worker was cancelled).
        /// </summary>
        public void RunIntOffsetOpt2(System.ComponentModel.BackgroundWorker aWorker, int aStep)
        {
            SynNetwork synNet = mTimePlanNet as SynNetwork;
            // Nothing is optimized once cancellation is pending, but the state below is still set.
            if (synNet != null && aWorker?.CancellationPending != true)
            {
                // Only the plan's first node is optimized. Steps below 1 are raised to 1.
                synNet.OptIntOffset(FNodeIDs[0], Math.Max(1, aStep));
                // BackgroundWorker.ReportProgress throws when WorkerReportsProgress is false, so
                // progress is only sent when it is enabled. The cast truncates the delay.
                if (aWorker != null && aWorker.WorkerReportsProgress)
                {
                    aWorker.ReportProgress(100, new SynchroStudioCore.Common.ProgressInfo.ProgressInfo(
                        new SynchroStudioCore.Common.ProgressInfo.DelayInfo(DelayInfoType.OptimizationsMinDelayScore,
                            (int)synNet.SumOfNetworkNodesDelay())));
                }
            }
            if (synNet != null)
            {
                synNet.mNetOptimizationState = SIM_NetOptimizationState.ioOpt;
            }
        }
    }
}

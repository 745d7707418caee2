using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // What the main window asks of the network and no file declares (written from the main window's calls).
    public partial class CoreNetwork
    {
        /// <summary>Whether the time tracker times the work on this network's file (saving a copy under another name ends it).</summary>
        public bool mTimeTrackerAvailable = true;

        /// <summary>Closes every open transaction without recalculating (after an error left one open).</summary>
        public void CancelTrans()
        {
            FTransCount = 0;
            FUndoNodes.Clear();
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
            FInitTimeTracker = false;
            mTimeTrackerAvailable = !FTimeTrackerDisabled && CommonInterfacesInit.MainView is ISynMainView view &&
                                    !view.IsTimeTrackerGlobalDisabled && view.DoOpenTimeTracker(fileName);
        }

        /// <summary>Recalculates the flows of the whole network (after an optimization changed its timing).</summary>
        public void RecalcFlows()
        {
            RecalculateNetwork(true, true);
        }
    }
}

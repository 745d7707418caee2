using System;
using System.IO;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// TSignalController is the base of SimTraffic's signal controllers (pretimed, actuated, controller interface,
    /// virtual controller). One controller runs the time plan of one or more signalized nodes (a time plan shared by
    /// several nodes): the first node in mSignalControllerNodeIds drives it, the others read its indications. Used
    /// by TSignalized and the derived controllers.
    /// </summary>
    public abstract class TSignalController : IDisposable
    {
        #region Fields
        /// <summary>The time plan run by the controller.</summary>
        public CoreTimePlan mControllerTimePlan;
        /// <summary>Ids of the nodes run by the controller, the driving node first.</summary>
        public int[] mSignalControllerNodeIds = new int[CoreTimePlan.MAX_PLAN_NODES];
        /// <summary>Number of valid entries in mSignalControllerNodeIds.</summary>
        public int mControllerNodeNumber;
        /// <summary>Cycle length (tenths of a second).</summary>
        public int mSignalControllerCycle;
        /// <summary>Time in cycle (tenths of a second).</summary>
        public int mControllerCycleTime;
        /// <summary>Active phase of each ring (1..4), 0 when none.</summary>
        public int[] mActivePhase = new int[5];
        /// <summary>Next phase of each ring (1..4), 0 when none, -1 when not decided.</summary>
        public int[] mNextPhase = new int[5];

        /// <summary>
        /// Shared with the derived controllers so that Dispose(bool) runs its body only once.
        /// </summary>
        protected bool disposedValue;
        #endregion

        #region Construction/Destruction
        /// <summary>
        /// Takes the time plan of the given node and the ids of the nodes that share it.
        /// </summary>
        protected TSignalController(CoreNode node)
        {
            // A node without a time plan is run alone. Its cycle stays 0.
            mControllerTimePlan = node.GetTimePlan();
            if (mControllerTimePlan == null)
            {
                mSignalControllerNodeIds[0] = node.mNodeId;
                mControllerNodeNumber = 1;
                return;
            }

            mSignalControllerCycle = mControllerTimePlan.timePlanScenario.mTimePlanCycle;
            // Ids beyond MAX_PLAN_NODES are dropped.
            int count = Math.Min(mControllerTimePlan.FNodeCount, mSignalControllerNodeIds.Length);
            for (int i = 0; i < count; i++)
            {
                mSignalControllerNodeIds[i] = mControllerTimePlan.FNodeIDs[i];
            }
            mControllerNodeNumber = count;
            // A plan listing no nodes still runs this node, so after construction
            // mControllerNodeNumber is always at least 1.
            if (mControllerNodeNumber == 0)
            {
                mSignalControllerNodeIds[0] = node.mNodeId;
                mControllerNodeNumber = 1;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the reference to the plan is dropped; the plan itself is left as it is.
                    // A second Dispose does nothing.
                    mControllerTimePlan = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Indications
        /// <summary>
        /// Indication that the signal heads show for the phase; duration gets the time the indication has lasted,
        /// is_next tells that the phase terminates (gap out) or is the next one up.
        /// </summary>
        public abstract SIM_SignalIndicationEnum GetIndicationForLights(int phase_id, ref int duration, ref bool is_next);

        /// <summary>
        /// Indication the vehicles react to; a controller whose vehicles see the heads as they are lit answers the lights'.
        /// </summary>
        public virtual SIM_SignalIndicationEnum GetIndicationForVehicles(int phase_id, ref int duration, ref bool is_next)
        {
            // Derived controllers that show vehicles something other than the lit heads override
            // this.
            return GetIndicationForLights(phase_id, ref duration, ref is_next);
        }

        /// <summary>True if the pedestrians of the phase have the walk signal.</summary>
        public abstract bool ControllerPedestrianWalkSignal(int pedPhase);

        /// <summary>Fills the controller status shown by the signal info box for the given node.</summary>
        public abstract void GetSigStat(ref TActStat ss, int nde);

        /// <summary>
        /// Marks phase p2 as overlapping phase p. Only controllers that time phases of their own (actuated) keep
        /// overlaps; a pretimed controller shows the time plan as it is.
        /// </summary>
        public virtual void SetOverlap(int p, int p2)
        {
        }
        #endregion

        #region Running
        /// <summary>Advances the controller one simulation step.</summary>
        public abstract void IncrementControllerTime();

        /// <summary>Sets the controller to the given simulation time (start of a run or a new day).</summary>
        public abstract void SetControllerTime(int t);

        /// <summary>Start of a statistics interval. The base controller gathers no statistics.</summary>
        public virtual void BeginInterval(bool bClear)
        {
        }

        /// <summary>End of a statistics interval. The base controller gathers no statistics.</summary>
        public virtual void EndInterval()
        {
        }

        /// <summary>Averages the statistics of the runs. The base controller gathers no statistics.</summary>
        public virtual void AverageRuns(int run)
        {
        }
        #endregion

        #region Statistics and history files
        /// <summary>Writes the controller statistics; the base controller has none, the derived ones append theirs.</summary>
        public virtual void WriteStats(FileStream bf)
        {
        }

        /// <summary>Reads what WriteStats wrote; the base controller has nothing to read.</summary>
        public virtual void ReadStats(FileStream bf, int run)
        {
        }

        /// <summary>Writes the controller state of this step to the history file.</summary>
        public abstract void WriteControllerHistoryRecord(TTrafHistoryManager hist, bool b3d);

        /// <summary>Restores the controller state from a history record.</summary>
        public abstract void ReadControllerHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr);
        #endregion
    }
}

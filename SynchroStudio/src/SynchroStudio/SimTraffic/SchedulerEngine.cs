using System.IO;
using System.Runtime.CompilerServices;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.DataModels;
using SynchroStudio.SimTraffic.Views;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;

namespace SynchroStudio.Graphics
{
    // The network's vehicles (used as `gScheduler.mNetworkVehArray[i]`, `MostVehs`, the vehicle constructor's
    // `gNetManager.addVehicle(this)`, the nodes' `gNetManager.GetNetworkVehicle(id)`, the history's
    // `gNetManager.WriteLinkInfos`): SynchroStudioCore's TNetworkManager cannot hold SynchroStudio's TVehicle, so the array is kept here per
    // manager (the scheduler while SimTraffic runs). A vehicle's id is its index (1..); MostVehs is one past the
    // highest index in use, the range the simulate threads and the map go through.
    public static class NetManagerVehicles
    {
        // a vehicle id is a short in the history records
        public const int SIM_MAX_VEHICLES = short.MaxValue;

        /// <summary>
        /// One manager's vehicles. Index 0 is never used, so the array has SIM_MAX_VEHICLES + 1
        /// slots for ids 1..SIM_MAX_VEHICLES.
        /// </summary>
        private sealed class Vehicles
        {
            public readonly TVehicle[] Array = new TVehicle[SIM_MAX_VEHICLES + 1];
            /// <summary>
            /// Starts at 1, so with no vehicles every loop over 1..MostVehs-1 runs zero times.
            /// </summary>
            public int MostVehs = 1;
        }

        /// <summary>
        /// Keyed weakly by manager: the table keeps no manager alive, and a collected manager's
        /// array goes with it.
        /// </summary>
        private static readonly ConditionalWeakTable<TNetworkManager, Vehicles> sVehicles = new ConditionalWeakTable<TNetworkManager, Vehicles>();

        /// <summary>
        /// The first access for a manager makes its empty array; later accesses get that same
        /// array.
        /// </summary>
        private static Vehicles Of(TNetworkManager manager) => sVehicles.GetValue(manager, m => new Vehicles());

        extension(TNetworkManager manager)
        {
            public TVehicle[] mNetworkVehArray => Of(manager).Array;

            public int MostVehs => Of(manager).MostVehs;

            public TVehicle GetNetworkVehicle(int id)
            {
                TVehicle[] vehs = Of(manager).Array;
                // An id of 0, a negative id or one past the array gives null instead of throwing.
                return id > 0 && id < vehs.Length ? vehs[id] : null;
            }

            // A new vehicle takes the first free id.
            public void addVehicle(TVehicle veh)
            {
                Vehicles v = Of(manager);
                // Removals leave holes and the scan starts at 1, so a freed id is reused before
                // MostVehs grows.
                int id = 1;
                while (id <= SIM_MAX_VEHICLES && v.Array[id] != null)
                    id++;
                // Every id from 1 to SIM_MAX_VEHICLES is taken.
                if (id > SIM_MAX_VEHICLES)
                    throw new System.InvalidOperationException("Too many vehicles in the network");
                // The cast cannot overflow, since id is at most short.MaxValue here.
                veh.mVehicleId = (short)id;
                v.Array[id] = veh;
                // Filling a hole leaves MostVehs as it is. With MostVehs 6, retaking id 3 keeps 6,
                // while taking id 6 makes it 7.
                if (id >= v.MostVehs)
                    v.MostVehs = id + 1;
            }

            // A playback slice names a vehicle by its recorded id.
            public void setVehicle(int id, TVehicle veh)
            {
                Vehicles v = Of(manager);
                // No range check here: the caller keeps id within 1..SIM_MAX_VEHICLES. Storing
                // null leaves MostVehs unchanged.
                v.Array[id] = veh;
                if (veh != null && id >= v.MostVehs)
                    v.MostVehs = id + 1;
            }

            public void removeVehicle(TVehicle veh)
            {
                Vehicles v = Of(manager);
                // Only a vehicle that still holds its own slot is removed, so a second removal, or
                // a vehicle whose slot setVehicle gave to another, does nothing.
                if (veh.mVehicleId <= 0 || v.Array[veh.mVehicleId] != veh)
                    return;
                v.Array[veh.mVehicleId] = null;
                // MostVehs drops past trailing empty slots. With slots 1, 2 and 5 used (MostVehs
                // 6), removing 5 leaves MostVehs 3.
                while (v.MostVehs > 1 && v.Array[v.MostVehs - 1] == null)
                    v.MostVehs--;
            }

            public void ClearVehicles()
            {
                Vehicles v = Of(manager);
                // Only the references are dropped; the vehicles themselves are not told.
                System.Array.Clear(v.Array);
                v.MostVehs = 1;
            }

            // the history's link information: each link's data and its lanes' (TTrafHistoryManager.writeExtras)
            public void WriteLinkInfos(FileStream bf)
            {
                foreach (TNode node in manager.mNodes)
                {
                    if (node == null)
                        continue;
                    // Links are numbered 1..MAX_LINK_ID, and slot 0 is not used.
                    for (int i = 1; i <= TNode.MAX_LINK_ID; i++)
                        node.mNodeLinks[i]?.WriteLinkInfos(bf);
                }
            }
        }
    }
}

namespace SynchroStudio.SimTraffic.Models
{
    // The scheduler's engine members that need SynchroStudio's graphical network (used by the window's MakeNetwork after a
    // file or scenario is opened, UpdateNetwork after the controller interface or a compatible file, MouseDown on
    // the map). MakeNetwork builds the graphical nodes (with their links) of the active network, empties the
    // vehicle array and attaches the simulated network that the scheduler's clock (DoWork) steps; the scenario's
    // history is opened for reading (a complete one can be played, else the caller seeds).
    public static class SchedulerEngine
    {
        extension(TScheduler scheduler)
        {
            public void MakeNetwork()
            {
                // The clock is stopped before the network it steps is rebuilt.
                scheduler.StopScheduler();
                // SimTraffic's network manager is the scheduler: the nodes, links and vehicles read the run through it
                NetManagerHelper.gNetManager = scheduler;
                // The array and the counts are emptied before MakeNodes, so the new nodes start
                // with no vehicles from the previous network.
                scheduler.ClearVehicles();
                scheduler.ClearCountInfo();
                scheduler.MakeNodes();
                // Set only after the nodes exist. UpdateNetwork takes a null mSimNetwork to mean
                // nothing has been built yet.
                scheduler.mSimNetwork = new SchedulerNetwork(scheduler);

                // The old history's file is closed before its manager is replaced.
                scheduler.mHistoryManager.CloseHistoryFile();
                // A null network, or a project that is not a CoreProject, passes null.
                var history = new TTrafHistoryManager(scheduler.GetNet()?.project as CoreProject);
                scheduler.mHistoryManager = history;
                history.OpenHistoryFile(SIM_FileMode.SIM_READ_FILE);
                // Playable only with link information and at least one slice. The last slice's
                // time bounds what can be played.
                if (history.mHistoryManagerState.Contains(sHistStateEnum.HIST_LINKINF) && history.GetNumSlices() > 0)
                    scheduler.SetRecordedHistory(history.LastSliceTime());
                else
                    scheduler.SetForNoFile();
            }

            // The network's data changed (controller interface, a file opened again with the same check sum): the
            // nodes take it again and the current interval begins again on them.
            public void UpdateNetwork()
            {
                // A call before any MakeNetwork builds the whole network instead.
                if (scheduler.mSimNetwork == null)
                {
                    scheduler.MakeNetwork();
                    return;
                }
                foreach (TNode node in scheduler.mNodes)
                    node?.UpdateNode();
                scheduler.BeginSchedulerSimulationInterval(false, false);
            }

            // A click on the map: the vehicle (or signal) under the point gets an information box beside the map.
            public void MouseDown(ref PointInfo pt)
            {
                TST7FrameWnd frame = SimMainFrmUnit.ST7FrameWnd;
                CoreNetwork net = scheduler.GetNet();
                if (frame == null || net == null)
                    return;
                // Vehicles are tried before signals, in id order, and the first hit wins.
                for (int i = 1; i < scheduler.MostVehs; i++)
                {
                    TVehicle veh = scheduler.mNetworkVehArray[i];
                    // A vehicle with node id 0 has left the network and cannot be clicked.
                    if (veh != null && veh.mCurNodeId > 0 && veh.PtOnVehicle(scheduler.m_interplt, ref pt))
                    {
                        frame.AddInfoLine(new TVehInfoBox(i, net));
                        return;
                    }
                }
                eObType obType = eObType.otNone;
                int obId = 0;
                foreach (TNode node in scheduler.mNodes)
                {
                    // Only signalized nodes give a box; a point on any other node is ignored.
                    if (node is TSignalized && node.PtOnSomething(ref pt, ref obType, ref obId))
                    {
                        frame.AddInfoLine(new TSigInfo { nodeID = node.mNodeId });
                        return;
                    }
                }
            }
        }
    }

    // The graphical network as the scheduler's clock steps it (ISchedulerNetwork). One tick: the links' downstream
    // lists and the vehicles' gap times (TUpdateGapTimesThread's work), the nodes' controllers approve the vehicles,
    // traffic enters at the links at the interval's volumes, every vehicle computes its new state (TSimulateThread's
    // work), then all move together; the vehicles that left the network are freed and counted. While recording, every
    // DECSECONDS_PER_SLICE ticks a slice of the history holds the vehicles' and nodes' states; playing reads the slice
    // of the network time back into the vehicles.
    internal sealed class SchedulerNetwork : ISchedulerNetwork
    {
        private readonly TScheduler mScheduler;

        public SchedulerNetwork(TScheduler scheduler)
        {
            mScheduler = scheduler;
        }

        /// <summary>
        /// Null when the history manager is not a TTrafHistoryManager; the recording and playing
        /// steps then do nothing.
        /// </summary>
        private TTrafHistoryManager History => mScheduler.mHistoryManager as TTrafHistoryManager;

        public void BeginInterval(int interval, bool bClear)
        {
            foreach (TNode node in mScheduler.mNodes)
            {
                if (node == null)
                    continue;
                // The node takes its current data before the interval begins on it.
                node.UpdateNode();
                node.BeginInterval(bClear);
            }
            // Only a clearing begin opens a new history file; otherwise the open file keeps being
            // written.
            if (bClear)
                StartHistory();
        }

        public void ClearVehicles()
        {
            foreach (TNode node in mScheduler.mNodes)
            {
                if (node == null)
                    continue;
                // Node time is brought to network time while the links are emptied.
                node.SetNodeTime(mScheduler.NetworkTime());
                for (int i = 1; i <= TNode.MAX_LINK_ID; i++)
                {
                    node.mNodeLinks[i]?.ClearLinkVehLists();
                    node.mNodeLinks[i]?.ClearPeds();
                }
            }
            mScheduler.ClearVehicles();
            mScheduler.ClearCountInfo();
        }

        public void SimulateTick(int interval)
        {
            TNode[] nodes = mScheduler.mNodes;
            TVehicle[] vehs = mScheduler.mNetworkVehArray;
            bool recording = mScheduler.bRecording;

            // The per-tick lists are rebuilt from empty. Without the clearing, last tick's gap
            // times and downstream entries would pile up.
            foreach (TNode node in nodes)
            {
                if (node == null)
                    continue;
                node.ClearGapTimes();
                for (int i = 1; i <= TNode.MAX_LINK_ID; i++)
                    node.mNodeLinks[i]?.ClearDownLaneList();
            }
            // Every vehicle adds itself before any vehicle simulates, so each Simulate sees this
            // tick's complete lists.
            for (int i = 1; i < mScheduler.MostVehs; i++)
            {
                if (vehs[i] != null)
                {
                    vehs[i].UpdateGapTimes(1);
                    vehs[i].AddToDownLaneList();
                }
            }
            foreach (TNode node in nodes)
                node?.IncrementNodeTime();
            foreach (TNode node in nodes)
            {
                if (node == null)
                    continue;
                for (int i = 1; i <= TNode.MAX_LINK_ID; i++)
                {
                    TLink link = node.mNodeLinks[i];
                    if (link == null)
                        continue;
                    // Link ticks are begun only while recording.
                    if (recording)
                        link.BeginLinkTick(interval);
                    link.AddLinkTraffic(interval);
                }
            }
            // All vehicles compute their new state before any of them moves, so each one reads the
            // others' old positions.
            for (int i = 1; i < mScheduler.MostVehs; i++)
                vehs[i]?.Simulate();

            int active = 0, waiting = 0, stopped = 0;
            for (int i = 1; i < mScheduler.MostVehs; i++)
            {
                TVehicle veh = vehs[i];
                if (veh == null)
                    continue;
                // A negative lane id means the vehicle is waiting to enter. Going from negative to
                // a lane counts one entry.
                bool wasWaiting = veh.mCurLaneId < 0;
                veh.MoveToNewPos();
                // Node id 0 after the move means the vehicle left. It is not counted here and is
                // removed after the slice.
                if (veh.mCurNodeId == 0)
                    continue;
                if (veh.mCurLaneId < 0)
                {
                    waiting++;
                    continue;
                }
                if (wasWaiting)
                    mScheduler.CountVehicleEntered();
                active++;
                if (veh.mStopped)
                    stopped++;
            }
            mScheduler.CountVehicles(active, waiting, stopped);

            // Written before the removal loop, so the slice still holds this tick's leaving
            // vehicles.
            if (recording)
                WriteSlice();

            // the vehicles that left the network (their removal is in the slice above)
            for (int i = 1; i < mScheduler.MostVehs; i++)
            {
                TVehicle veh = vehs[i];
                if (veh != null && veh.mCurNodeId == 0)
                {
                    // Removing may lower MostVehs. The loop condition rereads it, and no vehicle
                    // remains above the new bound.
                    mScheduler.removeVehicle(veh);
                    mScheduler.CountVehicleExited();
                }
            }
        }

        // the recording starts: a new history file for the scenario (or the run, named as OpenHistoryFile names it),
        // from the start of the history
        private void StartHistory()
        {
            TTrafHistoryManager history = History;
            string netFile = mScheduler.GetNet()?.project?.FileName;
            // With no history, or a network without a file name, no recording file is made.
            if (history == null || string.IsNullOrEmpty(netFile))
                return;
            history.ClearHistoryManager(false);
            // A single recording uses run index 0; a multiple recording uses the current run's
            // index.
            string fileName = history.MakeHistoryFileName(history.MakeScenarioFileName(netFile),
                mScheduler.bRecordingMultiple ? mScheduler.mCurRunIndex : 0, false);
            // An earlier file of the same name is deleted, so the write starts empty.
            if (File.Exists(fileName))
                File.Delete(fileName);
            history.OpenHistoryFile(SIM_FileMode.SIM_WRITE_FILE);
            history.SetStartTime(mScheduler.GetStartHistTime());
        }

        // the recording reached the end of the last interval: the header, statistics and link information are written
        public void EndRecording()
        {
            History?.FlushFile();
        }

        private void WriteSlice()
        {
            TTrafHistoryManager history = History;
            // A history opened for playing is never written.
            if (history == null || !history.HistoryFileIsOpened() || history.bReadOnly)
                return;
            // Slices are counted from the history start, not from zero. With start 300 and 10
            // ticks per slice, times 300, 310 and 320 write, and 305 does not.
            if ((mScheduler.NetworkTime() - history.HistoryStartTime()) % CommonConstants.DECSECONDS_PER_SLICE != 0)
                return;
            // Vehicle records come before node records in each slice.
            history.StartSlice();
            TVehicle[] vehs = mScheduler.mNetworkVehArray;
            for (int i = 1; i < mScheduler.MostVehs; i++)
                vehs[i]?.WriteVehHistoryRecord(history);
            foreach (TNode node in mScheduler.mNodes)
                node?.WriteNodeHistoryRecord(history, false);
            history.EndSlice();
            // the history now holds the link information and statistics FlushFile writes with it
            history.mHistoryManagerState = history.mHistoryManagerState + sHistStateEnum.HIST_LINKINF + sHistStateEnum.HIST_STATS;
        }

        // Playing: the vehicles of the slice that holds network time t; those not in it have left.
        public void ShowTime(int t)
        {
            TTrafHistoryManager history = History;
            // A time outside the recorded range changes nothing; the vehicles keep their last
            // shown state.
            if (history == null || !history.HistoryFileIsOpened() || history.GetNumSlices() == 0
                || t < history.HistoryStartTime() || t > history.LastSliceTime())
                return;
            history.SetReadPointer(t);
            TVehicle[] vehs = mScheduler.mNetworkVehArray;
            // Indexed by vehicle id, like the array.
            var seen = new bool[vehs.Length];
            SIM_HistoryRecordType tag = SIM_HistoryRecordType.SIM_UNDEFINED_RECORD;
            int id = 0;
            int? ptr;
            // Reading stops at the slice's end record or when no record is left.
            while ((ptr = history.NextRecordPointer(ref tag, ref id, out byte[] buffer)) != null
                   && tag != SIM_HistoryRecordType.SIM_END_SLICE_RECORD)
            {
                switch (tag)
                {
                    case SIM_HistoryRecordType.SIM_VEH_LINK_RECORD:
                    case SIM_HistoryRecordType.SIM_VEH_POSITION_RECORD:
                    case SIM_HistoryRecordType.SIM_VEH_INIT_STATE_RECORD:
                        // Recorded ids outside the array are skipped.
                        if (id <= 0 || id >= vehs.Length)
                            break;
                        // A vehicle first met in playback is created under its recorded id.
                        // addVehicle would give it the first free id instead.
                        if (vehs[id] == null)
                            mScheduler.setVehicle(id, TVehicle.create2(id));
                        seen[id] = true;
                        if (tag == SIM_HistoryRecordType.SIM_VEH_INIT_STATE_RECORD)
                            vehs[id].ReadVehInitialHistoryRecord(buffer, ptr.Value);
                        else
                            vehs[id].ReadVehHistoryRecord(tag, buffer, ptr.Value);
                        break;
                    // Start and remove records change nothing here; presence in the slice decides.
                    case SIM_HistoryRecordType.SIM_VEH_START_RECORD:
                    case SIM_HistoryRecordType.SIM_VEH_REMOVE_RECORD:
                        break;
                    default:
                        // Each node is given every other record.
                        foreach (TNode node in mScheduler.mNodes)
                            node?.ReadNodeHistoryRecord(tag, buffer, ptr.Value);
                        break;
                }
            }
            // Vehicles absent from the slice at t are removed, whether t moved forward or back.
            for (int i = 1; i < mScheduler.MostVehs; i++)
            {
                if (vehs[i] != null && !seen[i])
                    mScheduler.removeVehicle(vehs[i]);
            }
        }
    }
}

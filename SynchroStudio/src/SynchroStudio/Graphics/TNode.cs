using System;
using System.IO;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudio.SimTraffic.DataModels;

namespace SynchroStudio.Graphics
{
    /// <summary>
    /// The graphical node of the network that the map and SimTraffic draw and run (the base of TBend,
    /// TIntersection, TSignalized, TUnsig and TCircle; used by TLink, TVehicle and the map windows). A node holds
    /// the links that end at it (mNodeLinks[1..9], one per leg that has an adjacent node), the network model's node
    /// (mCoreNode) and its drawing geometry. A node that is neither an intersection nor a bend (an external node)
    /// is a plain TNode: its vehicles leave the network uncontrolled. The network manager keeps the nodes in
    /// mNodes[id] (NetManagerNodes).
    /// </summary>
    public class TNode : IDisposable
    {
        /// <summary>
        /// Legs are numbered 1..MAX_LINK_ID, and arrays indexed by leg are sized MAX_LINK_ID + 1
        /// with slot 0 left unused.
        /// </summary>
        public const int MAX_LINK_ID = 9;

        public int mNodeId;

        public CoreNode mCoreNode;

        /// <summary>
        /// Slot 0 is never filled, so every loop over the links runs from 1 to MAX_LINK_ID and
        /// skips null slots.
        /// </summary>
        public TLink[] mNodeLinks = new TLink[MAX_LINK_ID + 1];

        protected bool disposedValue;

        private NodeGeometry mGeometry;

        public static TNode CreateNode(int i)
        {
            return new TNode(i);
        }

        /// <summary>
        /// The network held by gNetManager must already contain node i, because its geometry is
        /// read here.
        /// </summary>
        public TNode(int i)
        {
            mNodeId = i;
            mCoreNode = NetManagerHelper.gNetManager.GetNet().NetNode(i);
            mGeometry = mCoreNode.geometry;
        }

        /// <summary>The drawing geometry of the node (the roundabout's is a RoundaboutGeometry).</summary>
        public NodeGeometry Geometry => mGeometry;

        /// <summary>Elevation of the node in network units (the scene is drawn one elevation at a time).</summary>
        public int mNodeElevation => mGeometry.NodeElevation;

        /// <summary>
        /// Returns null for leg numbers outside 1..9, so callers can pass any number unchecked,
        /// such as a link number read from a history record.
        /// </summary>
        public TLink GetLink(int i)
        {
            if (i < 1 || i > MAX_LINK_ID)
            {
                return null;
            }
            return mNodeLinks[i];
        }

        /// <summary>
        /// Makes the links that end at this node: one per leg that has an adjacent node; a leg drawn as a curve
        /// gets a curved link.
        /// </summary>
        public virtual void MakeNodeLinks()
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                // The old link is freed first, so a rebuild leaves a null slot for any leg that no
                // longer qualifies.
                DelphiFunctions.FreeAndNil(ref mNodeLinks[i]);
                // A leg gets a link only when it has both an adjacent node id above zero and an
                // approach.
                if (mCoreNode.GetAdjacentNodeId(i) <= 0 || mCoreNode.GetApproach(i) == null)
                {
                    continue;
                }
                // The type of the leg's link geometry decides between a curved link and a straight
                // one.
                if (mGeometry.GetLink(i) is CurvedLinkGeometry)
                {
                    mNodeLinks[i] = new SynchroStudioCore.SimTraffic.TCurvedLink(this, mNodeId, i);
                }
                else
                {
                    mNodeLinks[i] = new TLink(this, mNodeId, i);
                }
            }
        }

        // Run
        /// <summary>Drops the vehicles waiting for approval at the node and resets the pedestrians' readiness.</summary>
        public virtual void ClearGapTimes()
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                if (mNodeLinks[i] != null)
                {
                    mNodeLinks[i].SetPedestrianReadiness();
                    mNodeLinks[i].mPendingVehList.Clear();
                    mNodeLinks[i].mApprovedVehList.Clear();
                    mNodeLinks[i].mPorkChopVehList.Clear();
                }
            }
        }

        /// <summary>A node without control lets every vehicle that reaches it go.</summary>
        public virtual void IncrementNodeTime()
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                TLink link = GetLink(i);
                if (link == null)
                {
                    continue;
                }
                // Walking from the last entry keeps the loop valid if approving a vehicle removes
                // it from the pending list.
                for (int j = link.mPendingVehList.Count - 1; j >= 0; j--)
                {
                    TVehInfo listVehInfo = link.mPendingVehList.GetListVehInfo(j);
                    NetManagerHelper.gNetManager.GetNetworkVehicle(listVehInfo.vehID).ApproveVeh(listVehInfo.mVehRouteStep);
                }
            }
        }

        /// <summary>Sets the node to the simulation time t (a new run or a jump): the waiting lists start again.</summary>
        public virtual void SetNodeTime(int t)
        {
            // The base node keeps no clock, so t is not used here.
            ClearGapTimes();
        }

        /// <summary>Takes the network's data into the node before a simulation: pedestrians, link volumes.</summary>
        public virtual void UpdateNode()
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                if (mNodeLinks[i] != null)
                {
                    mNodeLinks[i].SetVol();
                }
            }
            SetNodePedestrians();
        }

        /// <summary>The pedestrians crossing each link: the approach's pedestrian volume (peds/h).</summary>
        protected virtual void SetNodePedestrians()
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                TLink link = mNodeLinks[i];
                if (link == null)
                {
                    continue;
                }
                // Reset before adding, so repeated calls do not accumulate, and a link without an
                // approach stays at zero.
                link.mLinkPedestrianNumber = 0;
                if (link.mLinkApproach != null)
                {
                    link.InreaseLinkPedestrianNumber(link.mLinkApproach.approachScenario.mPedVolumeCrossingLeg);
                }
            }
        }

        /// <summary>Pedestrians of a link at a node without signals may always walk.</summary>
        public virtual bool LinkPedestrianWalkSignal(int link_id)
        {
            // False only when the leg has no link or is out of range.
            return GetLink(link_id) != null;
        }

        /// <summary>The vehicles that have entered the node (roundabouts keep a table of them).</summary>
        public virtual void SetupTrackingTable()
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                mNodeLinks[i]?.SetPedestrianReadiness();
            }
        }

        // The statistics interval the scheduler is simulating (the manager is the scheduler while SimTraffic runs).
        protected static int CurSimulationInterval()
        {
            // Gives 0 when the manager is not a TScheduler.
            return (NetManagerHelper.gNetManager as TScheduler)?.mCurSimulationInterval ?? 0;
        }

        public virtual void BeginInterval(bool bClear)
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                mNodeLinks[i]?.BeginLinkSimulationInterval(CurSimulationInterval(), bClear);
            }
        }

        public virtual void EndInterval()
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                mNodeLinks[i]?.AddLinkTraffic(CurSimulationInterval());
            }
        }

        public virtual void averageRuns(int run)
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                mNodeLinks[i]?.AverageRuns(run);
            }
        }

        // Statistics file: per link, its direction, turn and lane statistics (the order TLink.ReadStats reads).
        public virtual void ReadStats(FileStream bf, int run)
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                mNodeLinks[i]?.ReadStats(bf, run);
            }
        }

        public virtual void WriteStats(FileStream bf)
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                TLink link = mNodeLinks[i];
                if (link == null)
                {
                    continue;
                }
                // Relies on the DirectionEnum values from LN_U_TURN to LN_RIGHT_TURN_2 being
                // contiguous.
                for (DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                {
                    link.mDirectionsStatInfo[(int)d]?.WriteStatInfo(bf);
                    // Only turn indexes 3 to 5 of mChangeDirectionsStatInfo are written.
                    for (int turn = 3; turn <= 5; turn++)
                    {
                        link.mChangeDirectionsStatInfo[turn, (int)d]?.WriteStatInfo(bf);
                    }
                }
                // A link with no lanes at its exit writes no lane blocks.
                for (int lane = 0; lane <= link.Geometry.LinkLanesNumberAtExit - 1; lane++)
                {
                    link.mLanesStatInfo[lane]?.WriteStatInfo(bf);
                }
            }
        }

        // History (recording and playback)
        /// <summary>The node's state in one slice of the history: its links' pedestrians.</summary>
        public virtual void WriteNodeHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            WriteLinksPedestrianRecords(hist);
        }

        public virtual void ReadNodeHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            // Record types other than pedestrian link records are ignored.
            if (tag != SIM_HistoryRecordType.SIM_PED_LINK_RECORD)
            {
                return;
            }
            SimPedestrianRecord rec = MarshalHelper.BytesToStruct<SimPedestrianRecord>(rawData, ptr);
            // Records belonging to other nodes are skipped, so the same record can be offered to
            // every node.
            if (rec.node == mNodeId)
            {
                GetLink(rec.link)?.ReadLinkHistoryRecord(rec);
            }
        }

        /// <summary>The node's state when a recording starts (so that playback can begin at any slice).</summary>
        public virtual void WriteNodeInitialHistoryRecord(TTrafHistoryManager hist)
        {
            WriteLinksPedestrianRecords(hist);
        }

        public virtual void ReadNodeInitialHistoryRecord(byte[] rawData, int ptr)
        {
            // Offsets outside the buffer are ignored. The byte at ptr must be the record's tag.
            if (rawData == null || ptr < 0 || ptr >= rawData.Length)
            {
                return;
            }
            // The tag is read from the byte where the struct starts, so the tag must stay the
            // first field of the record.
            ReadNodeHistoryRecord((SIM_HistoryRecordType)rawData[ptr], rawData, ptr);
        }

        protected void WriteLinksPedestrianRecords(TTrafHistoryManager hist)
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                TLink link = mNodeLinks[i];
                // Links with no pedestrians write no record, and on playback such a link keeps
                // whatever state it had.
                if (link == null || link.mLinkPedestrianNumber == 0)
                {
                    continue;
                }
                SimPedestrianRecord rec = new SimPedestrianRecord();
                rec.mLinkPedNodeTag = SIM_HistoryRecordType.SIM_PED_LINK_RECORD;
                rec.node = (short)mNodeId;
                rec.link = (byte)i;
                // Six slots hold up to three rows of two remaining lives, stored as k * 2 + l. For
                // example, [1, 0] goes to slot 2. Rows beyond the third are not recorded, and
                // negative values are stored as 0.
                rec.pedPosns = new ushort[6];
                for (int k = 0; k < link.mPedestrianRemainLife.GetLength(0) && k * 2 + 1 < rec.pedPosns.Length; k++)
                {
                    for (int l = 0; l < 2 && l < link.mPedestrianRemainLife.GetLength(1); l++)
                    {
                        rec.pedPosns[k * 2 + l] = (ushort)Math.Max(0, link.mPedestrianRemainLife[k, l]);
                    }
                }
                byte[] ba = MarshalHelper.StructToBytes(rec);
                hist.AddRecord(ba, SIM_HistoryRecordType.SIM_PED_LINK_RECORD);
            }
        }

        // Drawing
        /// <summary>Adds the elevation of the node to the manager's list of the network's elevations.</summary>
        public virtual void AddElevation()
        {
            // AddIfNew keeps each elevation in the list only once.
            NetManagerHelper.gNetManager.mElevationsList.AddIfNew(mGeometry.NodeElevation);
        }

        /// <summary>Adds the node (its links and its number) to the scene of elevation z.</summary>
        public virtual void AddNodeToScene(Scene scene, bool bBack, SIM_PaintingPrinting prn, int z)
        {
            AddNodeLinksToScene(scene, z, bBack);
            AddNodeNameToScene(scene, z);
        }

        protected void AddNodeLinksToScene(Scene scene, int z, bool bBack)
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                TLink link = mNodeLinks[i];
                if (link == null)
                {
                    continue;
                }
                link.AddLinkToScene(scene, bBack, z);
                link.AddLinkDetailsToScene(scene, bBack, z);
            }
        }

        /// <summary>The node number beside an intersection (terrain item 2, node numbers), when shown.</summary>
        protected void AddNodeNameToScene(Scene scene, int z)
        {
            TNetworkManager manager = NetManagerHelper.gNetManager;
            // The number is drawn only at the node's own elevation, only when terrain item 2 is
            // visible, and only for intersections.
            if (z != mGeometry.NodeElevation || !manager.mNetTerrainItemsVisible[2] || !mCoreNode.IsIntersection())
            {
                return;
            }
            PointInfo pt = mGeometry.NodePoint;
            // Shifted diagonally by IntRad * 10 on each axis; for example, IntRad 3 moves it by 30
            // along both x and y.
            pt.x += manager.IntRad * 10;
            pt.y += manager.IntRad * 10;
            scene.AddText(manager.mLayers[2], manager.mStreetNameTextStyle, -2, pt, 0, mNodeId.ToString(),
                (int)manager.mNetTerrainItemsSizes[2], 0, SynchroColor.Transparent);
        }

        /// <summary>Paints what moves at the node (its links' pedestrians) at elevation z.</summary>
        public virtual void NodePaintDynamic(SimCanvas img, int interplt, SIM_PaintingPrinting prn, int z)
        {
            // Nodes at other elevations paint nothing in this pass.
            if (z != mGeometry.NodeElevation)
            {
                return;
            }
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                mNodeLinks[i]?.LinkPaintDynamic(img, interplt, prn);
            }
        }

        /// <summary>
        /// The line along the link of leg approach_id on which its volume diagram stands (li), the line of the
        /// opposite direction (li2) and the offset between them (off_offs, network units).
        /// </summary>
        public virtual void GetDiagramVectors(int approach_id, ref LineInfo li, ref LineInfo li2, ref int off_offs)
        {
            TLink link = GetLink(approach_id);
            off_offs = 0;
            if (link == null)
            {
                return;
            }
            link.GetDiagramVector(ref li, false);
            TLink rev = link.GetReverseLink();
            if (rev != null)
            {
                rev.GetDiagramVector(ref li2, true);
                // Half the distance from li's start to li2's end, rounded half-to-even. For
                // example, (0,0) to (30,40) gives 50, so off_offs is 25.
                off_offs = (int)Math.Round(Math.Sqrt(Math.Pow(li.x1 - li2.x2, 2) + Math.Pow(li.y1 - li2.y2, 2)) / 2, MidpointRounding.ToEven);
            }
            else
            {
                // Without a reverse link both lines are the same and off_offs stays 0.
                li2 = li;
            }
        }

        /// <summary>Finds what the point is on: one of the node's links (vehicles, detectors...).</summary>
        public virtual bool PtOnSomething(ref PointInfo pi, ref eObType obType, ref int id)
        {
            for (int i = 1; i <= MAX_LINK_ID; i++)
            {
                // The first hit, by lowest leg number, wins.
                if (mNodeLinks[i] != null && mNodeLinks[i].PtOnSomething(ref pi, ref obType, ref id))
                {
                    return true;
                }
            }
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    for (int i = 1; i <= MAX_LINK_ID; i++)
                    {
                        DelphiFunctions.FreeAndNil(ref mNodeLinks[i]);
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}

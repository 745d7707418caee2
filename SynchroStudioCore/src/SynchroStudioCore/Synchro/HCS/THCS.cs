/*
 * Writes chosen intersections as binary HCS data files. DoHCS picks the nodes. DoHCSNode rejects
 * nodes with diagonal legs, builds the file name and opens the file, and WriteSignal or
 * WriteUnsignalized writes the records. Every figure comes from Movement, which maps HCS movement
 * index 0 to 11 onto a lane group of one of the four legs; Lanes, Volume, Flow and SharesThrough
 * derive their values from it. WriteRecord marshals each record byte for byte, in the order the
 * layout needs. Rejected nodes, file errors and successful writes are logged to the validation
 * handler.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynHCSUnit;

namespace SynchroStudioCore.Synchro.HCS
{
    /// <summary>
    ///   Export of intersections to the Highway Capacity Software (HCS 3) data files: a signal to a .HCS file,
    ///   an unsignalized intersection to a .HCU file, one file per intersection. The records are the HCS
    ///   structures of SynHCSUnit (HCSDefaults). Movements are in the HCS order: eastbound, westbound,
    ///   northbound, southbound, each left, through, right (movements 1 to 12).
    ///   .HCS: HCSSignalsExtra (names), lanes of the 12 movements (Int32), volumes (Int32), flows (THCSUFlow),
    ///   HCSSignalsShared (left / right turns sharing the through lanes).
    ///   .HCU: THCSUnsignal; an all-way stop is followed by the four approaches as TAllWay records.
    /// </summary>
    public class THCS
    {
        /// <summary>
        /// Four legs, in the order eastbound, westbound, northbound, southbound.
        /// </summary>
        private const int HCS_APPROACHES = 4;
        /// <summary>
        /// 12 movements, indexed as leg * 3 + turn.
        /// </summary>
        private const int HCS_MOVEMENTS = HCS_APPROACHES * 3;
        /// <summary>
        /// Lanes per approach in the layout; SetLaneUse and WriteSignal drop or cap any extra
        /// lanes.
        /// </summary>
        private const int HCS_LANES = 3;
        /// <summary>
        /// Name field size: up to 30 characters of text plus a terminating zero.
        /// </summary>
        private const int HCS_NAME_LENGTH = 31;

        // Synchro approach of the HCS approaches (eastbound, westbound, northbound, southbound) and the movements
        private static readonly int[] HCSApproachIds = { 4, 6, 2, 8 };
        /// <summary>
        /// Turn index 0, 1 and 2 of each approach, matched with m % 3 in Movement.
        /// </summary>
        private static readonly DirectionEnum[] HCSTurns = { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_THRU, DirectionEnum.LN_RIGHT_TURN };

        private readonly CoreNetwork net;

        // the file to write (the save dialog's); "####" in it stands for the intersection number
        public string FileName = "Synchro ####";

        /// <summary>
        /// The network is used to look nodes up by id when a selection is written.
        /// </summary>
        public THCS(CoreNetwork a_net)
        {
            net = a_net;
        }

        // Write the intersection nodeId (fromNode), or each intersection of the selection when there are several.
        public void DoHCS(IAppValidationHandler errorCheck, int nodeId, CoreNode fromNode, TIntegerValuesList selectedNodeIds)
        {
            // With two or more ids the selection wins and fromNode and nodeId are ignored; with
            // one or none, a single node is written.
            if (selectedNodeIds != null && selectedNodeIds.Count > 1)
            {
                for (int k = 0; k < selectedNodeIds.Count; k++)
                {
                    DoHCSNode(errorCheck, net.NetNode(selectedNodeIds.GetListIntegerValue(k)));
                }
            }
            else
            {
                // fromNode is used when given; otherwise the node is looked up by nodeId, and a
                // null result is skipped in DoHCSNode.
                DoHCSNode(errorCheck, fromNode ?? net.NetNode(nodeId));
            }
        }

        /// <summary>
        /// Builds the path. For example, "Synchro ####" for signal node 12 becomes "Synchro 12" and
        /// then "Synchro 12.HCS"; an unsignalized node gets ".HCU". The extension is compared
        /// without case, so "x.hcs" stays unchanged for a signal.
        /// </summary>
        private string HCSFileName(CoreNode node)
        {
            string name = FileName;
            string ext = node is CoreSignal ? ".HCS" : ".HCU";
            if (name.Contains("####"))
            {
                name = name.Replace("####", node.mNodeId.ToString());
            }
            if (!string.Equals(Path.GetExtension(name), ext, StringComparison.OrdinalIgnoreCase))
            {
                // ChangeExtension adds the dot itself and replaces any other extension.
                name = Path.ChangeExtension(name, ext.Substring(1));
            }
            return name;
        }

        private void DoHCSNode(IAppValidationHandler errorCheck, CoreNode node)
        {
            // Missing nodes and non-intersections are skipped without a log line.
            if (node == null || !node.IsIntersection())
            {
                return;
            }
            // HCS takes four legs, north, south, east and west
            for (int d = 1; d <= 9; d++)
            {
                // Any connected leg whose direction is not in HCSApproachIds stops the node before
                // a file is created.
                if (node.GetAdjacentNodeId(d) != 0 && Array.IndexOf(HCSApproachIds, d) < 0)
                {
                    errorCheck?.AddError(CommonConstants.SIM_ERROR_LOG, 0, "HCS: diagonal approach, intersection not written", node.mNodeId);
                    return;
                }
            }
            for (int a = 0; a < HCS_APPROACHES; a++)
            {
                // This is only a warning: the file is still written, with lane counts capped at
                // HCS_LANES.
                if (LanesOfApproach(node, a) > HCS_LANES)
                {
                    errorCheck?.AddError(CommonConstants.SIM_WARNING_LOG, 0, "HCS: more than 3 lanes on an approach, 3 written", node.mNodeId);
                }
            }

            string fileName = HCSFileName(node);
            try
            {
                // File.Create truncates an existing file of that name; disposing the writer closes
                // the file even when writing throws.
                using (var w = new BinaryWriter(File.Create(fileName)))
                {
                    if (node is CoreSignal)
                    {
                        WriteSignal(w, node);
                    }
                    else
                    {
                        WriteUnsignalized(w, node);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                errorCheck?.AddError(CommonConstants.SIM_ERROR_LOG, 0, "HCS: " + fileName + ": " + ex.Message, node.mNodeId);
                return;
            }
            // Logged only after the using block has completed and the file is closed.
            errorCheck?.AddError(CommonConstants.SIM_INFO_LOG, 0, "HCS file written: " + fileName, node.mNodeId);
        }

        /// <summary>
        /// m / 3 picks the leg and m % 3 the turn: m = 7 gives leg index 2, direction 2
        /// (northbound) and the through lane group. The result is null when that leg has no
        /// adjacent node, so an absent leg counts as having no lanes and no volume.
        /// </summary>
        private static CoreLaneGroup Movement(CoreNode node, int m)
        {
            int d = HCSApproachIds[m / 3];
            return node.GetAdjacentNodeId(d) == 0 ? null : node.GetLG(d, HCSTurns[m % 3]);
        }

        private static int Lanes(CoreNode node, int m) => Movement(node, m)?.mLaneGroupLanesNumber ?? 0;

        private static int Volume(CoreNode node, int m) => Movement(node, m)?.laneGroupScenario.mLaneGroupVolume ?? 0;

        /// <summary>
        /// Sums an approach's three turns; for example, 1 left + 2 through + 1 right gives 4, which
        /// triggers the warning in DoHCSNode.
        /// </summary>
        private static int LanesOfApproach(CoreNode node, int a) => Lanes(node, a * 3) + Lanes(node, a * 3 + 1) + Lanes(node, a * 3 + 2);

        // a turn without lanes of its own, with traffic, shares the through lanes
        private static bool SharesThrough(CoreNode node, int m)
        {
            CoreLaneGroup lg = Movement(node, m);
            // Only left (m % 3 == 0) and right (m % 3 == 2) turns qualify; a left turn with 0
            // lanes and 40 vehicles shares, while one with 0 vehicles does not.
            return lg != null && m % 3 != 1 && lg.mLaneGroupLanesNumber == 0 && lg.laneGroupScenario.mLaneGroupVolume > 0;
        }

        /// <summary>
        /// PHF and heavy vehicles are held as percentages and turned into fractions. The flow rate
        /// is volume / PHF, rounded, so 460 vehicles at PHF 92 give 0.92 and 500. A PHF of 0 leaves
        /// the flow at 0 rather than dividing by zero, and a missing movement gives an all-zero
        /// record.
        /// </summary>
        private static THCSUFlow Flow(CoreNode node, int m)
        {
            var f = new THCSUFlow();
            CoreLaneGroup lg = Movement(node, m);
            if (lg != null)
            {
                f.PHF = lg.GetPeakHourFactor() / 100.0;
                f.PropHV = lg.laneGroupScenario.mHeavyVehicles / 100.0;
                f.FlowRate = f.PHF > 0 ? Math.Round(lg.laneGroupScenario.mLaneGroupVolume / f.PHF) : 0;
            }
            return f;
        }

        /// <summary>
        /// Fills a fixed 31-character buffer from the start and stops at 30, so the last character
        /// stays '\0'. Longer names are cut, and null gives all zeros.
        /// </summary>
        private static char[] Name(string s)
        {
            var a = new char[HCS_NAME_LENGTH];
            s ??= string.Empty;
            for (int k = 0; k < a.Length - 1 && k < s.Length; k++)
            {
                a[k] = s[k];
            }
            return a;
        }

        /// <summary>
        /// Writes, in order: the names header, 12 lane counts, 12 volumes, 12 flow records, then
        /// the shared-lane flags. Each loop runs in movement order, and BinaryWriter writes every
        /// int as 4 little-endian bytes.
        /// </summary>
        private void WriteSignal(BinaryWriter w, CoreNode node)
        {
            var extra = new HCSSignalsExtra
            {
                Intersec = Name(node.GetIntNameEx(true)),
                ProjectNo = Name(string.Empty),
                CityState = Name(string.Empty)
            };
            WriteRecord(w, extra);
            for (int m = 0; m < HCS_MOVEMENTS; m++)
            {
                // Lane counts are capped at 3, matching the warning in DoHCSNode.
                w.Write(Math.Min(Lanes(node, m), HCS_LANES));
            }
            for (int m = 0; m < HCS_MOVEMENTS; m++)
            {
                w.Write(Volume(node, m));
            }
            for (int m = 0; m < HCS_MOVEMENTS; m++)
            {
                WriteRecord(w, Flow(node, m));
            }
            // The flags sit on each approach's through slot (a * 3 + 1); the left and right slots
            // stay 0.
            var shared = new HCSSignalsShared { SharedLeft = new int[HCS_MOVEMENTS], SharedRight = new int[HCS_MOVEMENTS] };
            for (int a = 0; a < HCS_APPROACHES; a++)
            {
                shared.SharedLeft[a * 3 + 1] = SharesThrough(node, a * 3) ? 1 : 0;
                shared.SharedRight[a * 3 + 1] = SharesThrough(node, a * 3 + 2) ? 1 : 0;
            }
            WriteRecord(w, shared);
        }

        private void WriteUnsignalized(BinaryWriter w, CoreNode node)
        {
            bool[] stopped = new bool[HCS_APPROACHES];
            for (int a = 0; a < HCS_APPROACHES; a++)
            {
                CoreApproach app = node.GetAdjacentNodeId(HCSApproachIds[a]) == 0 ? null : node.GetApproach(HCSApproachIds[a]);
                // A leg counts as stopped when it exists and its sign type is not free; a missing
                // leg counts as not stopped.
                stopped[a] = app != null && app.approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_FREE;
            }
            // All four legs must be stopped, so a three-leg all-way stop gets no TAllWay records.
            bool allWay = stopped[0] && stopped[1] && stopped[2] && stopped[3];

            var u = new THCSUnsignal
            {
                bEWFlag = !stopped[0] && !stopped[1] ? 1 : 0,
                bNSFlag = !stopped[2] && !stopped[3] ? 1 : 0,
                bLGActive = new int[HCS_MOVEMENTS],
                bLaneUse = new int[HCS_APPROACHES * HCS_LANES * 3],
                PedData = new THCSUPed[HCS_APPROACHES],
                StudyInterval = 0.25,
                FlowData = new THCSUFlow[HCS_MOVEMENTS],
                Unused3 = new char[4],
                PedRate = new int[HCS_APPROACHES],
                Volume = new int[HCS_MOVEMENTS]
            };
            for (int m = 0; m < HCS_MOVEMENTS; m++)
            {
                CoreLaneGroup lg = Movement(node, m);
                u.Volume[m] = Volume(node, m);
                u.FlowData[m] = Flow(node, m);
                // A movement is active when its lane group exists and has lanes or traffic.
                u.bLGActive[m] = lg != null && (lg.mLaneGroupLanesNumber > 0 || lg.laneGroupScenario.mLaneGroupVolume > 0) ? 1 : 0;
            }
            for (int a = 0; a < HCS_APPROACHES; a++)
            {
                SetLaneUse(node, a, u.bLaneUse);
                CoreApproach app = node.GetAdjacentNodeId(HCSApproachIds[a]) == 0 ? null : node.GetApproach(HCSApproachIds[a]);
                // The grade comes from the approach, or 0 when the leg is missing; a lane width of
                // 12 and a walking speed of 4 are fixed.
                u.PedData[a] = new THCSUPed { Grade = app?.mGrade ?? 0, PedLaneWidth = 12, PedSpeed = 4 };
                for (int t = 0; t < 3; t++)
                {
                    // An approach's pedestrian rate is the largest conflicting-pedestrian count
                    // among its three movements.
                    u.PedRate[a] = Math.Max(u.PedRate[a], Movement(node, a * 3 + t)?.laneGroupScenario.mLaneGroupConflictPeds ?? 0);
                }
            }
            u.bChanneledRight1 = 0;
            // Each approach's pedestrian flag is 1 where its rate is positive.
            u.bPedActive1 = u.PedRate[0] > 0 ? 1 : 0;
            u.bPedActive2 = u.PedRate[1] > 0 ? 1 : 0;
            u.bPedActive3 = u.PedRate[2] > 0 ? 1 : 0;
            u.bPedActive4 = u.PedRate[3] > 0 ? 1 : 0;
            u.bNBFlareRt = 0;
            u.bSBFlareRt = 0;
            u.bNoMedian = 1;
            WriteRecord(w, u);

            if (allWay)
            {
                // Sums each approach's three turns. Volumes 100 and 200 at PHF 0.9 with 5% and 10%
                // heavy vehicles give flows 111 and 222, so FlowRate is 333, PHF is 300/333 ≈
                // 0.90, and PercentHV is (5+20)/300 × 100 ≈ 8.3, a volume-weighted mean.
                for (int a = 0; a < HCS_APPROACHES; a++)
                {
                    var all = new TAllWay { volumes = new int[3] };
                    double flow = 0, hv = 0, vol = 0;
                    for (int t = 0; t < 3; t++)
                    {
                        all.volumes[t] = Volume(node, a * 3 + t);
                        THCSUFlow f = Flow(node, a * 3 + t);
                        flow += f.FlowRate;
                        hv += f.PropHV * all.volumes[t];
                        vol += all.volumes[t];
                    }
                    all.FlowRate = flow;
                    // Both divisions are guarded, so an approach with no traffic writes zeros.
                    all.PHF = flow > 0 ? vol / flow : 0;
                    all.PercentHV = vol > 0 ? hv / vol * 100 : 0;
                    WriteRecord(w, all);
                }
            }
        }

        // lanes of an approach from the left: exclusive lefts, throughs (the first with a shared left,
        // the last with a shared right), exclusive rights; 1 where the lane takes the movement
        private static void SetLaneUse(CoreNode node, int a, int[] laneUse)
        {
            int lane = 0;
            // Lane runs from 0 to 2 across the approach, and slot (a * 3 + lane) * 3 + t marks a
            // movement. For example, 1 left lane, 2 through lanes and a shared right give lane 0
            // left, lane 1 through, and lane 2 through plus right. With no through lanes the
            // shared flags are never set, and lanes past the third are dropped.
            for (int t = 0; t < 3 && lane < HCS_LANES; t++)
            {
                int n = Lanes(node, a * 3 + t);
                for (int k = 0; k < n && lane < HCS_LANES; k++, lane++)
                {
                    laneUse[(a * HCS_LANES + lane) * 3 + t] = 1;
                    if (t == 1 && k == 0 && SharesThrough(node, a * 3))
                    {
                        laneUse[(a * HCS_LANES + lane) * 3] = 1;
                    }
                    if (t == 1 && k == n - 1 && SharesThrough(node, a * 3 + 2))
                    {
                        laneUse[(a * HCS_LANES + lane) * 3 + 2] = 1;
                    }
                }
            }
        }

        // the record as its HCS layout
        private static void WriteRecord<T>(BinaryWriter w, T rec) where T : struct
        {
            // The size and layout come from the struct's marshalling attributes; the struct is
            // copied into unmanaged memory and its bytes are written as they are.
            int size = Marshal.SizeOf<T>();
            IntPtr p = Marshal.AllocHGlobal(size);
            try
            {
                // false is passed because the buffer is new, so it holds no old content to free.
                Marshal.StructureToPtr(rec, p, false);
                var bytes = new byte[size];
                Marshal.Copy(p, bytes, 0, size);
                w.Write(bytes);
            }
            finally
            {
                // Freed in finally so a failed marshal does not leak the buffer.
                Marshal.FreeHGlobal(p);
            }
        }
    }
}

/*
 * Keeps each analysis setting as an offset from a built-in default. A Get method returns the
 * default plus the offset, and the matching Update stores the value minus the default, so an
 * offset of 0 means the default. Defaults that pass through Len, Speed or Dist are converted first
 * in a metric network, so their offsets are in the network's own units. The file also sums network
 * delay and stops, tracks whether those totals are still valid, merges another network's
 * intersections, finds the node at a point, and writes the .tia and .fcd side files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Models.V12.Core
{
    // The network's analysis settings. Each is kept as the difference from its HCM default (0 = default),
    // the network-wide ones here, the per-edition ones in the network scenario.
    public partial class CoreNetwork
    {
        /// <summary>
        /// Defaults are stated in imperial units. The acceleration, deceleration, stored-vehicle
        /// distance, stop-threshold speed and stored heavy vehicle length pass through Len, Speed
        /// or Dist before use, so in a metric network their default is the converted figure.
        /// </summary>
        public const float DEFAULT_CRITICAL_GAP = 4.5f;
        public const float DEFAULT_CRITICAL_MERGE_GAP = 3.7f;
        public const float DEFAULT_FOLLOW_UP_TIME = 2.5f;
        public const float DEFAULT_FOLLOW_UP_TIME_SHARED = 4.5f;
        public const float DEFAULT_STOP_THRESHOLD_SPEED = 5.0f;
        public const float DEFAULT_PASSENGER_CAR_EQUIVALENT = 2.0f;
        public const float DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY = 1.05f;
        public const float DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY = 1.18f;
        /// <summary>
        /// An integer percentile, so its offset is an integer too: UpdateQueueLengthPercentile(95)
        /// stores 45.
        /// </summary>
        public const int DEFAULT_QUEUE_LENGTH_PERCENTILE = 50;
        public const int DEFAULT_STORED_HEAVY_VEH_LENGTH = 45;
        public const float DEFAULT_ACCELERATION_RATE = 3.5f;
        public const float DEFAULT_DECELERATION_RATE = 4.0f;
        public const float DEFAULT_DIST_BETWEEN_STORED_VEH = 8.0f;
        /// <summary>
        /// A short, so the HCM iteration getters cast the sum back to short.
        /// </summary>
        public const short DEFAULT_ITERATION_NUMBER = 3;

        /// <summary>
        /// Offset from DEFAULT_CRITICAL_GAP: UpdateCriticalGap(5.0f) stores 0.5, and GetCriticalGap
        /// then returns 4.5 + 0.5 = 5.0.
        /// </summary>
        public float mCriticalGapDiff;
        public float mCriticalMergeGapDiff;
        public float mFollowUpTimeDiff;
        public float mFollowUpTimeDiff_shared;
        public float mStopThresholdSpeedDiff;
        public float mHeavyVehEquivalencyFactorDiff;
        /// <summary>
        /// Offset from the stored heavy vehicle length after Dist, so it is in feet in an imperial
        /// network and in network distance units in a metric one.
        /// </summary>
        public float mHeavyVehLenCoeffAdd;
        public bool mDetTemp;
        /// <summary>
        /// Stored in feet; the InfluenceCircle property converts it for a metric network.
        /// </summary>
        public int mInfluenceCircle = 1000;
        /// <summary>
        /// The totals that CalcNetMOEs writes.
        /// </summary>
        public int mNetTotalDelay;
        public int mNetTotalStops;
        /// <summary>
        /// Set by CalcNetMOEs and cleared by AddToNetworkCurChanges; AreMOEsValid reads it first.
        /// </summary>
        public bool mMOEsValid;

        /// <summary>
        /// Maps the network-wide offsets, then builds a three-level tree for
        /// mTemplateMovementPhaseIds. The tree has one array field for the whole array, one child
        /// per index of the first dimension, one grandchild per index of the second, and one
        /// integer "Value" leaf per cell of the third. The shape follows GetLength at build time,
        /// so resizing the array changes the tree built next time.
        /// </summary>
        private void BuildSettingsFieldMap()
        {
            FieldMap.Add(new TSingleField(nameof(mCriticalGapDiff), this));
            FieldMap.Add(new TSingleField(nameof(mCriticalMergeGapDiff), this));
            FieldMap.Add(new TSingleField(nameof(mFollowUpTimeDiff), this));
            FieldMap.Add(new TSingleField(nameof(mFollowUpTimeDiff_shared), this));
            FieldMap.Add(new TSingleField(nameof(mStopThresholdSpeedDiff), this));
            FieldMap.Add(new TSingleField(nameof(mHeavyVehEquivalencyFactorDiff), this));
            FieldMap.Add(new TSingleField(nameof(mHeavyVehLenCoeffAdd), this));
            FieldMap.Add(new TBooleanField(nameof(mDetTemp), this));
            var tpl = new TArrayField<int>(nameof(mTemplateMovementPhaseIds), this, 0);
            FieldMap.Add(tpl);
            for (int o = 0; o < mTemplateMovementPhaseIds.GetLength(0); o++)
            {
                var rows = new TArrayField<int>(nameof(mTemplateMovementPhaseIds), this, 0);
                tpl.Add(rows);
                for (int d = 0; d < mTemplateMovementPhaseIds.GetLength(1); d++)
                {
                    var cells = new TArrayField<int>(nameof(mTemplateMovementPhaseIds), this, 0);
                    rows.Add(cells);
                    for (int m = 0; m < mTemplateMovementPhaseIds.GetLength(2); m++)
                    {
                        cells.Add(new TIntegerField("Value", cells));
                    }
                }
            }
        }

        /// <summary>
        /// These properties read and write the raw offsets, so setting CritGapDiff to 1 means a
        /// critical gap of 5.5, not 1.
        /// </summary>
        public float CritGapDiff { get => mCriticalGapDiff; set => mCriticalGapDiff = value; }
        public float CritMergeDiff { get => mCriticalMergeGapDiff; set => mCriticalMergeGapDiff = value; }
        public float FUTimeDiff { get => mFollowUpTimeDiff; set => mFollowUpTimeDiff = value; }
        public float FUTimeDiffShared { get => mFollowUpTimeDiff_shared; set => mFollowUpTimeDiff_shared = value; }
        public float StThreshDiff { get => mStopThresholdSpeedDiff; set => mStopThresholdSpeedDiff = value; }
        public float HVEqFact { get => mHeavyVehEquivalencyFactorDiff; set => mHeavyVehEquivalencyFactorDiff = value; }
        public float HV_Coeff { get => mHeavyVehLenCoeffAdd; set => mHeavyVehLenCoeffAdd = value; }
        public bool DetTemp { get => mDetTemp; set => mDetTemp = value; }
        /// <summary>
        /// In a metric network the stored feet are rounded to whole metres: with 0.3048 metres per
        /// foot, the starting 1000 becomes 305.
        /// </summary>
        public int InfluenceCircle => mIsMetric ? (int)Math.Round(mInfluenceCircle * TGeoMath.MetersPerFoot) : mInfluenceCircle;

        // Lengths and speeds are feet and mph, or metres and km/h in a metric network.
        private float Len(float feet) => mIsMetric ? feet * 0.3048f : feet;
        // Vehicle lengths are network distances (as mVehLength): decimeters in a metric network (the UTDF file writes them with MetDec).
        private float Dist(float feet) => mIsMetric ? (float)(feet / GrapHelpUnitUnit.DECIMETER_TO_FEET) : feet;
        /// <summary>
        /// 1.609344 km per mile: the 5 mph stop threshold becomes 8.04672 km/h in a metric network.
        /// </summary>
        private float Speed(float mph) => mIsMetric ? mph * 1.609344f : mph;

        public float GetCriticalGap() => DEFAULT_CRITICAL_GAP + mCriticalGapDiff;
        public void UpdateCriticalGap(float critical_gap) => mCriticalGapDiff = critical_gap - DEFAULT_CRITICAL_GAP;
        public float GetCriticalMergeGap() => DEFAULT_CRITICAL_MERGE_GAP + mCriticalMergeGapDiff;
        public void UpdateCriticalMergeGap(double merge_gap) => mCriticalMergeGapDiff = (float)merge_gap - DEFAULT_CRITICAL_MERGE_GAP;
        public float GetFollowUpTime() => DEFAULT_FOLLOW_UP_TIME + mFollowUpTimeDiff;
        public void UpdateFollowUpTime(float follow_up_time) => mFollowUpTimeDiff = follow_up_time - DEFAULT_FOLLOW_UP_TIME;
        public float GetFollowUpTime_Shared() => DEFAULT_FOLLOW_UP_TIME_SHARED + mFollowUpTimeDiff_shared;
        public void UpdateFollowUpTime_Shared(float follow_up_time_shared) => mFollowUpTimeDiff_shared = follow_up_time_shared - DEFAULT_FOLLOW_UP_TIME_SHARED;
        /// <summary>
        /// In a metric network the offset is in km/h: UpdateStopThresholdSpeed(10) stores 10 -
        /// 8.04672 = 1.95328, and the getter adds it back to give 10. If mIsMetric is switched
        /// without converting this offset, it is read in the other unit.
        /// </summary>
        public float GetStopThresholdSpeed() => Speed(DEFAULT_STOP_THRESHOLD_SPEED) + mStopThresholdSpeedDiff;
        public void UpdateStopThresholdSpeed(float stop_threshold_speed) => mStopThresholdSpeedDiff = stop_threshold_speed - Speed(DEFAULT_STOP_THRESHOLD_SPEED);
        public float GetPassengerCarEquivalent() => DEFAULT_PASSENGER_CAR_EQUIVALENT + mHeavyVehEquivalencyFactorDiff;
        public void UpdatePassengerCarEquivalent(float heavy_veh_factor) => mHeavyVehEquivalencyFactorDiff = heavy_veh_factor - DEFAULT_PASSENGER_CAR_EQUIVALENT;
        /// <summary>
        /// Math.Round rounds to the nearest whole number and sends exact halves to the even
        /// neighbour. In an imperial network an offset of 0 gives 45, and
        /// UpdateStoredHeavyVehicleLength(50) stores 5 so the getter returns 50.
        /// </summary>
        public int GetStoredHeavyVehicleLength() => (int)Math.Round(Dist(DEFAULT_STORED_HEAVY_VEH_LENGTH) + mHeavyVehLenCoeffAdd);
        public void UpdateStoredHeavyVehicleLength(int heavy_veh_length) => mHeavyVehLenCoeffAdd = heavy_veh_length - Dist(DEFAULT_STORED_HEAVY_VEH_LENGTH);
        /// <summary>
        /// The left-turn, right-turn and queue percentile offsets live in networkScenario, so each
        /// scenario keeps its own values while the offsets above are shared by the whole network.
        /// </summary>
        public float GetLeftTurnEquivalencyFactor() => DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY + networkScenario.mLeftTurnEquivalencyFactorDiff;
        public void UpdateLeftTurnEquivalencyFactor(float left_turn_factor) => networkScenario.mLeftTurnEquivalencyFactorDiff = left_turn_factor - DEFAULT_LEFT_TURN_PASS_CAR_EQUIVALENCY;
        public float GetRightTurnEquivalencyFactor() => DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY + networkScenario.mRightTurnEquivalencyFactorDiff;
        public void UpdateRightTurnEquivalencyFactor(float right_turn_factor) => networkScenario.mRightTurnEquivalencyFactorDiff = right_turn_factor - DEFAULT_RIGHT_TURN_PASS_CAR_EQUIVALENCY;
        public int GetQueueLengthPercentile() => DEFAULT_QUEUE_LENGTH_PERCENTILE + networkScenario.mQueueLengthPercentileDiff;
        public void UpdateQueueLengthPercentile(int queue_length_percentile) => networkScenario.mQueueLengthPercentileDiff = queue_length_percentile - DEFAULT_QUEUE_LENGTH_PERCENTILE;

        /// <summary>
        /// The three HCM editions keep separate offsets. In a metric network the 3.5 ft/s² default
        /// becomes 1.0668, and the offset is measured from that converted value.
        /// </summary>
        public float GetHCM2010AccelerationRate() => Len(DEFAULT_ACCELERATION_RATE) + networkScenario.mHCM2010AccelerationRateDiff;
        public void UpdateHCM2010AccelerationRate(float accel) => networkScenario.mHCM2010AccelerationRateDiff = accel - Len(DEFAULT_ACCELERATION_RATE);
        public float GetHCM2010DecelerationRate() => Len(DEFAULT_DECELERATION_RATE) + networkScenario.mHCM2010DecelerationRateDiff;
        public void UpdateHCM2010DecelerationRate(float decel) => networkScenario.mHCM2010DecelerationRateDiff = decel - Len(DEFAULT_DECELERATION_RATE);
        public float GetHCM2010DistBetweenStoredVeh() => Len(DEFAULT_DIST_BETWEEN_STORED_VEH) + networkScenario.mHCM2010DistBetweenStoredVehDiff;
        public void UpdateHCM2010DistBetweenStoredVeh(float dist) => networkScenario.mHCM2010DistBetweenStoredVehDiff = dist - Len(DEFAULT_DIST_BETWEEN_STORED_VEH);
        /// <summary>
        /// UpdateHCM2010IterationNumber(5) stores 2; the getter adds it to 3 and casts back to
        /// short.
        /// </summary>
        public short GetHCM2010IterationNumber() => (short)(DEFAULT_ITERATION_NUMBER + networkScenario.mHCM2010IterationNumberDiff);
        public void UpdateHCM2010IterationNumber(short iterations) => networkScenario.mHCM2010IterationNumberDiff = iterations - DEFAULT_ITERATION_NUMBER;

        public float GetHCM6thAccelerationRate() => Len(DEFAULT_ACCELERATION_RATE) + networkScenario.mHCM6thAccelerationRateDiff;
        public void UpdateHCM6thAccelerationRate(float accel) => networkScenario.mHCM6thAccelerationRateDiff = accel - Len(DEFAULT_ACCELERATION_RATE);
        public float GetHCM6thDecelerationRate() => Len(DEFAULT_DECELERATION_RATE) + networkScenario.mHCM6thDecelerationRateDiff;
        public void UpdateHCM6thDecelerationRate(float decel) => networkScenario.mHCM6thDecelerationRateDiff = decel - Len(DEFAULT_DECELERATION_RATE);
        public float GetHCM6thDistBetweenStoredVeh() => Len(DEFAULT_DIST_BETWEEN_STORED_VEH) + networkScenario.mHCM6thDistBetweenStoredVehDiff;
        public void UpdateHCM6thDistBetweenStoredVeh(float dist) => networkScenario.mHCM6thDistBetweenStoredVehDiff = dist - Len(DEFAULT_DIST_BETWEEN_STORED_VEH);
        public short GetHCM6thIterationNumber() => (short)(DEFAULT_ITERATION_NUMBER + networkScenario.mHCM6thIterationNumberDiff);
        public void UpdateHCM6thIterationNumber(short iterations) => networkScenario.mHCM6thIterationNumberDiff = iterations - DEFAULT_ITERATION_NUMBER;

        public float GetHCM7thAccelerationRate() => Len(DEFAULT_ACCELERATION_RATE) + networkScenario.mHCM7thAccelerationRateDiff;
        public void UpdateHCM7thAccelerationRate(float accel) => networkScenario.mHCM7thAccelerationRateDiff = accel - Len(DEFAULT_ACCELERATION_RATE);
        public float GetHCM7thDecelerationRate() => Len(DEFAULT_DECELERATION_RATE) + networkScenario.mHCM7thDecelerationRateDiff;
        public void UpdateHCM7thDecelerationRate(float decel) => networkScenario.mHCM7thDecelerationRateDiff = decel - Len(DEFAULT_DECELERATION_RATE);
        public float GetHCM7thDistBetweenStoredVeh() => Len(DEFAULT_DIST_BETWEEN_STORED_VEH) + networkScenario.mHCM7thDistBetweenStoredVehDiff;
        public void UpdateHCM7thDistBetweenStoredVeh(float dist) => networkScenario.mHCM7thDistBetweenStoredVehDiff = dist - Len(DEFAULT_DIST_BETWEEN_STORED_VEH);
        public short GetHCM7thIterationNumber() => (short)(DEFAULT_ITERATION_NUMBER + networkScenario.mHCM7thIterationNumberDiff);
        public void UpdateHCM7thIterationNumber(short iterations) => networkScenario.mHCM7thIterationNumberDiff = iterations - DEFAULT_ITERATION_NUMBER;

        // HCM heavy vehicle factor fHV = 1 / (1 + PT (ET - 1)).
        public double HeavyVehAdjustmentFactor(double hv_percent)
        {
            // With 10 percent heavy vehicles and an equivalent of 2.0, this gives 1 / (1 + 0.1 ×
            // 1) ≈ 0.909; with 0 percent it gives 1.
            return 1.0 / (1.0 + hv_percent / 100.0 * (GetPassengerCarEquivalent() - 1.0));
        }

        public float HeavyVehAdjustmentFactor(int hv_percent)
        {
            // Widens the integer percent to double and narrows the result to float, so both
            // overloads use the same formula.
            return (float)HeavyVehAdjustmentFactor((double)hv_percent);
        }

        // The average vehicle length (m) of a stream with pctHV percent heavy vehicles.
        public float GetAvgVehicleLength(float pctHV)
        {
            // mVehLength is in decimetres in a metric network and in feet otherwise; both branches
            // give metres.
            float car = mIsMetric ? mVehLength / 10f : mVehLength * 0.3048f;
            float heavy = mIsMetric ? GetStoredHeavyVehicleLength() / 10f : GetStoredHeavyVehicleLength() * 0.3048f;
            // A linear blend by heavy share. In an imperial network with mVehLength 25 and a
            // stored heavy length of 45, the car is 7.62 m and the heavy vehicle 13.716 m, so at
            // 10 percent the average is 7.62 + 6.096 × 0.1 = 8.2296.
            return car + (heavy - car) * pctHV / 100f;
        }

        public void AddToNetworkCurChanges(SetOf<NetworkChangeEnumsSetEnum> change_flags)
        {
            // Adds the new flags to the scenario's accumulated set instead of replacing it.
            networkScenario.mNetworkCurChanges = networkScenario.mNetworkCurChanges + change_flags;
            // Any recorded change makes AreMOEsValid report false until CalcNetMOEs runs again.
            mMOEsValid = false;
        }

        // The MOEs are valid when nothing has changed since they were calculated.
        public bool AreMOEsValid()
        {
            if (!mMOEsValid)
            {
                return false;
            }
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                // A node with any pending change flag also makes the totals stale, even when the
                // network-wide flag is still set.
                if (nodes[i] != null && nodes[i].nodeScenario.mNodeCurChanges != new SetOf<ChangeEnumsSetEnum>())
                {
                    return false;
                }
            }
            return true;
        }

        // Network totals of vehicle delay (veh-s/h) and stops over the intersections (or intersection i).
        public void CalcNetMOEs(int i)
        {
            mNetTotalDelay = 0;
            mNetTotalStops = 0;
            for (int n = 1; n <= mMaxNodeId; n++)
            {
                // With i ≤ 0 every intersection is summed; with a positive i only that node is
                // summed.
                if (!(nodes[n] is CoreIntersection) || (i > 0 && n != i))
                {
                    continue;
                }
                // Approach directions 1 to 9, and for each one every lane group direction from
                // LN_U_TURN to LN_RIGHT_TURN_2 in enum order.
                for (int d = 1; d <= 9; d++)
                {
                    for (DirectionEnum lg = DirectionEnum.LN_U_TURN; lg <= DirectionEnum.LN_RIGHT_TURN_2; lg++)
                    {
                        CoreLaneGroup g = nodes[n].GetLG(d, lg);
                        if (g != null)
                        {
                            // Each lane group adds its delay times its volume, divided by 10.
                            mNetTotalDelay += g.mLaneGroupDelay * g.laneGroupScenario.mLaneGroupVolume / 10;
                            mNetTotalStops += g.stops;
                        }
                    }
                }
            }
            mMOEsValid = true;
        }

        // Adding an intersection records it for undo; undoing an add takes it out again.
        public void UndoAddInt(int nde, bool bAdd)
        {
            if (bAdd)
            {
                SaveForUndo(nde);
            }
            else
            {
                DeletingNode(nde);
            }
        }

        public string GetCurrentFileName(string filepath) => Path.ChangeExtension(filepath, ".tia");

        public string GetCurrentReservedFileName(string filepath) => Path.ChangeExtension(filepath, ".fcd");

        public void CreateTIAFIle(string filepath) => File.WriteAllText(GetCurrentFileName(filepath), string.Empty);

        public void CreateReservedFIle(string filepath) => File.WriteAllText(GetCurrentReservedFileName(filepath), string.Empty);

        public void WriteToReservedFile(string nextLine, string filepath) => File.AppendAllText(GetCurrentReservedFileName(filepath), nextLine + Environment.NewLine);

        public void WriteToTIAFile(List<string> aLinesToBeWritten, string filepath) => File.AppendAllLines(GetCurrentFileName(filepath), aLinesToBeWritten);

        // Merges the nodes of another network into this one (same ids, or moved by dx, dy when adding).
        public NetworkMergeResult MergeNet(CoreNetwork src, SetOf<sMergeOptionsEnum> opts, int dx, int dy)
        {
            var result = new NetworkMergeResult { Success = true };
            // Networks in different units are refused before BeginTrans, so nothing in this
            // network changes.
            if (src.mIsMetric != mIsMetric)
            {
                result.Success = false;
                result.MergeMessages.Add(new NetworkMergeMessageModel { ScenarioId = NetworkID, Message = NetworkMergeMessageType.UnitsDiffer, MessageType = ValidationMessageType.Error });
                return result;
            }
            BeginTrans(true);
            for (int i = 1; i <= src.mMaxNodeId; i++)
            {
                CoreNode from = src.nodes[i];
                // Only intersections are merged; other source nodes are passed over.
                if (from == null || !from.IsIntersection())
                {
                    continue;
                }
                CoreNode to = NetNode(i);
                if (to == null)
                {
                    // A source intersection whose id is missing here gives a warning, and the
                    // merge goes on with the next id.
                    result.MergeMessages.Add(new NetworkMergeMessageModel { ScenarioId = NetworkID, IntersectionId = i, Message = NetworkMergeMessageType.IntersectionNotPresentInTargetScenario, MessageType = ValidationMessageType.Warning });
                    continue;
                }
                // Each target node is saved for undo before mergeInt changes it, inside the
                // transaction that EndTrans closes below.
                SaveForUndo(i);
                if (!to.mergeInt(from, opts, result.MergeMessages, 0))
                {
                    // A failing node marks the whole result as failed, but the remaining nodes are
                    // still merged.
                    result.Success = false;
                }
            }
            EndTrans(new SetOf<EFlagsEnum>());
            return result;
        }

        // The street names of the intersections' legs, each once, in order.
        public void ListArterials(TStrings lst)
        {
            // The case-insensitive set keeps the first spelling it sees: "Main St" and "MAIN ST"
            // appear once, in sorted order.
            var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (!(nodes[i] is CoreIntersection))
                {
                    continue;
                }
                for (int d = 1; d <= 9; d++)
                {
                    string name = nodes[i].GetApproachName(d);
                    if (name.Length > 0)
                    {
                        names.Add(name);
                    }
                }
            }
            lst.Clear();
            foreach (string name in names)
            {
                lst.Add(name);
            }
        }

        public void Assign(IBaseClass src, IBaseClass own)
        {
            CopyFrom((CoreNetwork)src);
            // The owner is set after CopyFrom, so it wins over whatever CopyFrom assigned to
            // project.
            project = own;
        }

        public float GetHeavyVehEquivalencyFactor() => GetPassengerCarEquivalent();

        // The node drawn at a point: the nearest within the intersection radius, 0 if none.
        public int NodeInPoint(PointInfo pt)
        {
            int radius = mInrtersectionRadius > 0 ? mInrtersectionRadius : (mIsMetric ? 10 : 30);
            // Squared distances are kept in long so large coordinates do not overflow. With radius
            // 30, a node 10 and 20 units away scores 500 ≤ 900 and is taken; a closer one replaces
            // it. Because the test is ≤, a tie goes to the higher id.
            long best = (long)radius * radius;
            int found = 0;
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (nodes[i] == null)
                {
                    continue;
                }
                long dx = nodes[i].mCNodePoint.x - pt.x;
                long dy = nodes[i].mCNodePoint.y - pt.y;
                if (dx * dx + dy * dy <= best)
                {
                    best = dx * dx + dy * dy;
                    found = i;
                }
            }
            // Node ids start at 1, so 0 means no node found.
            return found;
        }

        // Every node checks its links against its neighbours.
        public void CheckLinks()
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                nodes[i]?.CheckLinks();
            }
        }

        // The zones of the nodes, each once, in order.
        public void ListZones(TStrings lst)
        {
            var zones = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (nodes[i] != null && nodes[i].mNodeZone.Length > 0)
                {
                    zones.Add(nodes[i].mNodeZone);
                }
            }
            lst.Clear();
            foreach (string zone in zones)
            {
                lst.Add(zone);
            }
        }

        // Recalculates every node: its links and receiving lanes (stage 1), with bRecalc its lane group factors
        // (stage 2), with bFlows the network totals.
        public virtual void RecalculateNetwork(bool bRecalc, bool bFlows)
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                // Every node finishes stage 1 before any node starts stage 2.
                nodes[i]?.RecalcStage1(1);
            }
            if (bRecalc)
            {
                for (int i = 1; i <= mMaxNodeId; i++)
                {
                    nodes[i]?.RecalcStage2(2);
                }
            }
            if (bFlows)
            {
                // Sums the whole network and marks the totals valid.
                CalcNetMOEs(0);
            }
        }
    }
}

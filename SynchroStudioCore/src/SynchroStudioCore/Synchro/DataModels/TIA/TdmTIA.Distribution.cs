/*
 * Runs a development's trips through the TIA tables in stages: InsTripDist rebuilds its route
 * shares and pass-by rows, CalcPassByVolume turns generated trips into route and driveway volumes,
 * InsTIAInitialVolumes records existing volumes, and DoCalcVolumesToBeSentBackToSynchro spreads
 * assigned route volumes over the movements of each path and totals them. The stages share the
 * TIAID of the open study, the module's prepared commands (whose parameters each call clears and
 * rebinds) and the PossMove array of possible movements. PossMove is read by FindMove, by
 * FillPossibleMovements and by the path roll-up. Any exception in a public stage ends that stage
 * and is passed to CommonExceptions.PrepareAndRaiseException at critical level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    // The TIA data module's trip distribution, trip assignment and the volumes it adds to the impacted intersections:
    // called by the TIA window (dxVolDistBarButtonClick, the trip-distribution grids, DoCreateRoute, DoCalcRoutes,
    // FormCloseQuery); on the module's own commands (qryCalcDist, qryInsTripAssign, qryInsTIAInitialVolumes,
    // qryInsertTIAVols, qryCalcSumVolume, ...). PossMove holds the network's possible movements (from node, through
    // node, to node, approach, movement, volume), filled by the window's route map.
    public partial class TdmTIA
    {
        /// <summary>Is the movement from node1 through node2 to node3 one of the network's possible movements?</summary>
        public bool IsMovePossible(long node1, long node2, long node3)
        {
            // FindMove gives -1 both for an unknown movement and when PossMove is null, so both
            // cases answer false.
            return FindMove(node1, node2, node3) >= 0;
        }

        /// <summary>The existing (PHF-adjusted) volume of the movement from node1 through node2 to node3; 0 when it does not exist.</summary>
        public int GetMovementVolume(long node1, long node2, long node3)
        {
            // The direction of travel matters, so (1, 2, 3) and (3, 2, 1) are different movements.
            int i = FindMove(node1, node2, node3);
            return i >= 0 ? PossMove[i].PHFVol : 0;
        }

        /// <summary>
        /// Scans PossMove in order and returns the index of the first entry whose from, through and
        /// to nodes all match, so with duplicate entries the earliest one wins; the result is -1
        /// when nothing matches.
        /// </summary>
        private int FindMove(long node1, long node2, long node3)
        {
            // With PossMove null or empty the upper bound is 0 - 1 = -1, so the loop does not run
            // and the search falls through to -1.
            for (int i = 0; i <= (PossMove?.Length ?? 0) - 1; i++)
            {
                if (PossMove[i].FromNode == node1 && PossMove[i].ThruNode == node2 && PossMove[i].ToNode == node3)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Distributes a development's trips onto its routes: each inbound route (origin to driveway) and outbound route
        /// (driveway to origin) gets its share in percent, weighted by the routes' volumes when they have any; and one
        /// pass-by distribution row per driveway, on the driveway's approach.
        /// </summary>
        public void InsTripDist(long aDevId)
        {
            // The approach id is the label's 1-based position in APPROACH_WORLD_POINT_LABELS: a
            // label at index 2 gives 3, and a label that is not in the list gives -1 + 1 = 0.
            InsTripDist_GetApprId GetApprId = strDir => Array.IndexOf(CoreApproach.APPROACH_WORLD_POINT_LABELS, strDir) + 1;
            try
            {
                // The development's old distribution rows are deleted first, so running this again
                // replaces its rows instead of adding to them.
                qryDeleteTripDist.Parameters.Clear();
                qryDeleteTripDist.Parameters.AddWithValue("@TIA_Id", TIAID);
                qryDeleteTripDist.Parameters.AddWithValue("@DevID", aDevId);
                qryDeleteTripDist.ExecuteNonQuery();

                // A missing or null total counts as 0, which qryCalcDist then receives as "no
                // volume weighting".
                long inbound = GetRouteVolume(qryInboundRouteVolume, aDevId);
                long outbound = GetRouteVolume(qryOutboundRouteVolume, aDevId);
                qryCalcDist.Parameters.Clear();
                qryCalcDist.Parameters.AddWithValue("@TIA_Id", TIAID);
                qryCalcDist.Parameters.AddWithValue("@DevID", aDevId);
                // When a direction has volume, its flag is 1 and its denominator is the total;
                // otherwise the flag is 0 and the denominator is 1. The denominator handed to the
                // command is therefore never 0; with outbound = 0, for example, it gets flag 0 and
                // denominator 1.
                qryCalcDist.Parameters.AddWithValue("@IncludeVolumeInbound", inbound > 0 ? 1 : 0);
                qryCalcDist.Parameters.AddWithValue("@denominatorInbound", inbound > 0 ? inbound : 1);
                qryCalcDist.Parameters.AddWithValue("@IncludeVolumeOutbound", outbound > 0 ? 1 : 0);
                qryCalcDist.Parameters.AddWithValue("@denominatorOutbound", outbound > 0 ? outbound : 1);
                qryCalcDist.ExecuteNonQuery();

                // The pass-by rows are cleared as well before one row per driveway is inserted
                // below.
                DeleteTIAPassByDist((int)aDevId);
                // drivewayId is both an input and a ref output of GetDrivewayInfo, so each call
                // starts from the id the previous call returned; the first call starts from 0.
                int drivewayId = 0;
                // GetCountDriveways is called again on every loop test, not once before the loop.
                for (int i = 0; i < GetCountDriveways((int)aDevId); i++)
                {
                    // These locals are reset on each pass before GetDrivewayInfo fills them.
                    int nodeId = 0;
                    string strDName = string.Empty, strAppr = string.Empty;
                    GetDrivewayInfo((int)aDevId, drivewayId, ref drivewayId, ref nodeId, ref strDName, ref strAppr);
                    qryInsertPassByDist.Parameters.Clear();
                    qryInsertPassByDist.Parameters.AddWithValue("@TIA_ID", TIAID);
                    qryInsertPassByDist.Parameters.AddWithValue("@DrivewayID", drivewayId);
                    qryInsertPassByDist.Parameters.AddWithValue("@DevID", aDevId);
                    qryInsertPassByDist.Parameters.AddWithValue("@NodeID", nodeId);
                    // The approach label is stored twice: as its numeric id and, in @strDir, as
                    // the text itself.
                    qryInsertPassByDist.Parameters.AddWithValue("@ApprID", GetApprId(strAppr));
                    qryInsertPassByDist.Parameters.AddWithValue("@strDName", strDName);
                    qryInsertPassByDist.Parameters.AddWithValue("@strDir", strAppr);
                    qryInsertPassByDist.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The exception ends the method at whichever step failed; the steps that ran
                // before it are not undone here.
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + nameof(InsTripDist), TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>
        /// Runs a scalar query for the TIA and development. No row (null) or a database NULL gives
        /// 0; any other value is converted to long.
        /// </summary>
        private long GetRouteVolume(SqliteCommand aQuery, long aDevId)
        {
            aQuery.Parameters.Clear();
            aQuery.Parameters.AddWithValue("@TIA_Id", TIAID);
            aQuery.Parameters.AddWithValue("@DevID", aDevId);
            object vol = aQuery.ExecuteScalar();
            return vol == null || vol == DBNull.Value ? 0 : Convert.ToInt64(vol);
        }

        /// <summary>Changes the percent of the trips that one route gets (the trip-distribution grids).</summary>
        public void UpdateTripDistTripPerc(long aRecId, double aTripPerc)
        {
            try
            {
                qryUpdateTripDistTripPerc.Parameters.Clear();
                qryUpdateTripDistTripPerc.Parameters.AddWithValue("@TripPerc", aTripPerc);
                qryUpdateTripDistTripPerc.Parameters.AddWithValue("@RecId", aRecId);
                qryUpdateTripDistTripPerc.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + nameof(UpdateTripDistTripPerc), TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>
        /// Assigns a development's generated trips to its routes (entering trips to the inbound routes, exiting trips to
        /// the outbound ones, by their percent) and its entering pass-by trips to the driveways that are not omitted.
        /// </summary>
        public void CalcPassByVolume(long aDevId)
        {
            try
            {
                // The development's total entering and exiting trips are read first and passed to
                // qryInsTripAssign as parameters.
                qryInsTripAssign.Parameters.Clear();
                qryInsTripAssign.Parameters.AddWithValue("@TIA_ID", TIAID);
                qryInsTripAssign.Parameters.AddWithValue("@DevID", aDevId);
                qryInsTripAssign.Parameters.AddWithValue("@TotalEnterVolume", GetTripGenVolume(qryGetTotalEnterVolume, aDevId));
                qryInsTripAssign.Parameters.AddWithValue("@TotalExitVolume", GetTripGenVolume(qryGetTotalExitVolume, aDevId));
                qryInsTripAssign.ExecuteNonQuery();

                // This is the pass-by total that each driveway's percent below is applied to.
                long passBy = GetTripGenVolume(qryGetTotalPassByVolume, aDevId);
                // The distribution rows are loaded completely and their reader is disposed before
                // any insert command runs.
                var rows = new DataTable();
                qryGetCountFromPassByDistPerDev.Parameters.Clear();
                qryGetCountFromPassByDistPerDev.Parameters.AddWithValue("@DevID", aDevId);
                qryGetCountFromPassByDistPerDev.Parameters.AddWithValue("@TIA_ID", TIAID);
                using (SqliteDataReader reader = qryGetCountFromPassByDistPerDev.ExecuteReader())
                {
                    rows.Load(reader);
                }
                foreach (DataRow row in rows.Rows)
                {
                    // Driveways marked Omit get no pass-by assignment row.
                    if (Convert.ToBoolean(row["Omit"]))
                        continue;
                    qryInsertIntoTIAPassByAssn.Parameters.Clear();
                    qryInsertIntoTIAPassByAssn.Parameters.AddWithValue("@TIAID", TIAID);
                    qryInsertIntoTIAPassByAssn.Parameters.AddWithValue("@DrivewayID", row["DrivewayID"]);
                    qryInsertIntoTIAPassByAssn.Parameters.AddWithValue("@DevID", aDevId);
                    qryInsertIntoTIAPassByAssn.Parameters.AddWithValue("@NodeID", row["NodeID"]);
                    qryInsertIntoTIAPassByAssn.Parameters.AddWithValue("@ApprID", row["ApprID"]);
                    qryInsertIntoTIAPassByAssn.Parameters.AddWithValue("@DrivewayDesc", row["DrivewayDesc"]);
                    qryInsertIntoTIAPassByAssn.Parameters.AddWithValue("@Direction", row["Direction"]);
                    // Volume = PercInOut / 100 × pass-by total, rounded half away from zero. For
                    // example, 25 % of 90 = 22.5 gives 23, and 12.5 % of 100 = 12.5 gives 13.
                    qryInsertIntoTIAPassByAssn.Parameters.AddWithValue("@Volume", (int)Math.Round(Convert.ToDouble(row["PercInOut"]) / 100.0 * passBy, MidpointRounding.AwayFromZero));
                    qryInsertIntoTIAPassByAssn.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + nameof(CalcPassByVolume), TExceptionLevel.elCritical, "Main");
            }
        }

        private long GetTripGenVolume(SqliteCommand aQuery, long aDevId)
        {
            aQuery.Parameters.Clear();
            aQuery.Parameters.AddWithValue("@DevID", aDevId);
            aQuery.Parameters.AddWithValue("@TIA_ID", TIAID);
            object vol = aQuery.ExecuteScalar();
            return vol == null || vol == DBNull.Value ? 0 : Convert.ToInt64(vol);
        }

        // TempPossibleMovements: the precondition of qryInsTIAInitialVolumes and qryInsTIAPBVolumesNoRoute.
        private void FillPossibleMovements()
        {
            qryCreatePossibleMovementsTable.ExecuteNonQuery();
            for (int i = 0; i <= (PossMove?.Length ?? 0) - 1; i++)
            {
                qryInsertPossibleMovements.Parameters.Clear();
                qryInsertPossibleMovements.Parameters.AddWithValue("@FromNode", PossMove[i].FromNode);
                qryInsertPossibleMovements.Parameters.AddWithValue("@NodeID", PossMove[i].ThruNode);
                qryInsertPossibleMovements.Parameters.AddWithValue("@ToNode", PossMove[i].ToNode);
                qryInsertPossibleMovements.Parameters.AddWithValue("@Appr", PossMove[i].Appr);
                // The movement is stored as the enum member's name (for example "LN_THRU"), not as
                // its number.
                qryInsertPossibleMovements.Parameters.AddWithValue("@Move", PossMove[i].Move.ToString());
                qryInsertPossibleMovements.Parameters.AddWithValue("@Delay", PossMove[i].delay);
                qryInsertPossibleMovements.Parameters.AddWithValue("@PHFVol", PossMove[i].PHFVol);
                qryInsertPossibleMovements.ExecuteNonQuery();
            }
        }

        /// <summary>The existing volumes of the movements at each inbound route's volume node (TIAVolume), after the routes are calculated.</summary>
        public void InsTIAInitialVolumes()
        {
            try
            {
                // The possible-movements table has to be filled before qryInsTIAInitialVolumes
                // runs, and qryDropTemps runs only after that insert.
                FillPossibleMovements();
                qryInsTIAInitialVolumes.Parameters.Clear();
                qryInsTIAInitialVolumes.Parameters.AddWithValue("@TIA_ID", TIAID);
                qryInsTIAInitialVolumes.ExecuteNonQuery();
                qryDropTemps.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + nameof(InsTIAInitialVolumes), TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>
        /// The volumes that the TIA adds to the impacted intersections: each assigned route's volume on every movement
        /// along its path (TIAVols, per development, node and approach), rolled up over the included developments into
        /// TIATotalVolume, which goes back to the network.
        /// </summary>
        public void DoCalcVolumesToBeSentBackToSynchro()
        {
            try
            {
                // All assigned routes are loaded first; the route paths are read afterwards
                // through qryGetRoute.
                var assigned = new DataTable();
                qryGetTIATripAssn.Parameters.Clear();
                qryGetTIATripAssn.Parameters.AddWithValue("@TIA_ID", TIAID);
                using (SqliteDataReader reader = qryGetTIATripAssn.ExecuteReader())
                {
                    assigned.Load(reader);
                }

                // (DevID, NodeID, ApprID) -> volume of each movement (U, L2, L, T, R, R2)
                var vols = new SortedDictionary<(long Dev, long Node, long Appr), int[]>();
                // A SortedDictionary keyed by (development, node, approach) gives one accumulator
                // per key, and the rows are written back in that key order.
                foreach (DataRow row in assigned.Rows)
                {
                    long devId = Convert.ToInt64(row["DevID"]);
                    int volume = Convert.ToInt32(row["Volume"]);
                    // The path lists the route's nodes in the order the reader returns them.
                    List<long> path = GetRoutePath(Convert.ToInt64(row["RouteID"]), devId);
                    // Each run of three consecutive nodes is one movement at the middle node, so a
                    // path of k nodes gives k - 2 movements and a path of fewer than 3 gives none.
                    // For example, A, B, C, D yields (A, B, C) at B and (B, C, D) at C.
                    for (int n = 0; n + 2 < path.Count; n++)
                    {
                        // A movement that is not in PossMove, or whose direction has no column,
                        // adds nothing.
                        int m = FindMove(path[n], path[n + 1], path[n + 2]);
                        int col = m < 0 ? -1 : MoveColumn(PossMove[m].Move);
                        if (col < 0)
                            continue;
                        // The key uses the middle node and the approach the movement is recorded
                        // on in PossMove.
                        var key = (devId, path[n + 1], PossMove[m].Appr);
                        if (!vols.TryGetValue(key, out int[] moves))
                            vols[key] = moves = new int[6];
                        // Routes that share a movement add their volumes into the same cell.
                        moves[col] += volume;
                    }
                }

                // The study's old rows are cleared before the inserts, so the table holds only
                // this run's sums.
                qryClearTIAVols.Parameters.Clear();
                qryClearTIAVols.Parameters.AddWithValue("@pTID", TIAID);
                qryClearTIAVols.ExecuteNonQuery();
                // Each key becomes one row, with the six movement columns in the order U, L2, L,
                // T, R, R2.
                foreach (var vol in vols)
                {
                    qryInsertTIAVols.Parameters.Clear();
                    qryInsertTIAVols.Parameters.AddWithValue("@pTID", TIAID);
                    qryInsertTIAVols.Parameters.AddWithValue("@pDID", vol.Key.Dev);
                    qryInsertTIAVols.Parameters.AddWithValue("@pNID", vol.Key.Node);
                    qryInsertTIAVols.Parameters.AddWithValue("@pAID", vol.Key.Appr);
                    qryInsertTIAVols.Parameters.AddWithValue("@pU", vol.Value[0]);
                    qryInsertTIAVols.Parameters.AddWithValue("@pL2", vol.Value[1]);
                    qryInsertTIAVols.Parameters.AddWithValue("@pL", vol.Value[2]);
                    qryInsertTIAVols.Parameters.AddWithValue("@pTH", vol.Value[3]);
                    qryInsertTIAVols.Parameters.AddWithValue("@pR", vol.Value[4]);
                    qryInsertTIAVols.Parameters.AddWithValue("@pR2", vol.Value[5]);
                    qryInsertTIAVols.ExecuteNonQuery();
                }

                // The totals are computed only after every per-development row has been written.
                qryCalcSumVolume.Parameters.Clear();
                qryCalcSumVolume.Parameters.AddWithValue("@TIA_ID", TIAID);
                qryCalcSumVolume.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(_synchroProjectModel, ex.Message, nameof(TdmTIA) + "." + nameof(DoCalcVolumesToBeSentBackToSynchro), TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>
        /// Reads the node ids of one route of the development in this TIA; an unknown route gives
        /// an empty list.
        /// </summary>
        private List<long> GetRoutePath(long aRouteId, long aDevId)
        {
            var path = new List<long>();
            qryGetRoute.Parameters.Clear();
            qryGetRoute.Parameters.AddWithValue("@ID", aRouteId);
            qryGetRoute.Parameters.AddWithValue("@pDevID", aDevId);
            qryGetRoute.Parameters.AddWithValue("@pTIAID", TIAID);
            using (SqliteDataReader reader = qryGetRoute.ExecuteReader())
            {
                while (reader.Read())
                    path.Add(Convert.ToInt64(reader["NodeID"]));
            }
            return path;
        }

        // The column of TIAVols (UTurnTIA, L2TIA, LeftTIA, ThruTIA, RightTIA, R2TIA) that a movement adds to.
        private static int MoveColumn(DirectionEnum aMove)
        {
            // Only these six directions have a column; every other direction gives -1, which the
            // roll-up skips.
            switch (aMove)
            {
                case DirectionEnum.LN_U_TURN: return 0;
                case DirectionEnum.LN_LEFT_TURN_2: return 1;
                case DirectionEnum.LN_LEFT_TURN: return 2;
                case DirectionEnum.LN_THRU: return 3;
                case DirectionEnum.LN_RIGHT_TURN: return 4;
                case DirectionEnum.LN_RIGHT_TURN_2: return 5;
                default: return -1;
            }
        }
    }
}

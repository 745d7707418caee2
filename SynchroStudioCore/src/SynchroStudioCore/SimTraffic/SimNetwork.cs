/*
 * A network for the Sim side that installs SimTrafficNetworkFactory. It keeps a backup of
 * lane-group volumes, peak hour factors and time plans for every node and guards that state with a
 * checksum. On activation, InitializeActiveNetwork loads TIA future volumes into the lane groups
 * and backs them up. RestoreBack later writes the backup over the live data and, when bFirst is
 * set, recomputes the checksum. AllowQuick reports whether two networks agree in units,
 * sample-file flag and node layout; nodes are indexed 1 to mMaxNodeId and empty slots are skipped.
 */
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.SimTraffic.Factories;
using SynchroStudioCore.SimTraffic.Helpers;
using System;
using System.Linq;

namespace SynchroStudioCore.SimTraffic
{
    public class SimNetwork: CoreNetwork, IDisposable
    {
        /// <summary>
        /// Set by SetCheckSum; seedChkSum receives the same value at that point, and ValidCheckSum
        /// accepts either.
        /// </summary>
        public int storedChkSum;
        public int seedChkSum;

        /// <summary>
        /// True when cs equals either stored sum, or whenever the application is in demo mode, in
        /// which case cs is not compared at all.
        /// </summary>
        public virtual bool ValidCheckSum(int cs)
        {
            return (cs == storedChkSum) || (cs == seedChkSum) || LicensingUnit.gAppMode == eAppMode.amDemo;
        }

        public SimNetwork(ICoreProject owner) : base((IBaseClass)owner, false)
        {
            ConstructorInitialization();
        }

        // The Sim network's objects (SimSignal, SimPhase, SimTimePlan, SimLaneGroup) are made by the SimTraffic factory,
        // as SynNetwork's are by SynchroNetworkFactory.
        private void ConstructorInitialization()
        {
            Factory = new SimTrafficNetworkFactory();
        }
        
        /// <summary>
        /// Returns false at the first difference: unit system, the projects' sample-file flag, a
        /// node present in one network but not the other, or a node pair whose own AllowQuick
        /// fails. Slots run from 1 to the larger of the two mMaxNodeId values, so both node arrays
        /// are read up to that index.
        /// </summary>
        public bool AllowQuick(SimNetwork net2)
        {
            bool Result = false;
            int i = 0;
            int max = 0;

            Result = false;
            if (mIsMetric != net2.mIsMetric)
            {
                return Result;
            }
            if (project.mSampleFileFlag != net2.project.mSampleFileFlag)
            {
                return Result;
            }

            max = Math.Max(mMaxNodeId, net2.mMaxNodeId);
            i = 1;

            while (i <= max)
            {
                if ((nodes[i] == null) != (net2.nodes[i] == null))
                {
                    return Result;
                }
                if ((nodes[i] != null) && !nodes[i].AllowQuick(net2.nodes[i]))
                {
                    return Result;
                }

                i++;
            }
            Result = true;
            return Result;
        }

        public override void clear()
        {
            base.clear();
        }

        /// <summary>
        /// Order matters: copying future volumes first makes BackStore save those volumes, so a
        /// later RestoreBack returns to them rather than to the volumes held before activation.
        /// </summary>
        public void InitializeActiveNetwork()
        {
            CopyTIAFutureVolToLaneGroupVol();
            BackStore();
        }

        public CoreNode NetNode(int i)
        {
            return nodes[i];
        }

        /// <summary>
        /// Restores each present node from 1 to mMaxNodeId. Timings come back only when bFirst is
        /// true, and then the checksum is rebuilt from the restored data plus the scheduler's own
        /// CheckSum.
        /// </summary>
        public void RestoreBack(bool bFirst, ICheckSummable scheduler)
        {
            int i = 0;

            i = 1;
            while (i <= mMaxNodeId)
            {
                if (nodes[i] != null)
                {
                    SimNodesHelper.NodeRestoreBack(nodes[i], bFirst);
                }

                i++;
            }
            if (bFirst)
            {
                SetCheckSum(scheduler);
            }
        }

        /// <summary>
        /// Starts at 6 and adds the CheckSumEx values for the network and its scenario, each
        /// present node's CheckSum and the scheduler's CheckSum, so a change in any of them moves
        /// the sum.
        /// </summary>
        public void SetCheckSum(ICheckSummable scheduler)
        {
            int i = 0;

            storedChkSum = 6;
            storedChkSum += GrapHelpUnitUnit.CheckSumEx(this, "mMaxNodeId", "mAttachedDXF", 1);
            storedChkSum += GrapHelpUnitUnit.CheckSumEx(networkScenario, "dataTime", "mHCM2010IterationNumberDiff", 2);

            i = 1;
            while (i <= mMaxNodeId)
            {
                if (nodes[i] != null)
                {
                    storedChkSum += nodes[i].CheckSum();
                }
                i++;
            }

            storedChkSum += scheduler.CheckSum();
            seedChkSum = storedChkSum;
        }

        public int GetCheckSum()
        {
            return storedChkSum;
        }

        public override bool IsSimTraffic()
        {
            return true;
        }

        /// <summary>
        /// Saves state for every present node; SimNodesHelper skips nodes that are not
        /// intersections.
        /// </summary>
        public void BackStore()
        {
            int i = 0;

            i = 1;
            while (i <= mMaxNodeId)
            {
                if (nodes[i] != null)
                {
                    SimNodesHelper.NodeBackStore(nodes[i]);
                }
                i++;
            }
        }

        /// <summary>
        /// Unlike BackStore, this does not check the node kind: every lane group on approaches 1 to
        /// 9 of every present node gets GetFutureVolume cast to short as its volume, and empty
        /// slots are skipped.
        /// </summary>
        private void CopyTIAFutureVolToLaneGroupVol()
        {
            for (var i = 1; i <= mMaxNodeId; i++)
            {
                var node = nodes[i];
                if (node == null)
                {
                    continue;
                }

                for (var j = 1; j <= 9; j++)
                {
                    var app = node.mApproachs[j];
                    if (app == null)
                    {
                        continue;
                    }

                    for (var k = DirectionEnum.LN_U_TURN; (byte) k <= (byte)DirectionEnum.LN_RIGHT_TURN; k = (DirectionEnum) (byte) ((byte) k + 1))
                    {
                        var lng = app.lngrps[(int) k];
                        if (lng == null) continue;
                        
                        lng.laneGroupScenario.mLaneGroupVolume = (short) Synchro.DataModels.TIA.SynTIAIntegrationDMUnit.GetFutureVolume(lng);
                    }
                }
            }
        }
    }
}

/*
 * Copies, for each intersection node, the volume and peak hour factor of every lane group on
 * approaches 1 to 9 into back-store fields on that lane group, and copies them back later. The
 * node's time plan is saved and restored through SimTimePlan.BackStore and RestoreBack.
 * SimNetwork.BackStore and RestoreBack call these for each node. NodeBackStore must therefore run
 * first, or the restore writes whatever the back-store fields already hold. Nodes that are not
 * CoreIntersection are left untouched by both.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.SimTraffic.Helpers
{
    public class SimNodesHelper
    {
        public static readonly int[] ULPhases = new int[18]{0, 1, 1, 3, 3, 1, 1, 3, 3, 9, 9, 11, 11, 9, 9, 11, 11, 0};

        public static void NodeBackStore(CoreNode nde)
        {
            int a = 0;
            DirectionEnum lg = DirectionEnum.LN_NONE;
            CoreLaneGroup LaneGroup;
            CoreApproach Approach;

            // Only intersections are saved; any other node kind returns at once.
            if (!(nde is CoreIntersection))
            {
                return;
            }

            a = 1;
            while (a <= 9)
            {
                Approach = nde.mApproachs[a];
                if (Approach != null)
                {
                    // Steps the enum through its byte values from LN_U_TURN to LN_RIGHT_TURN, so
                    // every lane-group slot in that range is visited; empty slots are skipped.
                    for (lg = DirectionEnum.LN_U_TURN; (byte) lg <= (byte) DirectionEnum.LN_RIGHT_TURN; lg = (DirectionEnum)(byte)((byte)lg + 1))
                    {
                        LaneGroup = Approach.lngrps[(Int32)lg];
                        if (LaneGroup != null)
                        {
                            LaneGroup.volumeBackStore = LaneGroup.laneGroupScenario.mLaneGroupVolume;
                            LaneGroup.phfBackStore = LaneGroup.laneGroupScenario.mPeakHourFactor;
                        }
                    }
                }
                a++;
            }

            // The cast requires the node's time plan to be a SimTimePlan, which holds when it was
            // made by SimTrafficNetworkFactory; any other type throws InvalidCastException.
            if (nde.GetTimePlan() != null)
            {
                ((SimTimePlan)nde.GetTimePlan()).BackStore();
            }
        }

        public static void NodeRestoreBack(CoreNode nde, bool bFirst)
        {
            int a = 0;
            DirectionEnum lg = DirectionEnum.LN_NONE;
            CoreLaneGroup LaneGroup;
            CoreApproach Approach;

            if (!(nde is CoreIntersection))
            {
                return;
            }

            a = 1;
            
            while (a <= 9)
            {
                Approach = nde.mApproachs[a];

                if (Approach != null)
                {
                    for (lg = DirectionEnum.LN_U_TURN; (byte) lg <= (byte) DirectionEnum.LN_RIGHT_TURN; lg = (DirectionEnum)(byte)((byte)lg + 1))
                    {
                        LaneGroup = Approach.lngrps[(Int32)lg];
                        if (LaneGroup != null)
                        {
                            // Volume and factor go back as short casts of the stored values.
                            LaneGroup.laneGroupScenario.mLaneGroupVolume = (short)LaneGroup.volumeBackStore;
                            LaneGroup.laneGroupScenario.mPeakHourFactor = (short)LaneGroup.phfBackStore;
                        }
                    }
                }
                a++;
            }

            // Timings are restored only when bFirst is true. With bFirst false only lane-group
            // volume and factor revert, so timings applied later, for example by SetTimePlan, stay
            // in place. Both operands of & are evaluated, so GetTimePlan is called whatever bFirst
            // is.
            if (nde.GetTimePlan() != null & bFirst)
            {
                ((SimTimePlan)nde.GetTimePlan()).RestoreBack();
            }
        }

        public static void RecalcUnsigFactors(CoreNode nde)
        {
        }
    }
}

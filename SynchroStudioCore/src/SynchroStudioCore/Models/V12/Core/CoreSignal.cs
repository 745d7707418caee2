/*
 * Holds a timing plan built through the network's object factory under the node's own id; control
 * type, node renumbering, copying and quick comparison all go through that plan after the base
 * intersection's work. Turn types are read from and written to the protected and permitted phase
 * ids of a lane group, where 0 means no phase.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // A signalized intersection and its timing plan.
    public class CoreSignal : CoreIntersection, ICoreSignal
    {
        public CoreTimePlan mSignalTimePlan;

        public CoreSignal(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

        public CoreSignal(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            // The network is passed as both owner and network of the new plan.
            mSignalTimePlan = NetworkObjectFactory.Of(a_net).CreateTimePlan(a_net, a_net, idNum);
        }

        public override eObjType objectType()
        {
            return eObjType.OT_SIGNAL;
        }

        public override CoreTimePlan GetTimePlan()
        {
            return mSignalTimePlan;
        }

        public override ControlTypeEnum GetControlType()
        {
            return mSignalTimePlan.timePlanScenario.mTimePlanControlType;
        }

        public override void ChangeNodeId(int new_id, int old_id)
        {
            base.ChangeNodeId(new_id, old_id);
            // Renumbers the node references inside the plan after the base class has renumbered
            // the node itself.
            mSignalTimePlan.ChangeNodeNumber(new_id, old_id);
        }

        public override void Assign(IBaseClass own, IBaseClass src)
        {
            base.Assign(own, src);
            if (src is CoreSignal sig)
            {
                // Duplicated against this node's network so the copy belongs to it; a source that
                // isn't a CoreSignal leaves the plan from the constructor.
                mSignalTimePlan = sig.mSignalTimePlan.Duplicate(mNodeNet);
            }
        }

        public override bool AllowQuick(CoreNode @int)
        {
            // The plans are compared only when the base comparison passes.
            return base.AllowQuick(@int) && mSignalTimePlan.AllowQuick(((CoreSignal)@int).mSignalTimePlan);
        }

        // Drops the phases no phase of the plan serves any more from the lane groups.
        public void RemoveInactivePhases()
        {
            // Walks approaches 1 to 9 and every direction value from U turn to second right turn;
            // absent lane groups are skipped.
            for (int d = 1; d <= 9; d++)
            {
                for (DirectionEnum lg = DirectionEnum.LN_U_TURN; lg <= DirectionEnum.LN_RIGHT_TURN_2; lg++)
                {
                    GetLG(d, lg)?.RemoveInactivePhases(mSignalTimePlan);
                }
            }
        }

        // The turn type read off the lane group's phases: protected, permitted, both, or none (free).
        public SIM_TurnTypeEnum GetLaneGroupTurnType(int approach_id, DirectionEnum direction)
        {
            CoreLaneGroup lg = GetLG(approach_id, direction);
            if (lg == null)
            {
                // No lane group here reads as prohibited.
                return SIM_TurnTypeEnum.PROHIB_TURN_TYPE;
            }
            // A phase id of 0 means the lane group has no phase of that kind.
            bool prot = lg.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED) != 0;
            bool perm = lg.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED) != 0;
            if (prot && perm)
            {
                return SIM_TurnTypeEnum.PERM_PROT_TURN_TYPE;
            }
            if (prot)
            {
                return SIM_TurnTypeEnum.PROT_TURN_TYPE;
            }
            return perm ? SIM_TurnTypeEnum.PERM_TURN_TYPE : SIM_TurnTypeEnum.PROHIB_TURN_TYPE;
        }

        // Sets the turn type by its name ("Prot", "Perm", "pm+pt"): the protected phase is kept, the
        // permitted phase is the through phase of the opposite leg.
        public void SetLaneGroupTurnType(int approach_id, DirectionEnum direction, string turn_type_string)
        {
            CoreLaneGroup lg = GetLG(approach_id, direction);
            if (lg == null)
            {
                return;
            }
            int prot = lg.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED);
            // Protected phase of the through lane group at the approach FindClassicThruApproachId
            // returns, or 0 when that lane group is absent.
            int opposingThru = GetLG(FindClassicThruApproachId(approach_id), DirectionEnum.LN_THRU)?.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED) ?? 0;
            int perm = lg.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED);
            if (perm == 0)
            {
                // Without a permitted phase, this approach's through protected phase is used;
                // opposingThru applies only when this approach has no through lane group, not when
                // its through phase is 0.
                perm = GetLG(approach_id, DirectionEnum.LN_THRU)?.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED) ?? opposingThru;
            }
            // Matched after trimming and lower-casing, so " PM+PT" works; any other string leaves
            // the lane group unchanged.
            switch (turn_type_string.Trim().ToLowerInvariant())
            {
                case "prot":
                    // Protected only: the permitted list is emptied.
                    lg.SetPhases(new[] { prot }, new int[0]);
                    break;
                case "perm":
                    lg.SetPhases(new int[0], new[] { perm });
                    break;
                case "pm+pt":
                    lg.SetPhases(new[] { prot }, new[] { perm });
                    break;
            }
        }
    }
}

using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // An unsignalized intersection (two-way, all-way stop or roundabout).
    public class CoreUnsig : CoreIntersection, ICoreUnsig
    {
        public eUnsigType UNS_IntType { get; set; }

        // The node's HCM control delay (s/veh), filled by SynUnsignalCalcHelper.PerformHCMCalc.
        public double mNodeDelay;

        public CoreUnsig(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public CoreUnsig(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        public override eObjType objectType()
        {
            return eObjType.OT_UNSIG;
        }

        public override ControlTypeEnum GetControlType()
        {
            return UNS_IntType == eUnsigType.uCircle ? ControlTypeEnum.CIRCLE_CONTROLLER_TYPE : ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE;
        }

        // Works out the kind of stop control from the signs of the legs: every leg controlled is an all-way
        // stop (at most three lanes a leg), the north-south legs or the east-west legs alone a two-way stop,
        // any other pattern an invalid sign; more than four legs are too many. A roundabout stays one.
        public override void RecalcStage1(int stage)
        {
            base.RecalcStage1(stage);
            if (UNS_IntType == eUnsigType.uCircle)
            {
                return;
            }
            int legs = 0, controlled = 0, maxLanes = 0;
            bool nsControlled = false, ewControlled = false, nsFree = false, ewFree = false;
            // Approaches sit in direction slots 1 to 9; only slots 4 and 6 count as east-west, and
            // every other slot counts as north-south.
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = mApproachs[d];
                if (app == null)
                {
                    continue;
                }
                legs++;
                maxLanes = Math.Max(maxLanes, app.ApproachLanesNumber());
                // Any approach type other than free counts as controlled.
                bool ctl = app.approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_FREE;
                bool ew = d == 4 || d == 6;
                if (ctl)
                {
                    controlled++;
                    if (ew) ewControlled = true; else nsControlled = true;
                }
                else if (ew)
                {
                    ewFree = true;
                }
                else
                {
                    nsFree = true;
                }
            }
            // The order matters. A five-leg node gives uTooMany even if every leg stops. A node
            // with no legs fails every test and ends as uInvalidSign.
            if (legs > 4)
            {
                UNS_IntType = eUnsigType.uTooMany;
            }
            else if (controlled == legs && legs > 0)
            {
                // For example, four stopped legs with one leg of four lanes give uTooManyLanes.
                UNS_IntType = maxLanes > 3 ? eUnsigType.uTooManyLanes : eUnsigType.uAllWay;
            }
            else if (nsControlled && !nsFree && !ewControlled)
            {
                // Every north-south leg stops and every east-west leg is free; one free
                // north-south leg as well would make it uInvalidSign.
                UNS_IntType = eUnsigType.u2WayNS;
            }
            else if (ewControlled && !ewFree && !nsControlled)
            {
                UNS_IntType = eUnsigType.u2WayEW;
            }
            else
            {
                UNS_IntType = eUnsigType.uInvalidSign;
            }
        }

        public override void SetNodeData(int dat, SIM_DataTypeEnum itm)
        {
            if (itm == SIM_DataTypeEnum.itControlType)
            {
                // Any value but uCircle is replaced by the sign-based type on the next
                // RecalcStage1.
                UNS_IntType = (eUnsigType)dat;
                return;
            }
            base.SetNodeData(dat, itm);
        }
    }
}

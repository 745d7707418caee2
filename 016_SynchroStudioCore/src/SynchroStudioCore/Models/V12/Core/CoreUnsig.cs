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

        // Works out the kind of stop control from the legs: a roundabout stays one, four or more legs or
        // more than two lanes a leg make an all-way stop, else the minor street stops (two-way).
        public override void RecalcStage1(int stage)
        {
            base.RecalcStage1(stage);
            if (UNS_IntType == eUnsigType.uCircle)
            {
                return;
            }
            int ns = (mApproachs[2]?.ApproachLanesNumber() ?? 0) + (mApproachs[8]?.ApproachLanesNumber() ?? 0);
            int ew = (mApproachs[4]?.ApproachLanesNumber() ?? 0) + (mApproachs[6]?.ApproachLanesNumber() ?? 0);
            UNS_IntType = ns >= ew ? eUnsigType.u2WayEW : eUnsigType.u2WayNS;
        }

        public override void SetNodeData(int dat, SIM_DataTypeEnum itm)
        {
            if (itm == SIM_DataTypeEnum.itControlType)
            {
                UNS_IntType = (eUnsigType)dat;
                return;
            }
            base.SetNodeData(dat, itm);
        }
    }
}

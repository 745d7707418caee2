/*
 * Carries the HCM 7th signal input parameters and answers platoon-rate queries for a node's
 * approach and direction by passing them to a coordination calculator.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_Signal : HCM_SignalBase
    {
        public HCM7th_SIGNAL_IN parameters = new HCM7th_SIGNAL_IN();

        public HCM7th_Signal() : base()
        {
            parameters = new HCM7th_SIGNAL_IN();
        }


        public override float PlatoonRate(TBaseClass hcm_node, int approachIndex, DirectionEnum dir)
        {
            // A new calculator is built on every call, so no instance is kept between queries.
            CoordinationHCM7th coordinationHCM7th = new CoordinationHCM7th();
            return coordinationHCM7th.GetPlatoonRate(hcm_node, approachIndex, dir);
        }
    }
}

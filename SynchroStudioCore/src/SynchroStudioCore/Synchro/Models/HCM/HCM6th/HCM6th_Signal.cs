/*
 * Models a signal under the HCM 6th edition method by holding its own parameter object and
 * answering platoon-rate queries through a new CoordinationHCM6th created on every call.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class HCM6th_Signal : HCM_SignalBase
    {
        public HCM6th_SIGNAL_IN parameters = new HCM6th_SIGNAL_IN();

        public HCM6th_Signal()
        {
            // Replaces the instance the field initializer already built, so each signal still
            // starts with fresh parameters.
            parameters = new HCM6th_SIGNAL_IN();
        }

        public override float PlatoonRate(TBaseClass hcm_node, int approachIndex, DirectionEnum dir)
        {
            var coordination = new CoordinationHCM6th();
            return coordination.GetPlatoonRate(hcm_node, approachIndex, dir);
        }
    }

}

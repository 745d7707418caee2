/*
 * A phase for the Sim network that adds a checksum over its fields from mPhaseId to EndMark via
 * GrapHelpUnitUnit.CheckSumEx; SimTimePlan.CheckSum adds this up for each present phase.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.SimTraffic
{
    public class SimPhase: CorePhase
    {
        public SimPhase(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public SimPhase(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        public int CheckSum()
        {
            return GrapHelpUnitUnit.CheckSumEx(this, "mPhaseId", "EndMark", 2);
        }
    }
}

using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.SimTraffic.Factories
{
    public class SimTrafficNetworkFactory: NetworkObjectFactory
    {
        public override ICoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net)
        {
            return new SimLaneGroup(owner, net);
        }

        public override ICoreNetwork CreateNetwork(ICoreProject project, bool logging = false)
        {
            return new SimNetwork(project);
        }

        public override ICorePhase CreatePhase(IBaseClass owner, IBaseClass net, int idNum)
        {
            return new SimPhase(owner, net, idNum);
        }

        public override ICorePhase CreatePhase(IBaseClass owner, IBaseClass net)
        {
            return new SimPhase(owner, net);
        }

        public override ICoreSignal CreateSignal(IBaseClass owner, IBaseClass net, int nodeId)
        {
            return new SimSignal(owner, net, nodeId);
        }

        public override ICoreSignal CreateSignal(IBaseClass owner, IBaseClass net)
        {
            return new SimSignal(owner, net);
        }

        public override ICoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net, int idNum)
        {
            return new SimTimePlan(owner, net, idNum);
        }

        public override ICoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net)
        {
            return new SimTimePlan(owner, net);
        }
    }
}

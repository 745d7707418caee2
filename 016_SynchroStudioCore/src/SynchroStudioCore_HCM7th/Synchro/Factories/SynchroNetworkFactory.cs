using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Synchro.Factories
{
    public class SynchroNetworkFactory : NetworkObjectFactory
    {
        public override ICoreApproach CreateApproach(IBaseClass owner, IBaseClass net, int appId)
        {
            return new SynApproach(owner, net, appId);
        }

        public override ICoreApproach CreateApproach(IBaseClass owner, IBaseClass net)
        {
            return new SynApproach(owner, net);
        }

        public override ICoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net)
        {
            return new SynLaneGroup(owner, net);
        }

        public override ICoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net, int id)
        {
            return new SynLaneGroup(owner, net, id);
        }

        public override ICoreNetwork CreateNetwork(ICoreProject project, bool logging)
        {
            return new SynNetwork(project, logging);
        }

        public override ICorePhase CreatePhase(IBaseClass own, IBaseClass net, int idNum)
        {
            return new SynPhase(own, net, idNum);
        }

        public override ICorePhase CreatePhase(IBaseClass own, IBaseClass net)
        {
            return new SynPhase(own, net);
        }

        public override ICoreSignal CreateSignal(IBaseClass owner, IBaseClass net, int nodeId)
        {
            return new SynSignal(owner, net, nodeId);
        }

        public override ICoreSignal CreateSignal(IBaseClass owner, IBaseClass net)
        {
            return new SynSignal(owner, net);
        }

        public override ICoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net, int idNum)
        {
            return new SynTimePlan(owner, net, idNum);
        }

        public override ICoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net)
        {
            return new SynTimePlan(owner, net);
        }

        public override ICoreUnsig CreateUnsig(IBaseClass owner, IBaseClass net, int nodeId)
        {
            return new SynUnsig(owner, net, nodeId);
        }

        public override ICoreUnsig CreateUnsig(IBaseClass owner, IBaseClass net)
        {
            return new SynUnsig(owner, net);
        }
    }
}

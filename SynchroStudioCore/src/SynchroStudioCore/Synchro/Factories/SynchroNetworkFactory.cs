/*
 * Creates the Synchro-side model objects. Approaches, lane groups, networks, phases, signals, time
 * plans and unsignalised nodes come back as their Syn subclasses, with each overload passing its
 * arguments straight to the matching constructor. Overloads taking an id or node id forward it as
 * the third constructor argument, while the shorter ones call the two-argument constructors.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Synchro.Factories
{
    public partial class SynchroNetworkFactory : NetworkObjectFactory
    {
        public override CoreApproach CreateApproach(IBaseClass owner, IBaseClass net, int appId)
        {
            return new SynApproach(owner, net, appId);
        }

        public override CoreApproach CreateApproach(IBaseClass owner, IBaseClass net)
        {
            return new SynApproach(owner, net);
        }

        public override CoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net)
        {
            return new SynLaneGroup(owner, net);
        }

        public override CoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net, int id)
        {
            return new SynLaneGroup(owner, net, id);
        }

        /// <summary>
        /// Declared virtual rather than override and typed on IBaseClass, so it is a separate
        /// overload. Callers holding a NetworkObjectFactory reach the base
        /// CreateNetwork(ICoreProject, bool), not this method. It passes logging on to SynNetwork.
        /// </summary>
        public virtual CoreNetwork CreateNetwork(IBaseClass project, bool logging)
        {
            return new SynNetwork(project, logging);
        }

        public override CorePhase CreatePhase(IBaseClass own, IBaseClass net, int idNum)
        {
            return new SynPhase(own, net, idNum);
        }

        public override CorePhase CreatePhase(IBaseClass own, IBaseClass net)
        {
            return new SynPhase(own, net);
        }

        public override CoreSignal CreateSignal(IBaseClass owner, IBaseClass net, int nodeId)
        {
            return new SynSignal(owner, net, nodeId);
        }

        public override CoreSignal CreateSignal(IBaseClass owner, IBaseClass net)
        {
            return new SynSignal(owner, net);
        }

        public override CoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net, int idNum)
        {
            return new SynTimePlan(owner, net, idNum);
        }

        public override CoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net)
        {
            return new SynTimePlan(owner, net);
        }

        /// <summary>
        /// Unsignalised nodes come back as SynUnsig, whose RecalcStage1 adds the Synchro
        /// unsignalised factor step.
        /// </summary>
        public override CoreUnsig CreateUnsig(IBaseClass owner, IBaseClass net, int nodeId)
        {
            return new SynUnsig(owner, net, nodeId);
        }

        public override CoreUnsig CreateUnsig(IBaseClass owner, IBaseClass net)
        {
            return new SynUnsig(owner, net);
        }
    }
}

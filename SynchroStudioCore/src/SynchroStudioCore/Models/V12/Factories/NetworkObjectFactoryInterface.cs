/*
 * Implements INetworkObjectFactory with explicit members that return the interface types and
 * forward to the class's public virtual makers. A caller holding only the interface therefore gets
 * whatever a derived factory's overrides build. A caller holding the class gets the concrete
 * types.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Factories
{
    // The factory as INetworkObjectFactory: the network of a project, and each object through the class's
    // own (virtual) makers, so the Synchro and SimTraffic factories make their kinds here too.
    public partial class NetworkObjectFactory : INetworkObjectFactory
    {
        /// <summary>
        /// Passes this factory to the new network. The project must also be an IBaseClass, or the
        /// cast throws InvalidCastException.
        /// </summary>
        public virtual CoreNetwork CreateNetwork(ICoreProject project, bool logging = false) => new CoreNetwork((IBaseClass)project, logging, this);

        ICoreNetwork INetworkObjectFactory.CreateNetwork(ICoreProject project, bool logging) => CreateNetwork(project, logging);

        /// <summary>
        /// Each explicit member below passes the same arguments to the virtual maker of the same
        /// name. It returns that maker's result as the interface type, with no added check or
        /// conversion.
        /// </summary>
        ICoreSignal INetworkObjectFactory.CreateSignal(IBaseClass owner, IBaseClass net, int nodeId) => CreateSignal(owner, net, nodeId);

        ICoreSignal INetworkObjectFactory.CreateSignal(IBaseClass owner, IBaseClass net) => CreateSignal(owner, net);

        ICoreUnsig INetworkObjectFactory.CreateUnsig(IBaseClass owner, IBaseClass net, int nodeId) => CreateUnsig(owner, net, nodeId);

        ICoreUnsig INetworkObjectFactory.CreateUnsig(IBaseClass owner, IBaseClass net) => CreateUnsig(owner, net);

        ICoreBend INetworkObjectFactory.CreateBendNode(IBaseClass owner, IBaseClass net, int nodeId) => CreateBendNode(owner, net, nodeId);

        ICoreBend INetworkObjectFactory.CreateBendNode(IBaseClass owner, IBaseClass net) => CreateBendNode(owner, net);

        ICoreNode INetworkObjectFactory.CreateNode(IBaseClass owner, IBaseClass net, int nodeId) => CreateNode(owner, net, nodeId);

        ICoreNode INetworkObjectFactory.CreateNode(IBaseClass owner, IBaseClass net) => CreateNode(owner, net);

        ICoreApproach INetworkObjectFactory.CreateApproach(IBaseClass owner, IBaseClass net, int appId) => CreateApproach(owner, net, appId);

        ICoreApproach INetworkObjectFactory.CreateApproach(IBaseClass owner, IBaseClass net) => CreateApproach(owner, net);

        ICoreLaneGroup INetworkObjectFactory.CreateLaneGroup(IBaseClass owner, IBaseClass net) => CreateLaneGroup(owner, net);

        ICoreLaneGroup INetworkObjectFactory.CreateLaneGroup(IBaseClass owner, IBaseClass net, int id) => CreateLaneGroup(owner, net, id);

        ICoreTimePlan INetworkObjectFactory.CreateTimePlan(IBaseClass owner, IBaseClass net, int idNum) => CreateTimePlan(owner, net, idNum);

        ICoreTimePlan INetworkObjectFactory.CreateTimePlan(IBaseClass owner, IBaseClass net) => CreateTimePlan(owner, net);

        ICorePhase INetworkObjectFactory.CreatePhase(IBaseClass owner, IBaseClass net, int idNum) => CreatePhase(owner, net, idNum);

        ICorePhase INetworkObjectFactory.CreatePhase(IBaseClass owner, IBaseClass net) => CreatePhase(owner, net);

        ICoreDetectTemplate INetworkObjectFactory.CreateDetectTemplate(IBaseClass owner, IBaseClass net, int idNum) => CreateDetectTemplate(owner, net, idNum);
    }
}

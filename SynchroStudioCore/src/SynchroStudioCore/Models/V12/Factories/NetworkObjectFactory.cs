/*
 * Creates the core network objects through virtual makers, so a derived factory can substitute its
 * own subclasses. Of picks the factory for a given network and falls back to one shared default
 * instance. ClassRefs gives the table of types that objects are built from, by object type.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Factories
{
    // Makes the network's objects; the Synchro and SimTraffic factories make their own kinds.
    public partial class NetworkObjectFactory
    {
        /// <summary>
        /// One shared instance serves every network that has no factory of its own; this class
        /// stores no per-network state.
        /// </summary>
        private static readonly NetworkObjectFactory Default = new NetworkObjectFactory();

        // The factory of the network an object belongs to.
        public static NetworkObjectFactory Of(IBaseClass net)
        {
            // Example: null, a network of another class, or a CoreNetwork whose Factory is null
            // all yield Default. Any other CoreNetwork yields its own factory.
            return (net as CoreNetwork)?.Factory ?? Default;
        }

        // The class made for each object type, indexed as NetworkUnitUnit.classrefs: the file readers construct
        // a network's objects through its factory's table.
        public virtual Type[] ClassRefs => NetworkUnitUnit.classrefs;

        /// <summary>
        /// Most kinds have one overload that takes an id and one that does not; both pass owner and
        /// net unchanged to the class's constructor. Overriding a maker here also changes what the
        /// INetworkObjectFactory members return.
        /// </summary>
        public virtual CoreSignal CreateSignal(IBaseClass owner, IBaseClass net, int nodeId) => new CoreSignal(owner, net, nodeId);

        public virtual CoreSignal CreateSignal(IBaseClass owner, IBaseClass net) => new CoreSignal(owner, net);

        public virtual CoreUnsig CreateUnsig(IBaseClass owner, IBaseClass net, int nodeId) => new CoreUnsig(owner, net, nodeId);

        public virtual CoreUnsig CreateUnsig(IBaseClass owner, IBaseClass net) => new CoreUnsig(owner, net);

        public virtual CoreBend CreateBendNode(IBaseClass owner, IBaseClass net, int nodeId) => new CoreBend(owner, net, nodeId);

        public virtual CoreBend CreateBendNode(IBaseClass owner, IBaseClass net) => new CoreBend(owner, net);

        public virtual CoreNode CreateNode(IBaseClass owner, IBaseClass net, int nodeId) => new CoreNode(owner, net, nodeId);

        public virtual CoreNode CreateNode(IBaseClass owner, IBaseClass net) => new CoreNode(owner, net);

        public virtual CoreApproach CreateApproach(IBaseClass owner, IBaseClass net, int appId) => new CoreApproach(owner, net, appId);

        public virtual CoreApproach CreateApproach(IBaseClass owner, IBaseClass net) => new CoreApproach(owner, net);

        public virtual CoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net) => new CoreLaneGroup(owner, net);

        public virtual CoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net, int id) => new CoreLaneGroup(owner, net, id);

        public virtual CoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net, int idNum) => new CoreTimePlan(owner, net, idNum);

        public virtual CoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net) => new CoreTimePlan(owner, net);

        public virtual CorePhase CreatePhase(IBaseClass owner, IBaseClass net, int idNum) => new CorePhase(owner, net, idNum);

        public virtual CorePhase CreatePhase(IBaseClass owner, IBaseClass net) => new CorePhase(owner, net);

        /// <summary>
        /// Detector templates have only the maker that takes an id.
        /// </summary>
        public virtual CoreDetectTemplate CreateDetectTemplate(IBaseClass owner, IBaseClass net, int idNum) => new CoreDetectTemplate(owner, net, idNum);
    }
}

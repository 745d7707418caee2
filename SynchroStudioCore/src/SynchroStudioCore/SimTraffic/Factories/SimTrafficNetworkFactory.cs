/*
 * Supplies the Sim-side model objects for a network. Lane groups, networks, phases, signals and
 * time plans are created as their Sim subclasses, and each overload passes its arguments unchanged
 * to the matching constructor. SimNetwork sets its Factory to a new instance of this class when it
 * is constructed. The casts to SimTimePlan and SimPhase in the Sim classes depend on objects
 * coming from here. Kinds not overridden here fall to NetworkObjectFactory.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.SimTraffic.Factories
{
    public class SimTrafficNetworkFactory: NetworkObjectFactory
    {
        /// <summary>
        /// Mixes Sim subclasses with Core types used as they stand. The array is static and
        /// ClassRefs returns it as it is, so a caller that writes into it changes it for every
        /// instance.
        /// </summary>
        private static readonly Type[] FClassRefs =
        {
            typeof(SimNetwork), typeof(CoreNode), typeof(CoreIntersection), typeof(CoreApproach), typeof(SimLaneGroup),
            typeof(CoreBend), typeof(SimSignal), typeof(CoreUnsig), typeof(SimPhase), typeof(SimTimePlan), typeof(CoreDetectTemplate)
        };

        public override Type[] ClassRefs => FClassRefs;

        public override CoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net)
        {
            return new SimLaneGroup(owner, net);
        }

        /// <summary>
        /// The project is the only argument given to SimNetwork, whose constructor then installs a
        /// fresh SimTrafficNetworkFactory as its Factory.
        /// </summary>
        public override CoreNetwork CreateNetwork(ICoreProject project, bool logging = false)
        {
            return new SimNetwork(project);
        }

        public override CorePhase CreatePhase(IBaseClass owner, IBaseClass net, int idNum)
        {
            return new SimPhase(owner, net, idNum);
        }

        public override CorePhase CreatePhase(IBaseClass owner, IBaseClass net)
        {
            return new SimPhase(owner, net);
        }

        public override CoreSignal CreateSignal(IBaseClass owner, IBaseClass net, int nodeId)
        {
            return new SimSignal(owner, net, nodeId);
        }

        public override CoreSignal CreateSignal(IBaseClass owner, IBaseClass net)
        {
            return new SimSignal(owner, net);
        }

        public override CoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net, int idNum)
        {
            return new SimTimePlan(owner, net, idNum);
        }

        public override CoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net)
        {
            return new SimTimePlan(owner, net);
        }
    }
}

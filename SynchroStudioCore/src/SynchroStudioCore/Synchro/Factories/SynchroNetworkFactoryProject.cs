using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Synchro.Factories
{
    // The factory's network for a project (INetworkObjectFactory.CreateNetwork): a SynNetwork, as the
    // factory's own CreateNetwork makes it.
    public partial class SynchroNetworkFactory
    {
        /// <summary>
        /// The cast makes the call bind to the IBaseClass overload; without it, the call would pick
        /// this same overload and recurse forever.
        /// </summary>
        public override CoreNetwork CreateNetwork(ICoreProject project, bool logging = false) => CreateNetwork((IBaseClass)project, logging);

        // The classes this factory makes, by object type (as NetworkUnitUnit.classrefs), for the file readers.
        private static readonly Type[] FClassRefs =
        {
            typeof(SynNetwork), typeof(CoreNode), typeof(CoreIntersection), typeof(SynApproach), typeof(SynLaneGroup),
            typeof(CoreBend), typeof(SynSignal), typeof(SynUnsig), typeof(SynPhase), typeof(SynTimePlan), typeof(CoreDetectTemplate)
        };

        /// <summary>
        /// Hands out the static array itself, so a write into it changes it for every reader.
        /// </summary>
        public override Type[] ClassRefs => FClassRefs;
    }
}

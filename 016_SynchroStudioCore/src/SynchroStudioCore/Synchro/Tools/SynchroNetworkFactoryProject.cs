using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Synchro.Factories
{
    // The factory's network for a project (INetworkObjectFactory.CreateNetwork): a SynNetwork, as the
    // factory's own CreateNetwork makes it.
    public partial class SynchroNetworkFactory
    {
        public override CoreNetwork CreateNetwork(ICoreProject project, bool logging = false) => CreateNetwork((IBaseClass)project, logging);
    }
}

/*
 * Contract that builds an INetManager for a given TCProject.
 */
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Common.Interfaces
{
    public interface INetworkManagerFactory
    {
        INetManager CreateNetworkManager(TCProject project);
    }

}

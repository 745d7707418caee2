using System;
using System.Collections.Generic;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // SimTraffic's window reaches its project through the network's owner (`FrameSNet().project.NetworkScenarios`,
    // `.SetActiveNetwork(guid)`, `.ActiveNetwork`; FileName is BaseClassProjectMapExtensions'): the owner is the
    // CoreProject the network belongs to.
    public static class BaseClassSimProjectExtensions
    {
        extension(IBaseClass owner)
        {
            // Hard casts, unlike the map extensions' as-casts: an owner that is no CoreProject
            // throws InvalidCastException rather than yielding null.
            public List<CoreNetwork> NetworkScenarios => ((CoreProject)owner).NetworkScenarios;

            public void SetActiveNetwork(Guid id) => ((CoreProject)owner).SetActiveNetwork(id);

            public CoreNetwork ActiveNetwork => ((CoreProject)owner).ActiveNetwork;
        }
    }
}

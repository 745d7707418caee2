using System;
using System.Collections.Generic;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // SimTraffic's window reaches its project through the network's owner (`FrameSNet().project.ActiveNetwork`,
    // `.NetworkScenarios`, `.SetActiveNetwork(guid)`) and through its BaseClass field: the owner is the CoreProject
    // the network belongs to.
    public static class BaseClassSimProjectExtensions
    {
        extension(IBaseClass owner)
        {
            public CoreNetwork ActiveNetwork => ((CoreProject)owner).ActiveNetwork;

            public List<CoreNetwork> NetworkScenarios => ((CoreProject)owner).NetworkScenarios;

            public void SetActiveNetwork(Guid id) => ((CoreProject)owner).SetActiveNetwork(id);
        }
    }
}

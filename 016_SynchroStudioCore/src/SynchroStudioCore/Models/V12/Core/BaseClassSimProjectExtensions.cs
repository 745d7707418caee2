using System;
using System.Collections.Generic;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // SimTraffic's window reaches its project through the network's owner (`FrameSNet().project.ActiveNetwork`,
    // `.NetworkScenarios`, `.SetActiveNetwork(guid)`; FileName is BaseClassProjectMapExtensions') and through its
    // BaseClass field (`FrameProject.ActiveNetwork`): the owner is the CoreProject the network belongs to.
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

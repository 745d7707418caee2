/*
 * A project whose networks are SimNetworks. New networks are created as SimNetwork and registered,
 * and choosing the active network also runs its InitializeActiveNetwork, which loads TIA future
 * volumes and backs them up.
 */
using SynchroStudioCore.Automation;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;
using System;

namespace SynchroStudioCore.SimTraffic
{
    public class SimProject: CoreProject
    {
        /// <summary>
        /// Cast of the base field; throws InvalidCastException if the active network is not a
        /// SimNetwork.
        /// </summary>
        public SimNetwork ActiveNetwork => (SimNetwork)FActiveNetwork;

        public SimProject(SynchroProjectModel synchroProjectModel) : base(synchroProjectModel, false)
        {
        }

        public override void SetActiveNetwork(Guid networkId)
        {
            base.SetActiveNetwork(networkId);
            ActiveNetwork.InitializeActiveNetwork();
        }

        public override CoreNetwork AddNewNetwork()
        {
            var newNetwork = new SimNetwork(this);
            AddNetwork(newNetwork);
            return newNetwork;
        }

        /// <summary>
        /// The map diagram type is set on the active network after LoadFile whatever result it
        /// returns, so an active network must exist once loading ends.
        /// </summary>
        public Result Load(String aFileName)
        {
            var rl = LoadFile(aFileName);
            ActiveNetwork.mMapDiagramType = eTextType.ttNone;
            
            return rl;
        }
    }
}

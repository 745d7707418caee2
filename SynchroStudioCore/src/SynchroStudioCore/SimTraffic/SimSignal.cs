/*
 * A signal for the Sim network whose checksum covers both its own data and its time plan.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.SimTraffic
{
    public class SimSignal: CoreSignal, IDisposable
    {
        public void Clear()
        {
            base.clear();
        }

        public SimSignal(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public SimSignal(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }
        
        /// <summary>
        /// Adds SimTimePlan.CheckSum to the base value; mSignalTimePlan must be set and be a
        /// SimTimePlan, or this throws.
        /// </summary>
        public override int CheckSum()
        {
            return base.CheckSum() + GetTimePlanS().CheckSum();
        }

        private SimTimePlan GetTimePlanS()
        {
            return (SimTimePlan)mSignalTimePlan;
        }
    }
}

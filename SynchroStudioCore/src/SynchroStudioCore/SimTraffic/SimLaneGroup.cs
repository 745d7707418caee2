/*
 * A lane group for the Sim network whose SetData writes volume and peak hour factor into its
 * scenario and ignores every other item.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using System;

namespace SynchroStudioCore.SimTraffic
{
    public class SimLaneGroup: CoreLaneGroup, IDisposable
    {
        public SimLaneGroup(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public SimLaneGroup(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }
        
        /// <summary>
        /// Writes only when the value differs. Values are cast to short without a range check, so
        /// unless checked arithmetic is enabled 40000 is stored as -25536. Items other than
        /// itVolume and itPhf do nothing, and the base SetData is not called.
        /// </summary>
        public override void SetData(int dat, eLGItem itm)
        {
            switch (itm)
            {
                case eLGItem.itVolume:
                    if (laneGroupScenario.mLaneGroupVolume != dat)
                    {
                        laneGroupScenario.mLaneGroupVolume = (short)dat;
                    }
                    break;
                case eLGItem.itPhf:
                    if (laneGroupScenario.mPeakHourFactor != dat)
                    {
                        laneGroupScenario.mPeakHourFactor = (short)dat;
                    }
                    break;
            }
        }
    }
}

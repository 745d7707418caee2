/*
 * Presents the node-level HCM 2010 roundabout results (maximum v/c ratio, intersection delay and
 * LOS) as text for a node form. CreateHCM2010RoundaboutStruct must run first, because the three
 * getters read HCM2010Roundabout without a null check. UpdateHCMCalcs then points the model at
 * this node and calculates its legs.
 */
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using System;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010RoundaboutNodePresenter : NodePresenter
    {
        public HCM2010_Roundabout HCM2010Roundabout;
        public HCM2010RoundaboutNodePresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {
        }

        public void CreateHCM2010RoundaboutStruct(CoreNetwork network)
        {
            HCM2010Roundabout = new HCM2010_Roundabout(network);
        }

        public override String MaxVC
        {
            // Writes are ignored, since these values come only from the model.
            set { }
            get
            {
                // Rounded half away from zero to two places and shown with exactly two decimals,
                // so 0.8467 shows as 0.85 and 1 shows as 1.00.
                return Math.Round(Convert.ToDouble(HCM2010Roundabout.mMaxVolumeToCapacityRatio), 2, MidpointRounding.AwayFromZero).ToString("F2");
            }
        }
        public override String IntDelay
        {
            set { }
            get
            {
                // Shown with one decimal place, so 12.34 shows as 12.3 and 7 shows as 7.0.
                return Math.Round(Convert.ToDouble(HCM2010Roundabout.mRoundaboutDelay), 1, MidpointRounding.AwayFromZero).ToString("F1");
            }
        }
        public override String IntLOS
        {
            set { }
            get
            {
                return HCM2010Roundabout.mRoundaboutLOS;
            }
        }

        public void UpdateHCMCalcs()
        {
            // Nothing happens when Node or the model is null. Otherwise the model is given the
            // network and NodeId before CalculateLegs runs.
            if (Node != null && HCM2010Roundabout != null)
            {
                HCM2010Roundabout.SetRoundaboutNode((CoreNetwork)Network, NodeId);
                HCM2010Roundabout.CalculateLegs();
            }
        }

    }
}

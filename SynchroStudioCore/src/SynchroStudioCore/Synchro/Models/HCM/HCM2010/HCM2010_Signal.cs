/*
 * Holds HCM 2010 signal input parameters and per-node working data. The platoon rate is not
 * computed here but handed to a new CoordinationHCM2010 object on each call.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_Signal : HCM_SignalBase
    {
        public HCM2010_SIGNAL_IN parameters = new HCM2010_SIGNAL_IN();

        public HCM2010_Signal() { }

        public override float PlatoonRate(TBaseClass hcm_node, int approachIndex, DirectionEnum dir)
        {
            // A fresh coordination object is built on each call, so this method keeps none between
            // calls.
            CoordinationHCM2010 parent = new CoordinationHCM2010();
            return parent.GetPlatoonRate(hcm_node, approachIndex, dir);
        }
    }


    public class HCM2010_SignalNodeData
    {
        public bool HCM2010_flagLanesModified { get; set; }
        public int HCM2010_approachIndexWithFakeThru { get; set; }
        /// <summary>
        /// Each array has five slots, all null until filled, and the lane group arrays below share
        /// that size.
        /// </summary>
        public TCApproach[] HCM2010_localApproaches { get; set; } = new TCApproach[5];
        public TCLaneGroup[] HCM2010_localLeftLaneGroup { get; set; } = new TCLaneGroup[5];
        public TCLaneGroup[] HCM2010_localThruLaneGroup { get; set; } = new TCLaneGroup[5];
        public TCLaneGroup[] HCM2010_localRightLaneGroup { get; set; } = new TCLaneGroup[5];
    }
}

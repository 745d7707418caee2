/*
 * Holds per-node signal data for the HCM 7th model: a lanes-modified flag, approach and lane-group
 * arrays, and an approach index.
 */
using System;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_SignalNodeData
    {
        public Boolean HCM7th_flagLanesModified { get; set; }

        /// <summary>
        /// Each array below starts with five slots, all null until assigned.
        /// </summary>
        public TCApproach[] HCM7th_localApproaches { get; set; } = new TCApproach[5];

        public TCLaneGroup[] HCM7th_localLeftLaneGroup { get; set; } = new TCLaneGroup[5];
        public TCLaneGroup[] HCM7th_localThruLaneGroup { get; set; } = new TCLaneGroup[5];
        public TCLaneGroup[] HCM7th_localRightLaneGroup { get; set; } = new TCLaneGroup[5];

        public int HCM7th_approachIndexWithFakeThru { get; set; }
    }
}

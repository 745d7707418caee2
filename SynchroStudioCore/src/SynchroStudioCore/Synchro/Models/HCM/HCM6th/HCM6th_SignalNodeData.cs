/*
 * Holds per-node working state for HCM 6th signal analysis: a modification flag, one approach
 * index, and four five-slot arrays of approaches and lane groups.
 */
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class HCM6th_SignalNodeData
    {
        public bool HCM6th_flagLanesModified { get; set; }
        public int HCM6th_approachIndexWithFakeThru { get; set; }
        /// <summary>
        /// Each array starts with five null slots until callers fill them.
        /// </summary>
        public TCApproach[] HCM6th_localApproaches { get; set; } = new TCApproach[5];
        public TCLaneGroup[] HCM6th_localLeftLaneGroup { get; set; } = new TCLaneGroup[5];
        public TCLaneGroup[] HCM6th_localThruLaneGroup { get; set; } = new TCLaneGroup[5];
        public TCLaneGroup[] HCM6th_localRightLaneGroup { get; set; } = new TCLaneGroup[5];
    }
}

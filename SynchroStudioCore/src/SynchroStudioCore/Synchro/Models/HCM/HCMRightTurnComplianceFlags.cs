/*
 * Holds a right-turn compliance result that can be left null, plus three boolean flags.
 */
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public struct HCMRightTurnComplianceFlags
    {
        public bool? isCompliant;
        public bool protFlag;
        public bool overlapFlag;
        public bool protOverlapFlag;
    }
}

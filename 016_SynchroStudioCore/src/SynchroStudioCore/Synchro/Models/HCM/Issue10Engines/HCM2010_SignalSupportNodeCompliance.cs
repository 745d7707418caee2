// Written for issue 10 (declared nowhere in the first commit): the HCM 2010 signalized node-compliance
// helpers that need no node data (right-turn compliance, lane group neighbours); the node data class of
// the 2010 edition (HCM2010_SignalNodeData, in HCM2010_Signal.cs) is not in the build yet.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_SignalSupportNodeCompliance : HCM_SignalSupportNodeComplianceBase
    {
    }
}

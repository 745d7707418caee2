/*
 * Checks whether an unsignalized node stays within the limit on free approaches, returning an
 * empty string when it does and a message otherwise.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM
{
    public class HCM_TWSCPedNodeComplianceBase
    {
        public HCM_TWSCPedNodeComplianceBase()
        {
        }
        // Returns an empty string if node is compliant.
        public String IsCurrentNodeCompliant(TCNode currentNode)
        {
            // Counts non-null approaches in slots 1 to 9 whose type is UNSIGNAL_FREE. A null node
            // is reported as not compliant, two free approaches still pass, and a third fails.
            int count = 0;
            if (currentNode == null)
            {
                return "Not compliant.";
            }
            
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null && currentNode.mApproachs[i].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
                        count++;
            }
            if (count > 2)
            {
                return "Computation is not defined for more than two FREE approaches at the intersection.";
            }
            return String.Empty;
        }
    }
}

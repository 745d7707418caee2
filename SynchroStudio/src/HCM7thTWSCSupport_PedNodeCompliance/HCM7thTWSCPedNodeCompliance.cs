/*
 * Checks whether a node can be computed, returning a message that explains why not, or an empty
 * string when it passes; a null node fails, as does any node with more than two FREE unsignalized
 * approaches.
 */
using System;
using SynchroStudio.Models.V12.Core;

namespace HCM7thTWSCSupport_PedNodeCompliance
{
    public class HCM7thTWSCPedNodeCompliance
    {
        public HCM7thTWSCPedNodeCompliance()
        {
        }

        public string IsCurrentNodeCompliant(TCNode currentNode)
        {
            if(currentNode == null)
            {
                return "Not compliant.";
            }

            int freeApproachCount = 0;
            // Only slots 1 through 9 are scanned, so slot 0 is never counted; empty slots are
            // skipped.
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    if (currentNode.mApproachs[i].approachScenario.mApproachUnsigType == TApproachScenario.ApproachUNSIGnalized.APPROACH_FREE)
                    {
                        freeApproachCount++;
                    }
                }
            }
            // Two FREE approaches still pass; a third gives the message.
            if (freeApproachCount > 2)
            {
                return "Computation is not defined for more than two FREE approaches at the intersection.";
            }

            return String.Empty;
        }
    }
}

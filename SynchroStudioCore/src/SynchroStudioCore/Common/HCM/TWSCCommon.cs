/*
 * GetApproachDirection collects, in slot order 1 to 9, the labels of approaches whose unsignalized
 * type is 0, which UNSIGNAL_TYPE_STRINGS lists first as "Free". It then picks the first or second
 * of them. Only Column1 with a count of 1 or 2 can produce a label; every other input yields an
 * empty string.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using System.Collections.Generic;

namespace SynchroStudioCore.Common.HCM
{
    public class TWSCCommon
    {
        public static string GetApproachDirection(int aApproachCount, int aColumnIndex, TCNode aNode)
        {
            string direction = string.Empty;
            List<string> freeApproachLabels = new List<string>();

            void GetAllFreeApproaches()
            {
                for (int i = 1; i <= 9; i++)
                {
                    var approach = aNode.mApproachs[i];
                    if (approach != null && approach.approachScenario.mApproachUnsigType == 0)
                        freeApproachLabels.Add(GetApproachTitle(i));
                }
            }

            if (aColumnIndex == (int)CommonConstants.TWSCPedColumnId.Column1)
            {
                GetAllFreeApproaches();
                if (aApproachCount == (int)CommonConstants.TWSCPedFreeApproachNo.FirstFreeApproach || aApproachCount == (int)CommonConstants.TWSCPedFreeApproachNo.SecondFreeApproach)
                {
                    // The count is one-based, so 2 reads freeApproachLabels[1]. With one free
                    // approach and a count of 2, this check leaves the result empty instead of
                    // throwing.
                    if (freeApproachLabels.Count > aApproachCount - 1)
                        direction = freeApproachLabels[aApproachCount - 1];
                }
            }

            return direction;
        }

        private static string GetApproachTitle(int aApprIndex)
        {
            var Index = aApprIndex;
            
            if (Index >= 1 && Index <= 9 && Index != 5) return GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[Index - 1];
            return string.Empty;
        }
    }
}

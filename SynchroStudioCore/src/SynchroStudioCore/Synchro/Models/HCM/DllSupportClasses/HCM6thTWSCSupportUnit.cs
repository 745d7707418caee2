/*
 * Binds the native TWSC_HCM6th routine HCM_TwoWayStopControl and adds static helpers for its input
 * structures and for the TCNode model. doCheckForMajorApproachZeroVolumeAndIncreaseByOne relies on
 * doGetTotalVolumeOnApproachInfo to pick out approaches with a signControl of 0, lanes and zero
 * summed volume, then sets their 'T'-marked movements to volume 1 in place. Three predicates
 * classify a TCNode lane group as left, right or thru, and GetCurrentValueToDisplay formats
 * numbers for display. Nothing is stored between calls.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses
{
    public class HCM6thTWSCSupportUnit
    {
        [DllImport(@"TWSC_HCM6th", EntryPoint = "HCM_TwoWayStopControl", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HCM_TwoWayStopControl(ref HCM6th_TWSC_IN State);

        /// <summary>
        /// Adds up the volumes of movements 0 to 7 whose recordName converts to a non-empty string;
        /// unnamed slots are skipped, so named volumes 80, 20 and 0 with an unnamed slot of 50
        /// total 100.
        /// </summary>
        public static int doGetTotalVolumeOnApproachInfo(Synchro.Models.HCM.HCM6th.Structs.HCM6thApproachInformationT aCurrentApproachInfo)
        {
            var vTempIntVol = 0;
            for (int I = 0; I <= 7; I++)
            {
                if (!String.IsNullOrEmpty(aCurrentApproachInfo.movementsAtIntersection[I].recordName.SbyteArrayToString()))
                {
                    vTempIntVol = vTempIntVol + aCurrentApproachInfo.movementsAtIntersection[I].volume;
                }
            }

            return vTempIntVol;
        }

        public static void doCheckForMajorApproachZeroVolumeAndIncreaseByOne(ref HCM6th_InStructPtrTWSC hcmInPtrTWSC)
        {
            // Approach 0 is skipped; indexes 1 to 9 are read, so approachesAtIntersection must
            // hold at least ten entries.
            for (int I = 1; I <= 9; I++)
            {
                // Evaluation stops at the first failed test, so the movement sum is only computed
                // for named approaches with signControl 0 and lanes.
                if (!String.IsNullOrEmpty(hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[I].recordName.SbyteArrayToString()) &&
                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[I].signControl == 0 &&
                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[I].numberOfLanes > 0 &&
                    doGetTotalVolumeOnApproachInfo(hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[I]) == 0)
                {
                    for (int J = 0; J <= 7; J++)
                    {
                        // Only recordName[2] is compared, so every movement name needs at least
                        // three elements; other movements keep their volume.
                        if (hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[I].movementsAtIntersection[J].recordName[2] == (byte)'T')
                        {
                            // Assigned through the wrapper's Value, so the change is visible to
                            // every holder of the same HCM6th_InStructPtrTWSC.
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[I].movementsAtIntersection[J].volume = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives false for a null node, a direction outside the LN_LEFT_TURN_2 to LN_RIGHT_TURN_2
        /// enum range, or a null approach; currentApproachId must index mApproachs. After that,
        /// LN_LEFT_TURN_2 is left, and LN_LEFT_TURN is left only when no LN_LEFT_TURN_2 group
        /// exists.
        /// </summary>
        public static bool IsCurrentLaneGroupLeftMovement(DirectionEnum currentDirection, TCNode currentNode, int currentApproachId)
        {
            if (currentNode == null)
            {
                return false;
            }

            if (currentDirection < DirectionEnum.LN_LEFT_TURN_2 || currentDirection > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return false;
            }

            if (currentNode.mApproachs[currentApproachId] == null)
            {
                return false;
            }

            if (currentDirection == DirectionEnum.LN_LEFT_TURN_2)
            {
                return true;
            }

            if (currentDirection == DirectionEnum.LN_LEFT_TURN && currentNode.mApproachs[currentApproachId].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same guards as the left check; LN_RIGHT_TURN_2 is right, and LN_RIGHT_TURN is right only
        /// without an LN_RIGHT_TURN_2 group.
        /// </summary>
        public static bool IsCurrentLaneGroupRightMovement(DirectionEnum currentDirection, TCNode currentNode, int currentApproachId)
        {
            if (currentNode == null)
            {
                return false;
            }

            if (currentDirection < DirectionEnum.LN_LEFT_TURN_2 || currentDirection > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return false;
            }

            if (currentNode.mApproachs[currentApproachId] == null)
            {
                return false;
            }

            if (currentDirection == DirectionEnum.LN_RIGHT_TURN_2)
            {
                return true;
            }

            if (currentDirection == DirectionEnum.LN_RIGHT_TURN && currentNode.mApproachs[currentApproachId].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] == null)
            {
                return true;
            }

            return false;
        }

        public static bool IsCurrentLaneGroupThruMovement(DirectionEnum currentDirection, TCNode currentNode, int currentApproachId)
        {
            if (currentNode == null)
            {
                return false;
            }

            if (currentDirection < DirectionEnum.LN_LEFT_TURN_2 || currentDirection > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return false;
            }

            if (currentNode.mApproachs[currentApproachId] == null)
            {
                return false;
            }

            // With a second left group present, LN_LEFT_TURN is treated as thru here, the reverse
            // of the left check; the right side below follows the same rule.
            if (currentDirection == DirectionEnum.LN_LEFT_TURN && currentNode.mApproachs[currentApproachId].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null)
            {
                return true;
            }

            if (currentDirection == DirectionEnum.LN_RIGHT_TURN && currentNode.mApproachs[currentApproachId].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null)
            {
                return true;
            }

            // LN_THRU holds unless one side has both its turn groups: with LN_RIGHT_TURN and
            // LN_RIGHT_TURN_2 present, the second bracket is false and the result is false.
            if (currentDirection == DirectionEnum.LN_THRU)
            {
                if ((currentNode.mApproachs[currentApproachId].lngrps[(int)DirectionEnum.LN_LEFT_TURN] == null ||
                    currentNode.mApproachs[currentApproachId].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] == null) &&
                    (currentNode.mApproachs[currentApproachId].lngrps[(int)DirectionEnum.LN_RIGHT_TURN] == null ||
                    currentNode.mApproachs[currentApproachId].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] == null))
                {
                    return true;
                }
            }

            return false;
        }

        public static string GetCurrentValueToDisplay(double input, int roundingLimit)
        {
            // input =-1 delay will be displayed as'-',
	        // if the input is 0, blank will be displayed instead of 0
            if (input == -1)
            {
                return "-";
            }
            else if (input == 0)
            {
                return string.Empty;
            }
            else
            {
                // Comparisons above are exact, so -1.0001 is rounded, not shown as '-'. Midpoints
                // go away from zero (0.5 with limit 0 gives "1", -0.5 gives "-1"); a limit outside
                // 0 to 15 makes Math.Round throw, and ToString uses the current culture.
                return Math.Round(input, roundingLimit, MidpointRounding.AwayFromZero).ToString();
            }
        }
    }
}

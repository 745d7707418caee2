/*
 * Gives row positions for a lane-group form and two static helpers that scan an approach's lngrps
 * array from the NB slot downward, using each DirectionEnum value cast to int as the index. Both
 * helpers stop at the first non-null slot they meet. One compares that slot to a given lane group,
 * and the other returns the slot's direction. The two scans stop at different lower bounds, SB and
 * EB.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views.HCM2010
{
    public class HCM2010FormUnit
    {
        public const int RowSpeedIndex = 35;
        public const int RowLaneWidthIndex = 36;

        //Bay length
        public const int RowBayIndex = 38;
        public const int RowLeadingDetectorSizeIndex = 42;

        /// <summary>
        /// Only the first non-null slot decides the result: if it holds another group, the result
        /// is false even when currentLaneGroup sits in a lower slot, and finding no non-null slot
        /// also gives false.
        /// </summary>
        public static bool IsCurrentLaneGroupRightMost(
            TCApproach currentApproach,
            TSLaneGroup currentLaneGroup)
        {
            for (DirectionEnum de = DirectionEnum.NB;
                    de >= DirectionEnum.SB; de--)
            {
                if (currentApproach.lngrps[(int)de] != null)
                {
                    if (currentApproach.lngrps[(int)de] == currentLaneGroup)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns Undefined when every slot from NB down to EB is null.
        /// </summary>
        public static DirectionEnum GetRightMostLaneGroupDirection(
           TCApproach currentApproach)
        {
            DirectionEnum direction = DirectionEnum.Undefined;
            for (DirectionEnum de = DirectionEnum.NB;
                    de >= DirectionEnum.EB; de--)
            {
                if (currentApproach.lngrps[(int)de] != null)
                {
                    direction = de;

                    return direction;
                }
            }
            return direction;
        }

    }
}

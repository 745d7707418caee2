/*
 * Static helpers that find an approach's right-most occupied lane group slot by scanning its
 * lngrps array from the Right index downward and stopping at the first non-null entry. One checks
 * whether a given lane group fills that slot; the other returns the slot's direction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

using SynchroStudio.Common.ServiceClasses;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.EditWindows;
using SynchroStudio.UserControls;
using SynchroStudio.ViewModels;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.ViewModels;
using SynchroStudioCore.ViewModels.EditWindows;

namespace SynchroStudio.Synchro.Views.HCM7TH {
    public class HCM7thFormUnit {
        public const int RowIdealIndex = 15;
        public const int RowLaneWidthInnerIndex = 3;
        public const int RowApproachWidthIndex = 17;

        public static bool IsCurrentLaneGroupRightMost(TCApproach currentApproach, TSLaneGroup currentLaneGroup) {
            // Only the first non-null slot found counting down from Right is compared, so a lane
            // group sitting in a lower slot yields false.
            for (DirectionEnum direction = DirectionEnum.Right; direction >= DirectionEnum.Left; direction--) {
                if (currentApproach.lngrps[(int)direction] != null)
                    return currentApproach.lngrps[(int)direction] == currentLaneGroup;
            }

            // Reached only when every slot from Right down to Left is null.
            return false;
        }

        public static DirectionEnum GetRightMostLaneGroupDirection(TCApproach currentApproach) {
            DirectionEnum rightMost = DirectionEnum.Invalid;
            // This scan stops at Through rather than Left, so slots below Through are never
            // checked.
            for (DirectionEnum direction = DirectionEnum.Right; direction >= DirectionEnum.Through; direction--) {
                if (currentApproach.lngrps[(int)direction] != null) {
                    rightMost = direction;
                    return rightMost;
                }
            }

            // Invalid is returned when every scanned slot is null.
            return rightMost;
        }
    }
}

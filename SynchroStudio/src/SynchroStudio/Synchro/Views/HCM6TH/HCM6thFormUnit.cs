/*
 * Answers two questions about an approach's lane groups by scanning its lngrps array from the dLTR
 * slot downward and stopping at the first non-null entry. One method reports whether that first
 * entry is a given lane group, and the other returns the direction where it sits. Both index the
 * array by the enum's integer value and change nothing, so the approach and its lngrps array must
 * be non-null and long enough to index at (int)dLTR. The class also exposes three row positions as
 * constants.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Core.Controls.BridgesAndTunnels;
using SynchroStudioCore.Models.V12.Core.Controls.Common;
using SynchroStudioCore.Models.V12.Core.Controls.Converters;
using SynchroStudioCore.Models.V12.Core.Controls.TextBlockControls;
using SynchroStudioCore.Models.V12.Core.TIMs;
using SynchroStudioCore.Models.V12.Core.TIMs.BridgesAndTunnels;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.UserPreferences;
using SynchroStudioCore.Vistro;
using static SynchroStudioCore.Common.SupportClasses.KeyTimeTrafSig;
using static SynchroStudioCore.Models.V12.Core.GemxDocProps;
using static SynchroStudioPresentation.Diagram.Shapes.MarkerShape;
using static System.Net.Mime.MediaTypeNames;
using DrawingPoint = System.Windows.Point;
using MarkerShape = SynchroStudioCore.Models.V12.Core.TIMs.MarkerShape;
using DirectionEnum = SynchroStudioCore.Common.SupportClasses.DirectionEnum;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common;
using SynchroStudioCore.Models.V12.Core.Controls.Manipulators.Keyboard;
using SynchroStudioCore.Models.V12.Core.Controls.Manipulators.LaneChannelization;
using SynchroStudioCore.Models.V12.Core.TIMs.Enums;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    public class HCM6thFormUnit
    {
        #region Properties

        #region - Row Indices -
        /// <summary>
        /// Row positions 15, 2 and 17, compiled into any caller as consts.
        /// </summary>
        public const int RowIdealIndex = 15;
        public const int RowLaneWidthInnerIndex = 2;
        public const int RowApproachWidthIndex = 17;
        #endregion

        #endregion
        #region - Methods -

        public static bool IsCurrentLaneGroupRightMost(TCApproach currentApproach, TSLaneGroup currentLaneGroup)
        {
            DirectionEnum currentDirection;
            // Counts down with the decrement operator, which C# allows on enums, and includes
            // dThrough. If dLTR's value were below dThrough's, the loop would not run and the
            // method would return false.
            for (currentDirection = DirectionEnum.dLTR; currentDirection >= DirectionEnum.dThrough; --currentDirection)
            {
                // Null slots are skipped, and the first filled slot decides the answer. For
                // example, if the dLTR slot is null and the next lower slot holds
                // currentLaneGroup, the second pass returns true.
                if (currentApproach.lngrps[(int)currentDirection] != null)
                {
                    if (currentApproach.lngrps[(int)currentDirection] == currentLaneGroup)
                        return true;
                    // The first filled slot holds a different group, so lower slots are never
                    // compared, and the result is false even if one of them matches.
                    break;
                }
            }
            return false;
        }


        public static DirectionEnum GetRightMostLaneGroupDirection(TCApproach currentApproach)
        {
            // Returned when no slot from dLTR down to dLT holds a group; this is the enum's zero
            // value.
            DirectionEnum rightMostLaneGroupDirection = default(DirectionEnum);
            DirectionEnum direction;
            // The lower bound here is dLT, not the dThrough used by IsCurrentLaneGroupRightMost,
            // so the two methods can scan different slots and need not agree.
            for (direction = DirectionEnum.dLTR; direction >= DirectionEnum.dLT; --direction)
            {

                if (currentApproach.lngrps[(int)direction] != null)
                {
                    rightMostLaneGroupDirection = direction;
                    break;
                }
            }
            return rightMostLaneGroupDirection;
        }
        #endregion
    }
}

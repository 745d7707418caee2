/*
 * Provides lane-group and main-street-orientation helpers for a signalized node. Two functions
 * scan an approach's lane-group slots from LN_RIGHT_TURN_2 down to LN_LEFT_TURN_2 and act on the
 * first occupied slot as the rightmost one. SwitchNodeMainStreetOrientation refuses to run when
 * timings are locked. It asks for confirmation when phasing is custom or when existing phases
 * would be affected, and only then tells the node to switch orientation.
 */
using System;
using GrapHelpUnit;
using SynApproachsUnit;
using System.Windows;
using ErrorLogFrm;
using SynNodeSUnit;
using SynCustMessageUnit;
using AdditionalClasses;
using SynchroStudio.Models.V12.Core;

namespace HCM7thForm
{
    public class HCM7thFormUnit
    {
        public const Int32 RowIdealIndex = 15;
        public const Int32 RowLaneWidthInnerIndex = 3;
        public const Int32 RowApproachWidthIndex = 17;

        /// <summary>
        /// Returns whether the first non-null lane group in the scan is currentLaneGroup. Later
        /// slots are never examined, so a match further left returns false. An approach with no
        /// lane groups in the range also returns false.
        /// </summary>
        public static Boolean IsCurrentLaneGroupRightMost(TCApproach currentApproach, SynApproachsUnit.TSLaneGroup currentLaneGroup)
        {
            var direction = DirectionEnum.LN_NONE;

            // Decrementing works because LN_RIGHT_TURN_2 has a higher value than LN_LEFT_TURN_2.
            // Each value is cast to Int16 to index lngrps.
            for (direction = DirectionEnum.LN_RIGHT_TURN_2; direction >= DirectionEnum.LN_LEFT_TURN_2; direction--)
            {
                if (currentApproach.lngrps[(Int16)direction] != null)
                {
                    if (currentApproach.lngrps[(Int16)direction] == currentLaneGroup)
                        return true;
                    else
                        return false;
                }
            }

            return false;

        }

        /// <summary>
        /// Uses the same scan but returns the direction of the first occupied slot, or LN_NONE when
        /// every slot in the range is null.
        /// </summary>
        public static DirectionEnum GetRightMostLaneGroupDirection(TCApproach currentApproach)
        {
            var direction = DirectionEnum.LN_NONE;
            var resultdirection = DirectionEnum.LN_NONE;

            resultdirection = DirectionEnum.LN_NONE;

            for (direction = DirectionEnum.LN_RIGHT_TURN_2; direction >= DirectionEnum.LN_LEFT_TURN_2; direction--)
            {
                if (currentApproach.lngrps[(Int16)direction] != null)
                {
                    resultdirection = direction;
                    return resultdirection;
                }
            }

            return resultdirection;
        }

        public static void SwitchNodeMainStreetOrientation(TSSignal SelectedNode, SIM_MainStreetOrientationEnum orientation)
        {
            DirectionEnum direction = DirectionEnum.LN_NONE;
            TCLaneGroup lngrp;
            Boolean willChangePhases = false;
            // A locked time plan logs an error and exits before any prompt is shown or any change
            // is made.
            if (SelectedNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
            {
                ErrorLogFrmUnit.AddError("Timing", "Timings locked, templates can't be set.");
                return;
            }
            willChangePhases = false;
            // Checks adjacent-node slots 1 through 9 and skips any slot whose adjacent node ID is
            // 0. Any lane group there with a protected or permitted phase ID above 0 at index 0
            // sets the flag that phases may change.
            for (Int32 increment = 1; increment <= 9; increment++)
            {
                if (SelectedNode.GetAdjacentNodeId(increment) != 0)
                {
                    for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_LEFT_TURN_PERM; direction++)
                    {
                        lngrp = SelectedNode.GetLG(increment, direction);
                        if (lngrp != null)
                        {
                            if (lngrp.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) > 0 || lngrp.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0) > 0)
                                willChangePhases = true;
                        }
                    }
                }
            }
            SetOf<TMsgDlgBtn> buttons;
            // Custom phasing takes precedence over the willChangePhases warning, so at most one
            // prompt appears. Custom phasing means more than one node in the time plan or a
            // non-standard sequence plan. Only a Cancel result aborts; any other result continues
            // to the switch.
            if (SelectedNode.GetTimePlan().FNodeCount > 1 || SelectedNode.GetTimePlan().timePlanScenario.SequencePlan.Contains(sSequencePlanEnum.spNonStandard))
            {
                buttons = default(SetOf<TMsgDlgBtn>);
                buttons.Add(TMsgDlgBtn.mbOK);
                buttons.Add(TMsgDlgBtn.mbCancel);
                if (SynCustMessageUnitUnit.MessageDlgAsk("This intersection has custom phasing.\nOK to apply standard template phases?", TMsgDlgType.mtWarning, buttons, 0, "Template Not Standard") == MessageBoxResult.Cancel)
                    return;
            }
            else if (willChangePhases)
            {
                buttons = default(SetOf<TMsgDlgBtn>);
                buttons.Add(TMsgDlgBtn.mbOK);
                buttons.Add(TMsgDlgBtn.mbCancel);
                if (SynCustMessageUnitUnit.MessageDlgAsk("Template Phases may change existing phases.\nOK to continue?", TMsgDlgType.mtWarning, buttons, 0, "Template Standard") == MessageBoxResult.Cancel)
                    return;
            }
            SelectedNode.SwitchMainStreetOrientation(orientation);

        }

    }
}

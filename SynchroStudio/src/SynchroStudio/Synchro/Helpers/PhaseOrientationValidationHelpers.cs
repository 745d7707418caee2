/*
 * Switches a signalized node's main-street orientation after guards and confirmation. A locked
 * timing plan logs an error and stops. Custom phasing (more than one node in the time plan, or a
 * non-standard sequence plan) prompts one warning. Otherwise a second warning appears only if some
 * lane group carries a phase. Cancel on either prompt returns without changes.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudio.Synchro.Helpers
{
    public static class PhaseOrientationValidationHelper
    {
        public static void SwitchNodeMainStreetOrientation(SynSignal @int, SIM_MainStreetOrientationEnum orientation)
        {
            var Dir = DirectionEnum.LN_NONE;
            CoreLaneGroup lg;
            bool hasLeftHandTurns = false;

            if (@int.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE,
                    CommonConstants.TIMINGS_LOCKED_TEMPLATES_MESSAGE);
                return;
            }

            hasLeftHandTurns = false;
            // Scans legs 1 through 9, skipping those whose adjacent node ID is 0, and every
            // direction from LN_U_TURN to LN_LEFT_TURN in enum order. A lane group counts when its
            // protected or permitted phase ID at index 0 is above zero.
            for (var leg = 1; leg <= 9; leg++)
            {
                if (@int.GetAdjacentNodeId(leg) != 0)
                {
                    for (Dir = DirectionEnum.LN_U_TURN; Dir <= DirectionEnum.LN_LEFT_TURN; Dir++)
                    {
                        lg = @int.GetLG(leg, Dir);
                        if (lg != null)
                        {
                            if (lg.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) > 0 ||
                                lg.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0) > 0)
                            {
                                hasLeftHandTurns = true;
                            }
                        }
                    }
                }
            }

            // The custom-phasing check takes precedence: when it applies, the lane-group scan
            // result is not consulted.
            if (@int.GetTimePlan().FNodeCount > 1 || @int.GetTimePlan().timePlanScenario.SequencePlan.Contains(sSequencePlanEnum.spNonStandard))
            {
                if (SynCustMessage.MessageDlgAsk("This intersection has custom phasing.\nOK to apply standard template phases?", TMsgDlgType.mtWarning, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "Template Not Standard") == System.Windows.MessageBoxResult.Cancel)
                {
                    return;
                }
            }
            else
            {
                if (hasLeftHandTurns)
                {
                    if (SynCustMessage.MessageDlgAsk("Template Phases may change existing phases.\nOK to continue?", TMsgDlgType.mtWarning, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "Template Standard") == System.Windows.MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
            }
            // Reached only when the plan is unlocked and any prompt shown was confirmed.
            @int.SwitchMainStreetOrientation(orientation);
        }
    }
}

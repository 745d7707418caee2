/*
 * Provides static helpers for a node: two scans over an approach's lane-group slots running from
 * the right-turn end downward, and a routine that switches a signal's main-street orientation.
 * Before switching, that routine checks the timing lock and asks the user to confirm when phasing
 * could be changed. Slots are indexed by casting DirectionEnum values to byte.
 */
using SynchroStudio.Models.V12.Core;
using SynchroStudio;
using SynApproachsUnit;
using SynNodeSUnit;
using GrapHelpUnit;
using ErrorLogFrm;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Runtime.InteropServices.ComTypes;
using IspiraRuntimeBase;
using AdditionalClasses;
using SynCustMessageUnit;

namespace HCM6thForm
{
    public class HCM6thFormUnit
    {
        public const int RowIdealIndex = 15;
        public const int RowLaneWidthInnerIndex = 2;
        public const int RowApproachWidthIndex = 17;

        /// <summary>
        /// Decides on the first non-null slot from LN_RIGHT_TURN_2 down to LN_RIGHT_TURN, returning
        /// true only if that slot holds currentLaneGroup. If every slot in that range is empty, the
        /// result is false.
        /// </summary>
        public static bool IsCurrentLaneGroupRightMost(TCApproach currentApproach, TSLaneGroup currentLaneGroup)
        {
            for (DirectionEnum i = DirectionEnum.LN_RIGHT_TURN_2; i >= DirectionEnum.LN_RIGHT_TURN; i--)
            {
                if (currentApproach.lngrps[(byte)i] != null)
                {
                    if (currentApproach.lngrps[(byte)i] == currentLaneGroup)
                        return true;
                    else
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same downward scan over a wider range ending at LN_LEFT_TURN_2 and returns the
        /// first occupied direction. If none of those slots is filled, the result is LN_NONE.
        /// </summary>
        public static DirectionEnum GetRightMostLaneGroupDirection(TCApproach currentApproach)
        {
            DirectionEnum result = DirectionEnum.LN_NONE;

            for (DirectionEnum i = DirectionEnum.LN_RIGHT_TURN_2; i >= DirectionEnum.LN_LEFT_TURN_2; i--)
            {
                if (currentApproach.lngrps[(byte)i] != null)
                {
                    result = i;
                    return result;
                }
            }

            return result;
        }

        public static void SwitchNodeMainStreetOrientation(TSSignal @int, SIM_MainStreetOrientationEnum orientation)
        {
            DirectionEnum direction = DirectionEnum.LN_NONE;
            TCLaneGroup currentLaneGroup = null;
            bool foundExistingPhasing = false;

            // A locked time plan stops the routine before any prompt, leaving only an error log
            // entry.
            if (@int.GetTimePlan().timePlanScenario.mTimePlanIsLocked == true)
            {
                ErrorLogFrmUnit.AddError("Timing", "Timings locked, templates can't be set.");
                return;
            }
            
            /* Check for phases */
            foundExistingPhasing = false;

            int i;
            // Checks adjacent-node slots 1 to 9, skipping ID 0. Phasing is flagged if any lane
            // group has a protected or permitted phase ID above 0.
            for (i = 1; i <= 9; i++)
            {
                if (@int.GetAdjacentNodeId(i) != 0)
                {
                    for (direction = DirectionEnum.LN_U_TURN; direction <=DirectionEnum.LN_RIGHT_TURN_2; direction++)
                    {
                        currentLaneGroup = @int.GetLG(i, direction);

                        if (currentLaneGroup != null)
                        {
                            if (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED) > 0 || currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED) > 0)
                                foundExistingPhasing = true;
                        }
                    }
                }
            }

            // More than one node, or a non-standard sequence plan, triggers the custom-phasing
            // prompt. The flag matters only when neither condition holds, and Cancel in either
            // dialog returns without switching.
            if ((@int.GetTimePlan().FNodeCount > 1) || @int.GetTimePlan().timePlanScenario.SequencePlan.Contains(sSequencePlanEnum.spNonStandard))

            {   
                    /* Have custom phasings.. warn the user */
                if (SynCustMessageUnitUnit.MessageDlgAsk("This intersection has custom phasing.\nOK to apply standard template phases?", 
                                    TMsgDlgType.mtWarning, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "Template Not Standard")
                    == System.Windows.MessageBoxResult.Cancel)
                    return;
            }
            else if (foundExistingPhasing == true)
            {
                /* Have phasings.. warn the user */
                if (SynCustMessageUnitUnit.MessageDlgAsk("Template Phases may change existing phases.\nOK to continue?", 
                                    TMsgDlgType.mtWarning, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "Template Standard") == System.Windows.MessageBoxResult.Cancel) 
                    return;
            }

            // Reached when no dialog was shown or the user chose OK.
            @int.SwitchMainStreetOrientation(orientation);
        }

    }
}

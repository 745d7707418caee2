namespace HCM2010Form
{
    using AdditionalClasses;
    using ErrorLogFrm;
    using GrapHelpUnit;
    using SynApproachsUnit;
    using SynchroStudio.Models.V12.Core;
    using SynMainFrm;
    using SynNetworkSUnit;
    using SynNodeSUnit;
    using SynTimePlansUnit;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using static AdditionalClasses.DelphiFunctions;
    using static CommonConstants;
    using static CommonConstants.CalculationReports;
    using static GrapHelpUnit.GrapHelpUnitUnit;
    using static SynNodeSUnit.NodeUnit;
    using static SynProjectUnit.SynProjectUnitUnit;
    using static SynTimePlansUnit.TimePlanUnit;
    using static System.Math;
    using static SynccUnit;
    using SynCustMessageUnit;
    using static SynccUnit.SynccUnitUnit;
    using SPESLib;

    public class HCM2010FormUnit
    {
        #region New function and types
        public const int RowSpeedIndex = 35;
        public const int RowLaneWidthIndex = 36;
        public const int RowBayIndex = 38;
        public const int RowLeadingDetectorSizeIndex = 42;

        /// <summary>
        /// checks if current lane group is right most lane group for sim_approach currentApproach.
        /// for this we need to check that this lane group is exists first, and all lane group to right also are not exists.
        /// if all this true - then result is true - this lane group is right most
        /// </summary>
        public static bool IsCurrentLaneGroupRightMost(TCApproach currentApproach, TSLaneGroup currentLaneGroup)
        {
            DirectionEnum dir = DirectionEnum.LN_NONE;

            // Only LN_RIGHT_TURN_2 down to LN_RIGHT_TURN are scanned, right side first. The first
            // lane group that exists decides the result. A group outside this range, or one with
            // an existing group to its right, gives false, and so does an approach with no group
            // in the range.
            for (dir = DirectionEnum.LN_RIGHT_TURN_2; dir >= DirectionEnum.LN_RIGHT_TURN; dir--)
            {
                if(currentApproach.lngrps[(int)dir] != null)
                {
                    if(currentApproach.lngrps[(int)dir] == currentLaneGroup)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// in some cases - for example for user interface - we need to know what is the 
        /// direction of most right lane group. In this case we should iterate all directions
        /// from right to left and shoud return direction of first lane group that is found.
        /// If we do not have any lane group, we return LN_NONE
        /// </summary>
        public static DirectionEnum GetRightMostLaneGroupDirection(TCApproach currentApproach)
        {
            DirectionEnum result = DirectionEnum.LN_NONE;
            DirectionEnum dir = DirectionEnum.LN_NONE;

            result = DirectionEnum.LN_NONE;
            // Scanning runs from LN_RIGHT_TURN_2 down to LN_LEFT_TURN, so higher enum values count
            // as further right, and the first hit is the right-most group.
            for (dir = DirectionEnum.LN_RIGHT_TURN_2; dir >= DirectionEnum.LN_LEFT_TURN; dir--)
            {
                if(currentApproach.lngrps[(int)dir] != null)
                {
                    result = dir;
                    return result;
                }
            }
            return result;
        }
        #endregion

        public static void SwitchNodeMainStreetOrientation(TSSignal @int, SIM_MainStreetOrientationEnum orientation)
        {
            DirectionEnum dir = DirectionEnum.LN_NONE;
            TCLaneGroup checkLaneGrp;
            var HasProtOrPermLeftTurn = false;

            // With locked timings the error is logged and the orientation stays unchanged, before
            // any prompt is shown.
            if (@int.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
            {
                ErrorLogFrmUnit.AddError("Timing", "Timings locked, templates can't be set.");
                return;
            }

            //Check is there protected or permitted left turns 
            //If there are - we need to ask from user whether 
            //to use template even if it will change phasing
            HasProtOrPermLeftTurn = false;
            for (int approach = 1; approach <= 9; approach++)
            {
                if (@int.GetAdjacentNodeId(approach) != 0)
                {
                    // Every direction from LN_U_TURN to LN_LEFT_TURN_CLEAR is checked on each
                    // connected approach. One protected or permitted phase anywhere is enough to
                    // set the flag.
                    for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_LEFT_TURN_CLEAR; dir++)
                    {
                        checkLaneGrp = @int.GetLG(approach, dir);
                        if (checkLaneGrp != null)
                        {
                            if (checkLaneGrp.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) > 0
                                    || checkLaneGrp.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0) > 0)
                            {
                                HasProtOrPermLeftTurn = true;
                            }
                        }
                    }
                }
            }

            // The custom-phasing prompt takes precedence. With more than one node in the time plan
            // or a non-standard sequence, only that prompt is shown and the flag above is not
            // consulted.
            if (@int.GetTimePlan().FNodeCount > 1 || @int.GetTimePlan().timePlanScenario.SequencePlan.Contains(sSequencePlanEnum.spNonStandard)
            )
            {
                SetOf<TMsgDlgBtn> yesNobuttons = new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel };

                if (SynCustMessageUnitUnit.MessageDlgAsk("This intersection has custom phasing.\nOK to apply standard template phases?",
                        TMsgDlgType.mtWarning, yesNobuttons, 0, "Template Not Standard") != MessageBoxResult.OK)
                {
                    return;
                }
            }
            else if (HasProtOrPermLeftTurn)
            {
                SetOf<TMsgDlgBtn> yesNobuttons = new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel };

                if (SynCustMessageUnitUnit.MessageDlgAsk("Template Phases may change existing phases.\nOK to continue?",
                        TMsgDlgType.mtWarning, yesNobuttons, 0, "Template Standard") != MessageBoxResult.OK)
                {
                    return;
                }
            }
            // Reached only when no prompt was needed or the user confirmed with OK.
            @int.SwitchMainStreetOrientation(orientation);
        }
    }
}

/*
 * Rewrites the control phase assignments of right-turn lane groups on a signalised node, judged by
 * the turn type that TCSignal.GetLaneGroupTurnType reports for each lane group. Each of the three
 * static methods scans approach slots 1 to 9 and the lane group directions from LN_LEFT_TURN_2
 * through LN_16_LANE. Each method edits mControlPhaseIds of the matching lane groups in place. Row
 * 0 and row 1 of that table are the two phase sets being moved between. The methods share no state
 * and can be called in any order, but each node must be a TCSignal or the cast throws.
 */
using AdditionalClasses;
using SynchroStudio.Models.V12.Core;

namespace HCM2010SignalSupport_NodeCompliance
{
    public class HCM2010SignalSupport_NodeComplianceUnit
    {
        //---------------------------------------------------------------------------------
        public static void ConvertProtectedPhaseOnRightMovementToPermitted(TCNode currentNode)
        {
            GrapHelpUnit.DirectionEnum the_direction = GrapHelpUnit.DirectionEnum.LN_NONE;
            if (currentNode == null) return;
            // Slot 0 of mApproachs is never visited, so only indices 1 to 9 can be changed.
            for (int i1 = 1; i1 <= 9; i1 += 1)
            {
                if (currentNode.mApproachs[i1] != null)
                {
                    the_direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;
                    // The enum is stepped through a byte, so every direction value from
                    // LN_LEFT_TURN_2 up to and including LN_16_LANE is visited.
                    for (the_direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; the_direction <= GrapHelpUnit.DirectionEnum.LN_16_LANE; the_direction = (GrapHelpUnit.DirectionEnum)((byte)the_direction + (byte)((byte)1)))
                    {
                        if (((TCSignal)currentNode).GetLaneGroupTurnType(i1, the_direction) == GrapHelpUnit.SIM_TurnTypeEnum.R_PROT_TURN_TYPE)
                        {
                            // Row 0 is copied into row 1 before row 0 is blanked; swapping these
                            // two steps would copy the blank block instead.
                            currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds.SetRow(1, currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds.GetRow(0));
                            currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds.SetRow(0, ApproachUnitUnit.BLANK_PHASE_IDS_BLOCK);
                        }
                    }
                }
            }

        }
        //---------------------------------------------------------------------------------
        public static void InsertPermittedPhaseOnOverlappedApproach(TCNode currentNode)
        {
            int the_phase = 0;
            GrapHelpUnit.DirectionEnum the_direction = GrapHelpUnit.DirectionEnum.LN_NONE;

            if (currentNode == null) return;
            for (int i1 = 1; i1 <= 9; i1 += 1)
            {
                if (currentNode.mApproachs[i1] != null)
                {
                    the_direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;
                    for (the_direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; the_direction <= GrapHelpUnit.DirectionEnum.LN_16_LANE; the_direction = (GrapHelpUnit.DirectionEnum)((byte)the_direction + (byte)((byte)1)))
                    {
                        if (((TCSignal)currentNode).GetLaneGroupTurnType(i1, the_direction) == GrapHelpUnit.SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                        {
                            // When the approach has no through lane group, continue moves on to
                            // the next direction, and this lane group is left unchanged.
                            if (currentNode.mApproachs[i1].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THROUGH] == null) continue;
                            // Only the first through phase, row 0 column 0, is used; it becomes
                            // the first entry of row 1 while row 0 of the right-turn group keeps
                            // its phases.
                            the_phase = currentNode.mApproachs[i1].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THROUGH].laneGroupScenario.mControlPhaseIds[0, 0];
                            currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[1, 0] = the_phase;

                        }
                    }
                }
            }
        }

        public static void ConvertProtectedOverlapPhaseOnRightMovementToPermittedOverlap(TCNode currentNode)
        {
            int the_phase = 0;
            GrapHelpUnit.DirectionEnum the_direction = GrapHelpUnit.DirectionEnum.LN_NONE;
            if (currentNode == null) return;
            for (int i1 = 1; i1 <= 9; i1 += 1)
            {
                if (currentNode.mApproachs[i1] != null)
                {
                    the_direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;
                    for (; the_direction <= GrapHelpUnit.DirectionEnum.LN_16_LANE; the_direction = (GrapHelpUnit.DirectionEnum)((byte)the_direction + (byte)((byte)1)))
                    {
                        if (((TCSignal)currentNode).GetLaneGroupTurnType(i1, the_direction) == GrapHelpUnit.SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE)
                        {
                            if (currentNode.mApproachs[i1].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THROUGH] == null) continue;
                            // The through phase is read before row 0 of the right-turn group is
                            // edited, and it is used both for the removal below and for row 1.
                            the_phase = currentNode.mApproachs[i1].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THROUGH].laneGroupScenario.mControlPhaseIds[0, 0];
                            // Every copy of the through phase in columns 0 to 3 of row 0 is
                            // zeroed, so duplicates are all removed.
                            for (int i2 = 0; i2 <= 3; i2 += 1)
                            {
                                if (currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, i2] == the_phase) currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, i2] = 0;
                            }

                            // Each pass shifts the row left by one only while column 0 is zero, so
                            // leading gaps close. For example {2,5,0,0} with through phase 2
                            // becomes {0,5,0,0}, then {5,0,0,0} after the first pass; later passes
                            // change nothing.
                            for (int i2 = 0; i2 <= 3; i2 += 1)
                            {
                                if (currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, 0] == 0)
                                {
                                    currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, 0] = currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, 1];
                                    currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, 1] = currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, 2];
                                    currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, 2] = currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[0, 3];
                                }
                            }

                            // Only column 0 of row 1 is written, so any other row 1 entries keep
                            // their earlier values.
                            currentNode.mApproachs[i1].lngrps[(int)the_direction].laneGroupScenario.mControlPhaseIds[1, 0] = the_phase;

                        }
                    }
                }
            }
        }
//---------------------------------------------------------------------------------
    }
}

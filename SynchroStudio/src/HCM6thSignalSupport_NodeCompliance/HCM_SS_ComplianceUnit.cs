/*
 * Rewrites the control-phase table of a signalised node's lane groups according to each lane
 * group's turn type, with one static method per turn type. Each method walks approaches 1 to 9
 * and, on each non-null approach, lane groups from LN_LEFT_TURN_2 up to enum value 6, asking the
 * node, cast to TCSignal, for the turn type. Row 0 of mControlPhaseIds holds protected phases and
 * row 1 holds permitted phases. Each method moves or copies phase numbers between these rows in
 * place on the node passed in, and the methods share no fields.
 */
using System;

using AdditionalClasses;
using SynchroStudio.Models.V12.Core;

namespace HCM6thSignalSupport_NodeCompliance
{
    public class HCM6thSignalSupport_NodeComplianceUnit
    {
        // Convert Protected Phase on the right movement to Permitted Phase on the right movement
        public static void ConvertProtectedPhaseOnRightMovementToPermitted(TCNode currentNode)
        {
            GrapHelpUnit.DirectionEnum enumApproach2 = GrapHelpUnit.DirectionEnum.LN_NONE;

            // A null node returns with nothing changed; a non-null node that is not a TCSignal
            // throws at the cast below.
            if (currentNode == null) return;

            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    // The bound is a cast integer, so which lane groups are visited depends on the
                    // enum's numeric values; lngrps is indexed by the same value.
                    for (enumApproach2 = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; enumApproach2 <= (GrapHelpUnit.DirectionEnum)6; enumApproach2++)
                    {
                        if (((TCSignal)currentNode).GetLaneGroupTurnType(i, enumApproach2) == GrapHelpUnit.SIM_TurnTypeEnum.R_PROT_TURN_TYPE)
                        {
                            // The protected row is copied into the permitted row before the next
                            // line overwrites row 0; swapping the two lines would copy the blank
                            // block into row 1.
                            currentNode.mApproachs[i].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds.SetRow<int>(1, currentNode.mApproachs[i].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds.GetRow<int>(0));
                            // Row 0 is cleared with the shared blank block, so the movement keeps
                            // its former phases only as permitted.
                            currentNode.mApproachs[i].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds.SetRow<int>(0, ApproachUnitUnit.BLANK_PHASE_IDS_BLOCK);
                        }
                    }
                }
            }
        }

        // Permitted Phase on the Overlap
        // Insert permissive phase.
        public static void InsertPermittedPhaseOnOverlappedApproach(TCNode currentNode)
        {
            // Holds the overlap phase number read from lane group 4 of the current approach.
            int nPhase = 0;
            GrapHelpUnit.DirectionEnum enumApproach2 = GrapHelpUnit.DirectionEnum.LN_NONE;

            if (currentNode == null) return;

            for (int nApprch = 1; nApprch <= 9; nApprch++)
            {
                if (currentNode.mApproachs[nApprch] != null)
                {
                    for (enumApproach2 = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; enumApproach2 <= (GrapHelpUnit.DirectionEnum)6; enumApproach2++)
                    {
                        if(((TCSignal)currentNode).GetLaneGroupTurnType(nApprch, enumApproach2) == GrapHelpUnit.SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                        {
                            // Lane group 4 supplies the overlap phase number; when it is null this
                            // lane group is skipped and left unchanged.
                            if (currentNode.mApproachs[nApprch].lngrps[4] == null) continue;

                            // right turn number(overlap phase number)
                            nPhase = currentNode.mApproachs[nApprch].lngrps[4].laneGroupScenario.mControlPhaseIds[0, 0];

                            // Only the first permitted slot is written; the rest of row 1 and all
                            // of row 0 keep their values. Example: if lane group 4's row 0 starts
                            // with phase 9, this lane group's row 1 column 0 becomes 9.
                            currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[1, 0] = nPhase;
                        }
                    }
                }
            }
        }

        // Protected+Permitted Phase on the Overlap
        public static void ConvertProtectedOverlapPhaseOnRightMovementToPermittedOverlap(TCNode currentNode)
        {
            int nPhase = 0;
            GrapHelpUnit.DirectionEnum enumApproach2 = GrapHelpUnit.DirectionEnum.LN_NONE;

            if (currentNode == null) return;

            for (int nApprch = 1; nApprch <= 9; nApprch++)
            {
                if (currentNode.mApproachs[nApprch] != null)
                {
                    for (enumApproach2 = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; enumApproach2 <= (GrapHelpUnit.DirectionEnum)6; enumApproach2++)
                    {
                        if (((TCSignal)currentNode).GetLaneGroupTurnType(nApprch, enumApproach2) == GrapHelpUnit.SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE)
                        {
                            // right turn number(overlap phase number)
                            nPhase = currentNode.mApproachs[nApprch].lngrps[4].laneGroupScenario.mControlPhaseIds[0, 0];

                            // delete the phase in protected phase
                            for (int i = 0; i <= 3; i++)
                            {
                                // Every copy of the overlap phase among the first four protected
                                // slots is zeroed, so the movement no longer carries it as
                                // protected.
                                if (currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, i] == nPhase)
                                {
                                    currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, i] = 0;
                                }
                            }

                            // Move '0' to the end of array, when '0' is inserted to the front of array.
                            for (int i = 0; i <= 3; i++)
                            {
                                // Each of the four passes shifts the row left by one only when
                                // slot 0 is zero, so leading zeros are closed up while a zero
                                // between two phases stays. With overlap phase 5, [5,7,0,0]
                                // becomes [0,7,0,0], the first pass gives [7,0,0,0] and later
                                // passes change nothing; [3,5,7,0] becomes [3,0,7,0] and is not
                                // shifted.
                                if (currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, 0] == 0)
                                {
                                    currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, 0] = currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, 1];
                                    currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, 1] = currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, 2];
                                    currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, 2] = currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, 3];
                                    currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[0, 3] = 0;
                                }
                            }

                            // permitted phase(overlap phase number)
                            currentNode.mApproachs[nApprch].lngrps[(int)enumApproach2].laneGroupScenario.mControlPhaseIds[1, 0] = nPhase;
                        }
                    }
                }
            }
        }
    }
}

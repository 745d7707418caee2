/*
 * Rewrites the control phase tables of a signal node's lane groups according to each group's turn
 * type. Each method walks approaches 1 to 9, skips null ones, and casts the node to TCSignal to
 * read the turn type for directions LN_LEFT_TURN_2 through LN_RIGHT_TURN_2. It then edits that
 * group's mControlPhaseIds in place, moving phase ids between row 0 and row 1. The three methods
 * share no state, and each returns at once on a null node.
 */
using System.Transactions;

using Newtonsoft.Json;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Common.MappedFields;

using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM
{
    public class HCM_SignalSupport_NodeComplianceUnitBase
    {
        // Converts protected phase on right movement to permitted phase.
        public static void ConvertProtectedPhaseOnRightMovementToPermitted(TCNode currentNode)
        {
            DirectionEnum m = DirectionEnum.LN_NONE;

            if (currentNode == null) return;

            // Approach slots 1 through 9 are scanned; null slots are skipped.
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    m = DirectionEnum.LN_LEFT_TURN_2;
                    // m++ steps through the enum values in order, so every direction between the
                    // two bounds is visited, including any values defined between them.
                    while (m <= DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        // The cast throws InvalidCastException if the node is not a TCSignal.
                        if (((TCSignal)currentNode).GetLaneGroupTurnType(i, m) == SIM_TurnTypeEnum.R_PROT_TURN_TYPE)
                        {
                            // Row 0 is copied into row 1 before row 0 is blanked; in the other
                            // order the original ids would be lost.
                            currentNode.mApproachs[i].lngrps[(int)m].laneGroupScenario.mControlPhaseIds.SetRow<int>(1, currentNode.mApproachs[i].lngrps[(int)m].laneGroupScenario.mControlPhaseIds.GetRow<int>(0));
                            currentNode.mApproachs[i].lngrps[(int)m].laneGroupScenario.mControlPhaseIds.SetRow<int>(0, ApproachUnitUnit.BLANK_PHASE_IDS_BLOCK);
                        }

                        m++;
                    }
                }
            }
        }

        // Inserts a permitted phase on an overlapped approach.
        public static void InsertPermittedPhaseOnOverlappedApproach(TCNode currentNode)
        {
            int phasa = 0;
            DirectionEnum m = DirectionEnum.LN_NONE;

            if (currentNode == null) return;

            for(int i=1; i<=9; i++)
            {
                if(currentNode.mApproachs[i] != null)
                {
                    m = DirectionEnum.LN_LEFT_TURN_2;
                    while (m <= DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        // The lane group at index 4 supplies the phase, and the turn type is
                        // ignored when that group is null.
                        if (((TCSignal)currentNode).GetLaneGroupTurnType(i, m) == SIM_TurnTypeEnum.R_OVER_TURN_TYPE && currentNode.mApproachs[i].lngrps[4] != null)
                        {
                            // Only the first id in row 0 of that group is used, and it overwrites
                            // just the first entry of row 1 of the current group.
                            phasa = currentNode.mApproachs[i].lngrps[4].laneGroupScenario.mControlPhaseIds[0, 0];
                            currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[1, 0] = phasa;
                        }

                        m++;
                    }
                }
            }
        }

        // Converts protected overlap on right movement to permitted overlap.
        public static void ConvertProtectedOverlapPhaseOnRightMovementToPermittedOverlap(TCNode currentNode)
        {
            int phasa = 0;
            DirectionEnum m = DirectionEnum.LN_NONE;

            if (currentNode == null) return;

            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null)
                {
                    m = DirectionEnum.LN_LEFT_TURN_2;
                    while (m <= DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        if (((TCSignal)currentNode).GetLaneGroupTurnType(i, m) == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE && currentNode.mApproachs[i].lngrps[4] != null)
                        {
                            phasa = currentNode.mApproachs[i].lngrps[4].laneGroupScenario.mControlPhaseIds[0, 0];

                            // Every occurrence of that phase among the first four entries of row 0
                            // is set to 0.
                            for (int j = 0; j <= 3; j++)
                            {
                                if (currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, j] == phasa)
                                {
                                    currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, j] = 0;
                                }
                            }

                            // Up to four passes; each pass in which the first slot is 0 shifts
                            // slots 1 to 3 one place toward slot 0. For example, [p, 6, 0, 0]
                            // becomes [0, 6, 0, 0] after the removal above and [6, 0, 0, 0] after
                            // the first pass.
                            for (int k = 0; k <= 3; k++)
                            {
                                if (currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, 0] == 0) // Move empty spaces
                                {
                                    currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, 0] = currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, 1];
                                    currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, 1] = currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, 2];
                                    currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, 2] = currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[0, 3];
                                }
                            }
                            // The removed phase is then placed as the first entry of row 1.
                            currentNode.mApproachs[i].lngrps[(int)(m)].laneGroupScenario.mControlPhaseIds[1, 0] = phasa;
                        }

                        m++;
                    }
                }
            }
        }    

    } // End of class.
} // End of namespace.

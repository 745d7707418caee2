/*
 * Rewrites the phase assignments of right-turn lane groups at a signalized node according to their
 * right-turn service type. Each public method walks approaches 1 through 9 and, on each existing
 * approach, the lane groups from LN_LEFT_TURN_2 up to direction value 6. For each, it asks the
 * node (cast to TCSignal) for the lane group's turn type and edits that lane group's two-row
 * mControlPhaseIds table in place. The methods share no state and do not call one another.
 */
using System;
using AdditionalClasses;
using Ispirer.AdditionalClasses;
using SynchroStudio.Models.V12.Core;
using static GrapHelpUnit;
using static SynchroStudio.ComputationUtility;
using static SynchroStudio.DBUnit;
using static SynchroStudio.Graphics.CommonModule;
using static SynchroStudio.Graphics.LaneGroupGraphics;
using static SynchroStudio.Graphics.SignalInputGraphics;
using static SynchroStudio.Graphics.SignalInputToolbar;
using static SynchroStudio.Graphics.StockTabToolbar;
using static SynchroStudio.LaneUnit;
using static SynchroStudio.SignalInput.SignalInputUnit;
using static SynchroStudio.Models.V12.Core.ApproachUnitUnit;

namespace HCM7thSignalSupport_NodeCompliance
{
    /// <summary>
    /// Static methods only and no fields, so each call works solely on the node it is given.
    /// </summary>
    public class HCM7thSignalSupport_NodeComplianceUnit
    {
        /// <summary>
        /// A null node returns unchanged; otherwise, once any approach exists, the node must be a
        /// TCSignal, since the cast below throws InvalidCastException for any other TCNode.
        /// </summary>
        public static void ConvertProtectedPhaseOnRightMovementToPermitted(TCNode currentNode)
        {
            DirectionEnum direction = DirectionEnum.LN_NONE;
            if (currentNode == null)
            {
                return;
            }

            // 第一步：偵測進口道服務型態
            for (Int32 approachId = 1; approachId <= 9; approachId += 1)
            {
                // 先確定 approach 識別碼存在
                if (currentNode.mApproachs[approachId] == null)   continue;

                direction = DirectionEnum.LN_LEFT_TURN_2;
                // The byte cast compares the enum's numeric value, so directions from
                // LN_LEFT_TURN_2 through value 6 inclusive are visited; direction is reset above
                // because this for header has no initializer.
                for (; (Byte)direction <= 6; direction += 1)
                {
                    // 確定是右轉保護相位
                    if (((TCSignal)currentNode).GetLaneGroupTurnType(approachId, direction) == SIM_TurnTypeEnum.R_PROT_TURN_TYPE)
                    {
                        // Row 0 is copied into row 1 before row 0 is blanked; in the other order
                        // the blank block, not the original phases, would end up in row 1.
                        currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds.SetRow(1,
                            currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds.GetRow(0));
                        currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds.SetRow(0, BLANK_PHASE_IDS_BLOCK);
                    }
                }
            }
        }

        
        // 準則4. 非保護交角插入許可相位；
        // A. 若交角為保護交角（Overlap Phase），則程式無作為；
        // B. 若交角為非保護交角（Overlap Phase）：查詢相同進口道是否有右轉保護相位、若有，則將交角插入使能時間允許相位；

        public static void InsertPermittedPhaseOnOverlappedApproach(TCNode currentNode)
        {
            Int32 overlapPhaseId = 0;
            DirectionEnum direction = DirectionEnum.LN_NONE;
            if (currentNode == null)
            {
                return;
            }

            // 第一步：偵測進口道服務型態
            for (Int32 approachId = 1; approachId <= 9; approachId += 1)
            {
                // 先確定 approach 識別碼存在
                if (currentNode.mApproachs[approachId] == null) continue;

                // For an overlap right turn, only slot [1,0] of the matched lane group is written;
                // row 0 and the other row 1 slots keep their values, so a second run rewrites the
                // same value.
                direction = DirectionEnum.LN_LEFT_TURN_2;
                for (; (Byte)direction <= 6; direction += 1)
                {
                    // 確定此時有overlap phase
                    if (((TCSignal)currentNode).GetLaneGroupTurnType(approachId, direction) == SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                    {
                        // Lane group index 4 supplies the overlap phase; when it is absent only
                        // this direction is skipped and the loop moves to the next direction.
                        if (currentNode.mApproachs[approachId].lngrps[4] == null)
                        {
                            continue;
                        }

                        // 確認有overlap phase
                        overlapPhaseId = currentNode.mApproachs[approachId].lngrps[4].laneGroupScenario.mControlPhaseIds[0, 0];
                        // 在permit split 的方向上，插入overlap phase
                        currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[1, 0] = overlapPhaseId;
                    }
                }
            }
        }
                
        /// <summary>
        /// For protected-overlap right turns, removes the overlap phase from row 0 and puts it in
        /// slot [1,0]. Example: row 0 {5, 2, 0, 0} with overlap phase 5 becomes {0, 2, 0, 0}, then
        /// {2, 0, 0, 0} after one shift, and [1,0] becomes 5.
        /// </summary>
        public static void ConvertProtectedOverlapPhaseOnRightMovementToPermittedOverlap(TCNode currentNode)
        {
            Int32 OverlapPhaseId = 0;
            DirectionEnum direction = DirectionEnum.LN_NONE;

            if (currentNode == null)
            {
                return;
            }

            // 第一步：偵測進口道服務型態
            for (Int32 approachId = 1; approachId <= 9; approachId += 1)
            {
                // 先確定 approach 識別碼存在
                if (currentNode.mApproachs[approachId] == null)  continue;

                direction = DirectionEnum.LN_LEFT_TURN_2;
                for (; (Byte)direction <= 6; direction += 1)
                {
                    // 確定是右轉保護交角相位
                    if (((TCSignal)currentNode).GetLaneGroupTurnType(approachId, direction) == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE)
                    {
                        // The phase comes from slot [0,0] of lane group index 4 on the same
                        // approach, the same source the overlap-insert method uses.
                        OverlapPhaseId = currentNode.mApproachs[approachId].lngrps[4].laneGroupScenario.mControlPhaseIds[0, 0]; // 取得overlap phase
                        // Every slot in columns 0 to 3 that equals the overlap phase is cleared to
                        // 0, so repeated copies are removed as well.
                        for (Int32 permitterId = 0; permitterId <= 3; permitterId += 1)
                        {
                            // 開放相位內有與overlap phase一致者，透過迴圈移除
                            if ( currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, permitterId] == OverlapPhaseId)
                            {
                                currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, permitterId] = 0;
                            }
                        }

                        // 排列 permitted phase 使具連續性
                        for (Int32 permitterId = 0; permitterId <= 3; permitterId += 1)
                        {
                            // A pass shifts columns 1 to 3 left only while slot 0 is zero, so four
                            // passes bring the first nonzero entry into slot 0. A zero in a later
                            // slot is not closed up: {3, 5, 4, 0} with phase 5 stays {3, 0, 4, 0}.
                            if (currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, 0] == 0)
                            {
                                // 使開放相位往原本 overlap phase 的位置遞補，維持相位之間的連續性
                                currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, 0] = currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, 1];
                                currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, 1] = currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, 2];
                                currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, 2] = currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[0, 3];
                            }
                        }

                        // Written after the row 0 cleanup and overwrites whatever [1,0] held; the
                        // other row 1 slots are untouched.
                        currentNode.mApproachs[approachId].lngrps[(Int32)direction].laneGroupScenario.mControlPhaseIds[1, 0] = OverlapPhaseId;

                    }
                }
            }
        }
    }
}

/*
 * Presents one lane group of a node's approach on a property form, translating between the
 * network's lane count and left/right sharing flags and a single combo-box index. The node is
 * looked up by NodeId in Network, the approach by ApproachId, and the lane group by Direction.
 * Each is re-read on every access, so nothing is cached between calls. LGIndexFromLanesAndShare
 * and LGLanesAndShareFromIndex are inverse encodings whose shape depends on which share neighbours
 * exist and on whether a "shared left/right" entry holds index 1. UpdateLanesAndSharingValues
 * builds the combo list from the same decoding, and the LanesAndSharing setter writes decoded
 * values back inside a network transaction.
 */
using System;
using System.Collections.ObjectModel;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioPresentation
{
    public class PropFormPresenter : ApproachPresenterBase
    {
        /// <summary>
        /// Refilled in place by UpdateLanesAndSharingValues, so anything bound to
        /// LanesAndSharingComboValues keeps the same collection instance.
        /// </summary>
        private ObservableCollection<LanesAndShareComboValue> _lanesAndSharingComboValues = new ObservableCollection<LanesAndShareComboValue>();

        public PropFormPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Null when Direction is LN_NONE or no approach is found. Otherwise this is the approach's
        /// lane group array indexed by the direction's numeric value.
        /// </summary>
        public TCLaneGroup LaneGroup
        {
            get
            {
                if (Direction != DirectionEnum.LN_NONE)
                {
                    return Approach?.lngrps[(int)Direction];
                }
                return null;
            }
        }

        public int NodeId { get; set; }

        public virtual TCNode Node
        {
            get => Network.nodes[NodeId];
            // A null node stores id 0.
            set => NodeId = value?.mNodeId ?? 0;
        }

        public TCApproach Approach => Node?.GetApproach(ApproachId);

        /// <summary>
        /// Returns the combo index for the current lane group. When Direction selects no lane
        /// group, it returns the approach's main lane count instead, or 0 when there is no
        /// approach.
        /// </summary>
        public virtual int LanesAndSharing
        {
            get
            {
                if (LaneGroup != null)
                {
                    DirectionEnum dirRightShared = DirectionEnum.LN_NONE;
                    DirectionEnum dirLeftShared = DirectionEnum.LN_NONE;
                    // GetShareDirections fills the right-share neighbour into the second argument
                    // and the left one into the third. Each side counts as shared only if that
                    // neighbour lane group has mIsSharedBySettings set.
                    Approach.GetShareDirections(Direction, ref dirRightShared, ref dirLeftShared);
                    bool leftShared = dirLeftShared != DirectionEnum.LN_NONE && Approach.lngrps[(int)dirLeftShared].mIsSharedBySettings;
                    bool rightShared = dirRightShared != DirectionEnum.LN_NONE && Approach.lngrps[(int)dirRightShared].mIsSharedBySettings;
                    return LGIndexFromLanesAndShare(LaneGroup.mLaneGroupLanesNumber, rightShared, leftShared, LaneGroup.mNoThru);
                }
                return (Approach != null) ? Node.GetLinkMainLanesNumber(ApproachId, false) : 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    bool rightShare = false;
                    bool leftShare = false;
                    DirectionEnum directionInDown = DirectionEnum.LN_NONE;
                    DirectionEnum directionInUp = DirectionEnum.LN_NONE;
                    // Changing lanes or sharing clears the node's HCM 2010, 6th and 7th
                    // user-approved volume adjustment flags and the shared-lane
                    // protected-conversion flags.
                    Node.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser = false;
                    Node.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected = false;
                    Node.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser = false;
                    Node.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected = false;
                    Node.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser = false;
                    Node.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected = false;
                    // The index is decoded before the transaction opens. The share flags are then
                    // written to the neighbouring lane groups: left share to the third-argument
                    // direction and right share to the second, the same pairing the getter reads.
                    int num = LGLanesAndShareFromIndex(value, ref rightShare, ref leftShare);
                    Network.BeginTrans(true);
                    LaneGroup.SetData(num, eLGItem.IT_LANE_GROUP_LANES);
                    Approach.GetShareDirections(Direction, ref directionInUp, ref directionInDown);
                    if (directionInDown != DirectionEnum.LN_NONE)
                    {
                        Approach.lngrps[(int)directionInDown].SetData(Convert.ToInt32(leftShare), eLGItem.IT_SHARED);
                    }
                    if (directionInUp != DirectionEnum.LN_NONE)
                    {
                        Approach.lngrps[(int)directionInUp].SetData(Convert.ToInt32(rightShare), eLGItem.IT_SHARED);
                    }
                    // Set inside the same transaction so that the no-thru flag follows the new
                    // index.
                    SetNoThruData(value);
                    Network.EndTrans(new SetOf<EFlagsEnum>());
                }
                else
                {
                    Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }
            }
        }

        public LanesAndShareComboValue LanesAndSharingComboValue
        {
            get
            {
                bool rs = false, ls = false;
                int lanesAndSharing = LanesAndSharing;
                // Decoded first so that the flags and lane count in the ordinary result mirror the
                // stored index.
                int lanesNumber = LGLanesAndShareFromIndex(lanesAndSharing, ref rs, ref ls);
                // Index 1 with no-thru set and shared L/R allowed is the special entry, not an
                // ordinary one-lane combination.
                if (LaneGroup != null && LaneGroup.mNoThru && lanesAndSharing == 1 && IsSharedLeftRightAllowed())
                {
                    return LanesAndShareComboValue.CreateSharedLeftRight();
                }
                return new LanesAndShareComboValue { Direction = this.Direction, RightShared = rs, LeftShared = ls, LanesNumber = lanesNumber };
            }
            set
            {
                // On the through group, a left-turn value selects index 1. That is the slot
                // UpdateLanesAndSharingValues fills with the shared L/R entry when it is allowed.
                if (Direction == DirectionEnum.LN_THRU && value.Direction == DirectionEnum.LN_LEFT_TURN)
                {
                    LanesAndSharing = 1;
                    return;
                }
                // Passing noThru as false keeps this branch off index 1. When shared L/R is
                // allowed, every positive lane count gains the extra offset, so 1 lane with both
                // shares and both neighbours encodes as 4 - 3 + 3 + 1 = 5.
                LanesAndSharing = LGIndexFromLanesAndShare(value.LanesNumber, value.RightShared, value.LeftShared, false);
            }
        }

        public ObservableCollection<LanesAndShareComboValue> LanesAndSharingComboValues => _lanesAndSharingComboValues;

        public int TrafficVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.laneGroupScenario.mLaneGroupVolume;
                }
                return 0;
            }
            // Setting is a no-op without a lane group, and the getter then reports 0.
            set
            {
                LaneGroup?.SetData(value, eLGItem.itVolume);
            }
        }

        /// <summary>
        /// Rebuilds the combo list so that position i holds the decoded meaning of index i. This
        /// keeps list positions aligned with LanesAndSharing indices.
        /// </summary>
        public void UpdateLanesAndSharingValues()
        {
            _lanesAndSharingComboValues.Clear();
            DirectionEnum directionInUp = DirectionEnum.LN_NONE, directionInDown = DirectionEnum.LN_NONE;
            int totalIndexes = 1;
            // Approaches above 9 get only index 0, matching the decoder, which returns zero lanes
            // for them.
            if (ApproachId <= 9)
            {
                Approach.GetShareDirections(Direction, ref directionInUp, ref directionInDown);
                if (directionInDown != DirectionEnum.LN_NONE)
                {
                    totalIndexes *= 2;
                }
                if (directionInUp != DirectionEnum.LN_NONE)
                {
                    totalIndexes *= 2;
                }

                // With both neighbours present this gives 1 + 4 * 8 = 33 entries: index 0, then
                // lane counts 1 to 8 with four share combinations each. With one neighbour it
                // gives 17 entries.
                totalIndexes = 1 + totalIndexes * 8; //When more than one of 'lanes and sharing' checkboxes is selected, number of LanesAndSharing indices is multiplied by 2. 
                // And if none - 1 more LanesAndSharing index is needed
            }
            var isSharedLeftRightAllowed = IsSharedLeftRightAllowed();
            if (isSharedLeftRightAllowed)
            {
                // Index 1 is taken by shared L/R, which shifts every other combination up by one,
                // so one more entry is needed.
                totalIndexes++;
            }

            for (int i = 0; i < totalIndexes; i++)
            {
                bool rs = false, ls = false;
                int linesAmount = LGLanesAndShareFromIndex(i, ref rs, ref ls);
                // Index 1 is replaced rather than decoded, so the special entry appears in its
                // reserved slot.
                if (isSharedLeftRightAllowed && i == 1)
                {
                    _lanesAndSharingComboValues.Add(LanesAndShareComboValue.CreateSharedLeftRight());
                }
                else
                {
                    LanesAndShareComboValue comboValue = new LanesAndShareComboValue
                    {
                        Direction = this.Direction,
                        RightShared = rs,
                        LeftShared = ls,
                        LanesNumber = linesAmount
                    };
                    _lanesAndSharingComboValues.Add(comboValue);
                }
            }

        }

        /// <summary>
        /// Encodes lanes and share flags as ln * b2 - (b2 - 1) + ls + extraIndex. b2 is 1, 2 or 4
        /// depending on how many share neighbours exist, and ls packs the right flag below the left
        /// flag. For example, with both neighbours, 2 lanes and right share only gives 8 - 3 + 1 =
        /// 6.
        /// </summary>
        public int LGIndexFromLanesAndShare(int ln, bool bRt, bool bLt, bool noThru)
        {
            DirectionEnum dirLeft = DirectionEnum.LN_NONE;
            DirectionEnum dirRight = DirectionEnum.LN_NONE;
            var ls = 0;
            int b2 = 0;
            int extraIndex = 0;
            ls = 0;
            b2 = 1;
            Approach.GetShareDirections(Direction, ref dirLeft, ref dirRight);
            // Shared L/R owns index 1. It is returned only for exactly one lane with both shares
            // and no-thru, and every other positive lane count is shifted by one.
            if (LaneGroup != null && IsSharedLeftRightAllowed())
            {
                if (ln == 1 & bRt & bLt & noThru)
                {
                    return 1;
                }
                else if (ln > 0)
                {
                    extraIndex++;
                }
            }
            if (dirRight != DirectionEnum.LN_NONE)
            {
                b2 = 2;
                if (bLt)
                {
                    ls++;
                }
            }
            if (dirLeft != DirectionEnum.LN_NONE)
            {
                b2 *= 2;
                ls *= 2;
                if (bRt)
                {
                    ls++;
                }
            }
            // Zero lanes can go negative when b2 > 1: ln = 0, b2 = 4, ls = 0 gives -3. The result
            // is therefore clamped to 0.
            var result = ln * b2 - (b2 - 1) + ls + extraIndex;
            if (result < 0)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Inverse of LGIndexFromLanesAndShare. It returns the lane count and sets the share flags,
        /// resetting both flags to false first.
        /// </summary>
        public int LGLanesAndShareFromIndex(int index, ref bool right_share, ref bool left_share)
        {
            var result = 0;
            int b = 0;
            DirectionEnum dirLeft = DirectionEnum.LN_NONE, dirRight = DirectionEnum.LN_NONE;
            right_share = false;
            left_share = false;
            b = index;
            result = 0;
            // Index 0, a missing node, an approach id above 9, or an approach with no adjacent
            // node all yield zero lanes and no sharing.
            if (index == 0)
            {
                return result;
            }
            if (Node == null)
            {
                return result;
            }
            if (ApproachId > 9)
            {
                return result;
            }
            if (Node.GetAdjacentNodeId(ApproachId) == 0)
            {
                return result;
            }
            // The second argument receives the right neighbour and the third the left, the same
            // pairing the encoder uses.
            Node.mApproachs[ApproachId].GetShareDirections(Direction, ref dirRight, ref dirLeft);
            if (LaneGroup != null && IsSharedLeftRightAllowed())
            {
                if (index == 1)
                {
                    right_share = true;
                    left_share = true;
                    return 1;
                }
                // Removes the offset added for the shared L/R slot.
                b--;
            }
            // Shifts to zero-based, then takes bit 0 for right sharing and the next bit for left,
            // each only if that neighbour exists. Example with both neighbours and index 6: b = 5,
            // right = true, b = 2, left = false, b = 1, giving 2 lanes.
            b--;
            if (dirRight != DirectionEnum.LN_NONE)
            {
                right_share = (b & 1) == 1;
                b /= 2;
            }
            if (dirLeft != DirectionEnum.LN_NONE)
            {
                left_share = (b & 1) == 1;
                b /= 2;
            }
            result = 1 + b;
            return result;
        }

        public override void UpdateAllDynamicComboValues()
        {
            UpdateLanesAndSharingValues();
        }

        /// <summary>
        /// Only the shared L/R index marks the lane group no-thru and clears its volume; any other
        /// index clears no-thru. LaneGroup must be non-null.
        /// </summary>
        public void SetNoThruData(int lanesAndShareIndex)
        {
            if (lanesAndShareIndex == 1 && IsSharedLeftRightAllowed()) // "Shared L/R" lanes group
            {
                LaneGroup.SetData(1, eLGItem.itNoThru);
                if (TrafficVolume != 0)
                {
                    TrafficVolume = 0;
                }
            }
            else
            {
                LaneGroup.SetData(0, eLGItem.itNoThru);
            }
        }

        /// <summary>
        /// Shared L/R is offered only on the through group of an unsignalised node that has share
        /// neighbours on both sides.
        /// </summary>
        private bool IsSharedLeftRightAllowed()
        {
            DirectionEnum dirLeft = DirectionEnum.LN_NONE;
            DirectionEnum dirRight = DirectionEnum.LN_NONE;
            if (Approach == null) return false;
            Approach.GetShareDirections(Direction, ref dirLeft, ref dirRight);
            var unsigNode = Node as TCUnsig;
            // The later condition is joined with &&, so unsigNode is never dereferenced when the
            // node is not a TCUnsig. That condition also requires a two-way north-south or
            // east-west type, or a stop-controlled approach.
            bool res = unsigNode != null && Direction == DirectionEnum.LN_THRU && dirLeft != DirectionEnum.LN_NONE && dirRight != DirectionEnum.LN_NONE;
            // 24.09.2018 added unsOutPho (unsigned, one way street)
            res = res && (unsigNode.UNS_IntType == eUnsigType.u2WayNS || unsigNode.UNS_IntType == eUnsigType.u2WayEW || Approach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP);
            return res;
        }
    }
}

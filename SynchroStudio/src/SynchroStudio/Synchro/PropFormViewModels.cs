/*
 * Lets a property form edit a lane group's lane count and whether it shares lanes with
 * neighbouring lane groups, using one integer index that a combo box can bind to.
 * PropFormViewModel finds its lane group in Approach.lngrps using Direction.
 * LGIndexFromLanesAndShare packs a lane count and two sharing flags into an index, and
 * LGLanesAndShareFromIndex unpacks it. UpdateLanesAndSharingValues builds the combo list by
 * unpacking every valid index. LanesAndSharingComboValue exposes the current index as an item that
 * compares equal to the matching list entry.
 */
using System.Collections.ObjectModel;

using SynchroStudio.Models.V12.Core;
using SynchroStudio;

using AdditionalClasses;
using System.ComponentModel;
using System;

namespace SynchroStudio.Synchro
{
    /// <summary>
    /// One combo entry. Equals compares all four fields, including Direction. GetHashCode is built
    /// from those same fields, so equal values always hash alike.
    /// </summary>
    public struct LanesAndShareComboValue
    {
        public int LanesNumber { get; set; }
        public bool RightShared { get; set; }
        public bool LeftShared { get; set; }
        public GrapHelpUnit.DirectionEnum Direction { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is LanesAndShareComboValue lacValue)
            {
                return Direction == lacValue.Direction &&
                       LanesNumber == lacValue.LanesNumber &&
                       RightShared == lacValue.RightShared &&
                       LeftShared == lacValue.LeftShared;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return (byte)Direction ^ LanesNumber ^ (RightShared ? 1 : 0) ^ (LeftShared ? 1 : 0);
        }
    }


    public class ComboBoxStringItem
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }


    public class PropFormViewModel : PropFormViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Computed again on every access. A Direction of 0 (LN_NONE) gives null, and every member
        /// below treats that as having no lane group.
        /// </summary>
        public TCLaneGroup LaneGroup => (int)Direction == 0 ? null : Approach.lngrps[(byte)Direction];
        public GrapHelpUnit.DirectionEnum Direction { get; set; }
        public string DirectionLabel { get; set; }
        public int MovementGlyphId { get; set; }

        public virtual int LanesAndSharing
        {
            get
            {
                // The first share direction returned by GetShareDirections supplies the
                // right-shared flag, and the second supplies the left-shared flag. That
                // direction's lane group must have mIsSharedBySettings set.
                if (LaneGroup != null)
                {
                    GrapHelpUnit.DirectionEnum sharedDirIdx1 = GrapHelpUnit.DirectionEnum.LN_NONE;
                    GrapHelpUnit.DirectionEnum sharedDirIdx2 = GrapHelpUnit.DirectionEnum.LN_NONE;
                    Approach.GetShareDirections(Direction, ref sharedDirIdx1, ref sharedDirIdx2);

                    bool leftShared = (int)sharedDirIdx2 == 0 ? false : Approach.lngrps[(byte)sharedDirIdx2].mIsSharedBySettings;
                    bool rightShared = (int)sharedDirIdx1 == 0 ? false : Approach.lngrps[(byte)sharedDirIdx1].mIsSharedBySettings;

                    return LGIndexFromLanesAndShare(LaneGroup.mLaneGroupLanesNumber, rightShared, leftShared);
                }
                else if (Approach != null)
                {
                    // With no lane group, the index comes straight from the node's main lane count
                    // for this approach. The setter below writes value + 1.
                    return Node.GetLinkMainLanesNumber(ApproachId, false);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (LaneGroup != null)
                {
                    bool bRt = false;
                    bool bLt = false;
                    GrapHelpUnit.DirectionEnum left_idx = GrapHelpUnit.DirectionEnum.LN_NONE;
                    GrapHelpUnit.DirectionEnum right_idx = GrapHelpUnit.DirectionEnum.LN_NONE;

                    // All six HCM approval and conversion flags are cleared before any lane data
                    // changes.
                    Node.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser = false;
                    Node.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected = false;
                    Node.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser = false;
                    Node.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected = false;
                    Node.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser = false;
                    Node.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected = false;
                    var n = LGLanesAndShareFromIndex(value, ref bRt, ref bLt);

                    // The lane count and both neighbours' sharing flags are written inside a
                    // single transaction. Convert.ToInt32 stores each flag as 1 or 0.
                    Project.BeginTrans(true);
                    LaneGroup.SetData(n, eLGItem.IT_LANE_GROUP_LANES);
                    Approach.GetShareDirections(Direction, ref left_idx, ref right_idx);
                    // right_idx comes from the second out parameter, so it receives bLt. The first
                    // out parameter receives bRt, which matches how the getter reads them.
                    if ((int)right_idx != 0)
                        Approach.lngrps[(byte)right_idx].SetData(Convert.ToInt32(bLt), eLGItem.IT_SHARED);
                    if ((int)left_idx != 0)
                        Approach.lngrps[(byte)left_idx].SetData(Convert.ToInt32(bRt), eLGItem.IT_SHARED);
                    Project.EndTrans();
                }
                else
                {
                    Approach.SetData(value + 1, eAprItem.IT_TRAVEL_LANES);
                }

                NotifyPropertyChanged();
            }
        }

        public LanesAndShareComboValue LanesAndSharingComboValue
        {
            get
            {
                bool rightShared = false;
                bool leftShared = false;
                // The getter decodes the current index, and the setter encodes it again. A
                // selected item therefore equals the list entry at the same index.
                var numLanes = LGLanesAndShareFromIndex(LanesAndSharing, ref rightShared, ref leftShared);
                return new LanesAndShareComboValue
                {
                    Direction = Direction,
                    RightShared = rightShared,
                    LeftShared = leftShared,
                    LanesNumber = numLanes
                };
            }
            set
            {
                LanesAndSharing = LGIndexFromLanesAndShare(value.LanesNumber, value.RightShared, value.LeftShared);
            }
        }

        private ObservableCollection<LanesAndShareComboValue> _lanesAndSharingComboValues = new ObservableCollection<LanesAndShareComboValue>();
        public ObservableCollection<LanesAndShareComboValue> LanesAndSharingComboValues
        {
            get
            {
                return _lanesAndSharingComboValues;
            }
        }

        public int TrafficVolume
        {
            get
            {
                // Reads 0 when there is no lane group. In that case the setter ignores the value
                // and raises no notification.
                return LaneGroup != null ? LaneGroup.laneGroupScenario.mLaneGroupVolume : 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itVolume);
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 更新车道组双向选择
        /// </summary>
        public void UpdateLanesAndSharingValues()
        {
            GrapHelpUnit.DirectionEnum left_dir = GrapHelpUnit.DirectionEnum.LN_NONE;
            GrapHelpUnit.DirectionEnum right_dir = GrapHelpUnit.DirectionEnum.LN_NONE;
            // The list holds 1 + 8 × 2^k entries, where k counts the non-empty share directions.
            // For example, k = 2 gives 33 entries: index 0 means no lanes, and indexes 1 to 32
            // cover 1 to 8 lanes with four sharing combinations each. When ApproachId is above 9,
            // only index 0 is listed.
            _lanesAndSharingComboValues.Clear();
            var maxLanesCount = 1;
            if (ApproachId <= 9)
            {
                Approach.GetShareDirections(Direction, ref left_dir, ref right_dir);
                if ((int)right_dir != 0)
                    maxLanesCount = maxLanesCount * 2;
                if ((int)left_dir != 0)
                    maxLanesCount = maxLanesCount * 2;
                maxLanesCount = 1 + maxLanesCount * 8;
            }

            for (int i = 0; i < maxLanesCount; i++)
            {
                bool rightShared = false;
                bool leftShared = false;
                var numLanes = LGLanesAndShareFromIndex(i, ref rightShared, ref leftShared);
                _lanesAndSharingComboValues.Add(new LanesAndShareComboValue { Direction = Direction, RightShared = rightShared, LeftShared = leftShared, LanesNumber = numLanes });
            }
        }

        /// <summary>
        /// 将车道条数、共享信息转换为列表索引值
        /// </summary>
        public int LGIndexFromLanesAndShare(int ln, bool bRt, bool bLt)
        {
            GrapHelpUnit.DirectionEnum left_dir = GrapHelpUnit.DirectionEnum.LN_NONE;
            GrapHelpUnit.DirectionEnum right_dir = GrapHelpUnit.DirectionEnum.LN_NONE;

            int index = 0;
            int mul = 0;
            index = 0;
            mul = 1;
            // mul doubles for each share direction that exists, and each flag becomes one bit of
            // index. The left flag is the higher bit when both directions exist. Example with both
            // directions: ln = 2, bRt = true, bLt = false gives mul = 4 and index = 1, so the
            // result is 8 − 3 + 1 = 6.
            Approach.GetShareDirections(Direction, ref right_dir, ref left_dir);
            if ((int)left_dir != 0)
            {
                mul = 2;
                if (bLt)
                {
                    index++;
                }
            }
            if ((int)right_dir != 0)
            {
                mul = mul * 2;
                index = index * 2;
                if (bRt)
                {
                    index++;
                }

            }
            ln = (ln * mul) - (mul - 1) + index;
            // When ln is 0, the formula can go negative (for example 0 − 3 + 1). Clamping to 0
            // sends every zero-lane choice to index 0.
            if (ln < 0) ln = 0;
            return ln;
        }

        /// <summary>
        /// 将车道组中选择索引值转换为左右车道共享及车道数
        /// </summary>
        public int LGLanesAndShareFromIndex(int index, ref bool right_share, ref bool left_share)
        {
            int order = 0;
            int nReminder = 0;
            GrapHelpUnit.DirectionEnum left_dir = GrapHelpUnit.DirectionEnum.LN_NONE;
            GrapHelpUnit.DirectionEnum right_dir = GrapHelpUnit.DirectionEnum.LN_NONE;

            right_share = false;
            left_share = false;
            nReminder = index;
            order = 0;

            // Index 0 always decodes to zero lanes with both flags false. The missing-node,
            // high-ApproachId and no-adjacent-node cases also decode to 0.
            if (index == 0)
                return order;
            if (Node == null)
                return order;
            // Index 1 is the first one-lane entry, so one is subtracted before reading the sharing
            // bits.
            nReminder--;
            if (ApproachId > 9)
                return order;
            if (Node.GetAdjacentNodeId(ApproachId) == 0)
                return order;
            Node.mApproachs[ApproachId].GetShareDirections(Direction, ref right_dir, ref left_dir);
            if ((int)right_dir != 0)
            {
                // Bits are read low-first, right then left, reversing the encoder. Example with
                // both directions: 6 becomes 5 after the subtraction; the right flag is 5 & 1 = 1,
                // leaving 2; the left flag is 2 & 1 = 0, leaving 1; so the result is 2 lanes.
                right_share = (nReminder & 1) == 1;
                nReminder /= 2;
            }
            if ((int)left_dir != 0)
            {
                left_share = (nReminder & 1) == 1;
                nReminder /= 2;
            }

            order = 1 + nReminder;
            return order;
        }

        public virtual void UpdateAllDynamicComboValues()
        {
            // Virtual so that subclasses can refresh further combo lists. The base version
            // rebuilds only the lanes-and-sharing list.
            UpdateLanesAndSharingValues();
        }


    }

    public class PropFormGroupViewModel : PropFormViewModelBase, INotifyPropertyChanged
    {

    }
}

/*
 * Exposes one lane direction's approach, lane group and node settings to a property form. Getters
 * read model fields directly. Setters send the value through SetData or SetNodeData, keyed by an
 * item enum, and then raise a change with an empty property name. Values that need a lane group
 * return 0, false or an empty Overridable when LaneGroup is null, and their setters then do
 * nothing. Several values apply only to the approach's prime or rightmost direction and read as
 * off for every other direction.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using SynchroStudioCore.Synchro.DataModels.TIA;

namespace SynchroStudioPresentation
{
    public class LanePresenter : PropFormPresenter
    {
        public LanePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        #region Properties

        public Int32 ApproachSpeed
        {
            get => Approach.approachScenario.mApproachSpeed;
            set
            {
                // Writes go through SetData rather than straight to approachScenario, so the
                // approach handles the update itself.
                Approach.SetData(value, eAprItem.itSpeed);

                NotifyPropertyChanged(string.Empty);
            }
        }

        public Overridable TravelTime
        {
            get => Approach.approachScenario.FTravelTime;
            set
            {
                // Only mDataAndFlag is passed, which carries both the value and its override flag
                // as a single integer.
                Approach.SetData(value.mDataAndFlag, eAprItem.itTravelTime);
                NotifyPropertyChanged(string.Empty);
            }
        }

        public Overridable InputApproachLinkDistance
        {
            get => Approach.mInputApproachLinkDistance;
            set
            {
                Approach.SetData(value.mDataAndFlag, eAprItem.itDistance);
                NotifyPropertyChanged(string.Empty);
            }
        }

        public Int32 Grade
        {
            get => Approach.mGrade;
            set
            {
                Approach.SetData(value, eAprItem.itGrade);
                NotifyPropertyChanged(string.Empty);
            }
        }

        public String Propogate
        {
            // ApproachId is one-based here, so approach 1 reads label index 0 and an ApproachId of
            // 0 throws IndexOutOfRangeException.
            get => GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];
            set { }
        }

        public Int32 FutureVolume
        {
            // Read-only in effect; the empty setter discards writes.
            get => LaneGroup == null ? 0 : SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
            set
            {

            }
        }

        public Overridable IdealSatFlow
        {
            get
            {
                if (LaneGroup != null)
                {
                    var val = LaneGroup.laneGroupScenario.mIdealSatFlow;
                    // A value that differs from the network base saturation flow goes through
                    // OverrideData. For example, with a base of 1900 and a lane group value of
                    // 1800, OverrideData(1800) is returned; a value of 1900 is wrapped unchanged.
                    if (val != ((TCNetwork) Network).networkScenario.mBaseSaturationFlowRate) return GrapHelpUnitUnit.OverrideData(val);
                    else return new Overridable { mDataAndFlag = val };
                }

                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    // OverridableToInt converts the value and its flag back into the lane group's
                    // integer form.
                    LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt( value ), eLGItem.itIdealFlow);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Int32 LaneWidth
        {
            get => LaneGroup == null ? 0 : LaneGroup.mLaneWidth;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itLaneWidth);
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }

        public Int32 StorageLength
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Storage lengths are kept per approach: index 0 is left-side storage and
                    // index 1 is right-side storage. Other storage types read as 0.
                    switch (Approach.StorageType(Direction))
                    {
                        case SIM_StorageType.STORAGE_LEFT: return Approach.mStorageLength[0];
                        case SIM_StorageType.STORAGE_RIGHT: return Approach.mStorageLength[1];
                    }
                }

                return 0;
            }
            set
            {
                // Unlike the getter, the setter picks its slot from the direction alone and has no
                // lane group check, so any direction other than a right turn writes the left
                // storage length.
                if (Direction == DirectionEnum.LN_RIGHT_TURN)
                {
                    Approach.SetData(value, eAprItem.itStorageLengthRt);
                }
                else
                {
                    Approach.SetData(value, eAprItem.itStorageLength);
                }

                NotifyPropertyChanged(String.Empty);
            }
        }

        public Overridable StorageLanes
        {
            get
            {
                // Storage lanes show only while StorageLength is above zero, so clearing the
                // length also empties this field.
                if (LaneGroup != null && StorageLength > 0)
                {
                    switch (Approach.StorageType(Direction))
                    {
                        case SIM_StorageType.STORAGE_LEFT: return GrapHelpUnitUnit.IntToOverridable(Approach.mFStorageLanes[0]);
                        case SIM_StorageType.STORAGE_RIGHT: return GrapHelpUnitUnit.IntToOverridable(Approach.mFStorageLanes[1]);
                    }
                }

                return new Overridable();
            }
            set
            {
                // Follows the same direction rule as the StorageLength setter: right turn selects
                // the right-side item, and every other direction selects the left-side item.
                if (Direction == DirectionEnum.LN_RIGHT_TURN)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itStorageLanesRt);
                }
                else
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itStorageLanes);
                }

                NotifyPropertyChanged(String.Empty);
            }
        }

        public Boolean RTOR
        {
            get
            {
                if (LaneGroup != null)
                {
                    // Because && binds looser than the pattern, this needs both a matching
                    // direction and PossibleTurnOnRed. The stored flag means no RTOR, so it is
                    // inverted for display.
                    if (Direction is >= DirectionEnum.LN_RIGHT_TURN or <= DirectionEnum.LN_LEFT_TURN && LaneGroup.PossibleTurnOnRed()) return !LaneGroup.mNoRTOR;
                }

                return false;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // Convert.ToInt32 turns true into 1 and false into 0.
                    LaneGroup.SetData(Convert.ToInt32( value ), eLGItem.itRTOR);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Overridable LaneUtilFactorOv
        {
            get => LaneGroup == null ? new() : GrapHelpUnitUnit.IntToOverridable(LaneGroup.mLaneUtilFactorOv);
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itLaneUtil);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Overridable RProt
        {
            // A lane group with zero lanes also reads as an empty Overridable, but the setter
            // still writes when the lane group exists.
            get => LaneGroup == null || (LaneGroup.mLaneGroupLanesNumber <= 0) ? new() : GrapHelpUnitUnit.IntToOverridable(LaneGroup.mFfRT1000);
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itProtRT);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Overridable LProt
        {
            // Slot 0 of mFfLT1000 is shown here as the protected left factor, and LPerm below
            // reads slot 1.
            get => LaneGroup == null || (LaneGroup.mLaneGroupLanesNumber <= 0) ? new() : GrapHelpUnitUnit.IntToOverridable(LaneGroup.mFfLT1000[0]);
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itProtLT);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Overridable SatFlowRateProt
        {
            get => LaneGroup == null || (LaneGroup.mLaneGroupLanesNumber <= 0) ? new() : LaneGroup.laneGroupScenario.FSatFlowRateProt;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itProtSat);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Overridable LPerm
        {
            get => LaneGroup == null || (LaneGroup.mLaneGroupLanesNumber <= 0) ? new() : GrapHelpUnitUnit.IntToOverridable(LaneGroup.mFfLT1000[1]);
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itPermLT);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Int32 RPB
        {
            get
            {
                // FRPB is shown scaled by 1000 with banker's rounding, so a product of exactly 2.5
                // rounds to 2 and 3.5 rounds to 4. The empty setter makes the value read-only.
                return LaneGroup == null || (LaneGroup.mLaneGroupLanesNumber <= 0)
                    ? 0
                    : (Int32)Math.Round(LaneGroup.FRPB * 1000d, MidpointRounding.ToEven);
            }
            set { }
        }

        public Int32 LPB
        {
            get
            {
                return LaneGroup == null || (LaneGroup.mLaneGroupLanesNumber <= 0)
                                                  ? 0
                                                  : (Int32)Math.Round(LaneGroup.FLPB * 1000d, MidpointRounding.ToEven);
            }
            set { }
        }

        public Overridable SatFlowRatePerm
        {
            get => LaneGroup == null || (LaneGroup.mLaneGroupLanesNumber <= 0) ? new() : LaneGroup.laneGroupScenario.FSatFlowRatePerm;
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itPermSat);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Overridable SatFlowRateRTOR
        {
            get => LaneGroup == null || (LaneGroup.mLaneGroupLanesNumber <= 0) ? new() : GrapHelpUnitUnit.IntToOverridable(LaneGroup.mSatFlowRateRTOR);
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itRTORSat);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Boolean Area
        {
            // Reads true only on the prime direction, but the setter writes the node-wide CBD
            // flag, so changing it from any lane direction affects the whole node.
            get => LaneGroup != null && Approach.FindPrimeDirection() == Direction && Node.bCBD;
            set
            {
                if (LaneGroup != null)
                {
                    Node.SetNodeData(Convert.ToInt32(value), SIM_DataTypeEnum.itCBD);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Boolean LinkIsHidden
        {
            get => LaneGroup != null && Approach.FindPrimeDirection() == Direction && Approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_LINK);
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(Convert.ToInt32(value), eAprItem.itLinkIsHidden);
                    // The flag is mirrored to the reverse approach when one exists, so both
                    // directions of the link agree.
                    var app = Approach.ReverseApp();
                    app?.SetData(Convert.ToInt32(value), eAprItem.itLinkIsHidden);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Boolean HideNameInTitle
        {
            get => LaneGroup != null && Approach.FindPrimeDirection() == Direction && Approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_STREET_NAME);
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(Convert.ToInt32(value), eAprItem.itHideNameInTitle);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Int32 Channelized
        {
            get
            {
                if (LaneGroup != null && Approach.FindRightestDirection() == Direction)
                {
                    // On an unsignalized node with no controller type, any channel type above
                    // RT_CHANNELIZED_FREE reads as RT_CHANNELIZED_FREE. The stored value itself is
                    // left unchanged.
                    if (Node is TCUnsig && Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.NONE_CONTROLLER_TYPE && Approach.mRightChannelType > Convert.ToByte( GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                    {
                        return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
                    }
                    else
                    {
                        return Approach.mRightChannelType;
                    }
                }

                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(value, eAprItem.itChannel);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Int32 TurnRadius
        {
            // Radius and added lanes apply only to the rightmost direction of an approach that has
            // a right channel; otherwise they read 0.
            get => LaneGroup != null && Approach.FindRightestDirection() == Direction && Approach.HasRightChannel() ? Approach.RightRadius : 0;
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(value, eAprItem.itCurbRadius);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public Int32 AddLanes
        {
            get => LaneGroup != null && Approach.FindRightestDirection() == Direction && Approach.HasRightChannel() ? Approach.mRightTurnAddedLanesNumber : 0;
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(value, eAprItem.itAddLane);
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        public String StreetName
        {
            // Looks the approach up by ApproachId on the node instead of using Approach.
            get => Node.GetApproach(ApproachId).mApproachName;
            set
            {
                // When NotAllowedForLightStatus returns true, the name is not changed and no
                // change is raised.
                if (!NetworkUnitUnit.NotAllowedForLightStatus())
                {
                    ((TCNetwork) Network).BeginTrans(true);
                    // Both the node and the approach's source node are saved for undo before any
                    // edit, so undo restores the names on both ends.
                    Node.SaveForUndo();
                    ((TCNetwork) Network).NetNode(Approach.mAppSourceNodeId).SaveForUndo();

                    Approach.mApproachName = value;

                    // Both nodes are marked with dirMapView so that the map redraws the name at
                    // each end of the link.
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirMapView });

                    var app = Approach.ReverseApp();
                    if (app != null)
                    {
                        app.mApproachName = value;
                    }

                    ((TCNetwork) Network).NetNode(Approach.mAppSourceNodeId).AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirMapView });
                    ((TCNetwork) Network).EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged(String.Empty);
                }
            }
        }

        #endregion
    }
}

/*
 * Presents lane and lane-group settings as bindable properties for a property form. Getters read
 * the current Approach, LaneGroup or Node state. Setters hand the new value to SetData or
 * SetNodeData, keyed by an item enum, and then call NotifyPropertyChanged. Where a property
 * depends on LaneGroup, a null LaneGroup makes the getter return 0, false or a fresh
 * SIM_Overridable, and in most of those properties the setter does nothing. Several values are
 * reported only when Direction matches the approach's prime or rightest direction, so the same
 * field reads as empty on other lanes. Properties with an empty setter ignore writes from the
 * form.
 */
using AdditionalClasses;
using DevExpress.Xpf.Core;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using SynTIAIntegrationDM;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SynPropLaneFrm
{
    /// <summary>
    /// Depends on these base-class members: Approach, LaneGroup, Node, Direction, ApproachId and
    /// Project. No value is cached here, so each get reads the model again.
    /// </summary>
    public class PropLaneViewModel : PropFormViewModel
    {
        public int ApproachSpeed
        {
            get => Approach.approachScenario.mApproachSpeed;
            set
            {
                // The write goes through SetData with the itSpeed key instead of assigning the
                // scenario field that the getter reads.
                Approach.SetData(value, eAprItem.itSpeed);
                NotifyPropertyChanged();
            }
        }

        public SIM_Overridable TravelTime
        {
            get => Approach.approachScenario.FTravelTime;
            set
            {
                // Only the packed mDataAndFlag integer is passed on, while the getter returns the
                // approach scenario's whole SIM_Overridable.
                Approach.SetData(value.mDataAndFlag, eAprItem.itTravelTime);
                NotifyPropertyChanged();
            }
        }

        public SIM_Overridable InputApproachLinkDistance
        {
            get => Approach.mInputApproachLinkDistance;
            set
            {
                Approach.SetData(value.mDataAndFlag, eAprItem.itDistance);
                NotifyPropertyChanged();
            }
        }

        public int Grade
        {
            get => Approach.mGrade;
            set
            {
                Approach.SetData(value, eAprItem.itGrade);
                NotifyPropertyChanged();
            }
        }

        public string Propogate
        {
            // ApproachId is treated as one-based, so ApproachId 1 reads element 0 of
            // APPROACH_WORLD_POINT_LABELS.
            get => GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[ApproachId - 1];

            // The setter is empty, so the form cannot change this value and it always reflects the
            // label lookup.
            set
            {
            }
        }

        public int FutureVolume
        {
            get
            {
                if (LaneGroup != null)
                {
                    // The value comes from the integration unit for the current lane group, and
                    // the form shows 0 when there is none.
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                }
                return 0;
            }
            set
            {
            }
        }

        public SIM_Overridable IdealSatFlow
        {
            get
            {
                if (LaneGroup != null)
                {
                    // A value that differs from the network's base saturation flow rate is
                    // returned through OverrideData, and an equal value is wrapped as-is. For
                    // example, with a base of 1900, a lane group at 1900 gives the plain value and
                    // one at 1800 gives OverrideData(1800).
                    if (LaneGroup.laneGroupScenario.mIdealSatFlow != Project.ActiveNetwork.networkScenario.mBaseSaturationFlowRate)
                    {
                        return GrapHelpUnitUnit.OverrideData(LaneGroup.laneGroupScenario.mIdealSatFlow);
                    }

                    return new SIM_Overridable() { mDataAndFlag = LaneGroup.laneGroupScenario.mIdealSatFlow };
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    // OverridableToInt turns the form's overridable back into the integer that
                    // SetData expects for itIdealFlow.
                    LaneGroup.SetData(GrapHelpUnitUnit.OverridableToInt(value), eLGItem.itIdealFlow);
                    NotifyPropertyChanged();
                }
            }
        }

        public int LaneWidth
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.mLaneWidth;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itLaneWidth);
                    NotifyPropertyChanged();
                }
            }
        }

        public int StorageLength
        {
            get
            {
                if (LaneGroup != null)
                {
                    // StorageType for the current direction selects the slot: left storage reads
                    // index 0 and right storage reads index 1. Any other storage type falls
                    // through to 0.
                    switch (Approach.StorageType(Direction))
                    {
                        case SIM_StorageType.STORAGE_LEFT:
                            return Approach.mStorageLength[0];

                        case SIM_StorageType.STORAGE_RIGHT:
                            return Approach.mStorageLength[1];
                    }
                }
                return 0;
            }
            set
            {
                // Unlike the getter, this setter does not check LaneGroup and does not consult
                // StorageType. A right-turn direction writes the right-turn key, and every other
                // direction writes the general key.
                if (Direction == DirectionEnum.LN_RIGHT_TURN)
                {
                    Approach.SetData(value, eAprItem.itStorageLengthRt);
                }
                else
                {
                    Approach.SetData(value, eAprItem.itStorageLength);
                }
                NotifyPropertyChanged();
            }
        }

        public SIM_Overridable StorageLanes
        {
            get
            {
                // This calls the StorageLength getter, so storage lanes are reported only when
                // that length is positive, using the same split of index 0 for left and 1 for
                // right. A zero length gives an empty overridable even if mFStorageLanes holds
                // data.
                if (LaneGroup != null && StorageLength > 0)
                {
                    // A storage type other than left or right falls through to the empty
                    // overridable below.
                    switch (Approach.StorageType(Direction))
                    {
                        case SIM_StorageType.STORAGE_LEFT:
                            return Approach.mFStorageLanes[0];

                        case SIM_StorageType.STORAGE_RIGHT:
                            return Approach.mFStorageLanes[1];
                    }
                }
                return new SIM_Overridable();
            }
            set
            {
                if (Direction == DirectionEnum.LN_RIGHT_TURN)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itStorageLanesRt);
                }
                else
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itStorageLanes);
                }
                NotifyPropertyChanged();
            }
        }

        public bool RTOR
        {
            get
            {
                // The integer test rejects only Direction value 4, since values up to 3 and from 5
                // pass. PossibleTurnOnRed must also hold. The model stores mNoRTOR, so the getter
                // negates it.
                if (LaneGroup != null && ((int)Direction >= 5 || (int)Direction <= 3) && LaneGroup.PossibleTurnOnRed())
                {
                    return !LaneGroup.mNoRTOR;
                }
                return false;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // Convert.ToInt32 turns true into 1 and false into 0 for the itRTOR key.
                    LaneGroup.SetData(Convert.ToInt32(value), eLGItem.itRTOR);
                    NotifyPropertyChanged();
                }
            }
        }

        public SIM_Overridable LaneUtilFactorOv
        {
            get
            {
                if (LaneGroup != null)
                {
                    return LaneGroup.mLaneUtilFactorOv;
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itLaneUtil);
                    NotifyPropertyChanged();
                }
            }
        }

        public SIM_Overridable RProt
        {
            get
            {
                // A lane group with no lanes reads as an empty overridable even though the model
                // field exists.
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    return LaneGroup.mFfRT1000;
                }

                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itProtRT);
                    NotifyPropertyChanged();
                }
            }
        }

        public SIM_Overridable LProt
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    // Element 0 of mFfLT1000 backs LProt and element 1 backs LPerm. The two
                    // setters write different keys, itProtLT and itPermLT.
                    return LaneGroup.mFfLT1000[0];
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itProtLT);
                    NotifyPropertyChanged();
                }
            }
        }

        public SIM_Overridable SatFlowRateProt
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    // Like the other lane-count-guarded getters, this returns an empty overridable
                    // when mLaneGroupLanesNumber is 0.
                    return LaneGroup.laneGroupScenario.FSatFlowRateProt;
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itProtSat);
                    NotifyPropertyChanged();
                }
            }
        }

        public SIM_Overridable LPerm
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    // This is the second slot of the same mFfLT1000 array that LProt reads at
                    // index 0.
                    return LaneGroup.mFfLT1000[1];
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itPermLT);
                    NotifyPropertyChanged();
                }
            }
        }

        public int RPB
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    // FRPB is scaled by 1000 and rounded half to even: 0.0625 gives 62.5, which
                    // rounds to 62, and 0.1875 gives 187.5, which rounds to 188. The empty setter
                    // makes the value display-only.
                    return (int)Math.Round(LaneGroup.FRPB * 1000.0, MidpointRounding.ToEven);
                }
                return 0;
            }
            set
            {
            }
        }

        public int LPB
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    // Uses the same scaling and banker's rounding as RPB, applied to FLPB.
                    return (int)Math.Round(LaneGroup.FLPB * 1000.0, MidpointRounding.ToEven);
                }
                return 0;
            }
            set
            {
            }
        }

        public SIM_Overridable SatFlowRatePerm
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    return LaneGroup.laneGroupScenario.FSatFlowRatePerm;
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itPermSat);
                    NotifyPropertyChanged();
                }
            }
        }

        public SIM_Overridable SatFlowRateRTOR
        {
            get
            {
                if (LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0)
                {
                    // The value is read from the lane group itself rather than from
                    // laneGroupScenario, unlike the other saturation-flow getters.
                    return LaneGroup.mSatFlowRateRTOR;
                }
                return new SIM_Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itRTORSat);
                    NotifyPropertyChanged();
                }
            }
        }

        public bool Area
        {
            // Only the lane whose Direction is the approach's prime direction reports the node's
            // bCBD flag, so the flag appears once per approach.
            get => LaneGroup != null && Approach.FindPrimeDirection() == Direction && Node.bCBD;
            set
            {
                if (LaneGroup != null)
                {
                    // This writes node-wide through SetNodeData with itCBD, so it affects every
                    // approach of the node, not just this lane group.
                    Node.SetNodeData(Convert.ToInt32(value), SIM_DataTypeEnum.itCBD);
                    NotifyPropertyChanged();
                }
            }
        }

        public bool LinkIsHidden
        {
            // Like Area, this reads the approach flag only on the prime-direction lane.
            get => LaneGroup != null && Approach.FindPrimeDirection() == Direction && Approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_LINK);
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(Convert.ToInt32(value), eAprItem.itLinkIsHidden);
                    // The hide flag is copied to the reverse approach when one exists, so both
                    // directions of the link carry the same value.
                    TCApproach tCApproach = Approach.ReverseApp();
                    if (tCApproach != null)
                    {
                        tCApproach.SetData(Convert.ToInt32(value), eAprItem.itLinkIsHidden);
                    }
                    NotifyPropertyChanged();
                }
            }
        }

        public bool HideNameInTitle
        {
            // This is read only on the prime-direction lane, and unlike LinkIsHidden the setter
            // changes this approach alone.
            get => LaneGroup != null && Approach.FindPrimeDirection() == Direction && Approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_NAME_IN_REPORT);
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(Convert.ToInt32(value), eAprItem.itHideNameInTitle);
                    NotifyPropertyChanged();
                }
            }
        }

        public int Channelized
        {
            get
            {
                // The channel type is reported only on the lane whose Direction is the approach's
                // rightest direction, and every other lane reads 0.
                if (LaneGroup != null && Approach.FindRightestDirection() == Direction)
                {
                    // On an unsignalized node of the circle controller type, a stored channel type
                    // above RT_CHANNELIZED_FREE is reported as RT_CHANNELIZED_FREE. The stored
                    // mRightChannelType is left unchanged.
                    if (Node is TCUnsig && Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE
                        && Approach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                    {
                        return GrapHelpUnitUnit.RT_CHANNELIZED_FREE;
                    }
                    return Approach.mRightChannelType;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(value, eAprItem.itChannel);
                    NotifyPropertyChanged();
                }
            }
        }

        public int TurnRadius
        {
            get
            {
                // The curb radius needs both the rightest direction and an existing right channel,
                // otherwise it reads 0. The setter checks only LaneGroup.
                if (LaneGroup != null && Approach.FindRightestDirection() == Direction && Approach.HasRightChannel())
                {
                    return Approach.RightRadius;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(value, eAprItem.itCurbRadius);
                    NotifyPropertyChanged();
                }
            }
        }

        public int AddLanes
        {
            get
            {
                // The same rightest-direction and right-channel gate as TurnRadius applies to the
                // added-lane count.
                if (LaneGroup != null && Approach.FindRightestDirection() == Direction && Approach.HasRightChannel())
                {
                    return Approach.mRightTurnAddedLanesNumber;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    Approach.SetData(value, eAprItem.itAddLane);
                    NotifyPropertyChanged();
                }
            }
        }
    }
}

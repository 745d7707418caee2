/*
 * Backs the simulation settings form for one selected row. Lane-group properties read the lane
 * group when one is selected, and some fall back to an approach value; otherwise they give 0 or an
 * empty Overridable. Storage properties turn the approach's StorageType for the row's direction
 * into a left or right index into the approach arrays. Approach-wide values (median, crosswalk,
 * TWLTL, lane-change distances, connector offset) are shown only on the approach's prime-direction
 * row. Setters write through SetData with an item code, then call NotifyPropertyChanged.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;


namespace SynchroStudioPresentation
{
   public class SimulationPresenter:PropFormPresenter
   {
        #region Constructors
        // Constructor
        public SimulationPresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {
                       
        }
        #endregion Constructors

        #region Properties
        
        // Gets LaneGroup future volume
        public Int32 FutureVolume
        {
            get
            {
                // Gives 0 without a lane group. The setter ignores its value, so nothing is
                // stored.
                if (LaneGroup != null)
                {
                    return SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup);
                }
                return 0;
            }
            set
            {
            }
        }

        // Gets Lane Group Alignment value
        public Int32 Alignment
        {
            get
            {
                // The lane-group alignment takes priority. With no lane group, a bend node reports
                // its approach drop side instead: bDropLeft true gives 1, false gives 0.
                if (LaneGroup != null)
                {
                    return LaneGroup.mLaneGroupAlignment;
                }
                else if (Node.IsBend())
                {
                    return Approach.approachScenario.bDropLeft ? 1 : 0;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itAlignment);
                }
                else
                {
                    // Without a lane group only the low bit is kept as the drop side, so 3 is
                    // written as 1 and 2 as 0.
                    Approach.SetData((value & 1), eAprItem.itDropSide);
                }
                // Notification happens on both the lane-group path and the approach path.
                NotifyPropertyChanged("");
                
            }

        }

        // Gets Lane Width value
        public Int32 LaneWidth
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
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets Grid Lock value
        public Int32 GridLock
        {
            get
            {
                if(LaneGroup != null)
                {
                    // Converts the stored mEnterBlockedIntersection value to Int32 for the form.
                    return Convert.ToInt32(LaneGroup.mEnterBlockedIntersection);
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itGridlock);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets the Lane Group Headway Factor
        public Overridable HeadwayFact
        {
            get
            {
                if(LaneGroup != null)
                {
                    // The lane-group factor wins. Without a lane group, the approach's appHeadway
                    // is shown; both go through IntToOverridable.
                    return GrapHelpUnitUnit.IntToOverridable(LaneGroup.mFheadwayFact);
                }
                else if (Approach != null)
                {
                    return GrapHelpUnitUnit.IntToOverridable(Approach.approachScenario.appHeadway);
                }
                return new Overridable();
            }
            set
            {
                // Mirrors the getter's choice: itHeadwayFact on the lane group, otherwise
                // itappHeadway on the approach.
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.itHeadwayFact);
                }
                else
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itappHeadway);
                }

                NotifyPropertyChanged("");

            }
        }

        // Gets (and Sets) Turn Speed
        public Int32 TurnSpeed
        {
            get
            {
                // Rows whose direction is LN_NONE show 0 even with a lane group, although the
                // setter still writes for them.
                if(LaneGroup != null && Direction != DirectionEnum.LN_NONE)
                {
                    return LaneGroup.laneGroupScenario.mTurnSpeed;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.itTurnSpeed);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets Storage Length of Left Turn or Left Overlap
        // Gets Storage Length of Right Turn or Right Overlap
        public Int32 StorageLength
        {
            get
            {
                if(LaneGroup != null)
                {
                    // StorageType(Direction) decides which storage the row belongs to.
                    // STORAGE_LEFT reads slot SIM_LEFT, STORAGE_RIGHT reads slot SIM_RIGHT, and
                    // any other type gives 0.
                    SIM_StorageType storage = Approach.StorageType(Direction);
                    if (storage == SIM_StorageType.STORAGE_LEFT ||
                        storage == SIM_StorageType.STORAGE_RIGHT)
                    {
                        SIM_LeftRightTypeEnum left_right;
                        if (storage == SIM_StorageType.STORAGE_LEFT)
                        {
                            left_right = SIM_LeftRightTypeEnum.SIM_LEFT;
                        }
                        else
                        {
                            left_right = SIM_LeftRightTypeEnum.SIM_RIGHT;
                        }
                        // The enum value is cast straight to the array index.
                        return Approach.mStorageLength[(int)left_right];
                    }
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    // Writes the right-side item when the row is a right turn or its storage type
                    // is right. Every other row, including ones whose getter shows 0, writes the
                    // left-side length.
                    if (Direction != DirectionEnum.LN_RIGHT_TURN && Approach.StorageType(Direction) != SIM_StorageType.STORAGE_RIGHT)
                    {
                        Approach.SetData(value, eAprItem.itStorageLength);
                    }
                    else
                    {
                        Approach.SetData(value, eAprItem.itStorageLengthRt);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets Lanes of Left Turn/Left Overlap Storage
        // Gets and sets Lanes of Right Turn/Right Overlap Storage
        public Overridable StorageLanes
        {
            get
            {
                if(LaneGroup != null)
                {
                    SIM_StorageType storage = Approach.StorageType(Direction);
                    if (storage == SIM_StorageType.STORAGE_LEFT ||
                        storage == SIM_StorageType.STORAGE_RIGHT)
                    {
                        SIM_LeftRightTypeEnum left_right;
                        if (storage == SIM_StorageType.STORAGE_LEFT)
                        {
                            left_right = SIM_LeftRightTypeEnum.SIM_LEFT;
                        }
                        else
                        {
                            left_right = SIM_LeftRightTypeEnum.SIM_RIGHT;
                        }
                        // Lanes are shown only once the matching storage length is positive. For
                        // example, left storage with length 0 gives an empty Overridable even if
                        // mFStorageLanes holds a value.
                        if (Approach.mStorageLength[(int)left_right] > 0)
                        {
                            return GrapHelpUnitUnit.IntToOverridable(Approach.mFStorageLanes[(int)left_right]);
                        }
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    // Uses the same left/right item choice as StorageLength's setter.
                    if (Direction != DirectionEnum.LN_RIGHT_TURN && Approach.StorageType(Direction) != SIM_StorageType.STORAGE_RIGHT)
                    {
                        Approach.SetData(value.mDataAndFlag, eAprItem.itStorageLanes);
                    }
                    else
                    {
                        Approach.SetData(value.mDataAndFlag, eAprItem.itStorageLanesRt);
                    }
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets taper length of Left Turn/Left Overlap Storage
        // Gets and sets taper length of Right Turn/Right Overlap Storage
        public Int32 Taper
        {
            get
            {
                if(LaneGroup != null)
                {
                    SIM_StorageType storage = Approach.StorageType(Direction);
                    if (storage == SIM_StorageType.STORAGE_LEFT ||
                        storage == SIM_StorageType.STORAGE_RIGHT)
                    {
                        SIM_LeftRightTypeEnum left_right;
                        if (storage == SIM_StorageType.STORAGE_LEFT)
                        {
                            left_right = SIM_LeftRightTypeEnum.SIM_LEFT;
                        }
                        else
                        {
                            left_right = SIM_LeftRightTypeEnum.SIM_RIGHT;
                        }
                        // As in StorageLanes, a zero storage length hides the taper and returns 0.
                        if (Approach.mStorageLength[(int)left_right] > 0)
                        {
                            return Approach.mTaper[(int)left_right];
                        }
                    }
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (Direction != DirectionEnum.LN_RIGHT_TURN && Approach.StorageType(Direction) != SIM_StorageType.STORAGE_RIGHT)
                    {
                        // Left-side taper item; the right-side one is used for right turns or
                        // right storage, as for storage length.
                        Approach.SetData(value, eAprItem.itTaper);
                    }
                    else
                    {
                        Approach.SetData(value, eAprItem.itTaperRt);
                    }
                    NotifyPropertyChanged("");
                }
                
            }
        }

        // Gets and sets Median Width
        public Overridable Median
        {
            get
            {
                // FindPrimeDirection returns one direction, so this approach-level value appears
                // on a single row per approach; other rows get an empty Overridable.
                if(Approach != null && Approach.FindPrimeDirection() == Direction)
                {
                    return Approach.FMedianWidth;
                }
                return new Overridable();
            } 
            set
            {
                if (Approach != null)
                {
                    // The setter writes regardless of the row's direction.
                    Approach.SetData(value.mDataAndFlag, eAprItem.itMedian);
                    NotifyPropertyChanged("");
                }
            }
        }
        
        // Gets and sets Crosswalk value
        public Int32 CrossWalk
        {
            get
            {
                // Crosswalk width follows the same prime-direction rule and gives 0 on other rows.
                if (Approach != null && Approach.FindPrimeDirection() == Direction)
                {
                    return Approach.CWWidth;
                }
                return 0;
            }
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value, eAprItem.itCWWidth);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets Two-Way Left Turn Lane
        public Boolean TWLTL
        {
            get
            {
                // False on non-prime rows or when Approach.TWLTL is zero.
                return (Approach != null && 
                    Approach.FindPrimeDirection() == Direction && 
                    Convert.ToBoolean(Approach.TWLTL));
            }
            set
            {
                if (Approach != null)
                {
                    // Stores true as 1 and false as 0.
                    Approach.SetData(Convert.ToInt32(value), eAprItem.itTWLTL);
                    NotifyPropertyChanged("");
                }
            }
        }
        
        // Gets and sets Minimum Mandatory Distance 1
        public Overridable Mand
        {
            get
            {
                // The four lane-change distances share mLaneChangeDists. Index 0 is Mand, 1 is
                // Posit, 2 is Mand2 and 3 is Posit2, each written back with itLaneChange0 to
                // itLaneChange3 in the same order.
                if (Approach != null && Approach.FindPrimeDirection() == Direction)
                {
                    return Approach.mLaneChangeDists[0];
                }
                return new Overridable();
            } 
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itLaneChange0);
                    NotifyPropertyChanged("");
                }
            }
        }
        
        // Gets and sets Position Distance 1
        public Overridable Posit
        {
            get
            {
                if (Approach != null && Approach.FindPrimeDirection() == Direction)
                {
                    // Slot 1 of mLaneChangeDists, written back with itLaneChange1.
                    return Approach.mLaneChangeDists[1];
                }
                return new Overridable();
            } 
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itLaneChange1);
                    NotifyPropertyChanged("");
                }
            }
        }
        
        // Gets and sets Minimum Mandatory Distance 2
        public Overridable Mand2
        {
            get
            {
                if (Approach != null && Approach.FindPrimeDirection() == Direction)
                {
                    // Slot 2, written back with itLaneChange2.
                    return Approach.mLaneChangeDists[2];
                }
                return new Overridable();
            } 
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itLaneChange2);
                    NotifyPropertyChanged("");
                }
            }
        }
        
        // Gets and sets Position Distance 2
        public Overridable Posit2
        {
            get
            {
                if (Approach != null && Approach.FindPrimeDirection() == Direction)
                {
                    // Slot 3, written back with itLaneChange3.
                    return Approach.mLaneChangeDists[3];
                }
                return new Overridable();
            } 
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.itLaneChange3);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets Connector Left/Right offset
        public Int32 CLOffset
        {
            get
            {
                // The approach's mInputLinkOffset is shown on the prime-direction row only, and 0
                // elsewhere.
                if (Approach != null && Approach.FindPrimeDirection() == Direction)
                {
                    return Approach.mInputLinkOffset;
                }
                return 0;
            } 
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value, eAprItem.itCLOffset);
                    NotifyPropertyChanged("");
                }
            }
        }
  
        #endregion Properties
   }
}

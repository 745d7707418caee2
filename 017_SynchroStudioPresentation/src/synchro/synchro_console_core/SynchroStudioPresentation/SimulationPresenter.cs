using System;
using SynchroStudioCore;
using SynchroStudioCore.Common.CoordinationProject;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.DataModels;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Core.Interfaces;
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
                if (LaneGroup != null)
                {
                    return LaneGroup.GetFutureVolume();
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
                    LaneGroup.SetData(value, eLGItem.lgLGAlignment);
                }
                else
                {
                    Approach.SetData((value & 1), eAprItem.aprUValue3);
                }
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
                    LaneGroup.SetData(value, eLGItem.lgLaneWidth);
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
                    return LaneGroup.mEnterBlockedIntersection;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.lgGridlock);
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
                    return LaneGroup.mFheadwayFact;
                }
                else if (Approach != null)
                {
                    return Approach.approachScenario.appHeadway.IntToOverridable();
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value.mDataAndFlag, eLGItem.lgHeadwayFactor);
                }
                else
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.aprUValue4);
                }

                NotifyPropertyChanged("");

            }
        }

        // Gets (and Sets) Turn Speed
        public Int32 TurnSpeed
        {
            get
            {
                if(LaneGroup != null && Direction != DirectionEnum.Band)
                {
                    return LaneGroup.laneGroupScenario.mTurnSpeed;
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    LaneGroup.SetData(value, eLGItem.lgTurnSpeed);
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
                    SIM_StorageType storage = Approach.StorageType(Direction);
                    if (storage == SIM_StorageType.simStLeftTurnStorage ||
                        storage == SIM_StorageType.simStUOverlapLeftStorage)
                    {
                        SIM_LeftRightTypeEnum left_right;
                        if (storage == SIM_StorageType.simStLeftTurnStorage)
                        {
                            left_right = SIM_LeftRightTypeEnum.simLeftTurnStorage;
                        }
                        else
                        {
                            left_right = SIM_LeftRightTypeEnum.simRightTurnStorage;
                        }
                        return Approach.mStorageLength[(int)left_right];
                    }
                }
                return 0;
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (Direction != DirectionEnum.Right)
                    {
                        Approach.SetData(value, eAprItem.aprLeftPocketLength);
                    }
                    else
                    {
                        Approach.SetData(value, eAprItem.aprRightPocketLength);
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
                    if (storage == SIM_StorageType.simStLeftTurnStorage ||
                        storage == SIM_StorageType.simStUOverlapLeftStorage)
                    {
                        SIM_LeftRightTypeEnum left_right;
                        if (storage == SIM_StorageType.simStLeftTurnStorage)
                        {
                            left_right = SIM_LeftRightTypeEnum.simLeftTurnStorage;
                        }
                        else
                        {
                            left_right = SIM_LeftRightTypeEnum.simRightTurnStorage;
                        }
                        if (Approach.mStorageLength[(int)left_right] > 0)
                        {
                            return Approach.mFStorageLanes[(int)left_right];
                        }
                    }
                }
                return new Overridable();
            }
            set
            {
                if (LaneGroup != null)
                {
                    if (Direction != DirectionEnum.Right)
                    {
                        Approach.SetData(value.mDataAndFlag, eAprItem.aprLeftPocketLanes);
                    }
                    else
                    {
                        Approach.SetData(value.mDataAndFlag, eAprItem.aprRightPocketLanes);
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
                    if (storage == SIM_StorageType.simStLeftTurnStorage ||
                        storage == SIM_StorageType.simStUOverlapLeftStorage)
                    {
                        SIM_LeftRightTypeEnum left_right;
                        if (storage == SIM_StorageType.simStLeftTurnStorage)
                        {
                            left_right = SIM_LeftRightTypeEnum.simLeftTurnStorage;
                        }
                        else
                        {
                            left_right = SIM_LeftRightTypeEnum.simRightTurnStorage;
                        }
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
                    if (Direction != DirectionEnum.Right)
                    {
                        Approach.SetData(value, eAprItem.aprLeftPocketTaper);
                    }
                    else
                    {
                        Approach.SetData(value, eAprItem.aprRightPocketTaper);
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
                    Approach.SetData(value.mDataAndFlag, eAprItem.aprMedianWidth);
                    NotifyPropertyChanged("");
                }
            }
        }
        
        // Gets and sets Crosswalk value
        public Int32 CrossWalk
        {
            get
            {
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
                    Approach.SetData(value, eAprItem.aprCrosswalkWidth);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets Two-Way Left Turn Lane
        public Boolean TWLTL
        {
            get
            {
                return (Approach != null && 
                    Approach.FindPrimeDirection() == Direction && 
                    Convert.ToBoolean(Approach.TWLTL));
            }
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(Convert.ToInt32(value), eAprItem.aprTwltl);
                    NotifyPropertyChanged("");
                }
            }
        }
        
        // Gets and sets Minimum Mandatory Distance 1
        public Overridable Mand
        {
            get
            {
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
                    Approach.SetData(value.mDataAndFlag, eAprItem.aprMinMandatoryChgDist1);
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
                    return Approach.mLaneChangeDists[1];
                }
                return new Overridable();
            } 
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.aprPosChgDist1);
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
                    return Approach.mLaneChangeDists[2];
                }
                return new Overridable();
            } 
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.aprMinMandatoryChgDist2);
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
                    return Approach.mLaneChangeDists[3];
                }
                return new Overridable();
            } 
            set
            {
                if (Approach != null)
                {
                    Approach.SetData(value.mDataAndFlag, eAprItem.aprPosChgDist2);
                    NotifyPropertyChanged("");
                }
            }
        }

        // Gets and sets Connector Left/Right offset
        public Int32 CLOffset
        {
            get
            {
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
                    Approach.SetData(value, eAprItem.aprConnLaneOffset);
                    NotifyPropertyChanged("");
                }
            }
        }
  
        #endregion Properties
   }
}

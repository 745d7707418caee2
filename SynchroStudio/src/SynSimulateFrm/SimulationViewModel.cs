/*
 * A property set for the simulation form that reads and writes the current lane group or approach
 * on behalf of the grid. Lane-group values return 0 or an empty SIM_Overridable when no lane group
 * is selected. Approach-wide values appear only on the row whose Direction equals the approach's
 * prime direction, so each shows once per approach. Setters write through SetData or the model
 * fields and then raise NotifyPropertyChanged. Those that check for a lane group or approach do
 * nothing, and raise no notification, when it is absent.
 */
using System;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using SynTIAIntegrationDM;

namespace SynSimulateFrm;

/// <summary>
/// New Flavor of the FormViewModel for the Simulation Form. It provides more dedicated and smaller set of properties than the normal FormViewModels
/// </summary>
public class SimulationViewModel : SynchroStudio.Synchro.PropFormViewModel
{
    #region Getters Only
    /// <summary>
    /// Reads the future volume through the integration unit and returns 0 without a lane group.
    /// Assigned values are discarded.
    /// </summary>
    public int FutureVolume
    {
        get
        {
            if (this.LaneGroup != null)
                return SynTIAIntegrationDMUnit.GetFutureVolume(this.LaneGroup);
            return 0;
        }
        set { }
    }
    #endregion

    public int Alignment
    {
        get
        {
            // Without a lane group, a bend node reports its approach's drop side: 1 when bDropLeft
            // is set, otherwise 0.
            if (this.LaneGroup != null)
                return this.LaneGroup.mLaneGroupAlignment;
            else if (this.Node.IsBend())
            {
                if (!this.Approach.approachScenario.bDropLeft) return 0; else return 1;
            }
            return 0;
        }
        set
        {
            // The approach path keeps only the low bit, so assigning 3 stores drop side 1. This
            // branch does not check for a bend node the way the getter does.
            if (this.LaneGroup != null)
                this.LaneGroup.SetData(value, eLGItem.itAlignment);
            else
                this.Approach.SetData(value & 0x01, eAprItem.itDropSide);
            this.NotifyPropertyChanged();
        }
    }
    public int LaneWidth
    {
        get
        {
            if (this.LaneGroup != null)
                return this.LaneGroup.mLaneWidth;
            return 0;
        }
        set
        {
            if (this.LaneGroup != null)
            {
                this.LaneGroup.SetData(value, eLGItem.itLaneWidth);
                this.NotifyPropertyChanged();
            }
        }
    }

    public int GridLock
    {
        get
        {
            if (this.LaneGroup != null)
            {
                return this.LaneGroup.mEnterBlockedIntersection;
            }
            return 0;
        }
        set
        {
            if (this.LaneGroup != null)
            {
                this.LaneGroup.SetData(value, eLGItem.itGridlock);
                this.NotifyPropertyChanged();
            }
        }
    }
    public SIM_Overridable HeadwayFact
    {
        get
        {
            // A lane group's own overridable headway wins. Otherwise the approach's packed integer
            // is unpacked with IntToOverridable.
            if (this.LaneGroup != null)
                return this.LaneGroup.mFheadwayFact;
            else if (Approach != null)
            {
                return ((GrapHelpUnit.SIM_Overridable)GrapHelpUnitUnit.IntToOverridable(this.Approach.approachScenario.appHeadway));
            }

            return new SIM_Overridable();
        }
        set
        {
            // The approach stores headway as the packed mDataAndFlag integer, the same form the
            // getter unpacks.
            if (this.LaneGroup != null)
                this.LaneGroup.mFheadwayFact = value;
            else
                this.Approach.approachScenario.appHeadway = value.mDataAndFlag;
            this.NotifyPropertyChanged();
        }
    }

    public int TurnSpeed
    {
        get
        {
            // Through movements always read 0, even when they have a lane group. The setter still
            // writes the value for any direction.
            if (this.LaneGroup != null && this.Direction != DirectionEnum.LN_THRU)
                return this.LaneGroup.laneGroupScenario.mTurnSpeed;
            return 0;
        }
        set
        {
            if (this.LaneGroup != null)
            {
                this.LaneGroup.SetData(value, eLGItem.itTurnSpeed);
                this.NotifyPropertyChanged();
            }
        }
    }

    public int StorageLength
    {
        get
        {
            // The approach's storage type for this direction selects the left or right slot of its
            // storage arrays. Other storage types read 0.
            if (this.LaneGroup != null)
            {
                var type = this.Approach.StorageType(this.Direction);
                if (type == SIM_StorageType.STORAGE_LEFT || type == SIM_StorageType.STORAGE_RIGHT)
                {
                    SIM_LeftRightTypeEnum leftRight;
                    if (type == SIM_StorageType.STORAGE_LEFT) leftRight = SIM_LeftRightTypeEnum.SIM_LEFT; else leftRight = SIM_LeftRightTypeEnum.SIM_RIGHT;
                    return this.Approach.mStorageLength[(int)leftRight];
                }
            }
            return 0;
        }
        set
        {
            if (this.LaneGroup != null)
            {
                // The slot is chosen from the direction rather than the storage type: right turns
                // write the right-side item and every other direction writes the left one.
                if (this.Direction == DirectionEnum.LN_RIGHT_TURN)
                    this.Approach.SetData(value, eAprItem.itStorageLengthRt);
                else
                    this.Approach.SetData(value, eAprItem.itStorageLength);
                this.NotifyPropertyChanged();
            }
        }
    }
    public SIM_Overridable StorageLanes
    {
        get
        {
            if (this.LaneGroup != null)
            {
                var type = this.Approach.StorageType(this.Direction);
                if (type == SIM_StorageType.STORAGE_LEFT || type == SIM_StorageType.STORAGE_RIGHT)
                {
                    SIM_LeftRightTypeEnum leftRight;
                    if (type == SIM_StorageType.STORAGE_LEFT) leftRight = SIM_LeftRightTypeEnum.SIM_LEFT; else leftRight = SIM_LeftRightTypeEnum.SIM_RIGHT;

                    // Storage lanes are reported only when the matching storage length is
                    // positive. With zero length an empty overridable is returned.
                    if (this.Approach.mStorageLength[(int)leftRight] > 0)
                        return this.Approach.mFStorageLanes[(int)leftRight];
                }

            }
            return new SIM_Overridable();
        }
        set
        {
            if (this.LaneGroup != null)
            {
                // As with StorageLength, right turns update the right-side item and all other
                // directions update the left one.
                if (this.Direction == DirectionEnum.LN_RIGHT_TURN)
                    this.Approach.SetData(value.mDataAndFlag, eAprItem.itStorageLanesRt);
                else
                    this.Approach.SetData(value.mDataAndFlag, eAprItem.itStorageLanes);
                this.NotifyPropertyChanged();
            }
        }
    }
    public int Taper
    {
        get
        {
            if (this.LaneGroup != null)
            {
                var type = this.Approach.StorageType(this.Direction);
                if (type == SIM_StorageType.STORAGE_LEFT || type == SIM_StorageType.STORAGE_RIGHT)
                {
                    SIM_LeftRightTypeEnum leftRight;
                    if (type == SIM_StorageType.STORAGE_LEFT) leftRight = SIM_LeftRightTypeEnum.SIM_LEFT; else leftRight = SIM_LeftRightTypeEnum.SIM_RIGHT;

                    // Taper follows the same rule as StorageLanes and reads 0 unless the storage
                    // length on that side is above 0.
                    if (this.Approach.mStorageLength[(int)leftRight] > 0)
                        return this.Approach.mTaper[(int)leftRight];
                }
            }
            return 0;
        }
        set
        {
            if (this.LaneGroup != null)
            {
                if (this.Direction == DirectionEnum.LN_RIGHT_TURN)
                    this.Approach.SetData(value, eAprItem.itTaperRt);
                else
                    this.Approach.SetData(value, eAprItem.itTaper);
                this.NotifyPropertyChanged();
            }
        }
    }
    public SIM_Overridable Median
    {
        get
        {
            // Median, offset, crosswalk, two-way left-turn lane and the lane-change distances
            // below are approach-wide. They are read only on the prime-direction row, but their
            // setters write from any row.
            if (this.Approach != null && this.Approach.FindPrimeDirection() == this.Direction)
                return this.Approach.FMedianWidth;
            return new SIM_Overridable();
        }
        set
        {
            if (this.Approach != null)
            {
                this.Approach.SetData(value.mDataAndFlag, eAprItem.itMedian);
                this.NotifyPropertyChanged();
            }
        }
    }
    public int CLOffset
    {
        get
        {
            if (this.Approach != null && this.Approach.FindPrimeDirection() == this.Direction)
                return this.Approach.mInputLinkOffset;
            return 0;
        }
        set
        {
            if (this.Approach != null)
            {
                this.Approach.SetData(value, eAprItem.itCLOffset);
                this.NotifyPropertyChanged();
            }
        }
    }
    public int CrossWalk
    {
        get
        {
            if (this.Approach != null && this.Approach.FindPrimeDirection() == this.Direction)
                return this.Approach.CWWidth;
            return 0;
        }
        set
        {
            if (this.Approach != null)
            {
                this.Approach.SetData(value, eAprItem.itCWWidth);
                this.NotifyPropertyChanged();
            }
        }
    }
    public bool TWLTL
    {
        get
        {
            // The approach's integer flag becomes true when nonzero. The setter writes 1 or 0
            // back.
            return (this.Approach != null && this.Approach.FindPrimeDirection() == this.Direction &&
                Convert.ToBoolean(this.Approach.TWLTL));
        }
        set
        {
            if (this.Approach != null)
            {
                this.Approach.SetData(Convert.ToInt32(value), eAprItem.itTWLTL);
                this.NotifyPropertyChanged();
            }
        }
    }
    public SIM_Overridable Mand
    {
        get
        {
            // Mand, Posit, Mand2 and Posit2 map to mLaneChangeDists entries 0 to 3, and to items
            // itLaneChange0 to itLaneChange3 when written.
            if (this.Approach != null && this.Approach.FindPrimeDirection() == this.Direction)
                return this.Approach.mLaneChangeDists[0];
            return new SIM_Overridable();
        }
        set
        {
            if (this.Approach != null)
            {
                this.Approach.SetData(value.mDataAndFlag, eAprItem.itLaneChange0);
                this.NotifyPropertyChanged();
            }
        }
    }
    public SIM_Overridable Posit
    {
        get
        {
            if (this.Approach != null && this.Approach.FindPrimeDirection() == this.Direction)
                return this.Approach.mLaneChangeDists[1];
            return new SIM_Overridable();
        }
        set
        {
            if (this.Approach != null)
            {
                this.Approach.SetData(value.mDataAndFlag, eAprItem.itLaneChange1);
                this.NotifyPropertyChanged();
            }
        }
    }
    public SIM_Overridable Mand2
    {
        get
        {
            if (this.Approach != null && this.Approach.FindPrimeDirection() == this.Direction)
                return this.Approach.mLaneChangeDists[2];
            return new SIM_Overridable();
        }
        set
        {
            if (this.Approach != null)
            {
                this.Approach.SetData(value.mDataAndFlag, eAprItem.itLaneChange2);
                this.NotifyPropertyChanged();
            }
        }
    }
    public SIM_Overridable Posit2
    {
        get
        {
            if (this.Approach != null && this.Approach.FindPrimeDirection() == this.Direction)
                return this.Approach.mLaneChangeDists[3];
            return new SIM_Overridable();
        }
        set
        {
            if (this.Approach != null)
            {
                this.Approach.SetData(value.mDataAndFlag, eAprItem.itLaneChange3);
                this.NotifyPropertyChanged();
            }
        }
    }
}

using System;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // The data of a lane group that differ between scenarios: volumes, factors, phases and the HCM inputs.
    public partial class TLaneGroupScenario : TScenarioBase
    {
        public Overridable FPercShared;
        public int[] fromVol = new int[10];
        public Overridable FSatFlowRatePerm;
        public Overridable FSatFlowRateProt;
        public Overridable FTC;
        public Overridable FTF;
        public int growthFactor;
        public int iTIADevelopmentVolume;
        public int lostTime10;
        public int[] mAssignedSharedVolumes = new int[11];
        public int mBusStops;
        public int[,] mControlPhaseIds = new int[2, 4];
        public int[] mExtendPhaseIdsBlock = new int[4];
        public Overridable mHCM2010BlockageTimeOrPlatoonRatio;
        public bool mHCM2010FlagDidUserChangeValue;
        public bool mHCM2010RightTurnLaneInfluence;
        public bool mHCM2010RightTurnLaneInfluence_DidUserChange;
        public Overridable mHCM2010RTORVolume;
        public double mHCM2010TWSC_CriticalHeadway;
        public double mHCM2010TWSC_CriticalHeadwayStage1;
        public double mHCM2010TWSC_CriticalHeadwayStage2;
        public double mHCM2010TWSC_FollowUpHeadway;
        public bool mHCM2010TWSC_UserChangedCriticalHeadway;
        public bool mHCM2010TWSC_UserChangedCriticalHeadwayStage1;
        public bool mHCM2010TWSC_UserChangedCriticalHeadwayStage2;
        public bool mHCM2010TWSC_UserChangedFollowUpHeadway;
        public Overridable mHCM6thBlockageTimeOrPlatoonRatio;
        public bool mHCM6thFlagDidUserChangeValue;
        public int mHCM6thInitialQueue;
        public int mHCM6thIntUnsigDelayN;
        public Overridable mHCM6thNumberOfLanesOpenDuringWorkZone;
        public int mHCM6thPlatoonRatioDiff;
        public bool mHCM6thRightTurnLaneInfluence;
        public bool mHCM6thRightTurnLaneInfluence_DidUserChange;
        public Overridable mHCM6thRTORVolume;
        public int mHCM6thStartUpLostTimeDiff;
        public double mHCM6thTWSC_CriticalHeadway;
        public double mHCM6thTWSC_CriticalHeadwayStage1;
        public double mHCM6thTWSC_CriticalHeadwayStage2;
        public double mHCM6thTWSC_FollowUpHeadway;
        public bool mHCM6thTWSC_UserChangedCriticalHeadway;
        public bool mHCM6thTWSC_UserChangedCriticalHeadwayStage1;
        public bool mHCM6thTWSC_UserChangedCriticalHeadwayStage2;
        public bool mHCM6thTWSC_UserChangedFollowUpHeadway;
        public bool mHCM6thUnsigDelayChooseToInclude;
        public int mHCM6thUpstreamFilteringFactor;
        public Overridable mHCM7thBlockageTimeOrPlatoonRatio;
        public bool mHCM7thFlagDidUserChangeValue;
        public int mHCM7thInitialQueue;
        public int mHCM7thIntUnsigDelayN;
        public Overridable mHCM7thNumberOfLanesOpenDuringWorkZone;
        public int mHCM7thPlatoonRatioDiff;
        public bool mHCM7thRightTurnLaneInfluence;
        public bool mHCM7thRightTurnLaneInfluence_DidUserChange;
        public Overridable mHCM7thRTORVolume;
        public int mHCM7thStartUpLostTimeDiff;
        public double mHCM7thTWSC_CriticalHeadway;
        public double mHCM7thTWSC_CriticalHeadwayStage1;
        public double mHCM7thTWSC_CriticalHeadwayStage2;
        public double mHCM7thTWSC_FollowUpHeadway;
        public bool mHCM7thTWSC_UserChangedCriticalHeadway;
        public bool mHCM7thTWSC_UserChangedCriticalHeadwayStage1;
        public bool mHCM7thTWSC_UserChangedCriticalHeadwayStage2;
        public bool mHCM7thTWSC_UserChangedFollowUpHeadway;
        public bool mHCM7thUnsigDelayChooseToInclude;
        public int mHCM7thUpstreamFilteringFactor;
        public int mHCMPlatoonRatioDiff;
        public int mHeavyVehicles;
        public int mIdealSatFlow;
        public int mInitialQueue;
        public bool mIsParking;
        public int mLaneGroupConflictPeds;
        public int mLaneGroupVolume;
        public int mLGConflictingBicycles;
        public int mLGSwitchPhase;
        public int mLGTotalVolume;
        public int mLostTimeAdjust;
        public int mParkingNumber;
        public int mPeakHourFactor;
        public int mPHFAdjustedVol;
        public int mStartUpLostTimeDiff;
        public int mTurnSpeed;
        public int mUpstreamFilteringFactor;
        public int[] wtFact = new int[10];

        public TLaneGroupScenario(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public override eObjType objectType() => eObjType.OT_SCENARIO_LANEGROUP;

        protected override void BuildFieldMap()
        {
            TRecordField LRecordField;
            TArrayField LArrayField;
            TArrayField LSubArrayField;

            base.BuildFieldMap();

            LRecordField = new TRecordField("FPercShared", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            LArrayField = new TArrayField<int>("fromVol", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < fromVol.Length; i++)
            {
                LArrayField.Add(new TIntegerField("Value", LArrayField));
            }
            LRecordField = new TRecordField("FSatFlowRatePerm", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            LRecordField = new TRecordField("FSatFlowRateProt", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            LRecordField = new TRecordField("FTC", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            LRecordField = new TRecordField("FTF", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TIntegerField("growthFactor", this));
            FieldMap.Add(new TIntegerField("iTIADevelopmentVolume", this));
            FieldMap.Add(new TIntegerField("lostTime10", this));
            LArrayField = new TArrayField<int>("mAssignedSharedVolumes", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mAssignedSharedVolumes.Length; i++)
            {
                LArrayField.Add(new TIntegerField("Value", LArrayField));
            }
            FieldMap.Add(new TIntegerField("mBusStops", this));
            LArrayField = new TArrayField<int>("mControlPhaseIds", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mControlPhaseIds.GetLength(0); i++)
            {
                LSubArrayField = new TArrayField<int>("mControlPhaseIds", this, 0);
                LArrayField.Add(LSubArrayField);
                for (int j = 0; j < mControlPhaseIds.GetLength(1); j++)
                {
                    LSubArrayField.Add(new TIntegerField("Value", LSubArrayField));
                }
            }
            LArrayField = new TArrayField<int>("mExtendPhaseIdsBlock", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mExtendPhaseIdsBlock.Length; i++)
            {
                LArrayField.Add(new TIntegerField("Value", LArrayField));
            }
            LRecordField = new TRecordField("mHCM2010BlockageTimeOrPlatoonRatio", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TBooleanField("mHCM2010FlagDidUserChangeValue", this));
            FieldMap.Add(new TBooleanField("mHCM2010RightTurnLaneInfluence", this));
            FieldMap.Add(new TBooleanField("mHCM2010RightTurnLaneInfluence_DidUserChange", this));
            LRecordField = new TRecordField("mHCM2010RTORVolume", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TDoubleField("mHCM2010TWSC_CriticalHeadway", this));
            FieldMap.Add(new TDoubleField("mHCM2010TWSC_CriticalHeadwayStage1", this));
            FieldMap.Add(new TDoubleField("mHCM2010TWSC_CriticalHeadwayStage2", this));
            FieldMap.Add(new TDoubleField("mHCM2010TWSC_FollowUpHeadway", this));
            FieldMap.Add(new TBooleanField("mHCM2010TWSC_UserChangedCriticalHeadway", this));
            FieldMap.Add(new TBooleanField("mHCM2010TWSC_UserChangedCriticalHeadwayStage1", this));
            FieldMap.Add(new TBooleanField("mHCM2010TWSC_UserChangedCriticalHeadwayStage2", this));
            FieldMap.Add(new TBooleanField("mHCM2010TWSC_UserChangedFollowUpHeadway", this));
            LRecordField = new TRecordField("mHCM6thBlockageTimeOrPlatoonRatio", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TBooleanField("mHCM6thFlagDidUserChangeValue", this));
            FieldMap.Add(new TIntegerField("mHCM6thInitialQueue", this));
            FieldMap.Add(new TIntegerField("mHCM6thIntUnsigDelayN", this));
            LRecordField = new TRecordField("mHCM6thNumberOfLanesOpenDuringWorkZone", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TIntegerField("mHCM6thPlatoonRatioDiff", this));
            FieldMap.Add(new TBooleanField("mHCM6thRightTurnLaneInfluence", this));
            FieldMap.Add(new TBooleanField("mHCM6thRightTurnLaneInfluence_DidUserChange", this));
            LRecordField = new TRecordField("mHCM6thRTORVolume", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TIntegerField("mHCM6thStartUpLostTimeDiff", this));
            FieldMap.Add(new TDoubleField("mHCM6thTWSC_CriticalHeadway", this));
            FieldMap.Add(new TDoubleField("mHCM6thTWSC_CriticalHeadwayStage1", this));
            FieldMap.Add(new TDoubleField("mHCM6thTWSC_CriticalHeadwayStage2", this));
            FieldMap.Add(new TDoubleField("mHCM6thTWSC_FollowUpHeadway", this));
            FieldMap.Add(new TBooleanField("mHCM6thTWSC_UserChangedCriticalHeadway", this));
            FieldMap.Add(new TBooleanField("mHCM6thTWSC_UserChangedCriticalHeadwayStage1", this));
            FieldMap.Add(new TBooleanField("mHCM6thTWSC_UserChangedCriticalHeadwayStage2", this));
            FieldMap.Add(new TBooleanField("mHCM6thTWSC_UserChangedFollowUpHeadway", this));
            FieldMap.Add(new TBooleanField("mHCM6thUnsigDelayChooseToInclude", this));
            FieldMap.Add(new TIntegerField("mHCM6thUpstreamFilteringFactor", this));
            LRecordField = new TRecordField("mHCM7thBlockageTimeOrPlatoonRatio", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TBooleanField("mHCM7thFlagDidUserChangeValue", this));
            FieldMap.Add(new TIntegerField("mHCM7thInitialQueue", this));
            FieldMap.Add(new TIntegerField("mHCM7thIntUnsigDelayN", this));
            LRecordField = new TRecordField("mHCM7thNumberOfLanesOpenDuringWorkZone", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TIntegerField("mHCM7thPlatoonRatioDiff", this));
            FieldMap.Add(new TBooleanField("mHCM7thRightTurnLaneInfluence", this));
            FieldMap.Add(new TBooleanField("mHCM7thRightTurnLaneInfluence_DidUserChange", this));
            LRecordField = new TRecordField("mHCM7thRTORVolume", this);
            FieldMap.Add(LRecordField);
            LRecordField.Add(new TIntegerField("mDataAndFlag", LRecordField.Value));
            FieldMap.Add(new TIntegerField("mHCM7thStartUpLostTimeDiff", this));
            FieldMap.Add(new TDoubleField("mHCM7thTWSC_CriticalHeadway", this));
            FieldMap.Add(new TDoubleField("mHCM7thTWSC_CriticalHeadwayStage1", this));
            FieldMap.Add(new TDoubleField("mHCM7thTWSC_CriticalHeadwayStage2", this));
            FieldMap.Add(new TDoubleField("mHCM7thTWSC_FollowUpHeadway", this));
            FieldMap.Add(new TBooleanField("mHCM7thTWSC_UserChangedCriticalHeadway", this));
            FieldMap.Add(new TBooleanField("mHCM7thTWSC_UserChangedCriticalHeadwayStage1", this));
            FieldMap.Add(new TBooleanField("mHCM7thTWSC_UserChangedCriticalHeadwayStage2", this));
            FieldMap.Add(new TBooleanField("mHCM7thTWSC_UserChangedFollowUpHeadway", this));
            FieldMap.Add(new TBooleanField("mHCM7thUnsigDelayChooseToInclude", this));
            FieldMap.Add(new TIntegerField("mHCM7thUpstreamFilteringFactor", this));
            FieldMap.Add(new TIntegerField("mHCMPlatoonRatioDiff", this));
            FieldMap.Add(new TIntegerField("mHeavyVehicles", this));
            FieldMap.Add(new TIntegerField("mIdealSatFlow", this));
            FieldMap.Add(new TIntegerField("mInitialQueue", this));
            FieldMap.Add(new TBooleanField("mIsParking", this));
            FieldMap.Add(new TIntegerField("mLaneGroupConflictPeds", this));
            FieldMap.Add(new TIntegerField("mLaneGroupVolume", this));
            FieldMap.Add(new TIntegerField("mLGConflictingBicycles", this));
            FieldMap.Add(new TIntegerField("mLGSwitchPhase", this));
            FieldMap.Add(new TIntegerField("mLGTotalVolume", this));
            FieldMap.Add(new TIntegerField("mLostTimeAdjust", this));
            FieldMap.Add(new TIntegerField("mParkingNumber", this));
            FieldMap.Add(new TIntegerField("mPeakHourFactor", this));
            FieldMap.Add(new TIntegerField("mPHFAdjustedVol", this));
            FieldMap.Add(new TIntegerField("mStartUpLostTimeDiff", this));
            FieldMap.Add(new TIntegerField("mTurnSpeed", this));
            FieldMap.Add(new TIntegerField("mUpstreamFilteringFactor", this));
            LArrayField = new TArrayField<int>("wtFact", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < wtFact.Length; i++)
            {
                LArrayField.Add(new TIntegerField("Value", LArrayField));
            }
        }
    }
}

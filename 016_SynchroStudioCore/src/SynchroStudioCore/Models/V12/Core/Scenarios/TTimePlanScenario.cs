using System;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // The data of a time plan that differ between scenarios: cycle, control type, rings, barriers and phase positions.
    public partial class TTimePlanScenario : TScenarioBase
    {
        public bool mFlashDontWalk;
        public int mFlashingYellowArrowBits;
        public short mNaturalCycle;
        public bool mNoReactionDelayOnYellow;
        public int[] mRingsRefPhaseIds = new int[5];
        public bool mStopInWalk;
        public int[] mTimePlanBarriers = new int[33];
        public ControlTypeEnum mTimePlanControlType;
        public short mTimePlanCycle;
        public int[,,] mTimePlaneBarRingPosPhases = new int[5, 5, 5];
        public bool mTimePlanIsLocked;
        public SIM_MainStreetOrientationEnum mTimePlanMainStreetOrientation;
        public int[,] mTimePlanPedHoldPhases = new int[2, 5];
        public int[] mTimePlanPhasePosn = new int[33];
        public int[] mTimePlanRings = new int[33];
        public eRefPos RefPos;
        public SetOf<sSequencePlanEnum> SequencePlan = new SetOf<sSequencePlanEnum>();
        public eYieldPoint YieldPoint;

        public TTimePlanScenario(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public override eObjType objectType() => eObjType.OT_SCENARIO_TIME_PLAN;

        protected override void BuildFieldMap()
        {
            TArrayField LArrayField;
            TArrayField LSubArrayField;

            base.BuildFieldMap();

            FieldMap.Add(new TBooleanField("mFlashDontWalk", this));
            FieldMap.Add(new TIntegerField("mFlashingYellowArrowBits", this));
            FieldMap.Add(new TSmallIntField("mNaturalCycle", this));
            FieldMap.Add(new TBooleanField("mNoReactionDelayOnYellow", this));
            LArrayField = new TArrayField<int>("mRingsRefPhaseIds", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mRingsRefPhaseIds.Length; i++)
            {
                LArrayField.Add(new TIntegerField("Value", LArrayField));
            }
            FieldMap.Add(new TBooleanField("mStopInWalk", this));
            LArrayField = new TArrayField<int>("mTimePlanBarriers", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mTimePlanBarriers.Length; i++)
            {
                LArrayField.Add(new TIntegerField("Value", LArrayField));
            }
            FieldMap.Add(new TEnumField<ControlTypeEnum>("mTimePlanControlType", this));
            FieldMap.Add(new TSmallIntField("mTimePlanCycle", this));
            LArrayField = new TArrayField<int>("mTimePlaneBarRingPosPhases", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mTimePlaneBarRingPosPhases.GetLength(0); i++)
            {
                LSubArrayField = new TArrayField<int>("mTimePlaneBarRingPosPhases", this, 0);
                LArrayField.Add(LSubArrayField);
                for (int j = 0; j < mTimePlaneBarRingPosPhases.GetLength(1); j++)
                {
                    var LInnerArrayField = new TArrayField<int>("mTimePlaneBarRingPosPhases", this, 0);
                    LSubArrayField.Add(LInnerArrayField);
                    for (int k = 0; k < mTimePlaneBarRingPosPhases.GetLength(2); k++)
                    {
                        LInnerArrayField.Add(new TIntegerField("Value", LInnerArrayField));
                    }
                }
            }
            FieldMap.Add(new TBooleanField("mTimePlanIsLocked", this));
            FieldMap.Add(new TEnumField<SIM_MainStreetOrientationEnum>("mTimePlanMainStreetOrientation", this));
            LArrayField = new TArrayField<int>("mTimePlanPedHoldPhases", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mTimePlanPedHoldPhases.GetLength(0); i++)
            {
                LSubArrayField = new TArrayField<int>("mTimePlanPedHoldPhases", this, 0);
                LArrayField.Add(LSubArrayField);
                for (int j = 0; j < mTimePlanPedHoldPhases.GetLength(1); j++)
                {
                    LSubArrayField.Add(new TIntegerField("Value", LSubArrayField));
                }
            }
            LArrayField = new TArrayField<int>("mTimePlanPhasePosn", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mTimePlanPhasePosn.Length; i++)
            {
                LArrayField.Add(new TIntegerField("Value", LArrayField));
            }
            LArrayField = new TArrayField<int>("mTimePlanRings", this, 0);
            FieldMap.Add(LArrayField);
            for (int i = 0; i < mTimePlanRings.Length; i++)
            {
                LArrayField.Add(new TIntegerField("Value", LArrayField));
            }
            FieldMap.Add(new TEnumField<eRefPos>("RefPos", this));
            FieldMap.Add(new TEnumSetField<sSequencePlanEnum>("SequencePlan", this));
            FieldMap.Add(new TEnumField<eYieldPoint>("YieldPoint", this));
        }
    }
}

/*
 * Holds one time plan's per-scenario timing data in public fields and registers each of them in
 * the scenario's field map. The fixed-size arrays have one spare slot per dimension, so ring,
 * barrier, position and phase ids starting at 1 index them directly. IsRefPhase and SetPhase use
 * the arrays this way. The transit priority strategies are created up front so that no slot starts
 * out null.
 */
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
        /// <summary>
        /// Five slots, so rings 1..4 index directly; IsRefPhase scans exactly indices 1..4.
        /// </summary>
        public int[] mRingsRefPhaseIds = new int[5];
        public bool mStopInWalk;
        public int[] mTimePlanBarriers = new int[33];
        public ControlTypeEnum mTimePlanControlType;
        public short mTimePlanCycle;
        /// <summary>
        /// Each dimension has five slots, so indices 1..4 address it without an offset.
        /// </summary>
        public int[,,] mTimePlaneBarRingPosPhases = new int[5, 5, 5];
        public bool mTimePlanIsLocked;
        public SIM_MainStreetOrientationEnum mTimePlanMainStreetOrientation;
        /// <summary>
        /// Two kinds by five slots; the second index is the ring, 1..4.
        /// </summary>
        public int[,] mTimePlanPedHoldPhases = new int[2, 5];
        /// <summary>
        /// Like mTimePlanPhases, mTimePlanPhasePosn and mTimePlanRings have 33 slots, so a phase id
        /// of 1..32 indexes them directly.
        /// </summary>
        public int[] mTimePlanPhasePosn = new int[33];
        public int[] mTimePlanRings = new int[33];
        public eRefPos RefPos;
        /// <summary>
        /// Starts as an empty set rather than null.
        /// </summary>
        public SetOf<sSequencePlanEnum> SequencePlan = new SetOf<sSequencePlanEnum>();
        public eYieldPoint YieldPoint;

        // The transit priority strategies of the plan (1..4), as the legacy and V11 files carry them.
        public TTransitPriorityStrategy[] tpsReport = NewTransitPriorityStrategies();

        /// <summary>
        /// Fills every slot, including slot 0, so no strategy starts out null.
        /// </summary>
        private static TTransitPriorityStrategy[] NewTransitPriorityStrategies()
        {
            var strategies = new TTransitPriorityStrategy[5];
            for (int i = 0; i < strategies.Length; i++)
            {
                strategies[i] = new TTransitPriorityStrategy();
            }
            return strategies;
        }

        public TTimePlanScenario(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public override eObjType objectType() => eObjType.OT_SCENARIO_TIME_PLAN;

        protected override void BuildFieldMap()
        {
            // The base class's fields are added first, then this class's fields in name order.
            // Each entry's string is the member's name exactly as it stands.
            base.BuildFieldMap();

            FieldMap.Add(new TBooleanField("mFlashDontWalk", this));
            FieldMap.Add(new TIntegerField("mFlashingYellowArrowBits", this));
            FieldMap.Add(new TSmallIntField("mNaturalCycle", this));
            FieldMap.Add(new TBooleanField("mNoReactionDelayOnYellow", this));
            // Arrays go through AddArrayField: each element is mapped as an integer field named
            // "Value" over the element accessor a. The two- and three-dimensional arrays use the
            // same int form.
            AddArrayField<int>("mRingsRefPhaseIds", a => new TIntegerField("Value", a));
            FieldMap.Add(new TBooleanField("mStopInWalk", this));
            AddArrayField<int>("mTimePlanBarriers", a => new TIntegerField("Value", a));
            FieldMap.Add(new TEnumField<ControlTypeEnum>("mTimePlanControlType", this));
            FieldMap.Add(new TSmallIntField("mTimePlanCycle", this));
            AddArrayField<int>("mTimePlaneBarRingPosPhases", a => new TIntegerField("Value", a));
            FieldMap.Add(new TBooleanField("mTimePlanIsLocked", this));
            FieldMap.Add(new TEnumField<SIM_MainStreetOrientationEnum>("mTimePlanMainStreetOrientation", this));
            AddArrayField<int>("mTimePlanPedHoldPhases", a => new TIntegerField("Value", a));
            AddArrayField<int>("mTimePlanPhasePosn", a => new TIntegerField("Value", a));
            AddArrayField<int>("mTimePlanRings", a => new TIntegerField("Value", a));
            FieldMap.Add(new TEnumField<eRefPos>("RefPos", this));
            FieldMap.Add(new TEnumSetField<sSequencePlanEnum>("SequencePlan", this));
            // tpsReport gets no entry in this map.
            FieldMap.Add(new TEnumField<eYieldPoint>("YieldPoint", this));
        }
    }
}

/*
 * Holds a network's per-scenario settings as public fields and registers each one in the field map
 * under its own name, with a wrapper typed for it; that map is how the fields reach files and
 * copies. The same partial type also carries the map centre and layers, the header export and
 * assign, and SetInitialValues. SetInitialValues calls clear() and then gives the data-source
 * dates and times their "not set" values. TScenarioBase.clear() walks public instance fields by
 * reflection, so any public field added to this type, MapCenterX and MapCenterY included, is reset
 * by it too.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // The data of a network that differ between scenarios: defaults for new objects, the data-source filter, timing defaults and the HCM adjustments.
    public partial class TNetworkScenario : TScenarioBase
    {
        public short allRedTime;
        /// <summary>
        /// altern is one of the six fields that ExportScenarioHeader and AssignScenarioHeader copy.
        /// The others are analyst, ScenarioName, FileDesc, DataDate and dataDateDisp; no other
        /// field of this class goes through them.
        /// </summary>
        public string altern = string.Empty;
        public string analyst = string.Empty;
        /// <summary>
        /// Mapped by TOADateField as an OLE Automation date. SetInitialValues puts it, dataDateFrom
        /// and dataDateTo at FromOADate(-1) to mean "not set", while clear() alone leaves
        /// DateTime's default.
        /// </summary>
        public DateTime DataDate;
        public int dataDateDisp;
        public DateTime dataDateFrom;
        public DateTime dataDateTo;
        public string dataDOW = string.Empty;
        public byte dataListBy;
        public short dataPercentile;
        /// <summary>
        /// After SetInitialValues, dataTime, dataTimeFrom and dataTimeTo hold -1 for "not set";
        /// clear() alone would leave them at 0.
        /// </summary>
        public int dataTime;
        public int dataTimeDisp;
        public short dataTimeFrom;
        public short dataTimeTo;
        public string dataTiming = string.Empty;
        public int DefaultDetectLast;
        public int DefaultDetectMax;
        public short DefaultDontWalk;
        public short DefaultMaxExt10;
        public short DefaultMinExt10;
        public short DefaultTimeBefore;
        public short DefaultTimeToReduce;
        public short DefaultWalk;
        /// <summary>
        /// SetInitialValues sets this to 100 after clear() has zeroed it.
        /// </summary>
        public short Defgrowth;
        public short DefHV;
        public int DefLostTime10;
        public short DefNumPeds;
        public bool defPedPhases;
        public short DefPeds;
        public short defRefPhase;
        public eRefPos DefRefTo;
        /// <summary>
        /// Has seven entries from construction. clear() zeroes this array in place rather than
        /// replacing it, so its length stays 7.
        /// </summary>
        public short[] defSpeed = new short[7];
        public bool defSwappable;
        public string FileDesc = string.Empty;
        public int FTIAFutureYears;
        public float FTIAGrowthRate;
        public int incrCycle;
        public int mAnalysisPeriodMins;
        public short maxCycle;
        public short mBaseSaturationFlowRate;
        public ControlTypeEnum mDefaultControl;
        public short mDefaultPeakHourFactor;
        public float mHCM2010AccelerationRateDiff;
        public float mHCM2010DecelerationRateDiff;
        public float mHCM2010DistBetweenStoredVehDiff;
        public int mHCM2010IterationNumberDiff;
        public float mHCM6thAccelerationRateDiff;
        public float mHCM6thDecelerationRateDiff;
        public float mHCM6thDistBetweenStoredVehDiff;
        public float mHCM6thHeavyVehEquivalencyFactorDiff;
        public int mHCM6thIterationNumberDiff;
        public float mHCM6thLeftTurnEquivalencyFactorDiff;
        public int mHCM6thQueueLengthPercentileDiff;
        public float mHCM6thRightTurnEquivalencyFactorDiff;
        public float mHCM7thAccelerationRateDiff;
        public float mHCM7thDecelerationRateDiff;
        public float mHCM7thDistBetweenStoredVehDiff;
        public float mHCM7thHeavyVehEquivalencyFactorDiff;
        public int mHCM7thIterationNumberDiff;
        public float mHCM7thLeftTurnEquivalencyFactorDiff;
        public int mHCM7thQueueLengthPercentileDiff;
        public float mHCM7thRightTurnEquivalencyFactorDiff;
        public int minCycle;
        public short mingreen;
        public short minSplit;
        public short minSplitThru;
        public float mLeftTurnEquivalencyFactorDiff;
        public SetOf<NetworkChangeEnumsSetEnum> mNetworkChangedFlags = new SetOf<NetworkChangeEnumsSetEnum>();
        public SetOf<NetworkChangeEnumsSetEnum> mNetworkCurChanges = new SetOf<NetworkChangeEnumsSetEnum>();
        public double mPedSpeed;
        public int mQueueLengthPercentileDiff;
        public float mRightTurnEquivalencyFactorDiff;
        public short mTravelSpeed;
        public bool mUseBaseSatFlowRate;
        public short netCycle;
        public int OldUsePercentile;
        public string ScenarioName = string.Empty;
        /// <summary>
        /// Reaches the field map only through the string property below. clear() sets it back to
        /// null, because activating Nullable&lt;Guid&gt; yields null.
        /// </summary>
        public Guid? TemporaryCopyOfScenario;
        /// <summary>
        /// The getter writes the GUID in braces and upper case, as
        /// {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}, and null as an empty string. The setter turns an
        /// empty or null string into null and passes any other text to Guid.Parse, which throws
        /// FormatException when the text is no GUID.
        /// </summary>
        private string TemporaryCopyOfScenarioString { get => TemporaryCopyOfScenario?.ToString("B").ToUpper() ?? string.Empty; set => TemporaryCopyOfScenario = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        public string TIAXML = string.Empty;
        public short yellowTime;

        public TNetworkScenario(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        /// <summary>
        /// Tells this network part apart from the node scenario, which returns OT_SCENARIO_NODE.
        /// </summary>
        public override eObjType objectType() => eObjType.OT_SCENARIO_NET;

        protected override void BuildFieldMap()
        {
            // The base entries are added first, so they come before the entries below in the map.
            base.BuildFieldMap();

            // Each entry takes the name of the field it maps and a wrapper matching that field's
            // type: short uses TSmallIntField, int TIntegerField, float TSingleField, byte
            // TByteField, double TDoubleField, DateTime TOADateField, an enum TEnumField and an
            // enum set TEnumSetField. A new field needs both a declaration and an entry here to be
            // carried.
            FieldMap.Add(new TSmallIntField("allRedTime", this));
            FieldMap.Add(new TStringField("altern", this));
            FieldMap.Add(new TStringField("analyst", this));
            FieldMap.Add(new TOADateField("DataDate", this));
            FieldMap.Add(new TIntegerField("dataDateDisp", this));
            FieldMap.Add(new TOADateField("dataDateFrom", this));
            FieldMap.Add(new TOADateField("dataDateTo", this));
            FieldMap.Add(new TStringField("dataDOW", this));
            FieldMap.Add(new TByteField("dataListBy", this));
            FieldMap.Add(new TSmallIntField("dataPercentile", this));
            FieldMap.Add(new TIntegerField("dataTime", this));
            FieldMap.Add(new TIntegerField("dataTimeDisp", this));
            FieldMap.Add(new TSmallIntField("dataTimeFrom", this));
            FieldMap.Add(new TSmallIntField("dataTimeTo", this));
            FieldMap.Add(new TStringField("dataTiming", this));
            FieldMap.Add(new TIntegerField("DefaultDetectLast", this));
            FieldMap.Add(new TIntegerField("DefaultDetectMax", this));
            FieldMap.Add(new TSmallIntField("DefaultDontWalk", this));
            FieldMap.Add(new TSmallIntField("DefaultMaxExt10", this));
            FieldMap.Add(new TSmallIntField("DefaultMinExt10", this));
            FieldMap.Add(new TSmallIntField("DefaultTimeBefore", this));
            FieldMap.Add(new TSmallIntField("DefaultTimeToReduce", this));
            FieldMap.Add(new TSmallIntField("DefaultWalk", this));
            FieldMap.Add(new TSmallIntField("Defgrowth", this));
            FieldMap.Add(new TSmallIntField("DefHV", this));
            FieldMap.Add(new TIntegerField("DefLostTime10", this));
            FieldMap.Add(new TSmallIntField("DefNumPeds", this));
            FieldMap.Add(new TBooleanField("defPedPhases", this));
            FieldMap.Add(new TSmallIntField("DefPeds", this));
            FieldMap.Add(new TSmallIntField("defRefPhase", this));
            FieldMap.Add(new TEnumField<eRefPos>("DefRefTo", this));
            // The array is registered through AddArrayField, with a factory that builds a
            // TSmallIntField named "Value" over its argument, instead of a single entry like the
            // scalars.
            AddArrayField<short>("defSpeed", a => new TSmallIntField("Value", a));
            FieldMap.Add(new TBooleanField("defSwappable", this));
            FieldMap.Add(new TStringField("FileDesc", this));
            FieldMap.Add(new TIntegerField("FTIAFutureYears", this));
            FieldMap.Add(new TSingleField("FTIAGrowthRate", this));
            FieldMap.Add(new TIntegerField("incrCycle", this));
            FieldMap.Add(new TIntegerField("mAnalysisPeriodMins", this));
            FieldMap.Add(new TSmallIntField("maxCycle", this));
            FieldMap.Add(new TSmallIntField("mBaseSaturationFlowRate", this));
            FieldMap.Add(new TEnumField<ControlTypeEnum>("mDefaultControl", this));
            FieldMap.Add(new TSmallIntField("mDefaultPeakHourFactor", this));
            FieldMap.Add(new TSingleField("mHCM2010AccelerationRateDiff", this));
            FieldMap.Add(new TSingleField("mHCM2010DecelerationRateDiff", this));
            FieldMap.Add(new TSingleField("mHCM2010DistBetweenStoredVehDiff", this));
            FieldMap.Add(new TIntegerField("mHCM2010IterationNumberDiff", this));
            FieldMap.Add(new TSingleField("mHCM6thAccelerationRateDiff", this));
            FieldMap.Add(new TSingleField("mHCM6thDecelerationRateDiff", this));
            FieldMap.Add(new TSingleField("mHCM6thDistBetweenStoredVehDiff", this));
            FieldMap.Add(new TSingleField("mHCM6thHeavyVehEquivalencyFactorDiff", this));
            FieldMap.Add(new TIntegerField("mHCM6thIterationNumberDiff", this));
            FieldMap.Add(new TSingleField("mHCM6thLeftTurnEquivalencyFactorDiff", this));
            FieldMap.Add(new TIntegerField("mHCM6thQueueLengthPercentileDiff", this));
            FieldMap.Add(new TSingleField("mHCM6thRightTurnEquivalencyFactorDiff", this));
            FieldMap.Add(new TSingleField("mHCM7thAccelerationRateDiff", this));
            FieldMap.Add(new TSingleField("mHCM7thDecelerationRateDiff", this));
            FieldMap.Add(new TSingleField("mHCM7thDistBetweenStoredVehDiff", this));
            FieldMap.Add(new TSingleField("mHCM7thHeavyVehEquivalencyFactorDiff", this));
            FieldMap.Add(new TIntegerField("mHCM7thIterationNumberDiff", this));
            FieldMap.Add(new TSingleField("mHCM7thLeftTurnEquivalencyFactorDiff", this));
            FieldMap.Add(new TIntegerField("mHCM7thQueueLengthPercentileDiff", this));
            FieldMap.Add(new TSingleField("mHCM7thRightTurnEquivalencyFactorDiff", this));
            FieldMap.Add(new TIntegerField("minCycle", this));
            FieldMap.Add(new TSmallIntField("mingreen", this));
            FieldMap.Add(new TSmallIntField("minSplit", this));
            FieldMap.Add(new TSmallIntField("minSplitThru", this));
            FieldMap.Add(new TSingleField("mLeftTurnEquivalencyFactorDiff", this));
            FieldMap.Add(new TEnumSetField<NetworkChangeEnumsSetEnum>("mNetworkChangedFlags", this));
            FieldMap.Add(new TEnumSetField<NetworkChangeEnumsSetEnum>("mNetworkCurChanges", this));
            FieldMap.Add(new TDoubleField("mPedSpeed", this));
            FieldMap.Add(new TIntegerField("mQueueLengthPercentileDiff", this));
            FieldMap.Add(new TSingleField("mRightTurnEquivalencyFactorDiff", this));
            FieldMap.Add(new TSmallIntField("mTravelSpeed", this));
            FieldMap.Add(new TBooleanField("mUseBaseSatFlowRate", this));
            FieldMap.Add(new TSmallIntField("netCycle", this));
            FieldMap.Add(new TIntegerField("OldUsePercentile", this));
            FieldMap.Add(new TStringField("ScenarioName", this));
            // The only entry that names its member separately: "TemporaryCopyOfScenario" is
            // carried through the private string property, because the field itself is a Guid?.
            FieldMap.Add(new TStringField("TemporaryCopyOfScenario", "TemporaryCopyOfScenarioString", this));
            FieldMap.Add(new TStringField("TIAXML", this));
            FieldMap.Add(new TSmallIntField("yellowTime", this));
        }
    }
}

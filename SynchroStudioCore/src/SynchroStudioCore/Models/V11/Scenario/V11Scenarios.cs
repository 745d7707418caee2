/*
 * Holds the per-scenario data of V11 network objects. TScenarioBase adds a scenario id to the
 * shared object base, and each subclass forwards its properties to a V12 scenario record made in
 * its constructor. TScenarioDictionary keeps an object's scenarios by id and builds one through
 * its factory whenever a missing id is looked up, so even reading a scenario can add an entry; its
 * selected-id callback picks what Selected returns. TTimePlanScenario also owns up to 32 phase
 * objects, replacing and disposing them through SetPhase and copying them on Assign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V11.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using BaseClass = SynchroStudioCore.Models.V12.Core.BaseClass;

namespace SynchroStudioCore.Models.V11.Scenario
{
    // The data of a network object in one scenario. Like the V11 objects, a V11 scenario keeps its data in a record
    // of the program's matching scenario class; the scenario id is its own field.
    public class TScenarioBase : Core.TBaseClass
    {
        /// <summary>
        /// Kept on this object, not in the record; Lookup stamps it when it creates a scenario, and
        /// BuildFieldMap adds it to the field map under its own name.
        /// </summary>
        public Guid scenarioID;

        public TScenarioBase(IBaseClass own, IBaseClass net, BaseClass aRecord) : base(own, net, aRecord)
        {
        }

        protected override void BuildFieldMap()
        {
            // Base fields go in first and the scenario id after them, so the id follows them in
            // the map.
            base.BuildFieldMap();
            FieldMap.Add(new TGUIDField(nameof(scenarioID), this));
        }
    }

    // The scenarios of one V11 object, by scenario id; aSelectedID gives the scenario selected now.
    public class TScenarioDictionary<TValue> where TValue : TScenarioBase
    {
        /// <summary>
        /// Public, so code can add entries directly and bypass Lookup; such entries keep whatever
        /// scenarioID they already had, since only Lookup sets it.
        /// </summary>
        public Dictionary<Guid, TValue> dict = new Dictionary<Guid, TValue>();

        /// <summary>
        /// Builds a fresh scenario without an id; Lookup sets the id on the result afterwards.
        /// </summary>
        private readonly Func<TValue> FCreateValue;
        /// <summary>
        /// Called on each Selected call, so the selection follows whatever id it returns at that
        /// moment rather than one captured when the dictionary was made.
        /// </summary>
        private readonly Func<Guid> FSelectedID;

        public TScenarioDictionary(Func<TValue> aCreateValue, Func<Guid> aSelectedID)
        {
            // Both callbacks are stored as given and only invoked later; neither runs during
            // construction.
            FCreateValue = aCreateValue;
            FSelectedID = aSelectedID;
        }

        /// <summary>
        /// Builds a new list of the keys on each call, so a caller can loop over it while Lookup
        /// adds entries or empty clears the dictionary.
        /// </summary>
        public List<Guid> DictKeys => dict.Keys.ToList();

        public TValue Selected()
        {
            // Goes through Lookup, so a selected id with no entry yet gets a new scenario added
            // and returned instead of null.
            return Lookup(FSelectedID());
        }

        // The scenario of the id; one is made when the dictionary holds none.
        public TValue Lookup(Guid key)
        {
            // Example: on an empty dictionary, Lookup(g) calls the factory once, sets scenarioID
            // to g and stores the value; a second Lookup(g) returns that same object without
            // calling the factory again.
            if (!dict.TryGetValue(key, out TValue value))
            {
                value = FCreateValue();
                value.scenarioID = key;
                dict.Add(key, value);
            }
            return value;
        }

        public void empty()
        {
            // Scenarios are disposed first and dropped after; the dictionary stays usable, and a
            // later Lookup builds fresh entries through the factory.
            foreach (TValue value in dict.Values)
            {
                value.Dispose();
            }
            dict.Clear();
        }
    }

    /// <summary>
    /// Network-wide values for one scenario; each property is a pass-through to the V12 record this
    /// constructor creates.
    /// </summary>
    public class TNetworkScenario : TScenarioBase
    {
        /// <summary>
        /// The V12 name is written out in full because inside this class the short name
        /// TNetworkScenario means the V11 class itself; the same holds for the other scenario
        /// classes below.
        /// </summary>
        public TNetworkScenario(IBaseClass own, IBaseClass net) : base(own, net, new V12.Core.TNetworkScenario(null, null))
        {
        }

        /// <summary>
        /// Recast on each access from the record handed to the base; the setters below change only
        /// the record, so the V11 object holds no copy of these values.
        /// </summary>
        private V12.Core.TNetworkScenario Record => (V12.Core.TNetworkScenario)FRecord;

        public int mHCM6thIterationNumberDiff
        {
            get => Record.mHCM6thIterationNumberDiff;
            set => Record.mHCM6thIterationNumberDiff = value;
        }

        public float mHCM6thDecelerationRateDiff
        {
            get => Record.mHCM6thDecelerationRateDiff;
            set => Record.mHCM6thDecelerationRateDiff = value;
        }

        public float mHCM6thAccelerationRateDiff
        {
            get => Record.mHCM6thAccelerationRateDiff;
            set => Record.mHCM6thAccelerationRateDiff = value;
        }

        public float mHCM6thDistBetweenStoredVehDiff
        {
            get => Record.mHCM6thDistBetweenStoredVehDiff;
            set => Record.mHCM6thDistBetweenStoredVehDiff = value;
        }

        public float mHCM6thLeftTurnEquivalencyFactorDiff
        {
            get => Record.mHCM6thLeftTurnEquivalencyFactorDiff;
            set => Record.mHCM6thLeftTurnEquivalencyFactorDiff = value;
        }

        public float mHCM6thRightTurnEquivalencyFactorDiff
        {
            get => Record.mHCM6thRightTurnEquivalencyFactorDiff;
            set => Record.mHCM6thRightTurnEquivalencyFactorDiff = value;
        }

        public float mHCM6thHeavyVehEquivalencyFactorDiff
        {
            get => Record.mHCM6thHeavyVehEquivalencyFactorDiff;
            set => Record.mHCM6thHeavyVehEquivalencyFactorDiff = value;
        }

        public int mHCM6thQueueLengthPercentileDiff
        {
            get => Record.mHCM6thQueueLengthPercentileDiff;
            set => Record.mHCM6thQueueLengthPercentileDiff = value;
        }

        /// <summary>
        /// Kept as a string in the record; nothing here parses or checks it.
        /// </summary>
        public string TIAXML
        {
            get => Record.TIAXML;
            set => Record.TIAXML = value;
        }

        /// <summary>
        /// The two are separate record ints; setting one here does not change the other.
        /// </summary>
        public int dataTime
        {
            get => Record.dataTime;
            set => Record.dataTime = value;
        }

        public int dataTimeDisp
        {
            get => Record.dataTimeDisp;
            set => Record.dataTimeDisp = value;
        }
    }

    /// <summary>
    /// Per-scenario node values, each forwarded to a field of the V12 TNodeScenario record.
    /// </summary>
    public class TNodeScenario : TScenarioBase
    {
        public TNodeScenario(IBaseClass own, IBaseClass net) : base(own, net, new V12.Core.TNodeScenario(null, null))
        {
        }

        private V12.Core.TNodeScenario Record => (V12.Core.TNodeScenario)FRecord;

        /// <summary>
        /// The approval flags below are plain booleans in the record; setting one triggers nothing
        /// else in this class.
        /// </summary>
        public bool mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen
        {
            get => Record.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
            set => Record.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = value;
        }

        public bool mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser
        {
            get => Record.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser;
            set => Record.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser = value;
        }

        public bool mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected
        {
            get => Record.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected;
            set => Record.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected = value;
        }

        public bool mHCM6thUserApprovedIgnoreUTurns
        {
            get => Record.mHCM6thUserApprovedIgnoreUTurns;
            set => Record.mHCM6thUserApprovedIgnoreUTurns = value;
        }

        public bool mHCM6thUserApprovedOverlapModification
        {
            get => Record.mHCM6thUserApprovedOverlapModification;
            set => Record.mHCM6thUserApprovedOverlapModification = value;
        }

        /// <summary>
        /// Each value and its user-changed flag are separate record fields: setting the walk speed
        /// here leaves bHCM6thTWSCPedWalkSpeedUserChanged as it was, so callers set each one
        /// themselves.
        /// </summary>
        public double dHCM6thTWSCPedWalkSpeed
        {
            get => Record.dHCM6thTWSCPedWalkSpeed;
            set => Record.dHCM6thTWSCPedWalkSpeed = value;
        }

        public double dHCM6thTWSCPedClearanceTime
        {
            get => Record.dHCM6thTWSCPedClearanceTime;
            set => Record.dHCM6thTWSCPedClearanceTime = value;
        }

        public bool bHCM6thTWSCPedWalkSpeedUserChanged
        {
            get => Record.bHCM6thTWSCPedWalkSpeedUserChanged;
            set => Record.bHCM6thTWSCPedWalkSpeedUserChanged = value;
        }

        public bool bHCM6thTWSCPedClearanceTimeUserChanged
        {
            get => Record.bHCM6thTWSCPedClearanceTimeUserChanged;
            set => Record.bHCM6thTWSCPedClearanceTimeUserChanged = value;
        }
    }

    /// <summary>
    /// Per-scenario approach values; each property reads and writes the matching field of the V12
    /// TApproachScenario record.
    /// </summary>
    public class TApproachScenario : TScenarioBase
    {
        public TApproachScenario(IBaseClass own, IBaseClass net) : base(own, net, new V12.Core.TApproachScenario(null, null))
        {
        }

        private V12.Core.TApproachScenario Record => (V12.Core.TApproachScenario)FRecord;

        public bool mHCM6thFlagUserApprovedThruOnSharedLR
        {
            get => Record.mHCM6thFlagUserApprovedThruOnSharedLR;
            set => Record.mHCM6thFlagUserApprovedThruOnSharedLR = value;
        }

        /// <summary>
        /// The Overridable is passed through as given; any override state it carries is handled by
        /// that type, not by this class.
        /// </summary>
        public Overridable mHCM6thNumberOfVehiclesInMedianStorage
        {
            get => Record.mHCM6thNumberOfVehiclesInMedianStorage;
            set => Record.mHCM6thNumberOfVehiclesInMedianStorage = value;
        }

        public bool mHCM6thWorkZonePresentOnIntersectionApproach
        {
            get => Record.mHCM6thWorkZonePresentOnIntersectionApproach;
            set => Record.mHCM6thWorkZonePresentOnIntersectionApproach = value;
        }

        public double mHCM6thWorkZoneTotalApproachWidthInFeet
        {
            get => Record.mHCM6thWorkZoneTotalApproachWidthInFeet;
            set => Record.mHCM6thWorkZoneTotalApproachWidthInFeet = value;
        }

        /// <summary>
        /// The six roundabout headways are stored as shorts, so values set here must fit the short
        /// range, -32768 to 32767.
        /// </summary>
        public short mHCM6thRoundaboutCriticalHeadwayLeft
        {
            get => Record.mHCM6thRoundaboutCriticalHeadwayLeft;
            set => Record.mHCM6thRoundaboutCriticalHeadwayLeft = value;
        }

        public short mHCM6thRoundaboutCriticalHeadwayRight
        {
            get => Record.mHCM6thRoundaboutCriticalHeadwayRight;
            set => Record.mHCM6thRoundaboutCriticalHeadwayRight = value;
        }

        public short mHCM6thROundaboutCriticalHeadwayByPass
        {
            get => Record.mHCM6thROundaboutCriticalHeadwayByPass;
            set => Record.mHCM6thROundaboutCriticalHeadwayByPass = value;
        }

        public short mHCM6thRoundaboutFollowUpHeadwayLeft
        {
            get => Record.mHCM6thRoundaboutFollowUpHeadwayLeft;
            set => Record.mHCM6thRoundaboutFollowUpHeadwayLeft = value;
        }

        public short mHCM6thRoundaboutFollowUpHeadwayRight
        {
            get => Record.mHCM6thRoundaboutFollowUpHeadwayRight;
            set => Record.mHCM6thRoundaboutFollowUpHeadwayRight = value;
        }

        public short mHCM6thRoundaboutFollowUpHeadwayByPass
        {
            get => Record.mHCM6thRoundaboutFollowUpHeadwayByPass;
            set => Record.mHCM6thRoundaboutFollowUpHeadwayByPass = value;
        }

        public float mHCM6thCrosswalkWidthInFeet
        {
            get => Record.mHCM6thCrosswalkWidthInFeet;
            set => Record.mHCM6thCrosswalkWidthInFeet = value;
        }

        public bool mHCM6thCrosswalkWidthChangedByUser
        {
            get => Record.mHCM6thCrosswalkWidthChangedByUser;
            set => Record.mHCM6thCrosswalkWidthChangedByUser = value;
        }

        public bool mHCM6thWorkZoneTotalApproachWidthChangedByUser
        {
            get => Record.mHCM6thWorkZoneTotalApproachWidthChangedByUser;
            set => Record.mHCM6thWorkZoneTotalApproachWidthChangedByUser = value;
        }

        public bool bHCM6thTWSCMedianPresent
        {
            get => Record.bHCM6thTWSCMedianPresent;
            set => Record.bHCM6thTWSCMedianPresent = value;
        }

        /// <summary>
        /// Main and Additional values come in matching pairs, each with its own user-changed flag;
        /// none of these setters touches the other member of its pair or any flag.
        /// </summary>
        public short iHCM6thTWSCMainCrossWalkLength
        {
            get => Record.iHCM6thTWSCMainCrossWalkLength;
            set => Record.iHCM6thTWSCMainCrossWalkLength = value;
        }

        public short iHCM6thTWSCAdditionalCrossWalkLength
        {
            get => Record.iHCM6thTWSCAdditionalCrossWalkLength;
            set => Record.iHCM6thTWSCAdditionalCrossWalkLength = value;
        }

        public bool bHCM6thTWSCMainCrossWalkLengthUserChanged
        {
            get => Record.bHCM6thTWSCMainCrossWalkLengthUserChanged;
            set => Record.bHCM6thTWSCMainCrossWalkLengthUserChanged = value;
        }

        public bool bHCM6thTWSCAdditionalCrossWalkLengthUserChanged
        {
            get => Record.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged;
            set => Record.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged = value;
        }

        public short iHCM6thTWSCMainCrosswalkThroughLanesCrossed
        {
            get => Record.iHCM6thTWSCMainCrosswalkThroughLanesCrossed;
            set => Record.iHCM6thTWSCMainCrosswalkThroughLanesCrossed = value;
        }

        public short iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed
        {
            get => Record.iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed;
            set => Record.iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed = value;
        }

        public short iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed
        {
            get => Record.iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed;
            set => Record.iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed = value;
        }

        public short iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed
        {
            get => Record.iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed;
            set => Record.iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed = value;
        }

        public short iHCM6thTWSCMainPedestrianVolume
        {
            get => Record.iHCM6thTWSCMainPedestrianVolume;
            set => Record.iHCM6thTWSCMainPedestrianVolume = value;
        }

        public short iHCM6thTWSCAdditionalPedestrianVolume
        {
            get => Record.iHCM6thTWSCAdditionalPedestrianVolume;
            set => Record.iHCM6thTWSCAdditionalPedestrianVolume = value;
        }

        public bool bHCM6thTWSCMainPedestrianVolumeUserChanged
        {
            get => Record.bHCM6thTWSCMainPedestrianVolumeUserChanged;
            set => Record.bHCM6thTWSCMainPedestrianVolumeUserChanged = value;
        }

        public bool bHCM6thTWSCAdditionalPedestrianVolumeUserChanged
        {
            get => Record.bHCM6thTWSCAdditionalPedestrianVolumeUserChanged;
            set => Record.bHCM6thTWSCAdditionalPedestrianVolumeUserChanged = value;
        }

        /// <summary>
        /// Yield rates follow the same pattern: shorts, each with a separate user-changed flag
        /// written on its own.
        /// </summary>
        public short iHCM6thTWSCMainYieldRate
        {
            get => Record.iHCM6thTWSCMainYieldRate;
            set => Record.iHCM6thTWSCMainYieldRate = value;
        }

        public short iHCM6thTWSCAdditionalYieldRate
        {
            get => Record.iHCM6thTWSCAdditionalYieldRate;
            set => Record.iHCM6thTWSCAdditionalYieldRate = value;
        }

        public bool bHCM6thTWSCMainYieldRateUserChanged
        {
            get => Record.bHCM6thTWSCMainYieldRateUserChanged;
            set => Record.bHCM6thTWSCMainYieldRateUserChanged = value;
        }

        public bool bHCM6thTWSCAdditionalYieldRateUserChanged
        {
            get => Record.bHCM6thTWSCAdditionalYieldRateUserChanged;
            set => Record.bHCM6thTWSCAdditionalYieldRateUserChanged = value;
        }

        public bool bHCM6thTWSCMainPedestrianPlatooning
        {
            get => Record.bHCM6thTWSCMainPedestrianPlatooning;
            set => Record.bHCM6thTWSCMainPedestrianPlatooning = value;
        }

        public bool bHCM6thTWSCAdditionalPedestrianPlatooning
        {
            get => Record.bHCM6thTWSCAdditionalPedestrianPlatooning;
            set => Record.bHCM6thTWSCAdditionalPedestrianPlatooning = value;
        }

        public bool bHCM6thTWSCMainPedestrianPlatooningUserChanged
        {
            get => Record.bHCM6thTWSCMainPedestrianPlatooningUserChanged;
            set => Record.bHCM6thTWSCMainPedestrianPlatooningUserChanged = value;
        }

        public bool bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged
        {
            get => Record.bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged;
            set => Record.bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged = value;
        }

        /// <summary>
        /// These per-crosswalk results are floats in the record; this class computes none of them
        /// and only stores what callers set.
        /// </summary>
        public float iHCM6thTWSCMainCriticalHeadway
        {
            get => Record.iHCM6thTWSCMainCriticalHeadway;
            set => Record.iHCM6thTWSCMainCriticalHeadway = value;
        }

        public float iHCM6thTWSCMainProbBlockedLane
        {
            get => Record.iHCM6thTWSCMainProbBlockedLane;
            set => Record.iHCM6thTWSCMainProbBlockedLane = value;
        }

        public float iHCM6thTWSCMainDelayForAdqGap
        {
            get => Record.iHCM6thTWSCMainDelayForAdqGap;
            set => Record.iHCM6thTWSCMainDelayForAdqGap = value;
        }

        public float iHCM6thTWSCMainProbDelayedCrossing
        {
            get => Record.iHCM6thTWSCMainProbDelayedCrossing;
            set => Record.iHCM6thTWSCMainProbDelayedCrossing = value;
        }

        public float iHCM6thTWSCMainAvgPedDelay
        {
            get => Record.iHCM6thTWSCMainAvgPedDelay;
            set => Record.iHCM6thTWSCMainAvgPedDelay = value;
        }

        public float iHCM6thTWSCAdditionalCriticalHeadway
        {
            get => Record.iHCM6thTWSCAdditionalCriticalHeadway;
            set => Record.iHCM6thTWSCAdditionalCriticalHeadway = value;
        }

        public float iHCM6thTWSCAdditionalProbBlockedLane
        {
            get => Record.iHCM6thTWSCAdditionalProbBlockedLane;
            set => Record.iHCM6thTWSCAdditionalProbBlockedLane = value;
        }

        public float iHCM6thTWSCAdditionalDelayForAdqGap
        {
            get => Record.iHCM6thTWSCAdditionalDelayForAdqGap;
            set => Record.iHCM6thTWSCAdditionalDelayForAdqGap = value;
        }

        public float iHCM6thTWSCAdditionalProbDelayedCrossing
        {
            get => Record.iHCM6thTWSCAdditionalProbDelayedCrossing;
            set => Record.iHCM6thTWSCAdditionalProbDelayedCrossing = value;
        }

        public float iHCM6thTWSCAdditionalAvgPedDelay
        {
            get => Record.iHCM6thTWSCAdditionalAvgPedDelay;
            set => Record.iHCM6thTWSCAdditionalAvgPedDelay = value;
        }

        /// <summary>
        /// Held for the approach as a whole rather than split into Main and Additional like the
        /// values above.
        /// </summary>
        public float dHCM6thTWSCPedApproachDelay
        {
            get => Record.dHCM6thTWSCPedApproachDelay;
            set => Record.dHCM6thTWSCPedApproachDelay = value;
        }
    }

    /// <summary>
    /// Per-scenario lane group values: most forward to the V12 TLaneGroupScenario record, but FTF
    /// and FTC are fields of this object.
    /// </summary>
    public class TLaneGroupScenario : TScenarioBase
    {
        // The flow counts (a V11 file may keep them on the lane group instead of its scenarios).
        public Overridable FTF;
        public Overridable FTC;

        public TLaneGroupScenario(IBaseClass own, IBaseClass net) : base(own, net, new V12.Core.TLaneGroupScenario(null, null))
        {
        }

        private V12.Core.TLaneGroupScenario Record => (V12.Core.TLaneGroupScenario)FRecord;

        protected override bool OwnsField(string aName)
        {
            // Answers true only for FTF and FTC, the two values this object holds as its own
            // fields rather than in its record; every other name gets false without consulting the
            // base class.
            return aName == nameof(FTF) || aName == nameof(FTC);
        }

        protected override void BuildFieldMap()
        {
            // The two flow counts are added after the base fields as overridable entries by name;
            // nameof ties those names to the fields, so a rename updates OwnsField and the map
            // together.
            base.BuildFieldMap();
            AddOverridableField(nameof(FTF));
            AddOverridableField(nameof(FTC));
        }

        /// <summary>
        /// From here on each property is a pass-through to the record, unlike FTF and FTC.
        /// </summary>
        public int mHCM6thInitialQueue
        {
            get => Record.mHCM6thInitialQueue;
            set => Record.mHCM6thInitialQueue = value;
        }

        public int mHCM6thPlatoonRatioDiff
        {
            get => Record.mHCM6thPlatoonRatioDiff;
            set => Record.mHCM6thPlatoonRatioDiff = value;
        }

        public Overridable mHCM6thRTORVolume
        {
            get => Record.mHCM6thRTORVolume;
            set => Record.mHCM6thRTORVolume = value;
        }

        public Overridable mHCM6thBlockageTimeOrPlatoonRatio
        {
            get => Record.mHCM6thBlockageTimeOrPlatoonRatio;
            set => Record.mHCM6thBlockageTimeOrPlatoonRatio = value;
        }

        public bool mHCM6thFlagDidUserChangeValue
        {
            get => Record.mHCM6thFlagDidUserChangeValue;
            set => Record.mHCM6thFlagDidUserChangeValue = value;
        }

        public int mHCM6thUpstreamFilteringFactor
        {
            get => Record.mHCM6thUpstreamFilteringFactor;
            set => Record.mHCM6thUpstreamFilteringFactor = value;
        }

        public int mHCM6thStartUpLostTimeDiff
        {
            get => Record.mHCM6thStartUpLostTimeDiff;
            set => Record.mHCM6thStartUpLostTimeDiff = value;
        }

        public bool mHCM6thRightTurnLaneInfluence
        {
            get => Record.mHCM6thRightTurnLaneInfluence;
            set => Record.mHCM6thRightTurnLaneInfluence = value;
        }

        public bool mHCM6thRightTurnLaneInfluence_DidUserChange
        {
            get => Record.mHCM6thRightTurnLaneInfluence_DidUserChange;
            set => Record.mHCM6thRightTurnLaneInfluence_DidUserChange = value;
        }

        /// <summary>
        /// Each TWSC headway is a double paired with its own user-changed flag; each setter writes
        /// only its own field.
        /// </summary>
        public double mHCM6thTWSC_CriticalHeadway
        {
            get => Record.mHCM6thTWSC_CriticalHeadway;
            set => Record.mHCM6thTWSC_CriticalHeadway = value;
        }

        public bool mHCM6thTWSC_UserChangedCriticalHeadway
        {
            get => Record.mHCM6thTWSC_UserChangedCriticalHeadway;
            set => Record.mHCM6thTWSC_UserChangedCriticalHeadway = value;
        }

        public double mHCM6thTWSC_CriticalHeadwayStage1
        {
            get => Record.mHCM6thTWSC_CriticalHeadwayStage1;
            set => Record.mHCM6thTWSC_CriticalHeadwayStage1 = value;
        }

        public bool mHCM6thTWSC_UserChangedCriticalHeadwayStage1
        {
            get => Record.mHCM6thTWSC_UserChangedCriticalHeadwayStage1;
            set => Record.mHCM6thTWSC_UserChangedCriticalHeadwayStage1 = value;
        }

        public double mHCM6thTWSC_CriticalHeadwayStage2
        {
            get => Record.mHCM6thTWSC_CriticalHeadwayStage2;
            set => Record.mHCM6thTWSC_CriticalHeadwayStage2 = value;
        }

        public bool mHCM6thTWSC_UserChangedCriticalHeadwayStage2
        {
            get => Record.mHCM6thTWSC_UserChangedCriticalHeadwayStage2;
            set => Record.mHCM6thTWSC_UserChangedCriticalHeadwayStage2 = value;
        }

        public double mHCM6thTWSC_FollowUpHeadway
        {
            get => Record.mHCM6thTWSC_FollowUpHeadway;
            set => Record.mHCM6thTWSC_FollowUpHeadway = value;
        }

        public bool mHCM6thTWSC_UserChangedFollowUpHeadway
        {
            get => Record.mHCM6thTWSC_UserChangedFollowUpHeadway;
            set => Record.mHCM6thTWSC_UserChangedFollowUpHeadway = value;
        }

        public bool mHCM6thUnsigDelayChooseToInclude
        {
            get => Record.mHCM6thUnsigDelayChooseToInclude;
            set => Record.mHCM6thUnsigDelayChooseToInclude = value;
        }

        public int mHCM6thIntUnsigDelayN
        {
            get => Record.mHCM6thIntUnsigDelayN;
            set => Record.mHCM6thIntUnsigDelayN = value;
        }

        public Overridable mHCM6thNumberOfLanesOpenDuringWorkZone
        {
            get => Record.mHCM6thNumberOfLanesOpenDuringWorkZone;
            set => Record.mHCM6thNumberOfLanesOpenDuringWorkZone = value;
        }

    }

    // The timing of a plan in one scenario, with its phases (1..32).
    public class TTimePlanScenario : TScenarioBase
    {
        /// <summary>
        /// Size 33 so phase ids index it directly; SetPhase and Assign only use slots 1 to 32,
        /// leaving slot 0 null unless the array is written directly.
        /// </summary>
        public Core.TCPhase[] mTimePlanPhases = new Core.TCPhase[33];

        public TTimePlanScenario(IBaseClass own, IBaseClass net) : base(own, net, new V12.Core.TTimePlanScenario(null, null))
        {
        }

        private V12.Core.TTimePlanScenario Record => (V12.Core.TTimePlanScenario)FRecord;

        /// <summary>
        /// Read-only pass-through to the record's transit priority strategies.
        /// </summary>
        public TTransitPriorityStrategy[] tpsReport => Record.tpsReport;

        public void SetPhase(int phase_id, Core.TCPhase phase)
        {
            // Out-of-range ids are ignored silently: SetPhase(0, p) or SetPhase(33, p) stores
            // nothing and does not dispose p, so the caller still owns it.
            if (phase_id < 1 || phase_id >= mTimePlanPhases.Length)
            {
                return;
            }
            // The old phase is disposed only when a different object replaces it; setting the same
            // phase again keeps it alive, and setting null disposes the old one and clears the
            // slot.
            if (!ReferenceEquals(mTimePlanPhases[phase_id], phase))
            {
                mTimePlanPhases[phase_id]?.Dispose();
            }
            mTimePlanPhases[phase_id] = phase;
        }

        // A plan scenario assigned from another takes copies of its phases with its timing.
        public override void Assign(IBaseClass src)
        {
            // base.Assign runs first; phases are rebuilt only when the source is another plan
            // scenario, and any other source leaves this object's phases as they were.
            base.Assign(src);
            if (src is TTimePlanScenario from)
            {
                // Starts at 1 to match SetPhase's range, so slot 0 is never copied.
                for (int i = 1; i < mTimePlanPhases.Length; i++)
                {
                    Core.TCPhase phase = null;
                    if (from.mTimePlanPhases[i] != null)
                    {
                        // A new phase owned by this scenario takes the source phase's values, so
                        // the two scenarios do not share phase objects and disposing one leaves
                        // the other's phases intact.
                        phase = new Core.TCPhase(this, FNet);
                        phase.Assign(from.mTimePlanPhases[i]);
                    }
                    // A null source slot becomes SetPhase(i, null), which disposes any phase this
                    // scenario had there; e.g. if the source has phases only at 1 and 2, slots 3
                    // to 32 here end up null.
                    SetPhase(i, phase);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                // Unlike SetPhase and Assign, this loop includes slot 0, so a phase placed there
                // directly is disposed too.
                for (int i = 0; i < mTimePlanPhases.Length; i++)
                {
                    mTimePlanPhases[i]?.Dispose();
                    mTimePlanPhases[i] = null;
                }
            }
            // Phases are released before base.Dispose runs, and each slot is nulled so the array
            // holds no disposed phases.
            base.Dispose(disposing);
        }
    }
}

/*
 * Holds per-direction inputs for one node as string arrays, along with a file name, a node ID and
 * eight integer phasing settings, each kept in an internal field behind a plain get/set property.
 * Each array gets one slot per entry of Enum.GetValues for TNorthSouthEastWestValue, and every
 * element starts null. No property parses, validates or copies anything, so values are stored
 * exactly as callers write them. One shared instance is published through
 * HCM6thCompEngineUnitUnit, so every reader and writer of that property sees the same state.
 */
using AdditionalClasses;
using IspiraRuntimeBase;
using ErrorLogFrm;
using SynchroStudio.Models.V12.Core;
using System;

namespace HCM6thCompEngineUnit
{
    /// <summary>
    /// The fields are internal, so code in the same assembly can reach them directly. The
    /// properties add no logic, so writing through a field or through its property has the same
    /// effect.
    /// </summary>
    public class THCM6thCompEngine
    {
        /// <summary>
        /// Starts as an empty string rather than null, so reading HCMCompFileName before any
        /// assignment returns "".
        /// </summary>
        internal string FHCMCompFileName = "";

        /// <summary>
        /// Defaults to 0 until NodeID is set. Nothing here checks that the value refers to an
        /// existing node.
        /// </summary>
        internal int FNodeID;

        /// <summary>
        /// Enum.GetValues returns the enum's values, GetUpperBound(0) gives the last index of that
        /// array, and adding 1 turns it back into a count. For an enum with N values the index is
        /// N-1, so the array gets N slots. Elements start null, not "", so readers must handle null
        /// for any direction never written. Every per-direction array below uses the same
        /// expression, so they all start with the same length.
        /// </summary>
        internal string[] FLanesAndSharing = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        /// <summary>
        /// Backs the UnsigVolumne property. Field and property share this spelling, so renaming
        /// either one means updating both and every caller.
        /// </summary>
        internal string[] FUnsigVolumne = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FPeakHourFactor = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        /// <summary>
        /// Each per-direction array is a separate object. Replacing or resizing one through its
        /// setter leaves the lengths of the others unchanged.
        /// </summary>
        internal string[] FReceivingLanes = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FMaximumSplit = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FParkingManeuvers = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FUnsigDelay = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FHCMPlatoonRatio = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FBusStoppingRate = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FRecallMode = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FSpeedLimit = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FInitialQueue = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FExtensionOfEffectGreenTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FLaneWidth = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FPassageTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FHCMUpstreamFilteringFactor = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FLaneUtilizationAdjFactor = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FMaximumGreen = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FParkingPresent = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        /// <summary>
        /// Holds text only. Any numeric meaning is applied by whatever code reads these slots, not
        /// here.
        /// </summary>
        internal string[] FRightTurnOfRedVolume = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FStopLineDetectorLength = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FDualEntry = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FPedestrianVolume = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FBicycleVolume = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FTrafficVolume = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FOpposingRightTurnLaneInfluence = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        /// <summary>
        /// Backs MinmumGreen. The property uses the same spelling, so searches for the field need
        /// to use that exact name.
        /// </summary>
        internal string[] FMinmumGreen = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FTurnBayLength = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FAllRedTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FPercentHeavyVehicles = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FWalkPedClear = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FLaneSettingWindowGradePercent = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FStartupLostTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        internal string[] FYellowTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).GetUpperBound(0) + 1];

        /// <remarks>
        /// Side 1(Sequence 1-2) Leading Left?
        /// </remarks>
        internal int FSequence1_2;

        /// <remarks>
        /// Side 2(Sequence 3-8) Leading Left?
        /// </remarks>
        internal int FSequence3_8;

        /// <remarks>
        /// Side 1(Sequence 4-7) Leading Left?
        /// </remarks>
        internal int FSequence4_7;

        /// <remarks>
        /// Side 2(Sequence 5-6) Leading Left?
        /// </remarks>
        internal int FSequence5_6;

        /// <remarks>
        /// Side 1 (Phases 1 - 2) Left Turn Protection
        /// </remarks>
        internal int FLeft1_2;

        /// <remarks>
        /// Side 2 (Phases 5 - 6) Left Turn Protection
        /// </remarks>
        internal int FLeft5_6;

        /// <remarks>
        /// Side 1 (Phases 4 - 7) Left Turn Protection
        /// </remarks>
        internal int FLeft4_7;

        /// <remarks>
        /// Side 2 (Phases 3 - 8) Left Turn Protection
        /// </remarks>
        internal int FLeft3_8;

        /// <summary>
        /// Stores the name exactly as assigned, with no path check or normalization. Assigning null
        /// replaces the empty-string default with null.
        /// </summary>
        public string HCMCompFileName
        {
            get
            {
                return FHCMCompFileName;
            }
            set
            {
                FHCMCompFileName = value;
            }
        }

        /// <summary>
        /// Plain pass-through to FNodeID. Setting it does not touch any of the per-direction
        /// arrays.
        /// </summary>
        public int NodeID
        {
            get
            {
                return FNodeID;
            }
            set
            {
                FNodeID = value;
            }
        }

        /// <summary>
        /// Accepts any int with no range check. The setter only overwrites the field, so how each
        /// value is interpreted is decided by the code that reads it.
        /// </summary>
        public int Sequence1_2
        {
            get
            {
                return FSequence1_2;
            }
            set
            {
                FSequence1_2 = value;
            }
        }

        /// <summary>
        /// Same pass-through pattern as Sequence1_2, writing FSequence3_8.
        /// </summary>
        public int Sequence3_8
        {
            get
            {
                return FSequence3_8;
            }
            set
            {
                FSequence3_8 = value;
            }
        }

        /// <summary>
        /// Same pass-through pattern, writing FSequence4_7.
        /// </summary>
        public int Sequence4_7
        {
            get
            {
                return FSequence4_7;
            }
            set
            {
                FSequence4_7 = value;
            }
        }

        /// <summary>
        /// Same pass-through pattern, writing FSequence5_6.
        /// </summary>
        public int Sequence5_6
        {
            get
            {
                return FSequence5_6;
            }
            set
            {
                FSequence5_6 = value;
            }
        }

        /// <summary>
        /// Unchecked int store into FLeft1_2. The four Left properties are independent, so setting
        /// one never changes another.
        /// </summary>
        public int Left1_2
        {
            get
            {
                return FLeft1_2;
            }
            set
            {
                FLeft1_2 = value;
            }
        }

        /// <summary>
        /// Pass-through to FLeft3_8, declared here ahead of Left4_7 although its field is declared
        /// last.
        /// </summary>
        public int Left3_8
        {
            get
            {
                return FLeft3_8;
            }
            set
            {
                FLeft3_8 = value;
            }
        }

        /// <summary>
        /// Pass-through to FLeft4_7.
        /// </summary>
        public int Left4_7
        {
            get
            {
                return FLeft4_7;
            }
            set
            {
                FLeft4_7 = value;
            }
        }

        /// <summary>
        /// Pass-through to FLeft5_6.
        /// </summary>
        public int Left5_6
        {
            get
            {
                return FLeft5_6;
            }
            set
            {
                FLeft5_6 = value;
            }
        }

        /// <summary>
        /// The getter returns the live array, not a copy, so writing LanesAndSharing[k] changes the
        /// stored value directly. The setter swaps in whatever array it is given, including null or
        /// one of a different length, with no check against the enum size.
        /// </summary>
        public string[] LanesAndSharing
        {
            get
            {
                return FLanesAndSharing;
            }
            set
            {
                FLanesAndSharing = value;
            }
        }

        /// <summary>
        /// Same reference semantics as LanesAndSharing: element writes through this getter go
        /// straight into FLaneWidth.
        /// </summary>
        public string[] LaneWidth
        {
            get
            {
                return FLaneWidth;
            }
            set
            {
                FLaneWidth = value;
            }
        }

        public string[] ReceivingLanes
        {
            get
            {
                return FReceivingLanes;
            }
            set
            {
                FReceivingLanes = value;
            }
        }

        public string[] TurnBayLength
        {
            get
            {
                return FTurnBayLength;
            }
            set
            {
                FTurnBayLength = value;
            }
        }

        /// <summary>
        /// Values stay as strings, so text such as "" or "abc" is stored without error. Conversion
        /// failures can only surface where the text is read.
        /// </summary>
        public string[] TrafficVolume
        {
            get
            {
                return FTrafficVolume;
            }
            set
            {
                FTrafficVolume = value;
            }
        }

        public string[] RightTurnOfRedVolume
        {
            get
            {
                return FRightTurnOfRedVolume;
            }
            set
            {
                FRightTurnOfRedVolume = value;
            }
        }

        public string[] PercentHeavyVehicles
        {
            get
            {
                return FPercentHeavyVehicles;
            }
            set
            {
                FPercentHeavyVehicles = value;
            }
        }

        /// <summary>
        /// Returns FLaneUtilizationAdjFactor itself. Caching the array and later replacing it
        /// through the setter leaves the cached reference pointing at the old array.
        /// </summary>
        public string[] LaneUtilizationAdjFactor
        {
            get
            {
                return FLaneUtilizationAdjFactor;
            }
            set
            {
                FLaneUtilizationAdjFactor = value;
            }
        }

        public string[] PeakHourFactor
        {
            get
            {
                return FPeakHourFactor;
            }
            set
            {
                FPeakHourFactor = value;
            }
        }

        public string[] StartupLostTime
        {
            get
            {
                return FStartupLostTime;
            }
            set
            {
                FStartupLostTime = value;
            }
        }

        public string[] ExtensionOfEffectGreenTime
        {
            get
            {
                return FExtensionOfEffectGreenTime;
            }
            set
            {
                FExtensionOfEffectGreenTime = value;
            }
        }

        public string[] HCMPlatoonRatio
        {
            get
            {
                return FHCMPlatoonRatio;
            }
            set
            {
                FHCMPlatoonRatio = value;
            }
        }

        public string[] HCMUpstreamFilteringFactor
        {
            get
            {
                return FHCMUpstreamFilteringFactor;
            }
            set
            {
                FHCMUpstreamFilteringFactor = value;
            }
        }

        public string[] PedestrianVolume
        {
            get
            {
                return FPedestrianVolume;
            }
            set
            {
                FPedestrianVolume = value;
            }
        }

        public string[] BicycleVolume
        {
            get
            {
                return FBicycleVolume;
            }
            set
            {
                FBicycleVolume = value;
            }
        }

        public string[] OpposingRightTurnLaneInfluence
        {
            get
            {
                return FOpposingRightTurnLaneInfluence;
            }
            set
            {
                FOpposingRightTurnLaneInfluence = value;
            }
        }

        public string[] InitialQueue
        {
            get
            {
                return FInitialQueue;
            }
            set
            {
                FInitialQueue = value;
            }
        }

        public string[] SpeedLimit
        {
            get
            {
                return FSpeedLimit;
            }
            set
            {
                FSpeedLimit = value;
            }
        }

        /// <summary>
        /// Exposes FUnsigVolumne under the same spelling.
        /// </summary>
        public string[] UnsigVolumne
        {
            get
            {
                return FUnsigVolumne;
            }
            set
            {
                FUnsigVolumne = value;
            }
        }

        public string[] UnsigDelay
        {
            get
            {
                return FUnsigDelay;
            }
            set
            {
                FUnsigDelay = value;
            }
        }

        public string[] ParkingPresent
        {
            get
            {
                return FParkingPresent;
            }
            set
            {
                FParkingPresent = value;
            }
        }

        public string[] ParkingManeuvers
        {
            get
            {
                return FParkingManeuvers;
            }
            set
            {
                FParkingManeuvers = value;
            }
        }

        public string[] BusStoppingRate
        {
            get
            {
                return FBusStoppingRate;
            }
            set
            {
                FBusStoppingRate = value;
            }
        }

        public string[] LaneSettingWindowGradePercent
        {
            get
            {
                return FLaneSettingWindowGradePercent;
            }
            set
            {
                FLaneSettingWindowGradePercent = value;
            }
        }

        public string[] StopLineDetectorLength
        {
            get
            {
                return FStopLineDetectorLength;
            }
            set
            {
                FStopLineDetectorLength = value;
            }
        }

        public string[] PassageTime
        {
            get
            {
                return FPassageTime;
            }
            set
            {
                FPassageTime = value;
            }
        }

        /// <summary>
        /// Exposes FMinmumGreen under the same spelling.
        /// </summary>
        public string[] MinmumGreen
        {
            get
            {
                return FMinmumGreen;
            }
            set
            {
                FMinmumGreen = value;
            }
        }

        public string[] MaximumSplit
        {
            get
            {
                return FMaximumSplit;
            }
            set
            {
                FMaximumSplit = value;
            }
        }

        /// <summary>
        /// Like every array property here, assigning null makes later element reads through this
        /// getter throw rather than return an empty value.
        /// </summary>
        public string[] YellowTime
        {
            get
            {
                return FYellowTime;
            }
            set
            {
                FYellowTime = value;
            }
        }

        public string[] AllRedTime
        {
            get
            {
                return FAllRedTime;
            }
            set
            {
                FAllRedTime = value;
            }
        }

        public string[] MaximumGreen
        {
            get
            {
                return FMaximumGreen;
            }
            set
            {
                FMaximumGreen = value;
            }
        }

        public string[] WalkPedClear
        {
            get
            {
                return FWalkPedClear;
            }
            set
            {
                FWalkPedClear = value;
            }
        }

        public string[] RecallMode
        {
            get
            {
                return FRecallMode;
            }
            set
            {
                FRecallMode = value;
            }
        }

        /// <summary>
        /// The last per-direction property. It follows the same unchecked get/set pattern as the
        /// rest.
        /// </summary>
        public string[] DualEntry
        {
            get
            {
                return FDualEntry;
            }
            set
            {
                FDualEntry = value;
            }
        }
    }

    /// <summary>
    /// Publishes one shared engine instance. Because the property has a public setter, any caller
    /// can replace it, and code still holding the previous reference keeps using the old object.
    /// </summary>
    public class HCM6thCompEngineUnitUnit
    {
        /// <summary>
        /// Created by the property initializer when the type is initialized, so reads return a
        /// usable engine unless something assigns null.
        /// </summary>
        public static THCM6thCompEngine FHCM6thCompEngine { get; set; } = new THCM6thCompEngine();
    }
}

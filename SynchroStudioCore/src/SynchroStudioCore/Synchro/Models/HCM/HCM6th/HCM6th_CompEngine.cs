/*
 * Holds one node's input values as plain data: a file name, a node identifier, eight further
 * integer settings and thirty-four string arrays, each array with one slot per value of
 * TNorthSouthEastWestValue. Every public property reads or writes its backing field directly, with
 * no validation, parsing or conversion, so numeric entries stay as text until other code
 * interprets them. Because the fields are internal, code in the same assembly can reach the same
 * storage either through a field or through its property, and both see the same values. No member
 * depends on another, so calls may come in any order.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    /// <summary>
    /// Specific HCM6th Comp Engine Tab.
    /// </summary>
    public class HCM6th_CompEngine
    {
        #region Internal fields

        /// <summary>
        /// Starts as an empty string rather than null, so reading HCMCompFileName before any
        /// assignment yields an empty string.
        /// </summary>
        internal string FHCMCompFileName = string.Empty;

        /// <summary>
        /// Each array is sized once, when the object is built, from the count of
        /// TNorthSouthEastWestValue values; with four values, for example, each array has length
        /// four and accepts indexes 0 to 3, and every slot holds null until written.
        /// </summary>
        internal string[] FLanesAndSharing = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        /// <summary>
        /// Same per-direction layout as FLanesAndSharing; the property that exposes it keeps this
        /// spelling.
        /// </summary>
        internal string[] FUnsigVolumne = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FPeakHourFactor = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FReceivingLanes = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FMaximumSplit = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FParkingManeuvers = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FUnsigDelay = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FHCMPlatoonRatio = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FBusStoppingRate = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FRecallMode = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FSpeedLimit = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FInitialQueue = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        /// <summary>
        /// Like every array here, slots hold text, so an unset entry is null rather than zero and
        /// no numeric default is supplied by this class.
        /// </summary>
        internal string[] FExtensionOfEffectGreenTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FLaneWidth = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FPassageTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FHCMUpstreamFilteringFactor = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FLaneUtilizationAdjFactor = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FMaximumGreen = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FParkingPresent = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FRightTurnOfRedVolume = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FStopLineDetectorLength = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FDualEntry = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FPedestrianVolume = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FBicycleVolume = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FTrafficVolume = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FOpposingRightTurnLaneInfluence = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        /// <summary>
        /// Spelled as it stands; the MinmumGreen property uses the same name.
        /// </summary>
        internal string[] FMinmumGreen = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FTurnBayLength = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FAllRedTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FPercentHeavyVehicles = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FWalkPedClear = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FLaneSettingWindowGradePercent = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FStartupLostTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        internal string[] FYellowTime = new string[Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

        /// <summary>
        /// Integer fields default to zero, so a node whose NodeID was never set reports 0.
        /// </summary>
        internal int FNodeID;

        /// <summary>
        /// The four sequence fields and the four left fields are independent integers; nothing in
        /// this class ties a Sequence value to the Left value with the same suffix.
        /// </summary>
        internal int FSequence1_2;

        internal int FSequence3_8;

        internal int FSequence4_7;

        internal int FSequence5_6;

        internal int FLeft1_2;

        internal int FLeft5_6;

        internal int FLeft4_7;

        /// <summary>
        /// Declared after FLeft4_7, while its property comes before Left4_7; the order has no
        /// effect because each property touches only its own field.
        /// </summary>
        internal int FLeft3_8;

        #endregion Internal fields

        #region Public Properties

        /// <summary>
        /// Gets or sets the HCM comp file name.
        /// </summary>
        public string HCMCompFileName
        {
            // Returns the stored string itself; the setter also accepts null, which replaces the
            // empty-string default.
            get => FHCMCompFileName;
            set => FHCMCompFileName = value;
        }

        /// <summary>
        /// Stored as given with no range check, so zero or negative identifiers pass through
        /// unchanged.
        /// </summary>
        public int NodeID
        {
            get => FNodeID;
            set => FNodeID = value;
        }

        /// <summary>
        /// Each sequence and left property is a plain pass-through; setting one never changes
        /// another.
        /// </summary>
        public int Sequence1_2
        {
            get => FSequence1_2;
            set => FSequence1_2 = value;
        }

        public int Sequence3_8
        {
            get => FSequence3_8;
            set => FSequence3_8 = value;
        }

        public int Sequence4_7
        {
            get => FSequence4_7;
            set => FSequence4_7 = value;
        }

        public int Sequence5_6
        {
            get => FSequence5_6;
            set => FSequence5_6 = value;
        }

        public int Left1_2
        {
            get => FLeft1_2;
            set => FLeft1_2 = value;
        }

        public int Left3_8
        {
            get => FLeft3_8;
            set => FLeft3_8 = value;
        }

        public int Left4_7
        {
            get => FLeft4_7;
            set => FLeft4_7 = value;
        }

        public int Left5_6
        {
            get => FLeft5_6;
            set => FLeft5_6 = value;
        }

        /// <summary>
        /// The getter hands out the same array object the class holds, so writing an element
        /// through the returned reference changes this object's data directly.
        /// </summary>
        public string[] LanesAndSharing
        {
            get => FLanesAndSharing;
            // The setter swaps in the caller's array as is, keeping whatever length it has and
            // sharing that array with the caller; a shorter array makes later reads at higher enum
            // indexes throw IndexOutOfRangeException, and null makes any indexed read throw
            // NullReferenceException.
            set => FLanesAndSharing = value;
        }

        public string[] LaneWidth
        {
            get => FLaneWidth;
            set => FLaneWidth = value;
        }

        public string[] ReceivingLanes
        {
            get => FReceivingLanes;
            set => FReceivingLanes = value;
        }

        public string[] TurnBayLength
        {
            get => FTurnBayLength;
            set => FTurnBayLength = value;
        }

        /// <summary>
        /// Volumes are held as strings, so any arithmetic on them needs parsing first, and a null
        /// or non-numeric slot has to be handled by that parsing code.
        /// </summary>
        public string[] TrafficVolume
        {
            get => FTrafficVolume;
            set => FTrafficVolume = value;
        }

        public string[] RightTurnOfRedVolume
        {
            get => FRightTurnOfRedVolume;
            set => FRightTurnOfRedVolume = value;
        }

        public string[] PercentHeavyVehicles
        {
            get => FPercentHeavyVehicles;
            set => FPercentHeavyVehicles = value;
        }

        public string[] LaneUtilizationAdjFactor
        {
            get => FLaneUtilizationAdjFactor;
            set => FLaneUtilizationAdjFactor = value;
        }

        public string[] PeakHourFactor
        {
            get => FPeakHourFactor;
            set => FPeakHourFactor = value;
        }

        public string[] StartupLostTime
        {
            get => FStartupLostTime;
            set => FStartupLostTime = value;
        }

        /// <summary>
        /// Exposes the array in the same shared way as the properties above; no copy is made on get
        /// or set.
        /// </summary>
        public string[] ExtensionOfEffectGreenTime
        {
            get => FExtensionOfEffectGreenTime;
            set => FExtensionOfEffectGreenTime = value;
        }

        public string[] HCMPlatoonRatio
        {
            get => FHCMPlatoonRatio;
            set => FHCMPlatoonRatio = value;
        }

        public string[] HCMUpstreamFilteringFactor
        {
            get => FHCMUpstreamFilteringFactor;
            set => FHCMUpstreamFilteringFactor = value;
        }

        public string[] PedestrianVolume
        {
            get => FPedestrianVolume;
            set => FPedestrianVolume = value;
        }

        public string[] BicycleVolume
        {
            get => FBicycleVolume;
            set => FBicycleVolume = value;
        }

        public string[] OpposingRightTurnLaneInfluence
        {
            get => FOpposingRightTurnLaneInfluence;
            set => FOpposingRightTurnLaneInfluence = value;
        }

        public string[] InitialQueue
        {
            get => FInitialQueue;
            set => FInitialQueue = value;
        }

        public string[] SpeedLimit
        {
            get => FSpeedLimit;
            set => FSpeedLimit = value;
        }

        /// <summary>
        /// The property name keeps the spelling of its backing field FUnsigVolumne.
        /// </summary>
        public string[] UnsigVolumne
        {
            get => FUnsigVolumne;
            set => FUnsigVolumne = value;
        }

        public string[] UnsigDelay
        {
            get => FUnsigDelay;
            set => FUnsigDelay = value;
        }

        public string[] ParkingPresent
        {
            get => FParkingPresent;
            set => FParkingPresent = value;
        }

        public string[] ParkingManeuvers
        {
            get => FParkingManeuvers;
            set => FParkingManeuvers = value;
        }

        public string[] BusStoppingRate
        {
            get => FBusStoppingRate;
            set => FBusStoppingRate = value;
        }

        public string[] LaneSettingWindowGradePercent
        {
            get => FLaneSettingWindowGradePercent;
            set => FLaneSettingWindowGradePercent = value;
        }

        public string[] StopLineDetectorLength
        {
            get => FStopLineDetectorLength;
            set => FStopLineDetectorLength = value;
        }

        public string[] PassageTime
        {
            get => FPassageTime;
            set => FPassageTime = value;
        }

        /// <summary>
        /// Keeps the spelling of FMinmumGreen; reads and writes go straight to that array.
        /// </summary>
        public string[] MinmumGreen
        {
            get => FMinmumGreen;
            set => FMinmumGreen = value;
        }

        public string[] MaximumSplit
        {
            get => FMaximumSplit;
            set => FMaximumSplit = value;
        }

        /// <summary>
        /// Timing values such as yellow and all-red time are kept as text in per-direction slots,
        /// in the same layout as the other arrays.
        /// </summary>
        public string[] YellowTime
        {
            get => FYellowTime;
            set => FYellowTime = value;
        }

        public string[] AllRedTime
        {
            get => FAllRedTime;
            set => FAllRedTime = value;
        }

        public string[] MaximumGreen
        {
            get => FMaximumGreen;
            set => FMaximumGreen = value;
        }

        public string[] WalkPedClear
        {
            get => FWalkPedClear;
            set => FWalkPedClear = value;
        }

        public string[] RecallMode
        {
            get => FRecallMode;
            set => FRecallMode = value;
        }

        /// <summary>
        /// Last of the array properties; like the rest, it returns and stores the array reference
        /// without checking its length or contents.
        /// </summary>
        public string[] DualEntry
        {
            get => FDualEntry;
            set => FDualEntry = value;
        }

        #endregion Public Properties
    }
}

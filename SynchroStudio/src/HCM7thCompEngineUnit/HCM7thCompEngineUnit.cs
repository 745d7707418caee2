/*
 * Holds one intersection's inputs for a computation run: a node ID, four sequence numbers and four
 * left values as ints, a file name, and thirty-four string arrays with one slot per
 * TNorthSouthEastWestValue value. Each member is a plain field exposed through a get/set property
 * with no validation. The fields are internal, so code in the same assembly can read or write them
 * directly. Properties return the live arrays, so callers edit this instance's state in place
 * rather than a copy. HCM7thCompEngineUnitUnit keeps one application-wide instance behind a static
 * property.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;


namespace HCM7thCompEngineUnit
{

/// <summary>
/// A new instance has every array allocated with all entries null and HCMCompFileName empty.
/// Nothing in the class fills them, so a null entry means nothing has stored a value there yet.
/// </summary>
public class THCM7thCompEngine
{

	/// <summary>
	/// Backing field for NodeID. Like the other int fields it is 0 until a caller sets it.
	/// </summary>
	internal int FNodeID;
	/// <summary>
	/// The Sequence fields and the Left fields share the suffixes 1_2, 3_8, 4_7 and 5_6. They are
	/// independent ints, and nothing in the class keeps a Sequence value consistent with its Left
	/// counterpart.
	/// </summary>
	internal int FSequence1_2;
	internal int FSequence3_8;
	internal int FSequence4_7;
	internal int FSequence5_6;
	internal int FLeft1_2;
	internal int FLeft5_6;
	internal int FLeft4_7;
	internal int FLeft3_8;


	/// <summary>
	/// This is a plain pass-through: any int, including a negative one, is stored as given. The
	/// other int properties behave the same way.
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
    /// The Sequence properties are declared in a different order from their fields, but each
    /// property reads and writes only its own matching field.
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
	/// Starts as string.Empty rather than null, so string operations on a fresh instance do not
	/// throw. A null can still be stored through the setter.
	/// </summary>
	internal string FHCMCompFileName = string.Empty;
	/// <summary>
	/// The length comes from Enum.GetValues and is computed separately for each array in each new
	/// instance, giving one slot per value of TNorthSouthEastWestValue. An index at or beyond that
	/// count throws IndexOutOfRangeException.
	/// </summary>
	internal string[] FLanesAndSharing = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FUnsigVolumne = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FPeakHourFactor = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FReceivingLanes = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FMaximumSplit = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FParkingManeuvers = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FUnsigDelay = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FHCMPlatoonRatio = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FBusStoppingRate = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FRecallMode = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FSpeedLimit = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FInitialQueue = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FExtensionOfEffectGreenTime = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FLaneWidth = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FPassageTime = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FHCMUpstreamFilteringFactor = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FLaneUtilizationAdjFactor = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FMaximumGreen = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FParkingPresent = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FRightTurnOfRedVolume = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FStopLineDetectorLength = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FDualEntry = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FPedestrianVolume = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FBicycleVolume = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FTrafficVolume = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FOpposingRightTurnLaneInfluence = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FMinmumGreen = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FTurnBayLength = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FAllRedTime = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FPercentHeavyVehicles = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FWalkPedClear = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FLaneSettingWindowGradePercent = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FStartupLostTime = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];
	internal string[] FYellowTime = new string[System.Enum.GetValues(typeof(TNorthSouthEastWestValue)).Length];

	/// <summary>
	/// The setter stores the value as given, null included, with no check that the file exists.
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
	/// The getter hands out the field itself, so writes through the returned array change this
	/// instance. The setter swaps in the whole array without checking its length, so after
	/// assignment the array may no longer match the enum's value count. Every other array property
	/// behaves the same way.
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
	/// Volumes are kept as strings, like every array here. Nothing checks that entries are numeric,
	/// and any parsing is left to the code that reads them.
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
    /// The name is spelled UnsigVolumne and matches its field FUnsigVolumne. Callers and any
    /// reflection-based lookups must use this exact spelling.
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
	/// Spelled MinmumGreen, matching FMinmumGreen. A search for the usual spelling will not find
	/// it.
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
	/// Like the other array properties, this returns null if null was assigned. Code that indexes
	/// into it without a null check will throw NullReferenceException in that case.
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
/// Holds the shared engine instance. Replacing it through the setter affects every later read of
/// the property, while callers that kept the old reference continue to use the old object.
/// </summary>
public class HCM7thCompEngineUnitUnit
{
    public static THCM7thCompEngine FHCM7thCompEngine { get; set; } = new THCM7thCompEngine();
}
}

/*
 * Declares enumerations for the version-12 core: approach display and crosswalk flags, the kinds
 * of data an item can carry, the two categories of defaults, signal recall types and node
 * statistic types. Members take default values from zero in declared order, so their positions are
 * the stored numbers.
 */
using System;

using AdditionalClasses.Legacy; // Needs to reference the x64 version in SyrolioInterfaces
using System.Windows.Markup;

using SyrolioKMLUnit;

using Synchro.General.Utilities;

using TextDataUnit;


using System.Windows;
using AddClassPnt = AdditionalClasses.W32.Gdiplus.Point;
using System.Printing;

using Serialization;
using VehicleUnit;
using GraphHelpUnit;
using synOptDataUnit;
using networkParserUnit;
using DXFUnit;
using SynchroStudio.utils.HCM2000;
using SynchroStudio.Utils.TextData;
using SynchroStudio.Models.V12.Core;

namespace SynchroStudio.Models.V12.Core
{
	/// <summary>
	/// Members number 0 through 7 in declared order; adding one anywhere but the end shifts the
	/// codes after it.
	/// </summary>
	public enum SIM_ApproachFlagEnum
	{
		AF_HIDE_STREET_NAME,
		AF_HIDE_LINK,
		AF_HIDE_NAME_IN_REPORT,
		AF_CROSSWALK_IS_CLOSED,
		AF_CURBE_IS_PRESENT,
		AF_BIKE_VEHICLE_PARKED,
		AF_CW_MARKED,
		AF_CW_RRFB
	};

	/// <summary>
	/// Positions run 0 through 25, so reordering would change the number of every later member.
	/// </summary>
	public enum SIM_DataTypeEnum
	{
		itFixed,
		itCBD,
		itCycle,
		itMaxCycle,
		itRefPhase,
		itRefPos,
		itMasterInt,
		itControlType,
		itControlTypeSoft,
		itNodeNumber,
		itOffset,
		itInRad,
		itOutRad,
		itNLanes,
		itCircSpeed,
		itColor,
		itElevation,
		itX,
		itY,
		itYield,
		itFlashingYellowArrow,
		itFlashDontWalk,
		itStopInWalk,
		itNoReactionDelayOnYellow,
		itSneakersPerCycle,
		itCoordinationMode
	};

	public enum SIM_DefaultsCategoryEnum { SIM_NET_DEFAULTS, SIM_DETECTOR_TEMPLATES };

	/// <summary>
	/// Stored in one byte; NO_RECALL is 0 and the last member is 6.
	/// </summary>
	public enum SIM_RecallTypeEnum : byte
	{
		NO_RECALL,
		MIN_RECALL,
		PED_RECALL,
		MAX_RECALL,
		COORD_RECALL,
		COORD_MIN_RECALL,
		VERIED_RECALL
	};

	/// <summary>
	/// The six members take values 0 through 5 in declared order.
	/// </summary>
	[Flags]
	public enum SIM_StatTypeEnumSetEnum
	{
		EXT_STAT_TYPE,
		BEND_STAT_TYPE,
		UNSIG_STAT_TYPE,
		SIG_STAT_TYPE,
		MULTI_STAT_TYPE,
		NODE_NUM_STAT_TYPE
	};

}

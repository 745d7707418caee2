/*
 * Declares small types across three namespaces: lane-change distances and a left, none or right
 * direction for vehicles, priority levels for vehicle lists, and gap kinds for unsignalized
 * control. All enums take default values from zero in declared order.
 */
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
using SynchroStudio.Models.V11.Core;

namespace VehicleUnit 
{
	/// <summary>
	/// Three integer distances; a default instance has all of them at zero.
	/// </summary>
	public struct SIM_ChangeLaneDistances
	{
		public int mPositioningDist;
		public int mPositMandDist;
		public int mStopBarMandatoryDist;
	};

	/// <summary>
	/// Left is 0, none 1 and right 2, so none sits between the two sides.
	/// </summary>
	public enum SIM_ChangeLaneDirection 
	{
		SIM_CHANGE_LANE_TO_LEFT,
		SIM_CHANGE_LANE_NONE,
		SIM_CHANGE_LANE_TO_RIGHT
	};
}

namespace VehListUnit
{
	/// <summary>
	/// NONE_PRIORITY is 0, so a default value means no priority.
	/// </summary>
	public enum SIM_PriorityEnum
	{
		NONE_PRIORITY,
		RTOR_PRIORITY,
		MINOR_PRIORITY,
		MAIN_LEFT_PRIORITY,
		MAIN_PRIORITY,
		SNEAK_LEFT_RED_PRIORITY
	};
}

namespace UnsignalUnit 
{
    /// <summary>
    /// Four gap kinds, valued 0 through 3 in declared order.
    /// </summary>
    public enum eGapType { LEFT_MAIN_GAP_TYPE, LEFT_GAP_TYPE, THRU_GAP_TYPE, RIGHT_GAP_TYPE };
}

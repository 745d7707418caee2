/*
 * Shared static helpers for a traffic-signal project model. The class holds lookup tables, number
 * and time formatting and parsing, great-circle distance math and approach-id arithmetic.
 * Approaches are ids 1–9 indexing the same 9-entry tables, with 5 as a centre or pedestrian slot,
 * so `10 - id` is the opposite approach. Parsers such as dVal and Tok feed DecodePhaseStr,
 * StringToTime and StringToTimeAMPM, and the formatters pad through dStr0 and formatDecL.
 * Overridable values pack an integer and an override flag into one int. Apart from read-only
 * tables, the only state touched is the current culture, changed by the instance method
 * initialization, and the project model passed in for error logging and report flags.
 */
using SynchroStudioCore.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SynchroStudioCore.Common.SupportClasses
{
	public partial class GrapHelpUnitUnit
	{
		/// <summary>
		/// Attribution text shown with map imagery, with the font size and color used to draw it.
		/// </summary>
		public static readonly string BING_COPYRIGHT_STRING = " ©2014 Microsoft Corporation AND ©2013 Nokia";
		public static readonly int BING_TEXT_SIZE = 8;
		public static readonly int BING_TEXT_COLOR = 0x00FF0000;
		public static readonly string SIM_SIMTRAFFIC_EXE_NAME = "SynchroStudio.exe";
		public static readonly string SIM_3DVIEWER_EXE_NAME = "3DViewer.exe";
		public static readonly string SIM_SYNCHRO_WINDOW_TITLE = "Synchro 12";
		public static readonly string SIM_SIMTRAFFIC_WINDOW_TITLE = "SimTraffic 12";
		public static readonly string SIM_3DVIEWER_WINDOW_TITLE = "3D Viewer 12";
		public static readonly string SIM_WARRANTS_WINDOW_TITLE = "Warrants 10";
		public static readonly string SIM_WARRANTS_EXE_NAME = "Warrants10.exe";
		public static readonly string SIM_SYROLIO_V10_REGISTRY_FOLDER = "Software\\Syrolio\\Version10";
		public static readonly string SIM_SYROLIO_REGISTRY_FOLDER = "Software\\Syrolio\\Version12\\Synchro";
		public static readonly string SIM_SYNCHRO_INI_FOLDER = "synchro12.ini";
		public static readonly string CUSTOM_PROXY_KEY = "CustomProxy";
		public static readonly string SIM_SIMTRAFFIC_INI_SECTION = "SimTraffic12";
		public static readonly string SIM_3DVIEWER_INI_SECTION = "3DViewer12";
		public static readonly string SIM_WARRANTS_INI_SECTION = "Warrants10";
		public static readonly string SIM_PROG_PATH_KEY = "ProgPath";
		/// <summary>
		/// Header tags that identify project file format versions.
		/// </summary>
		public static readonly string SIM_FILE_VERSION_4_TAG = "%%Synchro4.0%%";
		public static readonly string SIM_FILE_VERSION_6_TAG = "%%Synchro6.0%%";
		public static readonly string SIM_FILE_VERSION_7_TAG = "%%Synchro7.0%%";
		public static readonly string SIM_FILE_VERSION_9_TAG = "%%Synchro9.0%%";
		public static readonly string SIM_FILE_VERSION_9_1_TAG = "%%Synchro9.1%%";
		public static readonly string SIM_FILE_VERSION_10_1_TAG = "%%Synchro10.1%%";
		public static readonly string SIM_FILE_VERSION_11_0_TAG = "%%Synchro11.0%%";
		public static readonly string SIM_FILE_VERSION_12_0_TAG = "%%Synchro12.0%%";
		public static readonly string SYN_FILE_VERSION_14_0_TAG = "%%Synchro14.0%%";
		public static readonly string SIM_TRUE_STRING = "true";
		public static readonly string SIM_FALSE_STRING = "false";
		public static readonly double SIM_TIME_STEP = 0.1;
		public static readonly int FREE_PHASE_ID = -1;
		public static readonly int DEFAULT_SATURATION_FLOW_RATE = 1900;
		/// <summary>
		/// Equal to int.MaxValue; used as an "invalid" marker for integer fields.
		/// </summary>
		public static readonly int SIM_INVALID_INTEGER = 2147483647;
		/// <summary>
		/// Sentinel above any real latitude (max 90) or longitude (max 180); GetTopLeftLatLon
		/// returns it when both inputs are empty, and GetDistanceToAnchor reads it as 0.
		/// </summary>
		public const int SIM_INVALID_LAT_LON = 1000;
		public static readonly int SIM_MAX_LATITUDE = 90;
		public static readonly int SIM_MAX_LONGITUDE = 180;
		public static readonly double METER_TO_FEET = 3.28084;
		public static readonly double DECIMETER_TO_FEET = 0.328084;
		public static readonly double CENTIMETER_TO_FEET = 0.0328084;
		public static readonly double KILOMETER_TO_MILE = 0.621371;
		public static readonly int FEET_IN_MILE = 5280;
		public static readonly int SECONDS_IN_HOUR = 3600;
		public static readonly int MAX_REPORT_ROW = 199;
		public static readonly int MIN_NODE_ID = 1;
		public static readonly int MAX_NODE_ID = 9999;
		public static readonly int MIN_APPROACH_ID = 1;
		public static readonly int MAX_APPROACH_ID = 9;
		public static readonly int SIM_MIN_BING_ZOOM = 1;
		public static readonly int SIM_MAX_BING_ZOOM = 19;
		/// <summary>
		/// Indexed by approach_id - 1. MovementStr uses it to build labels, returning only the
		/// label for approach 5.
		/// </summary>
		public static readonly string[] APPROACH_WORLD_POINT_LABELS = { "NE", "NB", "NW", "EB", "PED", "WB", "SE", "SB", "SW" };
		/// <summary>
		/// The nine-id cycle is written twice so a caller can start anywhere in the first half and
		/// read up to nine further entries without wrapping the index.
		/// </summary>
		public static readonly int[] APPROACH_BY_CIRCLE_ORDER = { 1, 2, 3, 6, 9, 8, 7, 4, 5, 1, 2, 3, 6, 9, 8, 7, 4, 5 };
		public static readonly int THRU_LANE_ICON_INDEX = 1;
		public static readonly int MIN_COORDINATE = -1000000000;
		public static readonly int MAX_COORDINATE = +1000000000;
		public const int MAX_PHASE = 32;
		/// <summary>
		/// Both neighbour tables are indexed by approach_id - 1. For example, the next
		/// counter-clockwise approach of 1 is 2 and the next clockwise one is 4. Approach 5 maps to
		/// itself.
		/// </summary>
		public static readonly int[] NEXT_CCW_APPROACH_ID = { 2, 3, 6, 1, 5, 9, 4, 7, 8 };
		public static readonly int[] NEXT_CW_APPROACH_ID = { 4, 1, 2, 7, 5, 3, 8, 9, 6 };
		/// <summary>
		/// Position of each approach counted in eighth-turns from approach 3, which is 0. Approach
		/// 5 also gets 0, so callers special-case it. dList is the inverse of this table.
		/// </summary>
		public static readonly int[] APPROACH_EIGHTS_FROM_NW = { 2, 1, 0, 3, 0, 7, 4, 5, 6 };
		/// <summary>
		/// Two candidate destination approaches per source approach (row = approach_id - 1); the
		/// movement glyph functions test column 0 and column 1 separately and also their opposites
		/// (10 - value).
		/// </summary>
		public static readonly int[,] SLIGHT_TURN_DESTINATION = {
		{ 8, 6 },
		{ 7, 9 },
		{ 4, 8 },
		{ 9, 3 },
		{ 5, 5 },
		{ 1, 7 },
		{ 6, 2 },
		{ 3, 1 },
		{ 2, 4 }
	};
		/// <summary>
		/// Destination approach for each source approach (index approach_id - 1). Because the glyph
		/// functions also test the reverse lookup, the same table classifies a movement in either
		/// direction.
		/// </summary>
		public static readonly int[] LEFT_DESTINATION_APPROACH = { 7, 4, 1, 8, 5, 2, 9, 6, 3 };
		/// <summary>
		/// Renders a value stored in tenths. The sign is added by hand for -1..-9, because integer
		/// division gives "0" there. Examples: 25 → "2.5", 20 → "2", -5 → "-0.5", -15 → "-1.5".
		/// </summary>
		public static string formatDec10(int val)
		{ int rem = Math.Abs(val) % 10;
			string t = (val < 0 && val > -10 ? "-" : "") + Convert.ToString(val / 10);
			if (rem > 0)
				t = t + '.' + (char)(Convert.ToInt32('0') + rem);
			return t; }
		/// <summary>
		/// Renders an integer scaled by 10^decs as a decimal string. The value is left-padded with
		/// zeros to decs+1 digits before the point is inserted. Example: valu=5, decs=2 → "005" →
		/// "0.05"; valu=-1234, decs=1 → "-123.4".
		/// </summary>
		public static string formatDecL(int valu, int decs)
		{
			string sign;
			if (valu >= 0)
				sign = "";
			else
			{
				sign = "-";
				valu = -valu;
			}
			string t = Convert.ToString(valu);
			if (t.Length < decs + 1)
				t = ("000000").SafeSubstring(0, decs + 1 - t.Length) + t;
			if (decs > 0)
				t = t.Insert(t.Length - decs + 1 - 1, ".");
			return sign + t;
		}
		/// <summary>
		/// Fixed-point invariant-culture text with dec decimals, except that exactly 9999 is
		/// printed as "Err".
		/// </summary>
		public static string FormatFloatE(double dat, int dec)
		{
			string fmt;
			if (!(dat == 9999))
				fmt = dat.ToString("F" + dec.ToString(), CultureInfo.InvariantCulture);
			else
				fmt = "Err";
			return fmt;
		}
		/// <summary>
		/// t is in tenths of a second; hours are folded onto a 12-hour clock where 0 shows as 12.
		/// Example: t=450125 gives hour 12, minute 30 and tenths 125 → "12:30:12.5". The seconds
		/// part is zero-padded to four characters, so 5 tenths becomes "00.5".
		/// </summary>
		public static string FormatTime(string fmt, int t)
		{
			string tStr;
			int tSec = t % 600;
			int tMin = (t / 600) % 60;
			int tHour = t / 36000;
			tHour = tHour % 12;
			if (tHour == 0)
				tHour = 12;
			tStr = Convert.ToString(tHour) + ":" + dStr0(tMin, 2);
			if (fmt == "h:m:s")
			{
				string secStr = formatDecL(tSec, 1);
				while (secStr.Length < 4)
				{
					secStr = "0" + secStr;
				}
				tStr = tStr + ":" + secStr;
			}
			return tStr;
		}
		/// <summary>
		/// t is minutes since midnight, turned into a fraction of a day and added to today's date.
		/// For example 810 → "1:30 pm". The am/pm text comes from the current culture and is
		/// lower-cased.
		/// </summary>
		public static string FormatTimeAMPM(int t)
		{
			DateTime ti;
			ti = DateTime.Today;
			ti = ti.Add(TimeSpan.FromDays(t / (double)(1440)));
			return ti.ToString("h:mm tt").ToLower();
		}
		/// <summary>
		/// Converts minutes into an hhmm number by adding 40 for each full hour, then pads to four
		/// digits. Example: 90 → 130 → "0130". StringToTime reverses this.
		/// </summary>
		public static string FormatTimeEx(int t)
		{
			t += (t / 60) * 40;
			return dStr0(t, 4);
		}
		public static double DegToRad(double x)
		{ return x * (Math.PI / 180); }
		/// <summary>
		/// Returns max when value exceeds max, min when below min, otherwise value. The max test
		/// runs first.
		/// </summary>
		public static int Clamp(int value, int min, int max)
		{
			return value <= max ? (value >= min ? value : min) : max;
		}
		/// <summary>
		/// Haversine distance in kilometres (radius 6371) along the meridian only. p2's longitude
		/// is set to p1's, so the longitude term is zero.
		/// </summary>
		public static double GetLatitudeDist(LatLon p1, LatLon p2)
		{
			p2.Longitude = p1.Longitude;
			const double _R = 6371;
			double nDLat = DegToRad(p2.Latitude - p1.Latitude);
			double nDLon = DegToRad(p2.Longitude - p1.Longitude);
			double nLat1 = DegToRad(p1.Latitude);
			double nLat2 = DegToRad(p2.Latitude);

			double nA = Math.Sin(nDLat / 2) * Math.Sin(nDLat / 2) +
						Math.Sin(nDLon / 2) * Math.Sin(nDLon / 2) * Math.Cos(nLat1) * Math.Cos(nLat2);
			double nC = 2 * Math.Atan2(Math.Sqrt(nA), Math.Sqrt(1 - nA));
			return (_R * nC);
		}
		/// <summary>
		/// Same haversine as GetLatitudeDist, but p2's latitude is set to p1's, so only the
		/// east-west separation at p1's latitude is measured.
		/// </summary>
		public static double GetLongitudeDist(LatLon p1, LatLon p2)
		{
			p2.Latitude = p1.Latitude;
			const double _R = 6371;
			double nDLat = DegToRad(p2.Latitude - p1.Latitude);
			double nDLon = DegToRad(p2.Longitude - p1.Longitude);
			double nLat1 = DegToRad(p1.Latitude);
			double nLat2 = DegToRad(p2.Latitude);

			double nA = Math.Sin(nDLat / 2) * Math.Sin(nDLat / 2) +
						Math.Sin(nDLon / 2) * Math.Sin(nDLon / 2) * Math.Cos(nLat1) * Math.Cos(nLat2);
			double nC = 2 * Math.Atan2(Math.Sqrt(nA), Math.Sqrt(1 - nA));
			return (_R * nC);
		}
		/// <summary>
		/// Approach id 10 maps to PED_PHASE and every other id to HOLD_PHASE; PedHoldApproachId
		/// maps back to 10 or 11.
		/// </summary>
		public static SIM_PedHoldEnum ApproachIdPedHoldEnum(int app_id)
		{
			var t3 = SIM_PedHoldEnum.PED_PHASE;
			if (app_id == 10)
				t3 = SIM_PedHoldEnum.PED_PHASE;
			else
				t3 = SIM_PedHoldEnum.HOLD_PHASE;
			return t3;
		}
		public static int PedHoldApproachId(SIM_PedHoldEnum ped_hold)
		{
			return ped_hold == SIM_PedHoldEnum.PED_PHASE ? 10 : 11;
		}
		/// <summary>
		/// The three control types treated as having no signal: unsignalled, roundabout (circle)
		/// and bend.
		/// </summary>
		public static bool IsUnsignalized(ControlTypeEnum ctl)
		{
			return ctl == ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE ||
			  ctl == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE || ctl == ControlTypeEnum.BEND_CONTROLLER_TYPE;
		}
		public static readonly int CONTROLLER_TYPE_ROW_NUMBER = 6;
		public static readonly string[] CONTROLLER_TYPE_STRINGS = { "Pretimed", "Actuated-Uncoordinated", "Semi Act-Uncoord",
		"Actuated-Coordinated", "Unsignalized", "Roundabout", "Multiple", "None", "Bend", "Reserved" };
		public static readonly string[] CONTROLLER_TYPE_SHORT_STRINGS = { "Pretimed", "Actd-Uncrd", "Semi Act-Uncrd",
		"Actd-Coord", "Unsig", "Roundabout", "Multiple", "None", "Bend", "Reserved" };
		/// <summary>
		/// Identity mapping over the nine enum values, indexed by the enum's byte value. The string
		/// arrays have ten entries, one more than INDEX_TO_CONTROLLER_TYPE.
		/// </summary>
		public static readonly short[] CONTROLLER_TYPE_TO_INDEX = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
		public static readonly ControlTypeEnum[] INDEX_TO_CONTROLLER_TYPE = { ControlTypeEnum.PRETIMED_CONTROLLER_TYPE, ControlTypeEnum.ACTUATED_CONTROLLER_TYPE,
		ControlTypeEnum.SEMI_CONTROLLER_TYPE, ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE, ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE,
		ControlTypeEnum.CIRCLE_CONTROLLER_TYPE, ControlTypeEnum.MULTIPLE_CONTROLLER_TYPE, ControlTypeEnum.NONE_CONTROLLER_TYPE,
		ControlTypeEnum.BEND_CONTROLLER_TYPE };
		public static int ControllerTypeToIndex(ControlTypeEnum controller_type)
		{
			return CONTROLLER_TYPE_TO_INDEX[(byte)controller_type];
		}
		/// <summary>
		/// Indexes past the last of the nine entries fall back to NONE_CONTROLLER_TYPE.
		/// </summary>
		public static ControlTypeEnum IndexToControllerType(int index)
		{
			ControlTypeEnum result;
			if (index > INDEX_TO_CONTROLLER_TYPE.GetUpperBound(0))
				result = ControlTypeEnum.NONE_CONTROLLER_TYPE;
			else
				result = INDEX_TO_CONTROLLER_TYPE[index];
			return result;
		}

		/// <summary>
		/// Distinct bit values for signal channel states, so states can be OR-ed together and
		/// tested with masks.
		/// </summary>
		public static readonly int CH_BIT_RED = 1;
		public static readonly int CH_BIT_YELLOW = 2;
		public static readonly int CH_BIT_GREEN = 4;
		public static readonly int CH_BIT_FLASH_RED = 8;
		public static readonly int CH_BIT_FLASH_YELLOW = 16;
		public static readonly int CH_BIT_FLASH_GREEN = 32;
		public static readonly string[] refToType = {
		"Begin of Green", "Begin of Yellow", "Begin of Red", "TS2 - 1st Green", "170 style" };
		public static readonly string[] SIM_DIRECTION_STRINGS = { "U", "L2", "L", "T", "R", "R2" };
		public static readonly string[] TURN_TYPE_STRINGS = { "Split", "Perm", "Prot", "pm+pt", "D.Pm", "D.P+P", "NA", "custom",
	"Prot", "pm+ov", "pt+ov", "Over", "Free", "NA", "custom", "Reserved", "Reserved"};
		/// <summary>
		/// Classifies the movement from approach d to approach d2 and returns a glyph number: base
		/// offset plus d. The order of the tests matters because the tables can match more than one
		/// case. Example: d=2, d2=8 (opposite) → 2; d=2, d2=4 (LEFT_DESTINATION_APPROACH[1]) → 52.
		/// If no case matches, the result is 0.
		/// </summary>
		public static int MovementBmpGlyphId(int d, int d2)
		{
			int result = 0;
			if (d2 == 10 - d)
				result = d;
			else if (d2 == LEFT_DESTINATION_APPROACH[d - 1])
				result = 50 + d;
			else if (d == LEFT_DESTINATION_APPROACH[d2 - 1])
				result = 90 + d;
			else if (d2 == SLIGHT_TURN_DESTINATION[d - 1, 0])
				result = 40 + d;
			else if (d2 == SLIGHT_TURN_DESTINATION[d - 1, 1])
				result = 100 + d;
			else if (d2 == d)
				result = 70 + d;
			else if (d2 == 10 - SLIGHT_TURN_DESTINATION[d - 1, 1])
				result = 60 + d;
			else if (d2 == 10 - SLIGHT_TURN_DESTINATION[d - 1, 0])
				result = 80 + d;
			return result;
		}
		/// <summary>
		/// Same classification as MovementBmpGlyphId but with smaller offsets, followed by a shift
		/// to a zero-based index. Results above 18 from approaches 6–9 drop by 2 and all others by
		/// 1. Example: d=6, d2=2 → 48 → 46; d=6, d2=4 (opposite) → 6 → 5. No match yields -1.
		/// </summary>
		public static int MovementBmpGlyphIdSVG(int d, int d2)
		{
			int result = 0;
			if (d2 == 10 - d)
				result = d;
			else if (d2 == LEFT_DESTINATION_APPROACH[d - 1])
				result = 42 + d;
			else if (d == LEFT_DESTINATION_APPROACH[d2 - 1])
				result = 74 + d;
			else if (d2 == SLIGHT_TURN_DESTINATION[d - 1, 0])
				result = 34 + d;
			else if (d2 == SLIGHT_TURN_DESTINATION[d - 1, 1])
				result = 82 + d;
			else if (d2 == d)
				result = 58 + d;
			else if (d2 == 10 - SLIGHT_TURN_DESTINATION[d - 1, 1])
				result = 50 + d;
			else if (d2 == 10 - SLIGHT_TURN_DESTINATION[d - 1, 0])
				result = 66 + d;
			if (result > 18 && d > 5)
				result -= 2;
			else
				result--;
			return result;
		}
		/// <summary>
		/// Lane-group counterpart of MovementBmpGlyphIdSVG. It takes the offset from the lane
		/// direction and applies the same zero-based adjustment. A direction not listed in the
		/// switch leaves 0 and returns -1.
		/// </summary>
		public static int BmpNumbLGSVG(int d, DirectionEnum lg)
		{
			int result = 0;
			switch (lg)
			{
				case DirectionEnum.LN_THRU:
					result = d;
					break;
				case DirectionEnum.LN_LEFT_TURN:
					result = 42 + d;
					break;
				case DirectionEnum.LN_LEFT_TURN_2:
					result = 50 + d;
					break;
				case DirectionEnum.LN_U_TURN:
					result = 58 + d;
					break;
				case DirectionEnum.LN_RIGHT_TURN_2:
					result = 66 + d;
					break;
				case DirectionEnum.LN_RIGHT_TURN:
					result = 74 + d;
					break;
			}
			if (result > 18 && d > 5)
				result -= 2;
			else
				result--;
			return result;
		}
		/// <summary>
		/// Uses the same case order as MovementBmpGlyphId but a different offset per case. Example:
		/// d=2, d2=4 → 52, and d=2 reached from the other side of the left table → 22. No match
		/// returns 0.
		/// </summary>
		public static int BmpNumbOr(int d, int d2)
		{
			int result = 0;
			if (d2 == 10 - d)
				result = d;
			else if (d2 == LEFT_DESTINATION_APPROACH[d - 1])
				result = 50 + d;
			else if (d == LEFT_DESTINATION_APPROACH[d2 - 1])
				result = 20 + d;
			else if (d2 == SLIGHT_TURN_DESTINATION[d - 1, 0])
				result = 40 + d;
			else if (d2 == SLIGHT_TURN_DESTINATION[d - 1, 1])
				result = 10 + d;
			else if (d2 == d)
				result = 70 + d;
			else if (d2 == 10 - SLIGHT_TURN_DESTINATION[d - 1, 1])
				result = 60 + d;
			else if (d2 == 10 - SLIGHT_TURN_DESTINATION[d - 1, 0])
				result = 30 + d;
			return result;
		}
		/// <summary>
		/// SVG form of BmpNumbOr, with the same final adjustment: subtract 2 for results above 18
		/// when d &gt; 5, otherwise subtract 1.
		/// </summary>
		public static int BmpNumbOrSVG(int d, int d2)
		{
			int result = 0;
			if (d2 == 10 - d)
				result = d;
			else if (d2 == LEFT_DESTINATION_APPROACH[d - 1])
				result = 42 + d;
			else if (d == LEFT_DESTINATION_APPROACH[d2 - 1])
				result = 18 + d;
			else if (d2 == SLIGHT_TURN_DESTINATION[d - 1, 0])
				result = 34 + d;
			else if (d2 == SLIGHT_TURN_DESTINATION[d - 1, 1])
				result = 9 + d;
			else if (d2 == d)
				result = 58 + d;
			else if (d2 == 10 - SLIGHT_TURN_DESTINATION[d - 1, 1])
				result = 50 + d;
			else if (d2 == 10 - SLIGHT_TURN_DESTINATION[d - 1, 0])
				result = 26 + d;
			if (result > 18 && d > 5)
				result -= 2;
			else
				result--;
			return result;
		}

		/// <summary>
		/// Builds a label such as the approach name plus a direction code from
		/// SIM_DIRECTION_STRINGS, indexed by the enum's byte value minus 1. Example: approach 2
		/// with direction byte 3 → "NB" + "L" = "NBL". Approach 5 returns "PED" with no direction.
		/// </summary>
		public static string MovementStr(int approach_id, DirectionEnum direction)
		{
			if (approach_id == 5)
				return APPROACH_WORLD_POINT_LABELS[approach_id - 1];
			else
				return (APPROACH_WORLD_POINT_LABELS[approach_id - 1] + SIM_DIRECTION_STRINGS[((byte)direction) - 1]);
		}
		/// <summary>
		/// Letter grade from a delay value. Negative or over 80 → F; up to 10 → A, 20 → B, 35 → C,
		/// 55 → D, otherwise E. Example: 27.3 → "C".
		/// </summary>
		public static string losStr(double del)
		{
			string result = string.Empty;
			if (del < 0 || del > 80)
				result = "F";
			else if (del <= 10)
				result = "A";
			else if (del <= 20)
				result = "B";
			else if (del <= 35)
				result = "C";
			else if (del <= 55)
				result = "D";
			else
				result = "E";
			return result;
		}
		public static readonly int SIM_HISTORY_RECORD_TYPES_NUMBER = 14;
		public static readonly int[] SIM_PERCENTILE_ADJUSTMENT = { 0, 10, 30, 50, 70, 90, 100 };
		public static readonly int RT_CHANNELIZED_NONE = 0;
		public static readonly int RT_CHANNELIZED_YIELD = 1;
		public static readonly int RT_CHANNELIZED_FREE = 2;
		public static readonly int RT_CHANNELIZED_STOP = 3;
		public static readonly int RT_CHANNELIZED_SIGNAL = 4;
		/// <summary>
		/// Six X/Y offset pairs read together by index when map lane icons are combined.
		/// </summary>
		public static readonly IReadOnlyList<double> MapLaneIconCombineOffsetsX = new List<double>() { 3.6, 3.6, 4.55, 1.5, 0.5, 0.4 };
		public static readonly IReadOnlyList<double> MapLaneIconCombineOffsetsY = new List<double>() { -5, -5, -2, 0, -2, -5 };
		public static readonly string[] RT_CHANNELIZED_NAMES = { "None", "Yield", "Free", "Stop", "Signal" };
		public static readonly string[] RT_CHANNELIZED_NAMES_ROUNDABOUT = { "None", "Yield", "Free" };
		/// <summary>
		/// Approach ids in eighth-turn order starting at approach 3, written twice. That lets
		/// LeftApproachByEights add up to 8 to a base of at most 7 without wrapping.
		/// </summary>
		private static readonly int[] dList = { 3, 2, 1, 4, 7, 8, 9, 6, 3, 2, 1, 4, 7, 8, 9, 6 };
		public static readonly string[] LANE_ALIGNMENTS = { "Left", "Right", "L-NA", "R-NA" };
		public static readonly string[] GRIDLOCK_STRINGS = { "No", "Yes", "1 veh", "2 veh" };
		public static readonly string[] NO_YES_STRINGS = { "No", "Yes" };

		/// <summary>
		/// Overridable packs its value into the low 26 bits and the override flag into bit 26; the
		/// mask strips the flag when reading the value back.
		/// </summary>
		public static readonly int OVERRIDE_DATA_MASK = 0x3FFFFFF;
		public static readonly int OVERRIDE_DATA_FLAG = 0x4000000;
		/// <summary>
		/// Both range ends and the second start are compared as strings. The result is true only
		/// when StringExtentions.IsLessThan orders s1 before the end and s1 differs from s2.
		/// </summary>
		public static bool RangeChanged(object st1, object ennd, object st2)
		{
			string s1 = st1.ToString();
			string s2 = st2.ToString();
			if (StringExtentions.IsLessThan(s1, ennd.ToString()))
			{
				if (s1 != s2)
					return true;
			}
			return false;
		}
		public static bool DataIsOverridden(Overridable prop)
		{
			return (prop.mDataAndFlag & OVERRIDE_DATA_FLAG) != 0;
		}
		public static void SetDataAsOverridden(ref Overridable prop)
		{
			prop.mDataAndFlag |= OVERRIDE_DATA_FLAG;
		}
		public static Overridable IntToOverridable(int data)
		{
			return new Overridable() { mDataAndFlag = data };
		}
		/// <summary>
		/// Adds to the raw packed field, so the override flag is kept as it is.
		/// </summary>
		public static void AddIntToOverridable(ref Overridable over, int add)
		{
			over.mDataAndFlag += add;
		}
		public static int OverridableToInt(Overridable prop)
		{
			return prop.mDataAndFlag & OVERRIDE_DATA_MASK;
		}
		public static Overridable OverrideData(int data)
		{
			return new Overridable() { mDataAndFlag = data | OVERRIDE_DATA_FLAG };
		}
		/// <summary>
		/// Compares only the unflagged value with new_data. On a difference it stores new_data with
		/// the flag set and returns true. An equal value leaves the field, including its flag,
		/// untouched.
		/// </summary>
		public static bool OverrideIfChanged(ref Overridable overridable, int new_data)
		{
			bool data_has_changed = false;
			if ((overridable.mDataAndFlag & OVERRIDE_DATA_MASK) != new_data)
			{
				overridable.mDataAndFlag = new_data | OVERRIDE_DATA_FLAG;
				data_has_changed = true;
			}
			return data_has_changed;
		}
		/// <summary>
		/// Formats like formatDecL but prefixes "*" when the flag is set. It also marks the project
		/// as having an overridden report value, so calling it has a side effect. Example: value
		/// 1234 flagged, decs 1 → "*123.4".
		/// </summary>
		public static string OverridableToString(SynchroProjectModel synchroProjectModel, Overridable valu, int decs)
		{
			string @override;
			if (DataIsOverridden(valu))
			{
				@override = "*";
				synchroProjectModel.IsAnyReportValueOverridden = true;
			}
			else
				@override = string.Empty;
			string str = Convert.ToString(OverridableToInt(valu));
			if (str.Length < decs + 1)
				str = ("000000").SafeSubstring(0, decs + 1 - str.Length) + str;
			if (decs > 0)
				str = str.Insert(str.Length - decs + 1 - 1, ".");
			return @override + str;
		}
		/// <summary>
		/// Returns false and leaves val unchanged when the text has no "*". Otherwise it removes
		/// the first "*" and parses the rest through GetLong with no bounds, so a true result means
		/// the text carried an override marker.
		/// </summary>
		public static bool StringToOverridable(string str, int dec, ref int val)
		{
			bool result;
			if (str.IndexOf("*") + 1 == 0)
				result = false;
			else
			{
				str = str.Remove(str.IndexOf("*") + 1 - 1, 1);
				bool clamped;
				val = GetLong(str, dec, int.MinValue, int.MaxValue, out clamped);
				result = true;
			}
			return result;
		}
		/// <summary>
		/// dst is cleared before copying, so it ends up holding exactly src's items in src's order.
		/// </summary>
		public static void CopyList<T>(List<T> dst, List<T> src)
		{
			dst.Clear();
			for (int i = 0, loopTo = src.Count - 1; i <= loopTo; i++)
				dst.Add(src[i]);
		}
		/// <summary>
		/// Maps report columns 1–9 to approach ids; for example column 1 → approach 4 and column 9
		/// → approach 5.
		/// </summary>
		public static int ReportColumnApproachId(int column)
		{
			return new int[] { 4, 6, 2, 8, 7, 3, 1, 9, 5 }[column - 1];
		}
		/// <summary>
		/// Parses invariant-culture text and scales it by 10^decs; decs must be between -3 and 5 to
		/// index the table. If parsing fails, TryParse leaves d at 0. The magnitude is capped so
		/// the scaled value stays within ±1e9 and fits an int, then rounded half-to-even: "2.5"
		/// with decs 0 → 2, "3.5" → 4. Finally nMin/nMax clamp the result and set clamped.
		/// </summary>
		public static int GetLong(string strn, int decs, int nMin, int nMax, out bool clamped)
		{
			double[] extents = { 0.001, 0.01, 0.1, 1.0, 10.0, 100.0, 1000.0, 10000.0, 100000.0 };
			double d;
			int dummy = Convert.ToInt32(!double.TryParse(strn, NumberStyles.Number, CultureInfo.InvariantCulture.NumberFormat, out d));
			double f = extents[decs + 3];
			if (Math.Abs(d) > 1000000000.0 / f)
			{
				if (d > 0)
					d = 1000000000.0 / f;
				else
					d = -1000000000.0 / f;
			}
			int l = Convert.ToInt32(Math.Round(d * f, MidpointRounding.ToEven));
			clamped = false;
			if (l > nMax)
			{
				l = nMax;
				clamped = true;
			}
			else if (l < nMin)
			{
				l = nMin;
				clamped = true;
			}
			return l;
		}
		/// <summary>
		/// Plain decimal text of an integer; dStr0 and fitnum build on it.
		/// </summary>
		public static string dStr(int valu)
		{
			return string.Format("{0:d}", valu);
		}
		public static string dStr0(int valu, int pad)
		{
			string str = string.Format("{0:d}", valu);
			if (str.Length < pad)
				str = FillString('0', pad - str.Length) + str;
			return str;
		}
		/// <summary>
		/// Inserts group commas from the right at up to three positions. Example: 1234567 →
		/// "1234,567" → "1,234,567".
		/// </summary>
		public static string dStrComma(int valu)
		{
			string str = string.Format("{0:d}", valu);
			if (str.Length > 3)
				str = str.Insert(str.Length - 2 - 1, ",");
			if (str.Length > 7)
				str = str.Insert(str.Length - 6 - 1, ",");
			if (str.Length > 11)
				str = str.Insert(str.Length - 10 - 1, ",");
			return str;
		}
		/// <summary>
		/// Lenient integer parse that reads digits left to right. Commas are skipped, a '-'
		/// anywhere makes the result negative, and spaces are skipped until a digit has been seen,
		/// after which a space ends parsing. Any other character ends parsing. Examples: "1,234 x"
		/// → 1234, " -12" → -12, "" → 0.
		/// </summary>
		public static int dVal(string str)
		{
			int tval = 0;
			bool neg = false;
			bool foundit = false;
			bool done = false;
			for (int i = 0; i < str.Length && !done; i++)
			{
				char c = str[i];
				switch (c)
				{
					case ',':
						break;
					case '-':
						neg = true;
						break;
					case ' ':
						if (foundit)
							done = true;
						break;
					default:
						if (c >= '0' && c <= '9')
						{
							tval = tval * 10;
							tval = tval + Convert.ToInt32(str[i]) - Convert.ToInt32('0');
							foundit = true;
						}
						else
							done = true;
						break;
				}
			}
			if (neg)
				tval = -tval;
			return tval;
		}
		/// <summary>
		/// Lenient decimal parse. Commas and all spaces are skipped, '-' anywhere negates and '.'
		/// starts counting fraction digits. Any other character stops the scan, and so does
		/// reaching nine fraction digits. Example: "-1,234.5" → 12345 with one fraction digit →
		/// -1234.5; "12 34" → 1234.
		/// </summary>
		public static double StrToDouble(string str)
		{
			double tval = 0;
			bool neg = false;
			bool foundit = false;
			int decpos = -1;
			double[] decpow = { 10, 100, 1000, 10000, 100000.0, 1000000.0,
			10000000.0, 100000000.0, 1000000000.0 };
			for (int i = 0; i < str.Length && !foundit; i++)
			{
				char c = str[i];
				switch (c)
				{
					case ',':
						break;
					case '-':
						neg = true;
						break;
					case '.':
						decpos = 0;
						break;
					case ' ':
						break;
					default:
						if (c >= '0' && c <= '9')
						{
							tval = tval * 10;
							tval = tval + Convert.ToInt32(str[i]) - Convert.ToInt32('0');
							if (decpos >= 0)
								decpos++;
						}
						else
							foundit = true;
						if (decpos == 9)
							foundit = true;
						break;
				}
			}
			if (neg)
				tval = -tval;
			if (decpos >= 1)
				tval /= decpow[decpos - 1];
			return tval;
		}
		/// <summary>
		/// Failed checks are logged to the project's error log instead of throwing, so execution
		/// continues.
		/// </summary>
		public static void Assert(SynchroProjectModel synchroProjectModel, bool testcase, string msg)
		{
			if (!testcase)
				synchroProjectModel.ErrorLog.AddError("Assert", msg);
		}
		public static double CDbl(int l)
		{
			return l;
		}
		public static bool IsEven(int p)
		{
			return (p & 1) == 0;
		}
		/// <summary>
		/// Right-aligns the number in a field of width decs using spaces; longer numbers are
		/// returned whole.
		/// </summary>
		public static string fitnum(int numb, int decs)
		{
			string s = dStr(numb);
			if (s.Length < decs)
				s = "                   ".SafeSubstring(0, decs - s.Length) + s;
			return s;
		}
		/// <summary>
		/// Pads with spaces or truncates so the result is exactly ln characters.
		/// </summary>
		public static string fitString(string str, int ln)
		{
			if (str.Length < ln)
				str = str + FillString(' ', ln - str.Length);
			else if (str.Length > ln)
				str = str.SafeSubstring(0, ln);
			return str;
		}
		public static string FillString(char c, int num)
		{
			return new string(c, num);
		}
		/// <summary>
		/// Returns 10 - id for ids 1–9 (for example 2 ↔ 8, and 5 → 5) and 0 for anything else.
		/// </summary>
		public static int OppositeApproachId(int approach_id)
		{
			int result = 0;
			if (MIN_APPROACH_ID <= approach_id && approach_id <= MAX_APPROACH_ID)
				result = 10 - approach_id;
			return result;
		}
		/// <summary>
		/// Rotates an approach by eights_to_left eighth-turns using the doubled dList. Example:
		/// approach 2 (base 1) rotated by 2 → dList[3] = 4. Approach 5 always returns 5, and ids
		/// outside 1–9 return 0.
		/// </summary>
		public static int LeftApproachByEights(int approach_id, int eights_to_left)
		{
			int result = 0;
			if (MIN_APPROACH_ID <= approach_id && approach_id <= MAX_APPROACH_ID)
				result = dList[eights_to_left + APPROACH_EIGHTS_FROM_NW[approach_id - 1]];
			if (approach_id == 5)
				result = approach_id;
			return result;
		}
		public static int ApproachEightsFromNW(int approach_id)
		{
			int result = 0;
			if (MIN_APPROACH_ID <= approach_id && approach_id <= MAX_APPROACH_ID)
				result = APPROACH_EIGHTS_FROM_NW[approach_id - 1];
			return result;
		}
		/// <summary>
		/// Difference in eighth-turns from start to end, wrapped into 0–7. Example: start 6 (7) to
		/// end 3 (0) → -7 + 8 = 1. Invalid ids give 0.
		/// </summary>
		public static int LeftEightsBetweenApproaches(int start_approach_id, int end_approach_id)
		{
			int result = 0;
			if (MIN_APPROACH_ID <= start_approach_id && start_approach_id <= MAX_APPROACH_ID && MIN_APPROACH_ID <= end_approach_id && end_approach_id <= MAX_APPROACH_ID)
				result = APPROACH_EIGHTS_FROM_NW[end_approach_id - 1] - APPROACH_EIGHTS_FROM_NW[start_approach_id - 1];
			if (result < 0)
				result += 8;
			return result;
		}
		/// <summary>
		/// Splits off the first comma-separated field. The field is returned trimmed, and strn
		/// keeps everything after the comma, not trimmed. Example: "a , b,c" → returns "a", strn
		/// becomes " b,c". With no comma the whole trimmed text is returned and strn is emptied.
		/// </summary>
		public static string ParseStr(ref string strn)
		{
			string result;
			int p = strn.IndexOf(",") + 1;
			if (p > 0)
			{
				result = strn.SafeSubstring(0, p - 1).Trim();
				strn = strn.SafeSubstring(p + 1 - 1, strn.Length);
			}
			else
			{
				result = strn.Trim();
				strn = string.Empty;
			}
			return result;
		}
		/// <summary>
		/// An empty art never matches. If art starts with '#', the match is a case-insensitive
		/// substring search that includes the '#' itself. Otherwise the whole name must equal art,
		/// ignoring case.
		/// </summary>
		public static bool NameIsArterial(string name, string art)
		{
			bool result;
			if (art == string.Empty)
				result = false;
			else if (art[0] == '#')
				result = (name.ToUpper().IndexOf(art.ToUpper()) + 1) > 0;
			else
				result = string.Compare(name, art, StringComparison.OrdinalIgnoreCase) == 0;
			return result;
		}
		/// <summary>
		/// Skips leading delimiter characters and puts the text up to the next delimiter in outp.
		/// It then skips the run of delimiters after it and leaves the rest in str. Example with "
		/// +,": "  12+3" → outp "12", str "3". Without a delimiter, outp takes everything and str
		/// is emptied.
		/// </summary>
		public static void Tok(ref string str, ref string outp, string toks)
		{
			int l = 1;
			for (int i = 1, loopTo = str.Length; i <= loopTo; i++)
			{
				if (toks.IndexOf(str[i - 1]) + 1 == 0) // not found
					break;
				l++;
			}
			str = str.SafeSubstring(l - 1, str.Length - (l - 1));
			for (int i = 1, loopTo1 = str.Length; i <= loopTo1; i++)
			{
				if (toks.IndexOf(str[i - 1]) + 1 > 0) // found
				{
					outp = str.SafeSubstring(0, i - 1);
					l = i;
					for (int j = i + 1, loopTo2 = str.Length; j <= loopTo2; j++)
					{
						if (toks.IndexOf(str[j - 1]) + 1 == 0)
							break;
						l++;
					}
					str = str.SafeSubstring(l + 1 - 1, str.Length - l + 1);
					return;
				}
			}
			outp = str;
			str = string.Empty;
		}
		public static double MaxD(double l1, double l2)
		{
			return l1 > l2 ? l1 : l2;
		}
		public static double MinD(double l1, double l2)
		{
			return l1 < l2 ? l1 : l2;
		}
		/// <summary>
		/// Serializes the fields from firstFieldName through lastFieldName, in inheritance order,
		/// into bytes via DelphiFunctions and checksums them. If the first field comes after the
		/// last, the byte array is empty and the checksum is 2.
		/// </summary>
		public static int CheckSumEx(object source, string firstFieldName, string lastFieldName, int pack)
		{
			List<FieldInfo> fis = DelphiFunctions.GetInheritanceOrderedFields(source.GetType());
			byte[] b;
			if (fis.FindIndex(x => x.Name == firstFieldName) > fis.FindIndex(x => x.Name == lastFieldName))
			{
				b = new byte[0];
			}
			else
			{
				b = new byte[DelphiFunctions.GetByteSize(source.GetType(), pack, firstFieldName, lastFieldName, 0)];
				DelphiFunctions.WriteByteData(source, b, pack, firstFieldName, lastFieldName);
			}
			return CheckSum(b);
		}
		/// <summary>
		/// Starts at 2 and adds each byte shifted left. The first byte gets the largest shift,
		/// (Length-1) mod 15, and the last byte gets none. Example: {1, 2} → 2 + (1&lt;&lt;1) +
		/// (2&lt;&lt;0) = 6.
		/// </summary>
		public static int CheckSum(byte[] ptr)
		{
			int checkSum = 2;
			for (int i = ptr.Length - 1; i >= 0; i--)
			{
				checkSum += Convert.ToInt32(ptr[(ptr.Length - i) - 1]) << (i % 15);
			}
			return checkSum;
		}
		/// <summary>
		/// A missing file reports size 0 rather than throwing.
		/// </summary>
		public static long ReadFileSize(string fname)
		{
			if (!File.Exists(fname))
				return 0;
			else
				return new FileInfo(fname).Length;
		}
		/// <summary>
		/// Joins positive phase ids, putting the divider before every entry except index 0. Zero
		/// and other non-positive entries are skipped. FREE_PHASE_ID writes "Free" and ends the
		/// scan. Example: {2, 6, -1, 8} → "2 6 Free".
		/// </summary>
		public static string EncodePhaseStr(int[] phase_ids_block, string column_divider = " ")
		{
			string result = string.Empty;
			for (int i = phase_ids_block.GetLowerBound(0), loopTo = phase_ids_block.GetUpperBound(0); i <= loopTo; i++)
			{
				if (phase_ids_block[i] > 0)
				{
					if (i > 0)
						result += column_divider;
					result += dStr(phase_ids_block[i]);
				}
				else if (phase_ids_block[i] == FREE_PHASE_ID)
				{
					if (i > 0)
						result += column_divider;
					result += "Free";
					break;
				}
			}
			return result;
		}
		/// <summary>
		/// Zeroes tmpPhase, then fills it from tokens split on space, '+' and ','. A token starting
		/// with F/f stores FREE_PHASE_ID, numbers 1–32 are stored and anything else is ignored.
		/// Filling stops when the array is full. Example: "2+6 Free" into 4 slots → {2, 6, -1, 0}.
		/// </summary>
		public static void DecodePhaseStr(string str, ref int[] tmpPhase)
		{
			string tstr = string.Empty;
			int i = 0;
			int iEnd = tmpPhase.Count() - 1;
			for (int j = 0, loopTo = iEnd; j <= loopTo; j++)
				tmpPhase[j] = 0;
			while (str != string.Empty)
			{
				if (i > iEnd)
					return;
				Tok(ref str, ref tstr, " +,");
				if (tstr != string.Empty)
				{
					if (tstr[0] == 'F' || tstr[0] == 'f')
					{ // "Free" movement
						tmpPhase[i] = FREE_PHASE_ID;
						i++;
						continue;
					}
				}
				int val = dVal(tstr);
				if (val > 0 && val <= 32)
				{
					tmpPhase[i] = val;
					i++;
				}
			}
		}
		/// <summary>
		/// A default LatLon counts as empty; if both are empty the result holds the invalid
		/// sentinel in both fields. Otherwise the result takes the larger latitude and usually the
		/// smaller longitude. When the longitudes differ by more than 180 the larger is taken
		/// instead, for example 170 and -170 → 170.
		/// </summary>
		public static LatLon GetTopLeftLatLon(LatLon lat_lon_1, LatLon lat_lon_2)
		{
			LatLon result = default(LatLon);
			if (lat_lon_1.Equals((object)default(LatLon)) && lat_lon_2.Equals((object)default(LatLon)))
			{
				result.Latitude = SIM_INVALID_LAT_LON;
				result.Longitude = SIM_INVALID_LAT_LON;
			}
			else if (lat_lon_1.Equals((object)default(LatLon)))
				result = lat_lon_2;
			else if (lat_lon_2.Equals((object)default(LatLon)))
				result = lat_lon_1;
			else
			{
				double lonDiff = lat_lon_1.Longitude - lat_lon_2.Longitude;
				if (lonDiff > 180)
					result.Longitude = lat_lon_1.Longitude;
				else if (lonDiff < -180)
					result.Longitude = lat_lon_2.Longitude;
				else if (lonDiff < 0)
					result.Longitude = lat_lon_1.Longitude;
				else
					result.Longitude = lat_lon_2.Longitude;
				if (lat_lon_1.Latitude - lat_lon_2.Latitude > 0)
					result.Latitude = lat_lon_1.Latitude;
				else
					result.Latitude = lat_lon_2.Latitude;
			}
			return result;
		}
		/// <summary>
		/// Signed haversine distances in km from the anchor, north-south and east-west, with
		/// sentinel anchor coordinates treated as 0. lat_dist is positive north of the anchor.
		/// Longitude differences beyond ±180 are wrapped first. Within ±180, lon_dist is negative
		/// when the point's longitude is greater than the anchor's.
		/// </summary>
		public static void GetDistanceToAnchor(LatLon lat_lon, LatLon anchor, ref double lat_dist, ref double lon_dist)
		{
			const double _R = 6371;
			double nA, nC;
			double anchorLat;
			if (anchor.Latitude == SIM_INVALID_LAT_LON)
				anchorLat = 0;
			else
				anchorLat = anchor.Latitude;
			double anchorLon;
			if (anchor.Longitude == SIM_INVALID_LAT_LON)
				anchorLon = 0;
			else
				anchorLon = anchor.Longitude;
			double dLat = lat_lon.Latitude - anchorLat;
			double lonSign, latSign;
			if (dLat < 0)
				latSign = -1;
			else
				latSign = 1;
			double dLon = lat_lon.Longitude - anchorLon;
			if (dLon > 180)
			{
				dLon = 360 - dLon;
				lonSign = 1;
			}
			else if (dLon < -180)
			{
				dLon = 360 + dLon;
				lonSign = -1;
			}
			else if (dLon <= 0)
				lonSign = 1;
			else
				lonSign = -1;
			double nDLat = dLat * Math.PI / 180;
			double nDLon = dLon * Math.PI / 180;
			nA = Math.Sin(nDLat / 2) * Math.Sin(nDLat / 2);
			nC = 2 * Math.Atan2(Math.Sqrt(nA), Math.Sqrt(1 - nA));
			lat_dist = latSign * _R * nC;
			nA = Math.Cos(lat_lon.Latitude * Math.PI / 180) * Math.Cos(anchorLat * Math.PI / 180) * Math.Sin(nDLon / 2) * Math.Sin(nDLon / 2);
			nC = 2 * Math.Atan2(Math.Sqrt(nA), Math.Sqrt(1 - nA));
			lon_dist = lonSign * _R * nC;
		}
		public static void SwapI(ref int l1, ref int l2)
		{
			int lt = l1;
			l1 = l2;
			l2 = lt;
		}
		/// <summary>
		/// Folds t into [0, c) by repeated add or subtract; c = 0 returns 0. Example: (-5, 60) →
		/// 55.
		/// </summary>
		public static int ModulateToBottom(int t, int c)
		{
			if (c == 0)
				return 0;
			while (t >= c)
				t -= c;
			while (t < 0)
				t += c;
			return t;
		}

		/// <summary>
		/// Folds t into (0, c], so multiples of c map to c: (0, 60) → 60, (120, 60) → 60.
		/// </summary>
		public static int ModulateToTop(int t, int c)
		{
			if (c == 0)
				return 0;
			while (t > c)
				t -= c;
			while (t <= 0)
				t += c;
			return t;
		}

		/// <summary>
		/// Angles beyond ±1000π are logged and reset to 0 before folding, which caps the number of
		/// loop passes. The result is in [0, 2π).
		/// </summary>
		public static void Modulate_0_2Pi(SynchroProjectModel synchroProjectModel, ref double t)
		{
			if (Math.Abs(t) > (Math.PI * 1000))
			{
				synchroProjectModel.ErrorLog.AddError("Mod", "Angle exceeds pi*1000");
				t = 0;
			}
			while (t < 0)
				t = t + (2 * Math.PI);
			while (t >= 2 * Math.PI)
				t = t - (2 * Math.PI);
		}

		/// <summary>
		/// Same guard as Modulate_0_2Pi, but the result is in (-π, π].
		/// </summary>
		public static void Modulate_Pi_Pi(SynchroProjectModel synchroProjectModel, ref double t)
		{
			if (Math.Abs(t) > (Math.PI * 1000))
			{
				synchroProjectModel.ErrorLog.AddError("ModPM", "Angle exceeds pi*1000");
				t = 0;
			}
			while (t <= -Math.PI)
				t = t + (2 * Math.PI);
			while (t > Math.PI)
				t = t - (2 * Math.PI);
		}

		/// <summary>
		/// Changes the current culture globally. A two-digit year pattern gets "yy" inserted at its
		/// first "yy", making it "yyyy". The decimal and group separators are forced to "." and ","
		/// so number text matches the invariant-style parsing used elsewhere.
		/// </summary>
		public void initialization()
		{
			int dash = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.IndexOf("yy") + 1;
			if (dash > 0)
			{
				if (CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.IndexOf("yyyy") + 1 == 0)
					CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Insert(dash - 1, "yy");
			}
			CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
			CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
		}
		/// <summary>
		/// Inverse of FormatTimeEx: the hhmm number loses 40 per hundred. Example: "0130" → 130 →
		/// 130 - 40 = 90.
		/// </summary>
		public static int StringToTime(string str)
		{
			int result;
			int num = dVal(str);
			int t = num / 100;
			result = num - (t * 40);
			return result;
		}

		/// <summary>
		/// Returns minutes since midnight, or -1 for empty text. The first letter of the current
		/// AM/PM designator is searched case-insensitively anywhere in the string, and the
		/// designator's length is removed from that point. PM adds 720. A 12 in the hour part
		/// becomes 0 whenever AM or PM was found. Example: "1:30 PM" → 60 + 30 + 720 = 810; "12:15
		/// AM" → 15. Without a time separator, "130" splits as 1 and 30.
		/// </summary>
		public static int StringToTimeAMPM(string str)
		{
			int result;
			int tSec, tMin;
			int shift = 0;
			int tShift = 0;
			int tChar;
			string am, pm;

			pm = DateTimeFormatInfo.CurrentInfo.PMDesignator;
			am = DateTimeFormatInfo.CurrentInfo.AMDesignator;

			if (am == string.Empty)
				am = "am";
			if (pm == string.Empty)
				pm = "pm";
			if (str == string.Empty)
			{
				result = -1;
				return result;
			}
			tChar = str.ToUpper().IndexOf(am[0].ToString().ToUpper()) + 1;
			if (tChar > 0)
			{
				tShift = -12;
				str = str.Remove(tChar - 1, Math.Min(am.Length, str.Length - tChar + 1));
			}
			tChar = str.ToUpper().IndexOf(pm[0].ToString().ToUpper()) + 1;
			if (tChar > 0)
			{
				str = str.Remove(tChar - 1, Math.Min(pm.Length, str.Length - tChar + 1));
				shift = 720;
				tShift = -12;
			}
			tChar = str.IndexOf(Convert.ToString(CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator)) + 1;
			if (tChar > 0)
			{
				tMin = dVal(str.SafeSubstring(0, tChar - 1));
				tSec = dVal(str.SafeSubstring(tChar + 1 - 1, str.Length - tChar + 1));
			}
			else
			{
				int lt = dVal(str);
				tMin = lt / 100;
				tSec = lt % 100;
			}
			if (tMin == 12)
				tMin = tMin + tShift;
			// Totals above 1440 are wrapped by the day length; exactly 1440 is kept.
			shift = tMin * 60 + tSec + shift;
			if (shift > 1440)
				shift = ((shift % (24 * 60)));
			result = shift;
			return result;
		}

		/// <summary>
		/// Seconds are ignored.
		/// </summary>
		public static int MinutesOfDay(DateTime aDateTime)
		{
			int hour = aDateTime.Hour;
			int minute = aDateTime.Minute;
			return (hour * 60) + minute;
		}

		public static string ConvertFtoS(double val, int dec)
		{
			return val.ToString("F" + dec.ToString(), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// True when the cycles are equal or one is exactly double the other. Example: 60 and 120 →
		/// true; 60 and 90 → false.
		/// </summary>
		public static bool CompatCycle(int c1, int c2)
		{
			if ((c1 == c2) || (c1 == (c2 * 2)) || ((c1 * 2) == c2))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Linear interpolation between two points. Example: value 15 between (10, 100) and (20,
		/// 200) → 150.
		/// </summary>
		public static double GetInterpolatedValue(double value, double lowerLimit, double valueLowerLimit, double upperLimit, double valueUpperLimit)
		{
			return valueLowerLimit + ((value - lowerLimit) * (valueUpperLimit - valueLowerLimit) / (upperLimit - lowerLimit));
		}

		/// <summary>
		/// Text starting with "." parses only its last character. Otherwise the first and last
		/// characters are joined and parsed. Example: "2.5" → 25, ".4" → 4.
		/// </summary>
		public static int RefPhase10(string phase)
		{
			int rPhase = 0;
			if ((phase.IndexOf(".") + 1) == 1)
			{
				rPhase = Convert.ToInt32(phase.Substring(phase.Length - 1));
			}
			else
			{
				rPhase = Convert.ToInt32(phase.Substring(0, 1) + phase.Substring(phase.Length - 1));
			}
			return rPhase;
		}
	}
}

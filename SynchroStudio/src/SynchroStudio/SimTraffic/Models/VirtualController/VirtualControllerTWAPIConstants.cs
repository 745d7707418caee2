/*
 * Defines integer codes for a controller interface. These cover small setting indexes from 1 to
 * 19, and parameter identifiers grouped by hundreds: 100s for runtime actions, 300s for phase
 * values, 400s for channels, 500s for overlaps and 600s for cycle, offset and split. The remaining
 * codes are controller kinds, port kinds, and the return codes 0 and -1.
 */
namespace SynchroStudio.SimTraffic.Models.VirtualController
{
	/// <summary>
	/// replacement for the TWAPI controller class interface
	/// </summary>
	public class VirtualControllerTWAPIConstants
	{
		public const int TWAPIlaggingPhase = 6;
		public const int TWAPIallowLeadLagOptomize = 7;
		public const int TWAPIphaseSettingsLastEntry = 19;
		public const int TWAPInoPhaseSettings = 1;
		public const int TWAPIminimumSplit = 3;

		public const int TWAPIincrementTime = 100;
		public const int TWAPItime = 101;
		public const int TWAPIpedCall = 102;
		public const int TWAPIvehCall = 103;
		public const int TWAPIchannelColor = 104;
		public const int TWAPIscreen = 105;
		public const int TWAPIkeypress = 106;
		public const int TWAPIgetNextID = 107;
		public const int TWAPIudpioTx = 108;
		public const int TWAPIphaseEnable = 300;
		public const int TWAPIminimumInitial = 301;
		public const int TWAPIyellowTime = 302;
		public const int TWAPIredClear = 303;
		public const int TWAPIvehicleExtension = 304;
		public const int TWAPIminimumGap = 305;
		public const int TWAPItimeBeforeReduce = 306;
		public const int TWAPItimeToReduce = 307;
		public const int TWAPIrecallMode = 308;
		public const int TWAPIpedestrianPhase = 309;
		public const int TWAPIwalkTime = 310;
		public const int TWAPIflashDontWalk = 311;
		public const int TWAPIpedestrianCalls = 312;
		public const int TWAPIdualEntry = 313;
		public const int TWAPIinhibitMax = 314;
		public const int TWAPIchanSource = 400;
		public const int TWAPIchanType = 401;
		/// <summary>
		/// These type values are small and collide with other codes, for example 2 is also
		/// TWAPIolapType_NORM, TWAPIfms and TWAPIportEthernet. A value only has meaning next to the
		/// identifier it was read or sent with.
		/// </summary>
		public const int TWAPIchanType_PHASE = 2;
		public const int TWAPIchanType_PED = 3;
		public const int TWAPIchanType_OLAP = 4;
		public const int TWAPIolapIncPhases = 500;
		public const int TWAPIolapModPhases = 501;
		public const int TWAPIolapType = 502;
		public const int TWAPIolapType_NORM = 2;
		public const int TWAPICycle = 600;
		public const int TWAPIOffset = 601;
		public const int TWAPIsplit = 602;

		/// <summary>
		/// 315 and 316 continue the 300-series block after TWAPIinhibitMax, even though they are
		/// declared apart from it.
		/// </summary>
		public const int TWAPIphaseConcurrency = 315;
		public const int TWAPIringPhase = 316;

		/// <summary>
		/// TWAPIasc and TWAPIfms reuse 1 and 2, the same values as the two port kinds below, so
		/// they are distinct only within their own group.
		/// </summary>
		public const int TWAPIasc = 1;
		public const int TWAPIfms = 2;

		/// <summary>
		/// TWAPIportLast is 3, one above TWAPIportEthernet.
		/// </summary>
		public const int TWAPIportPCSerial = 1;
		public const int TWAPIportEthernet = 2;
		public const int TWAPIportLast = 3;

		public const int TWAPIokReturn = 0;
		public const int TWAPIerrorReturn = -1;
	}
}

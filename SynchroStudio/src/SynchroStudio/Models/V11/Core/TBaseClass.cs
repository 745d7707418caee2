/*
 * Declares the version-11 core enumerations: the kinds of text that can be drawn on the network,
 * percentile levels up to a maximum, the kinds of unsignalized control and the cases where none
 * can be set, and phase type options marked as flags.
 */
using System;

using AdditionalClasses.Legacy; // Needs to reference the x64 version in SyrolioInterfaces
using System.Windows.Markup;
using log4net;
using Synchro.General.Utilities;
using SynchroStudio.Models.V11.Json;
using SynchroStudio.Models.V11.Scenario;
using SynchroStudio.Synchro.UndoManager;
using SynchroStudio.Utils.DXF;
using SynchroStudio.Utils.GraphHelp;


namespace SynchroStudio.Models.V11.Core
{
	/// <summary>
	/// Every member has an explicit number, so stored codes keep their meaning; the HCM variants
	/// continue after ttNone, from 11 through 16.
	/// </summary>
	public enum eTextType {
            ttLanes=0,
            ttVolumes=1,
            ttFlow=2,
            ttGreen=3,
            ttYellow=4,
            ttSplit=5,
            ttVC=6,
            ttDelay=7,
            ttLOS=8,
            ttPhase=9,
            ttNone=10,
            ttHCM6thDelay = 11,
            ttHCM6thLOS = 12,
            ttHCM6thVC = 13,
            ttHCM2010Delay = 14,
            ttHCM2010LOS = 15,
            ttHCM2010VC = 16
            };

	public enum eTSPercent {ts10,ts30,ts50,ts70,ts90,tsMax};

	/// <summary>
	/// Members carry explicit codes 0 through 6, so they can be stored and read back as integers.
	/// </summary>
	public enum eUnsigType {u2WayNS=0,u2WayEW=1,uAllWay=2,uTooMany=3,uInvalidSign=4,uTooManyLanes=5,uCircle=6};

	[Flags]
	public enum sPhaseTypeEnum
	{
		lglPerm,
		lglProt,
		lglByVol,
		lglByLane,
		lglByMove,
		lglExtend,
		lglCall
	};


}

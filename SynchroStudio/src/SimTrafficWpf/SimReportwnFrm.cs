/*
 * TReportInfo extends a report format with options, a section, an index, a zone and arterial
 * street names, and persists them. clear sets defaults, including placeholder header text.
 * ReadFromIni loads from the project ini, or from the default ini when the project has no saved
 * section. WriteToIni saves to the project ini and copies Options and section into a current-user
 * registry key.
 */
using System;
	using AdditionalClasses;
	using GrapHelpUnit;
	using CommonExceptionsUnit;
	using SimNetworksUnit ;
	using SynchroStudio.Models.V12.Core;

namespace SimReportwnFrm
{

//---------------------------------------------------------------------------

public class TReportInfo : SimReportImgUnit.TReportFormat
					 	
	{

	public SetOf<sReportOptionsEnum> Options;
	public eReportSection section;
	public int IntSel;

	/// <summary>
	/// Sized max+1 so indexes 0 through max are valid, matching the inclusive loops below.
	/// </summary>
	public string[] arts = new string[SimReportwnFrmUnit.maxArt+1];
	public string[] fileNames = new string[SimReportwnFrmUnit.maxFiles+1];
	public string curZone = String.Empty;
	
	public TReportInfo()
		{}

	public TReportInfo(TCNetwork a_net,
						string a_sect) :
		base(a_net, a_sect)
		{}
	
// -----------------------
	public override void clear()
	{
		base.clear();
		Options = new SetOf<sReportOptionsEnum>();
		section = eReportSection.sctMove;


		IntSel = 0;
		curZone = "%any%";

		header[ 0] = "%report_title%";
		header[ 1] = String.Empty;
		header[ 2] = "%alternative%";
		header[ 3] = "%date%";
		header[ 4] = "%scenario_name% %description%";

		header[ 5] = "SimTraffic Report";
		header[ 6] = "%analyst%";
		header[ 7] = "Page %page%";

		// Emptying only the first entry is enough, because reading and writing stop at the first
		// empty name.
		arts[ 0] = String.Empty;
	}
	
// -----------------------
	public override void ReadFromIni(Boolean defaults)
	{
		int i = 0;

	AdditionalClasses.IniFile  ini = null;

		base.ReadFromIni(defaults);

		if (defaults)
			ini = NetworkUnitUnit.CreateDefaultIniFileObject();
		else
			ini = net.project.CreateNetIniFileObject();

		// A missing or zero InUse means the project never saved this section, so defaults are read
		// instead; IntSel, curZone and arts then keep their current values.
		if (ini.ReadInteger(sect, "InUse", 0) == 0)
		{
			ini.Dispose();
			defaults = true;
			ini = NetworkUnitUnit.CreateDefaultIniFileObject();
		}

		if (!defaults)
		{
			IntSel = ini.ReadInteger(sect, "IntSel", 0);
			curZone = ini.ReadString(sect, "Zone", "%any%");
		}

		Options = new SetOf<sReportOptionsEnum>();
		// The empty set's integer form is the fallback, so a missing key yields no options.
		i = Options.ToInt32();
		i = ini.ReadInteger(sect, "Options", i);
		Options = SetOf<sReportOptionsEnum>.FromInt32(i);

		section = (eReportSection)ini.ReadInteger(sect, "section",
												(int)eReportSection.sctMove);

		if (!defaults)
		{
			for (i = 0; i <= SimReportwnFrmUnit.maxArt ; i ++)
			{
				arts[i] = ini.ReadString(sect, "Arterial" + GrapHelpUnitUnit.dStr(i), String.Empty);
				// Entries after the first empty name are left unchanged.
				if (arts[i] == String.Empty)
                {
                    break;
                }
            }
		}

		ini.Dispose();
	}
	
// -----------------------
	public override void WriteToIni()
	{
		int i;

	AdditionalClasses.IniFile  ini = null;
	Microsoft.Win32.RegistryKey regini = null;

		base.WriteToIni();

		try
		{
			// Creates CurrentUser\iniSect\sect if absent; only Options and section are mirrored
			// there.
			regini = Microsoft.Win32.Registry.CurrentUser
				.CreateSubKey(SimNetworksUnitUnit.iniSect)
				.CreateSubKey(this.sect);

			ini = net.project.CreateNetIniFileObject();

			// Setting InUse to 1 makes later ReadFromIni calls use this project file.
			ini.WriteInteger(sect, "InUse", 1);

			ini.WriteInteger(sect, "IntSel", IntSel);
			ini.WriteString(sect, "Zone", curZone);

			ini.WriteInteger(sect, "Options", Options.ToInt32());
			regini.SetValue("Options", Options.ToInt32());

			ini.WriteInteger(sect, "section", (int)section);
			regini.SetValue("section", (int)section);

			// write arterial streets
			for (i = 0; i <= SimReportwnFrmUnit.maxArt; i ++)
			{ 
				ini.WriteString(sect, "Arterial" + GrapHelpUnitUnit.dStr(i), arts[i]);
                // The first empty name is still written as a terminator before stopping; with no
                // empty name, all maxArt+1 entries are written.
                if (arts[i] == String.Empty)
                {
                    break;
                }
			}

			ini.Dispose();
			regini = null;
		}
		catch (System.Exception E)
		{
			// Any failure, including registry access, is raised again as a critical exception.
			CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(
				E.Message, "TReportInfo.WriteToIni", TExceptionLevel.elCritical, "Main");
		}
	}


}
}

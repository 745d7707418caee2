/*
 * Holds the settings of one SimTraffic report on top of the base report format: the optional
 * report number, an option set, the report section, a zone filter and a list of arterial names.
 * clear resets these to their defaults and fills the page header with placeholder templates.
 * ReadFromIni loads the values from the project's settings, or from the default settings when
 * asked to or when the project section is not marked in use. WriteToIni passes a snapshot of the
 * same fields to the user settings store, and any failure there is raised as an application error.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using System;
using SynchroStudioCore.Models.V12.Core;
using Constants = SynchroStudioCore.Common.Constants;

namespace SynchroStudioCore.SimTraffic
{
    public class SimTReportInfo : SynchroStudio.SimTraffic.Helpers.TReportFormat
    {
        public int IntSel;
        public SetOf<sReportOptionsEnum> Options;
        public eReportSection section;
        /// <summary>
        /// Sized maxArt + 1 so that indices 0 through maxArt are all valid; the first empty entry
        /// ends the list.
        /// </summary>
        public string[] arts = new string[Constants.SimConstants.maxArt + 1];
        public string curZone = string.Empty;
        public string[] fileNames = new string[Constants.SimConstants.maxFiles + 1];

        public SimTReportInfo()
        {
        }

        public SimTReportInfo(Models.V12.Core.CoreNetwork a_net, string a_sect)
            : base(a_net, a_sect)
        {
        }

        public override void clear()
        {
            base.clear();

            Options = default(SetOf<sReportOptionsEnum>);
            section = eReportSection.sctMove;
            IntSel = 0;           //Optional Report Num if specified
            curZone = "%any%";

            header[0] = "%report_title%";
            header[1] = string.Empty;
            header[2] = "%alternative%";
            header[3] = "%date%";
            header[4] = "%scenario_name% %description%";
            header[5] = "SimTraffic Report";
            header[6] = "%analyst%";
            header[7] = "Page %page%";

            // Clearing only the first slot is enough to empty the list, because readers stop at
            // the first empty name.
            arts[0] = string.Empty;
        }

        public override void ReadFromIni(bool defaults)
        {
            int m_nTemp;
            Models.Interfaces.ISimSettings inf = null;
            int c;
            base.ReadFromIni(defaults);
            if (defaults)
            {
                inf = net.CreateDefaultIniFileObject();
            }
            else
            {
                inf = net.project.CreateNetIniFileObject();
            }
            // When the project section is not marked in use, the project settings are released and
            // the defaults are read instead. Setting defaults to true leaves IntSel, the zone and
            // the arterials at their current values.
            if (inf.ReadInteger(sect, "InUse", 0) == 0)
            {
                ((IDisposable)inf).Dispose();
                defaults = true;
                inf = net.CreateDefaultIniFileObject();
            }
            if (!defaults)
            {
                IntSel = inf.ReadInteger(sect, "IntSel", 0);
                curZone = inf.ReadString(sect, "Zone", "%any%");
            }

            Options = default(SetOf<sReportOptionsEnum>);
            // The current option set, converted to its integer form, is the fallback when the
            // Options key is missing, and the stored integer is turned back into a set.
            m_nTemp = Options.ToInt32();
            m_nTemp = inf.ReadInteger(sect, "Options", m_nTemp);
            Options = SetOf<sReportOptionsEnum>.FromInt32(m_nTemp);
            // The section is stored as an integer; a missing key gives sctMove.
            section = (eReportSection)inf.ReadInteger(sect, "section", (int)eReportSection.sctMove);
            if (!defaults)
            {
                // Reads the keys named "Arterial" plus dStr(c) for c = 0 to maxArt and stops at
                // the first empty name. Slots after that point keep their previous values.
                for (c = 0; c <= Constants.SimConstants.maxArt; c++)
                {
                    arts[c] = inf.ReadString(sect, "Arterial" + GrapHelpUnitUnit.dStr(c), string.Empty);
                    if (arts[c] == string.Empty)
                    {
                        break;
                    }
                }
            }
            ((IDisposable)inf).Dispose();
        }

        public override void WriteToIni()
        {
            base.WriteToIni();
            try
            {
                // Writing is handed to the user settings store; maxArt goes with the array so the
                // store knows how many slots exist.
                SynchroDesktopSession.ProjectModel.UserSettings.WriteSimReportSettings(net, new Models.SimReportSettings
                {
                    sect = sect,
                    intSel = IntSel,
                    curZone = curZone,
                    options = Options,
                    section = section,
                    maxArt = Constants.SimConstants.maxArt,
                    arts = arts
                });


            }
            catch (Exception ex)
            {
                // Failures are reported through the common exception helper at error level, with
                // this class and method given as the source.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, $"{nameof(SimTReportInfo)}.{nameof(WriteToIni)}", TExceptionLevel.elError, "Main");
            }
        }
    }
}

/*
 * Holds the page header texts, font and map-scale choices used for printing, and stores them per
 * project. A new TPrintInfo starts from built-in defaults. ReadFromIni then overlays values from
 * the project's INI file when that file's section is marked in use, and otherwise from an IniFile
 * opened on SynNetworkSUnitUnit.INISect. WriteToIni writes the same keys to the project file,
 * marks the section in use, and mirrors each value under a current-user registry key. Reads and
 * writes share the section name held in sect.
 */
using System.Windows;
using AdditionalClasses;
using CommonEnumerations;
using CommonExceptionsUnit;
using SynchroStudio.Models.V12.Core;
using SynNetworkSUnit;

namespace SynPrintConUnit
{
    public class TPrintInfo
    {
        public int FixedScale;
        public string FontName = string.Empty;
        public int FontSize;
        public FontStyle FontStyle;
        public FontWeight FontWeight;
        public eMapScale mMapScale;
        public int mPageToShow;
        public int mPagesFitOn;
        public eMapScale mTimeSpaceMapScale;
        /// <summary>
        /// Eight header slots, indexed 0 to 7 by the read, write and copy loops.
        /// </summary>
        public string[] Header = new string[8];
        /// <summary>
        /// Section name used both in the INI files and as the registry subkey; ClearPrintInfo sets
        /// its default.
        /// </summary>
        internal string sect = string.Empty;

        public TPrintInfo()
        {
            ClearPrintInfo();
        }

        /// <summary>
        /// Copies the section, headers, font and both scale settings from print_info; FixedScale
        /// and mPageToShow keep their current values.
        /// </summary>
        public void Assign(TPrintInfo print_info)
        {
            sect = print_info.sect;
            Header[0] = print_info.Header[0];
            Header[1] = print_info.Header[1];
            Header[2] = print_info.Header[2];
            Header[3] = print_info.Header[3];
            Header[4] = print_info.Header[4];
            Header[5] = print_info.Header[5];
            Header[6] = print_info.Header[6];
            Header[7] = print_info.Header[7];
            FontName = print_info.FontName;
            FontSize = print_info.FontSize;
            FontStyle = print_info.FontStyle;
            FontWeight = print_info.FontWeight;
            mMapScale = print_info.mMapScale;
            mTimeSpaceMapScale = print_info.mTimeSpaceMapScale;
            mPagesFitOn = print_info.mPagesFitOn;
        }

        public void ReadFromIni(TBaseClass net)
        {
            int tempInt = 0;
            IniFile sl = null;
            IniFile mySl = null;
            IniFile p = null;
            int i = 0;
            mySl = new IniFile(SynNetworkSUnitUnit.INISect);
            p = ((TCNetwork)net).project.CreateNetIniFileObject();
            sl = p;
            // InUse is written as 1 only by WriteToIni; when it is absent or 0, every read below
            // uses mySl instead of the project file.
            if (p.ReadInteger(sect, "InUse", 0) == 0)
            {
                sl = mySl;
            }
            for (i = 0; i <= 7; i++)
            {
                // Each read passes the current field as its default, so a key missing from the
                // chosen source keeps the constructor's or an earlier value.
                Header[i] = sl.ReadString(sect, "Header" + GrapHelpUnit.GrapHelpUnitUnit.dStr(i), Header[i]);
            }
            FontName = sl.ReadString(sect, "FontName", FontName);
            FontSize = System.Convert.ToInt32(sl.ReadString(sect, "FontSize", FontSize.ToString()));
            // FontStyle is a bit set with 1 for bold and 2 for italic, so a stored 3 gives bold
            // italic. A missing key defaults to 0, giving normal weight and style even though
            // ClearPrintInfo sets bold.
            tempInt = System.Convert.ToInt32(sl.ReadString(sect, "FontStyle", tempInt.ToString()));
            byte FontStyle1 = System.Convert.ToByte(tempInt);
            if ((FontStyle1 & 1) != 0)
            {
                FontWeight = FontWeights.Bold;
            }
            else
            {
                FontWeight = FontWeights.Normal;
            }
            if ((FontStyle1 & 2) != 0)
            {
                FontStyle = FontStyles.Italic;
            }
            else
            {
                FontStyle = FontStyles.Normal;
            }
            // Each enum is stored as its number and cast back, with the current scale as the
            // default.
            tempInt = System.Convert.ToByte(mMapScale);
            tempInt = sl.ReadInteger(sect, "MapScale", tempInt);
            mMapScale = (eMapScale)tempInt;
            tempInt = System.Convert.ToByte(mTimeSpaceMapScale);
            tempInt = sl.ReadInteger(sect, "TSScale", tempInt);
            mTimeSpaceMapScale = (eMapScale)(tempInt);
            mPagesFitOn = sl.ReadInteger(sect, "TSPages", mPagesFitOn);
            mySl = null;
            p.Dispose();
        }

        public void WriteToIni(TBaseClass net)
        {
            int tempInt = 0;
            IniFile p = null;
            Microsoft.Win32.RegistryKey rk = null;
            int i = 0;
            try
            {
                rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnitUnit.INISect).CreateSubKey(sect);
                p = ((TCNetwork)net).project.CreateNetIniFileObject();
                // Erasing first drops keys that are no longer written; InUse=1 then makes the next
                // ReadFromIni use this project file.
                p.EraseSection(sect);
                p.WriteInteger(sect, "InUse", 1);
                for (i = 0; i <= 7; i++)
                {
                    p.WriteString(sect, "Header" + GrapHelpUnit.GrapHelpUnitUnit.dStr(i), Header[i]);
                    // Each value is also mirrored as a registry value under the current user's
                    // INISect\sect key.
                    rk.SetValue("Header" + GrapHelpUnit.GrapHelpUnitUnit.dStr(i), Header[i]);
                }
                p.WriteString(sect, "FontName", FontName);
                rk.SetValue("FontName", FontName);
                p.WriteInteger(sect, "FontSize", FontSize);
                rk.SetValue("FontSize", FontSize);
                // Packs weight and italic into the bit set ReadFromIni decodes; any other weight
                // or style is stored as 0.
                tempInt = 0;
                if (FontWeight == FontWeights.Bold)
                {
                    tempInt = tempInt | 1;
                }
                if (FontStyle == FontStyles.Italic)
                {
                    tempInt = tempInt | 2;
                }
                p.WriteInteger(sect, "FontStyle", tempInt);
                rk.SetValue("FontStyle", tempInt);
                tempInt = System.Convert.ToByte(mMapScale);
                p.WriteInteger(sect, "MapScale", tempInt);
                rk.SetValue("MapScale", tempInt);
                tempInt = System.Convert.ToByte(mTimeSpaceMapScale);
                p.WriteInteger(sect, "TSScale", tempInt);
                rk.SetValue("TSScale", tempInt);
                p.WriteInteger(sect, "TSPages", mPagesFitOn);
                rk.SetValue("TSPages", mPagesFitOn);
                p.Dispose();
            }
            catch (System.Exception e)
            {
                // A failure while writing to either store is reported as a critical exception in
                // the "Main" context.
                CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "TPrintInfo.WriteToIni", TExceptionLevel.elCritical, "Main");
            }
        }

        private void ClearPrintInfo()
        {
            // Defaults are the section name, eight header templates with %...% tokens, Arial 10
            // bold, fixed scales, and one page.
            sect = "Printing60";
            Header[0] = "%title%";
            Header[1] = string.Empty;
            Header[2] = "%view%";
            Header[3] = "%date%";
            Header[4] = "%scenario_name% %description% %alternative%";
            Header[5] = "%filename%";
            Header[6] = "%analyst%";
            Header[7] = string.Empty;
            FontName = "Arial";
            FontSize = 10;
            FontWeight = FontWeights.Bold;
            mMapScale = eMapScale.msFixed;
            mTimeSpaceMapScale = eMapScale.msFixed;
            mPagesFitOn = 1;
            mPageToShow = 1;
        }
    }
}

/*
 * Holds print page settings: eight header lines, font, map scales and page counts. They are stored
 * under the section named in sect in two places, the project's network settings object and a
 * registry key under the current user. ReadFromIni reads from the project settings when their
 * InUse flag is nonzero, and otherwise from a registry-backed ini. WriteToIni writes both stores
 * and sets InUse to 1. The constructor fills in defaults, and those also serve as fallbacks for
 * any key that is missing when reading.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

namespace SynchroStudio.Common.SupportClasses
{
    public class TPrintInfo
    {
        public int FixedScale;
        public string FontName = string.Empty;
        public int FontSize;
        public FontStyle FontStyle;
        public FontWeight FontWeight;
        public eMapScale mMapScale;
        public int mPagesFitOn;
        public int mPageToShow;
        public eMapScale mTimeSpaceMapScale;
        /// <summary>
        /// There are exactly eight header slots. Assign, ReadFromIni and WriteToIni all use indices
        /// 0 to 7.
        /// </summary>
        public string[] Header = new string[8];
        /// <summary>
        /// sect is used as the ini section name and also as the registry subkey name in WriteToIni.
        /// </summary>
        internal string sect = string.Empty;

        public TPrintInfo()
        {
            ClearPrintInfo();
        }

        /// <summary>
        /// Headers are copied element by element, so the two objects never share one array.
        /// FixedScale and mPageToShow are not copied.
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

        public void ReadFromIni(CoreNetwork net)
        {
            var localItem = 0;
            // CreateSubKey opens the key, or creates it if it is missing. The using block closes
            // it.
            using (RegistryKey config = Registry.CurrentUser.CreateSubKey(SIM_SYNCHRO_INI_FOLDER))
            {
                var ini = new RegistryIniFile(config);
                ISimSettings simIni = net.project.CreateNetIniFileObject();
                IIniFile nullini = simIni as IIniFile;

                // An InUse of 0 means settings were never saved to the project, so every value
                // below is read from the registry-backed ini instead.
                if (simIni.ReadInteger(sect, "InUse", 0) == 0)
                {
                    nullini = ini;
                }

                for (var I = 0; I <= 7; I++)
                {
                    // The current values are passed as defaults, so any missing key keeps what the
                    // constructor or an earlier load set.
                    Header[I] = nullini.ReadString(
                        sect,
                        "Header" + dStr(I),
                        Header[I]);
                }
                FontName = nullini.ReadString(sect, "FontName", FontName);
                // FontSize is read as text and converted. Non-numeric text throws FormatException.
                FontSize = Convert.ToInt32(nullini.ReadString(sect, "FontSize", FontSize.ToString()));
                // Bit 0x1 means bold and 0x2 means italic, so 3 is bold italic. localItem starts
                // at 0, so a missing key gives normal weight and style and overrides the bold
                // default. Convert.ToByte throws for values outside 0 to 255.
                localItem = Convert.ToInt32(nullini.ReadString(sect, "FontStyle", localItem.ToString()));
                var localconvert = Convert.ToByte(localItem);
                if ((localconvert & 0x1) != 0)
                {
                    FontWeight = FontWeights.Bold;
                }
                else
                {
                    FontWeight = FontWeights.Normal;
                }
                if ((localconvert & 0x2) != 0)
                {
                    FontStyle = FontStyles.Italic;
                }
                else
                {
                    FontStyle = FontStyles.Normal;
                }

                // The current enum value, narrowed to a byte, is the default. The integer read
                // back is cast to eMapScale without a range check.
                localItem = Convert.ToByte(mMapScale);
                localItem = nullini.ReadInteger(sect, "MapScale", localItem);
                mMapScale = (eMapScale)localItem;

                localItem = Convert.ToByte(mTimeSpaceMapScale);
                localItem = nullini.ReadInteger(sect, "TSScale", localItem);
                mTimeSpaceMapScale = (eMapScale)localItem;
                mPagesFitOn = nullini.ReadInteger(sect, "TSPages", mPagesFitOn);
                simIni.Dispose();
            }
        }

        public void WriteToIni(CoreNetwork net)
        {
            try
            {
                var localitem = 0;
                // With the null-conditional calls, a null key makes every registry write below a
                // no-op while the project settings are still written.
                RegistryKey localset = Registry.CurrentUser.CreateSubKey(SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(sect);
                try
                {
                    ISimSettings ini = net.project.CreateNetIniFileObject();
                    // The old section is erased first so no stale keys survive. Setting InUse to 1
                    // makes later ReadFromIni calls prefer the project store.
                    ini.EraseSection(sect);
                    ini.WriteInteger(sect, "InUse", 1);

                    for (var I = 0; I <= 7; I++)
                    {
                        ini.WriteString(sect, "Header" + dStr(I), Header[I]);
                        localset?.SetValue("Header" + dStr(I), Header[I]);
                    }
                    ini.WriteString(sect, "FontName", FontName);
                    localset?.SetValue("FontName", FontName);
                    ini.WriteInteger(sect, "FontSize", FontSize);
                    localset?.SetValue("FontSize", FontSize);
                    // This is the reverse of the packing in ReadFromIni: bold plus italic gives 3.
                    // Any weight other than Bold, such as SemiBold, counts as not bold.
                    localitem = 0;
                    if (FontWeight == FontWeights.Bold)
                        localitem |= 0x1;
                    if (FontStyle == FontStyles.Italic)
                        localitem |= 0x2;

                    ini.WriteInteger(sect, "FontStyle", localitem);
                    localset?.SetValue("FontStyle", localitem);
                    // Convert.ToByte throws if the enum value is above 255.
                    localitem = Convert.ToByte(mMapScale);
                    ini.WriteInteger(sect, "MapScale", localitem);
                    localset?.SetValue("MapScale", localitem);
                    localitem = Convert.ToByte(mTimeSpaceMapScale);
                    ini.WriteInteger(sect, "TSScale", localitem);
                    localset?.SetValue("TSScale", localitem);
                    ini.WriteInteger(sect, "TSPages", mPagesFitOn);
                    localset?.SetValue("TSPages", mPagesFitOn);
                    ini.Dispose();
                }
                finally
                {
                    // The registry key is closed even when a write to the project settings throws.
                    localset?.Dispose();
                }
            }
            catch (Exception e)
            {
                // Every failure in either store is reported at critical level under this method's
                // name.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "TPrintInfo.WriteToIni", TExceptionLevel.elCritical, "Main");
            }
        }

        private void ClearPrintInfo()
        {
            // These defaults also act as the fallbacks that ReadFromIni uses for missing keys.
            // mPageToShow is set only here.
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

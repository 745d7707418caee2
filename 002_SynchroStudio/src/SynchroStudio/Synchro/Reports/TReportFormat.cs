using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudio.Synchro;

// The format of a Synchro report (declared nowhere in the first commit; written from TReportImage, TSReportImage and
// the report setup window): header and footer lines with their macros, first page number, display, shading and line
// options, shade colors and the two fonts (body, titles). Settings are kept in the network's settings under the
// section `sect`, or, when the network has none, under the same section in the user's registry (as TPrintInfo does).
public class TReportFormat
{
    public string[] header = new string[8];
    public int page;
    public eReportDisplay Display;
    public SetOf<TGraphOptionsEnum> graphOptions;
    public Color[] shadeColors = new Color[2];
    public string[] FontNames = new string[2];
    public int[] FontSizes = new int[2];
    public FontStyle[] FontStyles = new FontStyle[2];
    public FontWeight[] FontWeights = new FontWeight[2];
    public FontStretch[] FontStretches = new FontStretch[2];
    public BaseClass net;
    public string sect = string.Empty;

    public TReportFormat()
    {
        clear();
    }

    public TReportFormat(BaseClass a_net, string a_sect)
    {
        net = a_net;
        sect = a_sect;
        clear();
    }

    public virtual void clear()
    {
        header[0] = "%report_title%";
        header[1] = "%short_filename%";
        header[2] = "%report_title2%";
        header[3] = "%date%";
        header[4] = "%scenario_name% %description% %data_date% %data_time% %alternative%";
        header[5] = "Synchro Report";
        header[6] = "%analyst%";
        header[7] = "Page %page%";
        page = 1;
        Display = eReportDisplay.rptColor;
        graphOptions = default(SetOf<TGraphOptionsEnum>);
        graphOptions.Include(TGraphOptionsEnum.goShading, TGraphOptionsEnum.goHLines);
        shadeColors[0] = ColorExtensions.IntToColor(CommonConstants.GRID_HEADER_COLOR);
        shadeColors[1] = ColorExtensions.IntToColor(CommonConstants.GRID_EVEN_ROW_COLOR);
        for (int i = 0; i <= 1; i++)
        {
            FontNames[i] = "Arial";
            FontStyles[i] = System.Windows.FontStyles.Normal;
            FontStretches[i] = System.Windows.FontStretches.Normal;
        }
        FontSizes[0] = 9;
        FontWeights[0] = System.Windows.FontWeights.Normal;
        FontSizes[1] = 12;
        FontWeights[1] = System.Windows.FontWeights.Bold;
    }

    // the network's settings when they hold this section ("InUse"), else the registry's
    protected IIniFile OpenSettings(bool defaults, out IDisposable owner)
    {
        owner = null;
        if (!defaults && (net as CoreNetwork)?.project is ICoreProject project)
        {
            ISimSettings settings = project.CreateNetIniFileObject();
            if (settings is IIniFile ini && settings.ReadInteger(sect, "InUse", 0) != 0)
            {
                owner = settings;
                return ini;
            }
            settings.Dispose();
        }
        RegistryKey key = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER);
        owner = key;
        return new RegistryIniFile(key);
    }

    public virtual void ReadFromIni(bool defaults)
    {
        IIniFile ini = OpenSettings(defaults, out IDisposable owner);
        try
        {
            for (int i = 0; i <= 7; i++)
                header[i] = ini.ReadString(sect, "Header" + GrapHelpUnitUnit.dStr(i), header[i]);
            page = ini.ReadInteger(sect, "Page1", page);
            Display = (eReportDisplay)ini.ReadInteger(sect, "Display", (int)Display);
            graphOptions = SetOf<TGraphOptionsEnum>.FromInt32(ini.ReadInteger(sect, "Graph", graphOptions.ToInt32()));
            for (int i = 0; i <= 1; i++)
            {
                FontNames[i] = ini.ReadString(sect, "FontName" + GrapHelpUnitUnit.dStr(i), FontNames[i]);
                FontSizes[i] = ini.ReadInteger(sect, "FontSize" + GrapHelpUnitUnit.dStr(i), FontSizes[i]);
                int style = ini.ReadInteger(sect, "FontStyle" + GrapHelpUnitUnit.dStr(i),
                    (FontWeights[i] == System.Windows.FontWeights.Bold ? 1 : 0) | (FontStyles[i] == System.Windows.FontStyles.Italic ? 2 : 0));
                FontWeights[i] = (style & 1) != 0 ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                FontStyles[i] = (style & 2) != 0 ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
            }
        }
        finally
        {
            owner?.Dispose();
        }
    }

    public virtual void WriteToIni()
    {
        IIniFile ini = OpenSettings(true, out IDisposable owner);
        try
        {
            for (int i = 0; i <= 7; i++)
                ini.WriteString(sect, "Header" + GrapHelpUnitUnit.dStr(i), header[i]);
            ini.WriteInteger(sect, "Page1", page);
            ini.WriteInteger(sect, "Display", (int)Display);
            ini.WriteInteger(sect, "Graph", graphOptions.ToInt32());
            for (int i = 0; i <= 1; i++)
            {
                ini.WriteString(sect, "FontName" + GrapHelpUnitUnit.dStr(i), FontNames[i]);
                ini.WriteInteger(sect, "FontSize" + GrapHelpUnitUnit.dStr(i), FontSizes[i]);
                ini.WriteInteger(sect, "FontStyle" + GrapHelpUnitUnit.dStr(i),
                    (FontWeights[i] == System.Windows.FontWeights.Bold ? 1 : 0) | (FontStyles[i] == System.Windows.FontStyles.Italic ? 2 : 0));
            }
        }
        finally
        {
            owner?.Dispose();
        }
    }
}

/*
 * Holds report layout settings for one settings section: eight header templates with %name%
 * tokens, the first page number, display mode, graph options, two shading colours and two font
 * setups. As TReportImage uses them, index 0 is the body font and index 1 the title font.
 * ReadFromIni fills these values from the project's network settings or the defaults, and
 * WriteToIni saves them back. Both methods go through net, so only the constructor that takes a
 * network and section gives a usable instance; it also applies clear().
 */
using System;
using System.Windows;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.Constants;
using System.Windows.Media;
using FontStyle = System.Windows.FontStyle;

namespace SynchroStudio.SimTraffic.Helpers;

public class TReportFormat
{
	/// <summary>
	/// Templates for eight header and footer positions; the %name% tokens are stored here as plain
	/// text.
	/// </summary>
	public string[] header = new string[8];

	public int page1;

	public eReportDisplay Display;

	public SetOf<sGraphOptionsEnum> graphOptions;

	/// <summary>
	/// Index 0 shades heading rows and index 1 shades alternate body rows in TReportImage.
	/// </summary>
	public Color[] shadeColors = new Color[2];

	public string[] FontNames = new string[2];

	public int[] FontSizes = new int[2];

	public FontStretch[] FontStretches { get; private set; } = new FontStretch[2];

	public FontStyle[] FontStyle = new FontStyle[2];

	public FontWeight[] FontWeights = new FontWeight[2];

	public CoreNetwork net;

	public string sect = string.Empty;

	public TReportFormat()
	{
	}

	public TReportFormat(CoreNetwork a_net, string a_sect)
	{
		clear();
		net = a_net;
		sect = a_sect;
	}

	/// <summary>
	/// Restores the built-in values. ReadFromIni calls this first, so any missing key falls back to
	/// them.
	/// </summary>
	public virtual void clear()
	{
		header[0] = "%report_title%";
		header[1] = string.Empty;
		header[2] = "%report_title2%";
		header[3] = "%date%";
		header[4] = "%scenario_name% %description% %data_date% %data_time% %alternative%";
		header[5] = SimNetworksModel.AppTitle + " Report";
		header[6] = "%analyst%";
		header[7] = "Page %page%";
		page1 = 1;
		Display = eReportDisplay.rptColor;
		graphOptions = default(SetOf<sGraphOptionsEnum>);
		graphOptions.Add(sGraphOptionsEnum.goShading);
		graphOptions.Add(sGraphOptionsEnum.goHLines);
		shadeColors[0] = CommonConstants.GRID_HEADER_COLOR.IntToColor();
		shadeColors[1] = CommonConstants.GRID_EVEN_ROW_COLOR.IntToColor();
		FontNames[0] = "Arial";
		FontSizes[0] = 10;
		FontStyle[0] = new FontStyle();
		FontWeights[0] = new FontWeight();
		FontStretches[0] = System.Windows.FontStretches.Condensed;
		FontNames[1] = "Arial";
		FontSizes[1] = 12;
		FontStyle[1] = new FontStyle();
		FontWeights[1] = new FontWeight();
		FontStretches[1] = System.Windows.FontStretches.Normal;
	}

	public virtual void ReadFromIni(bool defaults)
	{
		int num = 0;
		clear();
		// When defaults is true, the default settings object is read instead of the project's.
		SynchroStudioCore.Models.Interfaces.ISimSettings simSettings = ((!defaults) ? net.project.CreateNetIniFileObject() : net.CreateDefaultIniFileObject());
		// A section whose InUse flag is 0 or missing is ignored, and the default settings are read
		// instead.
		if (simSettings.ReadInteger(sect, "InUse", 0) == 0)
		{
			simSettings.Dispose();
			simSettings = net.CreateDefaultIniFileObject();
		}
		for (int i = 0; i <= 7; i++)
		{
			header[i] = simSettings.ReadString(sect, "Headers" + GrapHelpUnitUnit.dStr(i), header[i]);
		}
		page1 = simSettings.ReadInteger(sect, "Page1", page1);
		Display = (eReportDisplay)simSettings.ReadInteger(sect, "Display", (int)Display);
		// Graph options are stored as one integer bit set.
		graphOptions = SetOf<sGraphOptionsEnum>.FromInt32(simSettings.ReadInteger(sect, "Lines", graphOptions.ToInt32()));
		for (int j = 0; j <= 1; j++)
		{
			shadeColors[j] = simSettings.ReadInteger(sect, "Colors" + GrapHelpUnitUnit.dStr(j), shadeColors[j].ColorToInt()).IntToColor();
			FontNames[j] = simSettings.ReadString(sect, "FontName" + GrapHelpUnitUnit.dStr(j), FontNames[j]);
			FontSizes[j] = simSettings.ReadInteger(sect, "FontSize" + GrapHelpUnitUnit.dStr(j), FontSizes[j]);
			// Stretch is stored as its OpenType width number.
			FontStretches[j] = FontStretch.FromOpenTypeStretch(simSettings.ReadInteger(sect, "FontStretch" + GrapHelpUnitUnit.dStr(j), FontStretches[j].ToOpenTypeStretch()));
			// num is not reset for each index, so a missing FontStyle1 key takes the value read
			// for FontStyle0.
			num = simSettings.ReadInteger(sect, "FontStyle" + GrapHelpUnitUnit.dStr(j), num);
			// Convert.ToByte throws for stored values outside 0 to 255.
			var num2 = Convert.ToByte(num);
			// Bit 1 means bold and bit 2 means italic; for example, 3 gives bold italic and 0
			// gives normal upright.
			if ((num2 & 1) != 0)
			{
				FontWeights[j] = System.Windows.FontWeights.Bold;
			}
			else
			{
				FontWeights[j] = System.Windows.FontWeights.Normal;
			}

			if ((num2 & 2) != 0)
			{
				FontStyle[j] = FontStyles.Italic;
			}
			else
			{
				FontStyle[j] = FontStyles.Normal;
			}
		}
		simSettings.Dispose();
	}

	public virtual void WriteToIni()
	{
		try
		{
			SynchroStudioCore.Models.Interfaces.ISimSettings simSettings = net.project.CreateNetIniFileObject();
			// Erasing first drops any keys not rewritten below, and InUse 1 marks the section so
			// that ReadFromIni accepts it.
			simSettings.EraseSection(sect);
			simSettings.WriteInteger(sect, "InUse", 1);
			for (int i = 0; i <= 7; i++)
			{
				simSettings.WriteString(sect, "Headers" + GrapHelpUnitUnit.dStr(i), header[i]);
			}
			simSettings.WriteInteger(sect, "Page1", page1);
			simSettings.WriteInteger(sect, "Display", (int)Display);
			simSettings.WriteInteger(sect, "Lines", graphOptions.ToInt32());
			for (int j = 0; j <= 1; j++)
			{
				simSettings.WriteInteger(sect, "Colors" + GrapHelpUnitUnit.dStr(j), shadeColors[j].ColorToInt());
				simSettings.WriteString(sect, "FontName" + GrapHelpUnitUnit.dStr(j), FontNames[j]);
				simSettings.WriteInteger(sect, "FontSize" + GrapHelpUnitUnit.dStr(j), FontSizes[j]);
				simSettings.WriteInteger(sect, "FontStretch" + GrapHelpUnitUnit.dStr(j), FontStretches[j].ToOpenTypeStretch());
				// Packs weight and style into the same bits that ReadFromIni decodes; any other
				// weight or style is saved as 0.
				int num = 0;
				if (FontWeights[j] == System.Windows.FontWeights.Bold)
				{
					num |= 1;
				}
				if (FontStyle[j] == FontStyles.Italic)
				{
					num |= 2;
				}
				simSettings.WriteInteger(sect, "FontStyle" + GrapHelpUnitUnit.dStr(j), num);
			}
			simSettings.Dispose();
		}
		catch (Exception ex)
		{
			// Failures go to the application's exception handler at critical level instead of
			// being thrown to the caller.
			CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TReportFormat.WriteToIni", TExceptionLevel.elCritical, "Main");
		}
	}
}

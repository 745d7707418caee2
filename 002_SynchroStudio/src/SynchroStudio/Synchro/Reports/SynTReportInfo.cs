using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro;

// The settings of a SynTReportWriter run (declared nowhere in the first commit; written from its callers: the report
// setup window, the node pop-up reports, the map's trip reports and the ExportReports automation action, after the
// older TReportInfo of SynReportUnit): which reports, for which node/approach, the options of the intersection and
// MOE reports, the arterials, the scenarios to compare, and the zone.
public class SynTReportInfo : TReportFormat
{
    public SetOf<TReportType> FReportTypeSet;
    public int FReportNodeId;
    public int FReportApproachId;
    public SetOf<TReportOptionsEnum>[] FIntReportOptions = new SetOf<TReportOptionsEnum>[7];
    public SetOf<TMOEReportOptionsEnum>[] FMOEReportOptions = new SetOf<TMOEReportOptionsEnum>[29];
    public SetOf<TMOEReportDetailEnum>[] FMOEReportDetail = new SetOf<TMOEReportDetailEnum>[29];
    public string[,] FArterials = new string[29, CommonConstants.MAX_ARTERIAL + 1];
    public Guid[] FReportScenarios = new Guid[CommonConstants.MAX_FILES + 1];
    public string FCurZone = string.Empty;

    public SynTReportInfo()
    {
    }

    public SynTReportInfo(BaseClass a_net, string a_sect) : base(a_net, a_sect)
    {
    }

    public static SetOf<TReportType> GetReportTypeSetAsInt(long value)
    {
        var result = default(SetOf<TReportType>);
        foreach (TReportType rt in Enum.GetValues(typeof(TReportType)))
            if ((value & (1L << (int)rt)) != 0)
                result.Include(rt);
        return result;
    }

    public static long SetReportTypeSetAsInt(SetOf<TReportType> reportSet)
    {
        long result = 0L;
        foreach (TReportType rt in Enum.GetValues(typeof(TReportType)))
            if (reportSet.Contains(rt))
                result |= 1L << (int)rt;
        return result;
    }

    public override void clear()
    {
        base.clear();
        FReportTypeSet = default(SetOf<TReportType>);
        FReportTypeSet.Include(TReportType.rptInt1);
        for (int i = 0; i <= 6; i++)
            FIntReportOptions[i] = default(SetOf<TReportOptionsEnum>);
        FIntReportOptions[0].Include(TReportOptionsEnum.irVolumeInputs, TReportOptionsEnum.irVolumeOutputs, TReportOptionsEnum.irLaneInputs,
            TReportOptionsEnum.irLaneOutputs, TReportOptionsEnum.irLOS, TReportOptionsEnum.irTimingInputs, TReportOptionsEnum.irVCDelay,
            TReportOptionsEnum.irActuatedInputs, TReportOptionsEnum.irSimulation, TReportOptionsEnum.irDetectors, TReportOptionsEnum.irSkipUnused);
        FIntReportOptions[1].Include(TReportOptionsEnum.irLaneInputs, TReportOptionsEnum.irLaneOutputs);
        FIntReportOptions[2].Include(TReportOptionsEnum.irVolumeInputs, TReportOptionsEnum.irVolumeOutputs);
        FIntReportOptions[3].Include(TReportOptionsEnum.irTimingInputs, TReportOptionsEnum.irVCDelay);
        FIntReportOptions[4].Include(TReportOptionsEnum.irActuatedInputs, TReportOptionsEnum.irActuatedGreens);
        FIntReportOptions[5].Include(TReportOptionsEnum.irQueues, TReportOptionsEnum.irSkipUnused);
        FIntReportOptions[6].Include(TReportOptionsEnum.irSimulation, TReportOptionsEnum.irDetectors, TReportOptionsEnum.irSkipUnused);
        for (int i = 0; i <= 28; i++)
        {
            FMOEReportOptions[i] = default(SetOf<TMOEReportOptionsEnum>);
            FMOEReportDetail[i] = default(SetOf<TMOEReportDetailEnum>);
            for (int j = 0; j <= CommonConstants.MAX_ARTERIAL; j++)
                FArterials[i, j] = string.Empty;
        }
        for (int i = (int)TReportType.rptNet1; i <= (int)TReportType.rptFile2; i++)
        {
            FMOEReportOptions[i].Include(TMOEReportOptionsEnum.mtTotalDelays, TMOEReportOptionsEnum.mrStops, TMOEReportOptionsEnum.mrAvgSpeed,
                TMOEReportOptionsEnum.mrFuelConsumption, TMOEReportOptionsEnum.mrUnservedVehicles, TMOEReportOptionsEnum.mrYellowCutoff);
            FMOEReportDetail[i].Include(TMOEReportDetailEnum.rdArterial, TMOEReportDetailEnum.rdNetwork);
        }
        // the detailed reports add the per-vehicle values and the approach and intersection levels
        foreach (int i in new[] { (int)TReportType.rptNet2, (int)TReportType.rptFile2 })
        {
            FMOEReportOptions[i].Include(TMOEReportOptionsEnum.mrControlDelay, TMOEReportOptionsEnum.mrBlockDelay,
                TMOEReportOptionsEnum.mrTotalDelaysVehicle, TMOEReportOptionsEnum.mrStopsVehicle, TMOEReportOptionsEnum.mrEmissions);
            FMOEReportDetail[i].Include(TMOEReportDetailEnum.rdApproach, TMOEReportDetailEnum.rdIntersection);
        }
        for (int j = 0; j <= CommonConstants.MAX_FILES; j++)
            FReportScenarios[j] = Guid.Empty;
        FReportNodeId = 0;
        FReportApproachId = 0;
        FCurZone = "%any%";
    }

    public override void ReadFromIni(bool defaults)
    {
        clear();
        base.ReadFromIni(defaults);
        var ini = OpenSettings(defaults, out IDisposable owner);
        try
        {
            long reports;
            if (!long.TryParse(ini.ReadString(sect, "Reports", SetReportTypeSetAsInt(FReportTypeSet).ToString()), out reports))
                reports = 0L;
            FReportTypeSet = GetReportTypeSetAsInt(reports);
            for (int i = 0; i <= 6; i++)
                FIntReportOptions[i] = SetOf<TReportOptionsEnum>.FromInt32(ini.ReadInteger(sect, "Int" + GrapHelpUnitUnit.dStr(i), FIntReportOptions[i].ToInt32()));
            for (int i = (int)TReportType.rptArt; i <= 28; i++)
            {
                if (i > (int)TReportType.rptArt)
                {
                    FMOEReportOptions[i] = SetOf<TMOEReportOptionsEnum>.FromInt32(ini.ReadInteger(sect, "MOE" + GrapHelpUnitUnit.dStr(i), FMOEReportOptions[i].ToInt32()));
                    FMOEReportDetail[i] = SetOf<TMOEReportDetailEnum>.FromInt32(ini.ReadInteger(sect, "Detail2" + GrapHelpUnitUnit.dStr(i), FMOEReportDetail[i].ToInt32()));
                }
                if (defaults)
                    continue;
                for (int j = 0; j <= CommonConstants.MAX_ARTERIAL; j++)
                {
                    FArterials[i, j] = ini.ReadString(sect, "Arterial" + GrapHelpUnitUnit.dStr(i) + "a" + GrapHelpUnitUnit.dStr(j), string.Empty);
                    if (FArterials[i, j] == string.Empty)
                        break;
                }
            }
            FCurZone = ini.ReadString(sect, "Zone", FCurZone);
        }
        finally
        {
            owner?.Dispose();
        }
    }

    public override void WriteToIni()
    {
        base.WriteToIni();
        var ini = OpenSettings(true, out IDisposable owner);
        try
        {
            ini.WriteString(sect, "Reports", SetReportTypeSetAsInt(FReportTypeSet).ToString());
            for (int i = 0; i <= 6; i++)
                ini.WriteInteger(sect, "Int" + GrapHelpUnitUnit.dStr(i), FIntReportOptions[i].ToInt32());
            for (int i = (int)TReportType.rptArt; i <= 28; i++)
            {
                if (i > (int)TReportType.rptArt)
                {
                    ini.WriteInteger(sect, "MOE" + GrapHelpUnitUnit.dStr(i), FMOEReportOptions[i].ToInt32());
                    ini.WriteInteger(sect, "Detail2" + GrapHelpUnitUnit.dStr(i), FMOEReportDetail[i].ToInt32());
                }
                for (int j = 0; j <= CommonConstants.MAX_ARTERIAL; j++)
                {
                    ini.WriteString(sect, "Arterial" + GrapHelpUnitUnit.dStr(i) + "a" + GrapHelpUnitUnit.dStr(j), FArterials[i, j]);
                    if (FArterials[i, j] == string.Empty)
                        break;
                }
            }
            ini.WriteString(sect, "Zone", FCurZone);
        }
        finally
        {
            owner?.Dispose();
        }
    }
}

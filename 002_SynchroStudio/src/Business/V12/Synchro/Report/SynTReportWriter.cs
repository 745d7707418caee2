using System;
using System.Collections.Generic;
using System.Windows.Media;
using IEnumeratorIntclass;
using SynchroStudio.Service.Interface;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using static SynchroStudioCore.Common.SupportClasses.BooleanClass;
using static SynchroStudioCore.Common.SupportClasses.DoubleClass;
using static SynchroStudioCore.Common.SupportClasses.GlobalRoutines;
using static SynchroStudioCore.Common.SupportClasses.IntegerClass;
using static SynchroStudioCore.Common.SupportClasses.VerboseLogger;
using Color = System.Windows.Media.Color;
using TPhaseStates = SynchroStudioCore.Common.SupportClasses.TPhaseStates;

namespace SynchroStudio.Synchro;

public partial class SynTReportWriter : ISynReportWriter, IDisposable
{
    #region ISynReportWriter Region

    private void DoSetupMOERows(TReportType rpt, TMOELevel lvl)
    {
        var rpts = default(SetOf<TMOEReportOptionsEnum>);
        rpts = FReportInfo.FMOEReportOptions[(int)rpt];
        FReportImage.clear();
        FReportImage.NoColumnHeader();
        FReportImage.StartNewSection();
        switch (lvl)
        {
            case TMOELevel.mlNetwork:
                FReportImage.AddCurRowFormat(TLineFormat.lfSec);
                FReportImage.AddRowString(string.Empty);
                FReportImage.AddRowString("Number of Intersections");
                FReportImage.AddRowString("Most Popular Cycle (s)");
                FReportImage.AddRowString("Alternative");
                FReportImage.AddRowString("Timing Plan ID");
                FReportImage.AddRowString("Data Time");
                break;
            case TMOELevel.mlArterial:
                FReportImage.AddCurRowFormat(TLineFormat.lfSec);
                FReportImage.AddRowString(string.Empty);
                break;
            case TMOELevel.mlInt:
                FReportImage.AddRowString("Number of Intersections");
                break;
            case TMOELevel.mlMvt:
                FReportImage.AddCurRowFormat(TLineFormat.lfSec);
                FReportImage.AddRowString("Lane Group");
                FReportImage.AddRowString("Future Volume (vph)");
                break;
            case TMOELevel.mlSide:
                FReportImage.AddCurRowFormat(TLineFormat.lfSec);
                FReportImage.AddRowString("Direction");
                FReportImage.AddRowString("Future Volume (vph)");
                break;
            case TMOELevel.mlApproach:
                FReportImage.AddCurRowFormat(TLineFormat.lfSec);
                FReportImage.AddRowString("Direction");
                break;
        }

        if (rpts.Contains(TMOEReportOptionsEnum.msControlDelay))
            FReportImage.AddRowString("Control Delay / Veh (s/v)");
        if (rpts.Contains(TMOEReportOptionsEnum.msQueueDelay))
            FReportImage.AddRowString("Queue Delay / Veh (s/v)");
        if (rpts.Contains(TMOEReportOptionsEnum.msTotalDelay))
            FReportImage.AddRowString("Total Delay / Veh (s/v)");
        if (rpts.Contains(TMOEReportOptionsEnum.msTotalDelay2))
            FReportImage.AddRowString("Total Delay (hr)");
        if (rpts.Contains(TMOEReportOptionsEnum.msStopsDelay))
            FReportImage.AddRowString("Stops / Veh");
        if (rpts.Contains(TMOEReportOptionsEnum.msStopsDelay2))
            FReportImage.AddRowString("Stops  (#)");
        if (rpts.Contains(TMOEReportOptionsEnum.msTravel))
        {
            if (FReportWriterNet.mIsMetric == false)
            {
                FReportImage.AddRowString("Average Speed (mph)");
                FReportImage.AddRowString("Total Travel Time (hr)");
                FReportImage.AddRowString("Distance Traveled (mi)");
            }
            else
            {
                FReportImage.AddRowString("Average Speed (km/hr");
                FReportImage.AddRowString("Total Travel Time (hr)");
                FReportImage.AddRowString("Distance Traveled (km)");
            }
        }

        if (rpts.Contains(TMOEReportOptionsEnum.msFuel))
        {
            if (FReportWriterNet.mIsMetric == false)
            {
                FReportImage.AddRowString("Fuel Consumed (gal)");
                FReportImage.AddRowString("Fuel Economy (mpg)");
            }
            else
            {
                FReportImage.AddRowString("Fuel Consumed (l)");
                FReportImage.AddRowString("Fuel Economy (km/l)");
            }
        }

        if (rpts.Contains(TMOEReportOptionsEnum.msEmissions))
        {
            FReportImage.AddRowString("CO Emissions (kg)");
            FReportImage.AddRowString("NOx Emissions (kg)");
            FReportImage.AddRowString("VOC Emissions (kg)");
        }

        if (rpts.Contains(TMOEReportOptionsEnum.msUnserved))
        {
            FReportImage.AddRowString("Unserved Vehicles (#)");
        }

        if (lvl == TMOELevel.mlMvt)
        {
            if (rpts.Contains(TMOEReportOptionsEnum.msDziUsed))
                FReportImage.AddRowString("Vehs dilemma zone (#)");
        }
        else
        {
            if (rpts.Contains(TMOEReportOptionsEnum.msDziUsed))
                FReportImage.AddRowString("Vehicles in dilemma zone (#)");
        }

        if (lvl >= TMOELevel.mlApproach)
        {
            FReportImage.AddRowString("Performance Index");
        }

        FReportImage.SetSectionBottom();
        FReportImage.FinishFirstColumn();
    }

    #endregion

    #region Constructor

    public SynTReportWriter(ref SynTReportInfo a_reportInfo, SynNetwork a_net)
    {
        TReportType rt = default(TReportType);
        int i = 0;
        int j = 0;
        FReportWriterNet = a_net;
        FPrintContext = null;
        FReportImage = new TSReportImage(FReportWriterNet);
        for (i = 0; i <= CommonConstants.MAX_FILES; i++)
        {
            FNetMOEs[i] = null;
            FStatTracker[i] = null;
            for (j = 0; j <= CommonConstants.MAX_ARTERIAL; j++)
            {
                for (rt = TReportType.rtValSum; rt <= TReportType.rtValSum2; rt++)
                {
                    FArtMOEs[(int)rt, j, i] = null;
                }
            }
        }

        FReportInfo = a_reportInfo;
        FStatsAvail = false;
        DoCalcs();
    }

    #endregion

    #region IDisposable

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                TReportType rt = default(TReportType);
                int i = 0;
                int j = 0;
                FPrintContext = null;
                FReportImage = null;
                for (i = 0; i <= CommonConstants.MAX_FILES; i++)
                {
                    FNetMOEs[i] = null;
                    FStatTracker[i] = null;
                    for (j = 0; j <= CommonConstants.MAX_ARTERIAL; j++)
                    {
                        for (rt = TReportType.rtValSum; rt <= TReportType.rtValSum2; rt++)
                        {
                            FArtMOEs[(int)rt, j, i] = null;
                        }
                    }
                }

                FBmpIcon = null;
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Synchro Signal Report Methods

    public int DoCurOutputPage()
    {
        return FPrintContext.mCurOutputPage;
    }

    #endregion
}

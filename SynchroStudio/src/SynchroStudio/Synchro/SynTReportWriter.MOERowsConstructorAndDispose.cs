/*
 * Builds the label column of a measures-of-effectiveness report section, sets up the report
 * writer, and drops its references on disposal. DoSetupMOERows clears the shared FReportImage and
 * writes header rows that depend on the level. It then adds one group of labels for each MOE
 * option enabled for the report type, choosing imperial or metric units from the network's metric
 * flag, and closes the first column. The constructor stores the network and report info, creates
 * the report image and nulls the per-file and per-arterial MOE slots before calling DoCalcs.
 * Dispose nulls the same slots a single time, guarded by disposedValue.
 */
using SynReportUnit;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using Color = System.Windows.Media.Color;

namespace SynchroStudio.Synchro;

public partial class SynTReportWriter : ISynReportWriter, IDisposable
{
    #region ISynReportWriter Region

    /// <summary>
    /// Empties the report image first, so any earlier section content is lost. Label rows are then
    /// appended top to bottom in the order of the calls below.
    /// </summary>
    private void DoSetupMOERows(TReportType rpt, TMOELevel lvl)
    {
        var rpts = default(SetOf<TMOEReportOptionsEnum>);
        // The option set is indexed by the report type's integer value, so rpt must lie within the
        // bounds of FMOEReportOptions. The default assigned above is overwritten at once.
        rpts = FReportInfo.FMOEReportOptions[(int)rpt];
        FReportImage.clear();
        FReportImage.NoColumnHeader();
        FReportImage.StartNewSection();
        switch (lvl)
        {
            // The network level adds a blank row and then five identifying rows before any MOE
            // label.
            case TMOELevel.mlNetwork:
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection1);
                FReportImage.AddRowString(string.Empty);
                FReportImage.AddRowString("Number of Intersections");
                FReportImage.AddRowString("Most Popular Cycle (s)");
                FReportImage.AddRowString("Alternative");
                FReportImage.AddRowString("Timing Plan ID");
                FReportImage.AddRowString("Data Time");
                break;
            case TMOELevel.mlArt:
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection1);
                FReportImage.AddRowString(string.Empty);
                break;
            // Unlike the other levels, mlFilesNet sets no section row format before its first
            // label.
            case TMOELevel.mlFilesNet:
                FReportImage.AddRowString("Number of Intersections");
                break;
            case TMOELevel.mlLG:
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection1);
                FReportImage.AddRowString("Lane Group");
                FReportImage.AddRowString("Future Volume (vph)");
                break;
            case TMOELevel.mlApp:
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection1);
                FReportImage.AddRowString("Direction");
                FReportImage.AddRowString("Future Volume (vph)");
                break;
            case TMOELevel.mlFilesArt:
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection1);
                FReportImage.AddRowString("Direction");
                break;
        }

        if (rpts.Contains(TMOEReportOptionsEnum.mrControlDelay))
            FReportImage.AddRowString("Control Delay / Veh (s/v)");
        if (rpts.Contains(TMOEReportOptionsEnum.mrBlockDelay))
            FReportImage.AddRowString("Queue Delay / Veh (s/v)");
        if (rpts.Contains(TMOEReportOptionsEnum.mrTotalDelaysVehicle))
            FReportImage.AddRowString("Total Delay / Veh (s/v)");
        if (rpts.Contains(TMOEReportOptionsEnum.mtTotalDelays))
            FReportImage.AddRowString("Total Delay (hr)");
        if (rpts.Contains(TMOEReportOptionsEnum.mrStopsVehicle))
            FReportImage.AddRowString("Stops / Veh");
        if (rpts.Contains(TMOEReportOptionsEnum.mrStops))
            FReportImage.AddRowString("Stops  (#)");
        if (rpts.Contains(TMOEReportOptionsEnum.mrAvgSpeed))
        {
            // One option produces three rows. Speed and distance units follow mIsMetric, while
            // travel time is in hours in both branches.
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

        if (rpts.Contains(TMOEReportOptionsEnum.mrFuelConsumption))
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

        if (rpts.Contains(TMOEReportOptionsEnum.mrEmissions))
        {
            FReportImage.AddRowString("CO Emissions (kg)");
            FReportImage.AddRowString("NOx Emissions (kg)");
            FReportImage.AddRowString("VOC Emissions (kg)");
        }

        if (rpts.Contains(TMOEReportOptionsEnum.mrUnservedVehicles))
        {
            FReportImage.AddRowString("Unserved Vehicles (#)");
        }

        // The same option gives a shorter label at lane-group level than at every other level.
        if (lvl == TMOELevel.mlLG)
        {
            if (rpts.Contains(TMOEReportOptionsEnum.mrYellowCutoff))
                FReportImage.AddRowString("Vehs dilemma zone (#)");
        }
        else
        {
            if (rpts.Contains(TMOEReportOptionsEnum.mrYellowCutoff))
                FReportImage.AddRowString("Vehicles in dilemma zone (#)");
        }

        // Compares the underlying enum values, so the Performance Index row appears for mlFilesArt
        // and for any level with a greater value.
        if (lvl >= TMOELevel.mlFilesArt)
        {
            FReportImage.AddRowString("Performance Index");
        }

        // Marks the section end and completes the first column only after every label row has been
        // added.
        FReportImage.SetSectionBottom();
        FReportImage.FinishFirstColumn();
    }

    #endregion

    #region Constructor

    public SynTReportWriter(ref TReportInfo a_reportInfo, SynNetwork a_net)
    {
        TReportType rt = default(TReportType);
        int i = 0;
        int j = 0;
        FReportWriterNet = a_net;
        FPrintContext = null;
        FReportImage = new TSReportImage(FReportWriterNet);
        // The bounds are inclusive. If MAX_FILES were 3, the slots at indices 0, 1, 2 and 3 would
        // all be reset, so each array needs MAX_FILES + 1 entries in that dimension.
        for (i = 0; i <= CommonConstants.MAX_FILES; i++)
        {
            FNetMOEs[i] = null;
            FStatTracker[i] = null;
            for (j = 0; j <= CommonConstants.MAX_ARTERIAL; j++)
            {
                // Walks every report type from rptNet1 through rptFile2 inclusive, using its
                // integer value as the first index into FArtMOEs.
                for (rt = TReportType.rptNet1; rt <= TReportType.rptFile2; rt++)
                {
                    FArtMOEs[(int)rt, j, i] = null;
                }
            }
        }

        FReportInfo = a_reportInfo;
        FStatsAvail = false;
        // Runs last, after FReportInfo is stored and FStatsAvail is reset, so the calculations see
        // the new report info and a cleared availability flag.
        DoCalcs();
    }

    #endregion

    #region IDisposable

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes every call after the first do nothing.
        if (!disposedValue)
        {
            // When disposing is false, nothing is cleared and only the flag is set.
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
                        for (rt = TReportType.rptNet1; rt <= TReportType.rptFile2; rt++)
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
        // Because the object has already been disposed here, finalization is suppressed.
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Synchro Signal Report Methods

    /// <summary>
    /// The constructor leaves FPrintContext null, so a print context must be assigned before this
    /// is called.
    /// </summary>
    public int DoCurOutputPage()
    {
        return FPrintContext.mCurOutputPage;
    }

    #endregion
}

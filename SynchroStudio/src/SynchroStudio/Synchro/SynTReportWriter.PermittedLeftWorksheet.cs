/*
 * Builds the "Supplemental Worksheet For Permitted Left Turns" report for one signalized node,
 * using the shared FReportImage, FPrintContext and FReportInfo fields. It first clears the image
 * and sets up its columns, and stops early when no column qualifies. It then sets the titles, adds
 * the row labels and, for each column, looks up the lane group, computes its left-turn factor
 * parameters and writes them into that column. The finished image is rendered last.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Synchro;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using System.Windows;
using System.Runtime.CompilerServices;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common;
using SynchroStudioCore.Synchro.Models;
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using SynchroStudioCore.Models;
using System.Windows.Controls.Primitives;
using DevExpress.XtraReports.UI;
using DevExpress.Office.Utils;
using Synchro.TripGenerationData;
using DevExpress.Pdf;
using SharpDX.DXGI;
using DevExpress.Mvvm.Native;
using DevExpress.XtraPrinting.Native;
using System.Windows.Interop;
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.XtraRichEdit.API.Native;
using System.Diagnostics.Eventing.Reader;
using SharpDX.Direct2D1;
using DevExpress.Xpf.Charts.Native;
using DevExpress.Map.Dashboard;
using DevExpress.Xpf.Utils;
using DevExpress.XtraCharts.Native;
using DevExpress.XtraReports;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Printing.Native;
using DevExpress.XtraPrintingLinks;
using Microsoft.Office.Interop.Excel;
using DevExpress.XtraPrinting;
using Point = System.Windows.Point;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.DocumentViewer.Native;
using DevExpress.Utils.Extensions;
using DevExpress.DataAccess.Native;
using DevExpress.Mvvm.Native.Implementation;
using DevExpress.Xpf.Dialogs;
using DevExpress.XtraCharts.Printing;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        void DoReportSignalPanel(CoreNode oCNode)
        {
            // Only signals get this worksheet. The casts to CoreSignal and the call to GetTimePlan
            // below depend on this check.
            if (!(oCNode is CoreSignal)) return;
            // Clearing first stops columns and rows from an earlier report from carrying into this
            // one.
            FReportImage.clear();
            DoReportSetupColumns(TReportType.rptLeft, new SetOf<TReportOptionsEnum>(), (CoreSignal)oCNode);

            // When column setup yields no lane groups, the method returns before any title or row
            // is written, so nothing is rendered.
            if (FReportImage.mReportImageColNum == 0)
                return;

            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            FPrintContext.SetTitle("Supplemental Worksheet For Permitted Left Turns");
            FPrintContext.reportTitle2 = oCNode.GetIntNameEx(true);
            FReportImage.title = " ";

            FPrintContext.StdTabs(false);
            FReportImage.bDoColumnPic = true;

            // A color display setting is passed as true; every other display setting is passed as
            // false.
            FReportImage.SetReportImageNode(oCNode, (SynTimePlan)oCNode.GetTimePlan(), FReportInfo.Display == eReportDisplay.rptColor ? true : false);

            // These labels fill the first column in this order. Each data column below restarts at
            // the first row.
            FReportImage.AddRowString("Lane Group");
            FReportImage.AddRowString("Cycle Length (s)");
            FReportImage.AddRowString("Actual Green");
            FReportImage.AddRowString("Eff. Green");
            FReportImage.AddRowString("Opp. Eff. Green");
            FReportImage.AddRowString("Lanes");
            FReportImage.AddRowString("Opp. Lanes");
            FReportImage.AddRowString("Adj. LT Flow");
            FReportImage.AddRowString("Prop Left Turns");
            FReportImage.AddRowString("Prop LT Opp.");
            FReportImage.AddRowString("Adj. Opp. Flow");
            FReportImage.AddRowString("Total Lost Time");
            FReportImage.AddRowString("LTC");
            FReportImage.AddRowString("Volc");
            FReportImage.AddRowString("Rpo");
            FReportImage.AddRowString("gf");
            FReportImage.AddRowString("qro");
            FReportImage.AddRowString("gq");
            FReportImage.AddRowString("gu");
            FReportImage.AddRowString("n");
            FReportImage.AddRowString("PTHo");
            FReportImage.AddRowString("EL1");
            FReportImage.AddRowString("PL");
            FReportImage.AddRowString("fmin");
            FReportImage.AddRowString("fm");
            FReportImage.AddRowString("EL2");
            FReportImage.AddRowString("Gdiff");
            FReportImage.AddRowString("fLT");
            FReportImage.SetSectionBottom();
            FReportImage.AddTabs6();
            int colid;
            SynLaneGroup lg;
            // plg is declared outside the loop and never reset. Each call to
            // AssignedLeftVolumeProportion receives whatever the previous column left in it, and
            // the first column receives null.
            DirectionEnum dir; SynLaneGroup plg = null;
            double pLT;
            SynchroStudioCore.Synchro.Models.LeftFactorParameters lfParam = null;
            for (int rc = 0; rc <= FReportImage.mReportImageColNum - 1; rc++)
            {
                FReportImage.StartColumn();
                FReportImage.SetCurFirstRow();
                // The column's id and direction come from parallel arrays at the same index rc.
                // Together they select the lane group.
                colid = FReportImage.mReportColumnAppId[rc];
                dir = FReportImage.mReportColumnDir[rc];
                lg = (SynLaneGroup)oCNode.GetLG(colid, dir);
                pLT = lg.AssignedLeftVolumeProportion(ref plg);
                // The left factor is computed mainly to obtain lfParam. Its return value is not
                // used here.
                lg.CalcLeftFactor(pLT, true, true, out lfParam);
                // If no parameters are produced, this column keeps only its header.
                if (lfParam != null)
                {
                    lg.DoLeftFactorReport(FReportImage, lfParam.PLT, lfParam.GDiff, lfParam.Cycle, lfParam.VolLT, lfParam.LTC, lfParam.VolOp, lfParam.LaneOp, lfParam.LaneOpApp, lfParam.VOCycle,
                            lfParam.Rpo, lfParam.GActual, lfParam.GEffective, lfParam.Gf, lfParam.Go, lfParam.QRo, lfParam.Gq, lfParam.Gu, lfParam.PL,
                            lfParam.EL1, lfParam.FMin, lfParam.FM, lfParam.N, lfParam.PropLeftOp, lfParam.EL2, lfParam.Flt);
                }
            }
            // Rendering happens once, after every column has been filled.
            FReportImage.Render(FPrintContext, FReportInfo);
        }
    }
}

/*
 * Creates and disposes the report writer and the helper objects it owns. The constructor builds
 * them in dependency order: report info, then the network writer that takes it, then the network,
 * line store and shared global object. The global object is handed to both the line store and the
 * file print context. Any exception during construction ends the application with a message.
 * `Dispose` releases each owned object and nulls the field.
 */
using System;
using Syrolio.AdditionalClasses;

using CommonEnumerations;
using CommonConstants;
using SynchroStudio.Models.V12.Core;
using GrapHelpUnit;
using SynEditDiagUnit;
using SynMainFrm;
using SynPhasesUnit;
using SynRingBarrierUnit;
using SynSplitPicUnit;
using SynTimePlansUnit;
using SynReportImgUnit;
using SynreportHelpUnit;
using SynResultPlansUnit;
using SynSpatGridUnit;

using FormatValue         = System.UInt32;
using SynFileContextUnit;
using TCNode = SynchroStudio.Models.V12.Core.TCNode;
using TNetwork = SynSystemUnit.TNetwork;

namespace SynReportUnit
{
public partial class TReportWriter : IDisposable
    {
    #region Class Constructors
    public TReportWriter()
        {
        // Any failure in the steps below is caught as a whole and ends the application instead of
        // returning a half-built writer.
        try
            {
            FReportInfo          = new TReportInfo();
            // The network writer needs `FReportInfo`, so the report info must be created first.
            FReportWriterForNet  = new SynReportNetwkUnit.TReportWriterForNetwork(FReportInfo);
            FReportWriterNet     = new SynchroStudio.Models.V12.Core.TCNetwork(FReportWriterForNet);
            lines                = new lines(FReportWriterForNet);
            Localnetwork=new SynSystemUnit.TNetwork();
            G = new SynrptGlblUnit.TSynrptGlbl();
            // The line store and the file context share the same global object `G`.
            lines.reportglobal=G;
            FPrintContext        = new TFileContext(G);
            FReportImage         = new SynReportImgUnit.TReportImage();
            FJMTRep              = new TJMTReport();
            FPrepForDPICorrectionByGenPlan = false;
            d = new TDynPhaseAssignmentData();

            AbortRun = false;

            // Arterial names start from the default array.
            FArterials = ReportArterialsInit.DefaultArterialArray();
            }
        catch
            {
            TerminateApp("Can't create Report Writer.");
            }
        }

    #endregion Class Constructors

    #region Class Methods
    #region Destructor
    public void Dispose()
        {
        // Suppressing finalization follows the standard dispose pattern.
        Dispose(true);
        GC.SuppressFinalize(this);
        }

    protected virtual void Dispose(bool disposing)
        {
        // Owned objects are released only on an explicit dispose. A finalizer call with false does
        // nothing.
        if (disposing)
            {
            if (lines          != null)
                {
                lines.Dispose();
                lines          = null;
                }

            if (FReportInfo          != null)
                {
                FReportInfo.Dispose();
                FReportInfo          = null;
                }

            if (FReportWriterNet     != null)
                {
                FReportWriterNet.Dispose();
                FReportWriterNet     = null;
                }
            if (Localnetwork     != null)
                {
                // `Localnetwork` is only dropped, not disposed.
                Localnetwork     = null;
                }

            if (FReportWriterForNet  != null)
                {
                FReportWriterForNet.Dispose();
                FReportWriterForNet  = null;
                }

            if (FPrintContext        != null)
                {
                FPrintContext.Dispose();
                FPrintContext        = null;
                }

            if (FReportImage         != null)
                {
                FReportImage.Dispose();
                FReportImage         = null;
                }

            if (FJMTRep              != null)
                {
                FJMTRep.Dispose();
                FJMTRep              = null;
                }
            // `SipAn` and `SipRep` are disposed here even though the constructor never sets them.
            if (SipAn  != null)
                {
                SipAn.Dispose();
                SipAn              = null;
                }
            if (SipRep              != null)
                {
                SipRep.Dispose();
                SipRep              = null;
                }
            if (d != null)
                {
                // The dynamic phase data is only dropped, not disposed.
                d = null;
                }
            }
        }
    //======================================================================
    #endregion Destructor


}   // TReportWriter
    #endregion Class Methods

}   // SynReportUnit

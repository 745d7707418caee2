using System;
using System.Windows;
using System.Windows.Media;
using SynReportUnit;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// The report preview of the report setup (and of the map's trip information): shows the pages of the report
    /// writer one at a time. SIM_ReportPreview (Battery/SynchroStudio/SynPreviewFrm.cs, old names) under its program
    /// name, on the program's preview window SynPreviewFrm.
    /// </summary>
    public class SynReportPreview : SynPreviewFrm
    {
        internal TReportInfo reportInfo = new TReportInfo();
        internal SynTReportWriter reportWriter;

        public SynReportPreview() : base()
        {
        }

        /// <summary>
        /// Shows the preview; true when the user goes back to the report setup.
        /// </summary>
        public bool ShowReportPreview(TReportInfo a_reportInfo, SynNetwork a_net)
        {
            bool result = false;
            mPreviewNet = a_net;
            reportInfo = a_reportInfo;
            // The writer gets the report settings by reference. It draws into the preview until
            // SendToPrint switches it to the printer.
            reportWriter = new SynTReportWriter(ref a_reportInfo, mPreviewNet);
            reportWriter.DoSetPreview(true);
            // This blocks until the preview window closes. mrRetry means the user wants the report
            // setup again, and the caller shows the setup dialog once more.
            ShowDialog();

            if (ModalResult == TModalResult.mrRetry)
            {
                result = true;
            }

            // The writer is disposed after every preview, so each call builds a fresh one.
            reportWriter.Dispose();
            Close();
            return result;
        }

        /// <summary>
        /// Draws page newPge of the report into the preview.
        /// </summary>
        protected override void ShowPage(int newPge)
        {
            Rect r = new Rect();
            int prevPage;

            // The writer is told the page first so that the run below draws only that page.
            reportWriter.DoSetPreviewPage(newPge);
            mCurShowPage = newPge;

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext currDC = drawingVisual.RenderOpen();
            currDC.DrawRectangle(Brushes.White, null, new Rect(0, 0, mReportPreviewImage.Width, mReportPreviewImage.Height));

            // The report runs inside a network transaction. Every path below ends it with the undo
            // flag, including the path after a caught exception.
            mPreviewNet.BeginTrans(false);
            try
            {
                // The page is scaled by PageZoom. The Pop below must match this push so that the
                // frame is drawn unscaled.
                currDC.PushTransform(new ScaleTransform(PageZoom, PageZoom));
                reportWriter.DoRunReport(string.Empty, currDC);
                currDC.Pop();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynReportPreview.ShowPage", TExceptionLevel.elCritical, "Main");
            }

            r.X = 0;
            r.Y = 0;
            r.Width = mReportPreviewImage.Width;
            r.Height = mReportPreviewImage.Height;
            currDC.DrawRectangle(null, new Pen(Brushes.Black, 1), r);

            mReportPreviewImage.InvalidateVisual();
            moveClientBox((int)mReportPreviewImage.Margin.Left, (int)mReportPreviewImage.Margin.Top);

            // After a run, the writer reports the page it actually reached. If that page is no
            // later than the request and below the known maximum, the report is shorter than
            // assumed and the maximum shrinks to it. For example, asking for page 5 of a 3-page
            // report sets the maximum to 3 and redraws page 3.
            prevPage = reportWriter.DoCurOutputPage();
            if (prevPage <= mCurShowPage && prevPage < mPreviewMaxShowPage)
            {
                mPreviewMaxShowPage = prevPage;
                if (mCurShowPage != mPreviewMaxShowPage)
                {
                    // The context and the transaction are closed before the recursive call,
                    // because that call opens its own.
                    currDC.Close();
                    mPreviewNet.EndTrans(new SetOf<EFlagsEnum>(EFlagsEnum.efInUndo));
                    ShowPage(mPreviewMaxShowPage);
                    return;
                }
            }

            mPreviewNet.EndTrans(new SetOf<EFlagsEnum>(EFlagsEnum.efInUndo));

            // Next and Last stay enabled only while a later page is known. First and Prev need a
            // page before this one.
            NextPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
            LastPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
            FirstPage.IsEnabled = mCurShowPage > 1;
            PrevPage.IsEnabled = mCurShowPage > 1;

            // Closing the context commits the drawing before the visual is handed to the image.
            currDC.Close();
            mReportPreviewImage.Visual = drawingVisual;
        }

        /// <summary>
        /// Runs the report onto the printer.
        /// </summary>
        protected override void SendToPrint()
        {
            // With preview off, the same run goes to the printer. No drawing context is passed.
            reportWriter.DoSetPreview(false);
            reportWriter.DoRunReport(string.Empty, null);
        }
    }
}

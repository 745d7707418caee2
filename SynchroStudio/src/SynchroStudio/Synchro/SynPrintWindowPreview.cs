/*
 * Shows a modal preview of a network printout whose pages are drawn by a caller-supplied callback.
 * ShowPrintWindowPreview stores the network and print settings and opens the dialog. The base
 * form's navigation calls ShowPage, which renders one page into a fresh visual, and SendToPrint
 * passes the settings to the callback with a null drawing context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro
{
    public class SynPrintWindowPreview : SynPreviewFrm
    {
        public TPrintInfo mPreviewPrintInfo = new TPrintInfo();
        /// <summary>
        /// Set this before showing the dialog; without it, pages show only the white background and
        /// border, and SendToPrint does nothing.
        /// </summary>
        public SIM_PrintWindowPreviewCallback mShowPageCallback = null;

        public SynPrintWindowPreview()
        {
        }

        public SynPrintWindowPreview(System.Windows.Controls.Control AOwner)
        {
            mPreviewPrintInfo = new TPrintInfo();
        }

        public bool ShowPrintWindowPreview(TPrintInfo print_info, SynNetwork a_net)
        {
            bool b = false;

            b = false;

            mPreviewNet = a_net;
            mPreviewPrintInfo.Assign(print_info);
            // This page count bounds navigation in ShowPage.
            mPreviewMaxShowPage = print_info.mPagesFitOn;

            // ShowDialog returns a nullable bool, so a cancelled or closed dialog gives false.
            if (this.ShowDialog() == true)
                b = true;

            this.Close();

            return b;
        }

        protected override void BackButtonAction()
        {
            
        }

        protected override void SendToPrint()
        {
            if (mShowPageCallback != null)
                mShowPageCallback(null, mPreviewPrintInfo);
        }

        protected override void ShowPage(int newPge)
        {
            Rect rect;
            rect = new Rect();

            mCurShowPage = newPge;

            mPreviewPrintInfo.mPageToShow = mCurShowPage;

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            Brush brush = Brushes.White;
            drawingContext.DrawRectangle(brush, null, new Rect(0, 0, this.mReportPreviewImage.Width, this.mReportPreviewImage.Height));
            // EndTrans below closes this transaction, after any exception from the callback has
            // been caught and reported.
            mPreviewNet.BeginTrans(false);

            try
            {
                if (mShowPageCallback != null)
                {
                    // At a PageZoom of 0.5, a callback drawing 800 by 600 fills 400 by 300 of the
                    // image; Pop removes the scale so the border is drawn unscaled.
                    drawingContext.PushTransform(new ScaleTransform(PageZoom, PageZoom));
                    mShowPageCallback(drawingContext, mPreviewPrintInfo);
                    drawingContext.Pop();
                }
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "SynPrintWindowPreview.ShowPage", SynchroStudioCore.Common.SupportClasses.TExceptionLevel.elError, "Main");
            }

            brush = Brushes.Black;

            rect.X = 0;
            rect.Y = 0;
            rect.Width = this.mReportPreviewImage.Width;
            rect.Height = this.mReportPreviewImage.Height;

            drawingContext.DrawRectangle(null, new System.Windows.Media.Pen(brush, 1), rect);

            this.mReportPreviewImage.InvalidateVisual();


            moveClientBox((int)this.mReportPreviewImage.Margin.Left, (int)this.mReportPreviewImage.Margin.Top);

            SetOf<EFlagsEnum> endFlags = new SetOf<EFlagsEnum>();
            endFlags.Add(EFlagsEnum.efInUndo);
            mPreviewNet.EndTrans(endFlags);



            // With 3 pages, page 3 disables Next and Last, and page 1 disables First and Prev.
            NextPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
            LastPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
            FirstPage.IsEnabled = mCurShowPage > 1;
            PrevPage.IsEnabled = mCurShowPage > 1;

            // Closing commits the recorded drawing to the visual before it is assigned to the
            // image.
            drawingContext.Close();

            mReportPreviewImage.Visual = drawingVisual;
        }
    }
}

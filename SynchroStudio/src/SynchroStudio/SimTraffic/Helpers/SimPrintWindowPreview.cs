/*
 * Shows a modal print preview of a simulation network and leaves all page drawing to
 * mShowPageCallback. ShowPrintWindowPreview copies the print settings and opens the dialog.
 * ShowPage renders one page through the callback. SendToPrint calls the same callback with no
 * drawing context.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.SimTraffic.Views;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.SimTraffic;

namespace SynchroStudio.SimTraffic.Helpers
{
    public class SimPrintWindowPreview : TfrmReportPreview
    {
        /// <summary>
        /// The callback gets a drawing context when previewing a page and null when sending to
        /// print, so it must accept a null context.
        /// </summary>
        public SIM_PrintWindowPreviewCallback mShowPageCallback = null;

        public TPrintInfo mPreviewPrintInfo = new TPrintInfo();

        public SimPrintWindowPreview()
        {
        }

        public SimPrintWindowPreview(Window AOwner)
        {
            mPreviewPrintInfo = new TPrintInfo();
            Owner = AOwner;
        }

        public bool ShowPrintWindowPreview(TPrintInfo print_info, SimNetwork a_net )
        {
            bool Result = false;
            Result = false;
            mPreviewNet = a_net;
            // Assign copies the settings into this dialog's own TPrintInfo. mPagesFitOn sets the
            // last page that the navigation buttons can reach.
            mPreviewPrintInfo.Assign(print_info);
            mPreviewMaxShowPage = print_info.mPagesFitOn;

            if (ShowDialog() == true)
                Result = true;

            Close();
            return Result;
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
            mCurShowPage = newPge;
            // The page number reaches the callback through the print info, not as an argument.
            mPreviewPrintInfo.mPageToShow = mCurShowPage;
            DrawingVisual dv = new DrawingVisual();
            DrawingContext drawingContext = dv.RenderOpen();

            Brush brush = Brushes.White;
            // White background
            drawingContext.DrawRectangle(brush, null, new Rect(0, 0, mReportPreviewImage.Width, mReportPreviewImage.Height));
            // Drawing is wrapped in a network transaction. Because errors are only logged,
            // EndTrans below still runs after a page fails to draw.
            mPreviewNet.BeginTrans(false);
            try
            {
                if (mShowPageCallback != null)
                {
                    // Only the callback's output is scaled by PageZoom. The white background and
                    // the black border use the unscaled image size.
                    drawingContext.PushTransform(new ScaleTransform(PageZoom, PageZoom));
                    mShowPageCallback(drawingContext, mPreviewPrintInfo);
                    drawingContext.Pop();
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, 
                    "SimPrintWindowPreview.ShowPage", TExceptionLevel.elLogOnly, "Main");
            }

            brush = Brushes.Black;
            Rect rect = new Rect();
            rect.X = 0;
            rect.Y = 0;
            rect.Width = mReportPreviewImage.Width;
            rect.Height = mReportPreviewImage.Height;

            drawingContext.DrawRectangle(default, new Pen(brush, 1), rect);

            mReportPreviewImage.InvalidateVisual();
            moveClientBox((int)mReportPreviewImage.Margin.Left, (int)mReportPreviewImage.Margin.Top);
            SetOf<EFlagsEnum> flags = default(SetOf<EFlagsEnum>);
            flags.Add(EFlagsEnum.efInUndo);
            mPreviewNet.EndTrans(flags);

            // On page 1 of 3, for example, Next and Last are enabled and First and Prev are
            // disabled.
            NextPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
            LastPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
            FirstPage.IsEnabled = mCurShowPage > 1;
            PrevPage.IsEnabled = mCurShowPage > 1;

            // The context is closed before its visual is assigned to the image.
            drawingContext.Close();
            mReportPreviewImage.Visual = dv;
        }
    }
}

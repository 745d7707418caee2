/*
 * Shows a print preview whose page content comes entirely from a callback the caller supplies, not
 * from a report writer. The caller sets mShowPageCallback and then calls ShowPrintWindowPreview.
 * That method loads the print settings, takes the page count from them and opens the modal window.
 * ShowPage invokes the callback with the drawing context as sender to draw the current page, while
 * SendToPrint invokes it with a null sender, so the callback can tell drawing from printing by
 * that argument.
 */
using System;
using AdditionalClasses;

using System.Windows;

namespace SimPreviewFrm
{
    /// <summary>
    /// Sender is either a DrawingContext to draw the page into or null when printing is requested;
    /// print_info carries mPageToShow for the page wanted.
    /// </summary>
    public delegate void SIM_PrintWindowPreviewCallback(object Sender, SimPrintconUnit.TPrintInfo print_info);
    
    public class SIM_PrintWindowPreview : TfrmReportPreview
    {
        /// <summary>
        /// If this is left null, pages show only the white background and border, and SendToPrint
        /// does nothing.
        /// </summary>
        public SIM_PrintWindowPreviewCallback mShowPageCallback;
        /// <summary>
        /// ShowPrintWindowPreview fills this through Assign instead of replacing it, and each
        /// ShowPage call updates its mPageToShow.
        /// </summary>
        public SimPrintconUnit.TPrintInfo mPreviewPrintInfo = new SimPrintconUnit.TPrintInfo();
        public SIM_PrintWindowPreview()
            : base()
        {
        }

        public SIM_PrintWindowPreview(System.Windows.Window AOwner) : base()
        {
            mPreviewPrintInfo = new SimPrintconUnit.TPrintInfo();
            
            this.Owner = AOwner;
        }

        public bool ShowPrintWindowPreview(SimPrintconUnit.TPrintInfo print_info, SimNetworksUnit.TSNetwork a_net)
        {
            bool aReturn = false;

            aReturn = false;

            mPreviewNet = a_net;
            mPreviewPrintInfo.Assign(print_info);

            // We need to cacl mPreviewMaxShowPage becuase it could now be greater than 1 if a rectengular window selected
            mPreviewMaxShowPage = print_info.mPagesFitOn;
            
            // Returns true only when the dialog result is true; false or null both give false.
            if (this.ShowDialog() == true)
            {
                aReturn = true;
            }

            this.Close();
            return aReturn;
        }

        protected override void BackButtonAction()
        {
        /* This override does nothing; the base behaviour is disabled here. */
        }

        protected override void SendToPrint()
        {
            if (mShowPageCallback != null) mShowPageCallback(null, mPreviewPrintInfo);

        }

        //===========================================================
        //Method:       ShowPage
        //Purpose:      Displays a specific page of the previewed item.
        //Parameters:   newPge  int  Page number to be displayed.
        //===========================================================
        protected override void ShowPage(int newPge)
        {
            // Create a bounding box outlining the page extents  
            System.Windows.Rect myPageBox = new System.Windows.Rect();
         
            mCurShowPage = newPge;
            // The callback reads the page number from the print info, so it must be set before the
            // callback runs.
            mPreviewPrintInfo.mPageToShow = mCurShowPage;

            System.Windows.Media.DrawingVisual myDV = new System.Windows.Media.DrawingVisual();
            System.Windows.Media.DrawingContext myDC = myDV.RenderOpen();
            System.Windows.Media.Brush myBrush;
            myBrush = System.Windows.Media.Brushes.White;
            myDC.DrawRectangle(myBrush, null, new System.Windows.Rect(0, 0, mReportPreviewImage.Width, mReportPreviewImage.Height));

        mPreviewNet.BeginTrans(false);

        try
        {
            if (mShowPageCallback != null)
            {
                // The callback draws under the PageZoom scale; Pop removes the scale before the
                // unzoomed border is drawn.
                myDC.PushTransform(new System.Windows.Media.ScaleTransform(PageZoom, PageZoom));
                mShowPageCallback(myDC, mPreviewPrintInfo);
                myDC.Pop();
            }
        }
        catch (Exception e)
        {

            CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "SIM_PrintWindowPreview.ShowPage", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");

        }
        // Draw the page border.

        myBrush = System.Windows.Media.Brushes.Black;
        myPageBox.X = 0;
        myPageBox.Y = 0;
        myPageBox.Width = mReportPreviewImage.Width;
        myPageBox.Height = mReportPreviewImage.Height;
        myDC.DrawRectangle(null, new System.Windows.Media.Pen(myBrush, 1), myPageBox);
        mReportPreviewImage.InvalidateVisual();
        
        moveClientBox((int)mReportPreviewImage.Margin.Left, (int)mReportPreviewImage.Margin.Top);
        SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum> myFlags = new SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>();
        myFlags.Add(SynchroStudio.Models.V12.Core.EFlagsEnum.efInUndo);
        mPreviewNet.EndTrans(myFlags);
        
        NextPage.IsEnabled = (mCurShowPage < mPreviewMaxShowPage);
        LastPage.IsEnabled = (mCurShowPage < mPreviewMaxShowPage);
        FirstPage.IsEnabled = (mCurShowPage > 1);
        PrevPage.IsEnabled = (mCurShowPage > 1);


        myDC.Close();
        // There is no page clamping here, unlike the report preview, so the new visual is always
        // installed.
        mReportPreviewImage.Visual = myDV;

    }

    }
}

/*
 * Previews and prints a report by handing all page drawing to a TReportWriter built from a
 * TReportInfo and a network. ShowReportPreview has to run first. It creates the writer in preview
 * mode, loads multi-run statistics and opens the modal window, and once the window returns it
 * releases the statistics and disposes the writer. While the window is open, the base form's calls
 * to ShowPage draw one page into a DrawingVisual inside a network transaction. SendToPrint runs
 * the writer again with preview switched off and no drawing context.
 */
using System;
using System.Linq;
using AdditionalClasses;
using SimReportwnFrm;
using SimReportUnit;

namespace SimPreviewFrm
{
    public class SIM_ReportPreview : SimPreviewFrm.TfrmReportPreview
    {
        internal TReportInfo reportInfo = new TReportInfo();
        /// <summary>
        /// ShowReportPreview replaces this default instance with a writer bound to the previewed
        /// report info and network, and ShowPage and SendToPrint use that one.
        /// </summary>
        internal SimReportUnit.TReportWriter reportWriter = new TReportWriter();
        public SIM_ReportPreview()
            : base()
        {

        }


        //===========================================================
        //Method:       SendToPrint
        //Purpose:      Prints the item being previewed.
        //Parameters:   None.  
        //===========================================================
        protected override void SendToPrint()
        {

            // Preview mode stays off after this call; nothing in this method turns it back on.
            this.reportWriter.DoSetPreview(false);
            // Runs the report without a drawing context, unlike ShowPage, so nothing is drawn into
            // the preview image.
            this.reportWriter.DoReport(string.Empty, null, false);

        }

        //===========================================================
        //Method:       ShowPage
        //Purpose:      Displays a specific page of the previewed item.
        //Parameters:   newPge  int  Page number to be displayed.
        //===========================================================
        protected override void ShowPage(int newPge)
        {
         // Create a bounding box outlining the page extents
         System.Windows.Rect myBox = new System.Windows.Rect();

         // Tells the writer which page to produce before DoReport runs further down.
         reportWriter.DoSetPreviewPage( newPge);

         mCurShowPage = newPge;

         System.Windows.Media.DrawingVisual myDV = new System.Windows.Media.DrawingVisual();
         System.Windows.Media.DrawingContext myDC = myDV.RenderOpen();  
        System.Windows.Media.Brush myBrush;
        myBrush = System.Windows.Media.Brushes.White;
        // The white fill comes first so it sits under everything the writer draws.
        myDC.DrawRectangle(myBrush, null, new System.Windows.Rect(0, 0, mReportPreviewImage.Width, mReportPreviewImage.Height));


        SetPrintPreviewMapping(myDC, 0);
        

        // The report is drawn inside a network transaction that is ended below with the efInUndo
        // flag; the recursive call further down opens its own transaction before this one ends.
        mPreviewNet.BeginTrans(false);
        try
        {
            // Scales the writer's output by PageZoom; Pop removes the scale again so the border
            // drawn later is not zoomed.
            myDC.PushTransform(new System.Windows.Media.ScaleTransform(PageZoom, PageZoom));
            reportWriter.DoReport(string.Empty, myDC, false);
            myDC.Pop();
        }
         catch (Exception e) {
             
           CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "SIM_ReportPreview.ShowPage", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");      
           
     }

        myBrush = System.Windows.Media.Brushes.Black;
        myBox.X = 0;
        myBox.Y = 0;
        myBox.Width = mReportPreviewImage.Width;
        myBox.Height = mReportPreviewImage.Height;
        // A one-pixel black border over the full image area, drawn after the report content so it
        // stays on top.
        myDC.DrawRectangle(null, new System.Windows.Media.Pen(myBrush, 1), myBox);
        mReportPreviewImage.InvalidateVisual();

        moveClientBox((int)mReportPreviewImage.Margin.Left, (int)mReportPreviewImage.Margin.Top);
        
        int myf = 0;
        myf = reportWriter.DoCurOutputPage();
        // DoCurOutputPage gives the writer's current output page; if that is at or below the
        // requested page and below the known maximum, the maximum shrinks to it. Example: asking
        // for page 5 with a maximum of 8 when the writer returns 3 sets the maximum to 3 and
        // redraws page 3.
        if ((myf <= mCurShowPage) && (myf < mPreviewMaxShowPage))
        {
            mPreviewMaxShowPage = myf;
            if (mCurShowPage != mPreviewMaxShowPage)
            {
                // The nested call sets mCurShowPage to the new maximum and installs its own
                // visual; back here mCurShowPage no longer equals newPge, so the check at the end
                // stops this call's visual from replacing it.
                ShowPage(mPreviewMaxShowPage);
            }
        }

        SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum> myFlags = new SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>();
        myFlags.Add(SynchroStudio.Models.V12.Core.EFlagsEnum.efInUndo);
        mPreviewNet.EndTrans(myFlags);


        // The buttons follow the final page number, so after the example clamp, page 3 of 3
        // disables Next and Last.
        NextPage.IsEnabled = (mCurShowPage < mPreviewMaxShowPage);
        LastPage.IsEnabled = (mCurShowPage < mPreviewMaxShowPage);
        FirstPage.IsEnabled = (mCurShowPage > 1);
        PrevPage.IsEnabled = (mCurShowPage > 1);

        // The context has to be closed before the visual is shown, because a DrawingVisual's
        // content is only committed on Close.
        myDC.Close();
        if (mCurShowPage == newPge)
        {
            mReportPreviewImage.Visual = myDV;
        }
        
}

        protected override void SpeedButton1Action()
        {
            System.Windows.Controls.UserControl fr;
            string fName = "";
            int i = 0;
            fr = new System.Windows.Controls.UserControl();

            fName = "d:\\docs\\EXAMPLE.emf" ;
            DelphiFunctions.DeleteFile(fName);
            i = 1;
            while (System.IO.File.Exists(fName))
            {
                fName = "d:\\docs\\example " + GrapHelpUnit.GrapHelpUnitUnit.dStr(i) + ".emf" ;
                DelphiFunctions.DeleteFile(fName);
                i = i + 1;
            }
            fr = new System.Windows.Controls.UserControl();

        }

        //===========================================================
        //Method:	ShowReportPreview
        //Purpose:	Receives reporter info and previews this via the 
        //          embedded reporter type from SimReportUnit
        //Parameters:
        //
        //          a_reportInfo    RD     TReportInfo.
        //          a_net           RD     TSNetwork
        //===========================================================
        public bool ShowReportPreview(TReportInfo a_reportInfo, SimNetworksUnit.TSNetwork a_net)
        {
            bool aReturn = false;

            aReturn = false;

            mPreviewNet = a_net;
            reportInfo = a_reportInfo;

            // A new writer is made for each preview session and disposed at the end of this
            // method.
            reportWriter = new TReportWriter(ref a_reportInfo, mPreviewNet);
            reportWriter.DoSetPreview(true);
            reportWriter.DoLoadMultiRunStats();
            // Blocks until the window closes; the ShowPage and SendToPrint overrides run during
            // this call.
            this.ShowDialog();

            // Only an mrYes result counts as success; any other way of closing returns false.
            if (ModalResult == TModalResult.mrYes)
            {
                aReturn = true;
            }
            reportWriter.DoDoneMultiRunStats(); // Need to clean up this objects thread when the window exits


            reportWriter.Dispose();
            this.Close();
            return aReturn;

       }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
// using SynchroStudio.SimTraffic.Controls;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.SimTraffic.Views;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.SimTraffic;

namespace SynchroStudio.SimTraffic.Helpers
{
    public class SimReportPreview : TfrmReportPreview
    {
        internal SimTReportInfo SimTReportInfo = new SimTReportInfo();
        internal SimTReportWriter SimTReportWriter = new SimTReportWriter();

        public SimReportPreview()
        {
        }

        protected override void SendToPrint()
        {
            this.SimTReportWriter.DoSetPreview(false);
            this.SimTReportWriter.DoReport(string.Empty, null, false);
        }
        
        protected override void ShowPage(int newPge)
        {
            Rect rect = new Rect();
            int pagesFit = 0;
            this.SimTReportWriter.DoSetPreviewPage(newPge);
            mCurShowPage = newPge;
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            Brush brush = Brushes.White;
            // White background
            drawingContext.DrawRectangle(brush, null, new Rect(0, 0, mReportPreviewImage.Width, mReportPreviewImage.Height));
            SetPrintPreviewMapping(drawingContext, 0);

            mPreviewNet.BeginTrans(false);
            try
            {
                drawingContext.PushTransform(new ScaleTransform(PageZoom, PageZoom));
                this.SimTReportWriter.DoReport(string.Empty, drawingContext, false);
                drawingContext.Pop();
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "SimReportPreview.ShowPage", TExceptionLevel.elLogOnly, "Main");
            }
            brush = Brushes.Black;
            rect.X = 0;
            rect.Y = 0;
            rect.Width = mReportPreviewImage.Width;
            rect.Height = mReportPreviewImage.Height;
            
            drawingContext.DrawRectangle(default, new Pen(brush, 1), rect);

            mReportPreviewImage.InvalidateVisual();
            moveClientBox((int)mReportPreviewImage.Margin.Left, (int)mReportPreviewImage.Margin.Top);

            pagesFit = this.SimTReportWriter.DoCurOutputPage();

            drawingContext.Close();
            mReportPreviewImage.Visual = drawingVisual;

            if (pagesFit <= mCurShowPage && pagesFit < mPreviewMaxShowPage)
            {
                mPreviewMaxShowPage = pagesFit;
                if (mCurShowPage != mPreviewMaxShowPage)
                    ShowPage(mPreviewMaxShowPage);
            }
            SetOf<EFlagsEnum> flags = default(SetOf<EFlagsEnum>);
            flags.Add(EFlagsEnum.efInUndo);
            mPreviewNet.EndTrans(flags);
            NextPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
            LastPage.IsEnabled = mCurShowPage < mPreviewMaxShowPage;
            FirstPage.IsEnabled = mCurShowPage > 1;
            PrevPage.IsEnabled = mCurShowPage > 1;
        }

        protected override void SpeedButton1Action()
        {
#if DEBUG
            UserControl sysuc = new UserControl();
            string str = string.Empty;
            int p = 0;
            str = "d:\\docs\\EXAMPLE.emf";

            DelphiFunctions.DeleteFile(str);
            p = 1;
            while (System.IO.File.Exists(str))
            {
                str = "d:\\docs\\example " + GrapHelpUnitUnit.dStr(p) + ".emf";
                DelphiFunctions.DeleteFile(str);
                p++;
            }

            UserControl fuc = new UserControl();
#endif
        }

        public bool ShowReportPreview(SimTReportInfo aSimTReportInfo, SimNetwork a_net)
        {
            bool Result = false;
            mPreviewNet = a_net;
            SimTReportInfo = aSimTReportInfo;

            using (SimTReportWriter = new SimTReportWriter(ref aSimTReportInfo, mPreviewNet))
            {
                try
                {
                    this.SimTReportWriter.DoSetPreview(true);

                    this.SimTReportWriter.DoLoadMultiRunStats();

                    ShowDialog();
                    if (ModalResult == TModalResult.mrOk)
                        Result = true;
                }
                catch (SimHistoryLoadException exc)
                {
                    SimMainHelper.ProcessHistoryException(exc);
                }
                finally
                {
                    this.SimTReportWriter.DoDoneMultiRunStats();
                }
            }

            Close();
            return Result;
        }
    }
}

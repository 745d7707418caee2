/*
 * Draws a page background onto a DrawingContext for the preview when nDoView is positive: first a
 * white fill whose height is the scaled height plus 100, then a white rectangle with a one-pixel
 * black outline at the scaled height. nDoView works as a percentage; MulDiv scales prev_in.Y by
 * nDoView / 100.
 */
using System.Windows;
using System.Windows.Media;

using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynPreviewFrm
    {
        protected void SetPrintPreviewMapping(DrawingContext canv, int nDoView)
        {
            Point LPtoDP;
            Point prev_in;

            LPtoDP = new Point();
            prev_in = new Point();

            LPtoDP.X = SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PrinterPageResolution.X.Value;
            LPtoDP.Y = SynchroStudio.Common.SupportClasses.PrintHelper.Printer.PrinterPageResolution.Y.Value;

            if (nDoView > 0)
            {
                canv.DrawRectangle(Brushes.White, null, new Rect(0, 0, prev_in.X + 1, DelphiFunctions.MulDiv((int)prev_in.Y, nDoView, 100) + 100));

                Pen p = new Pen(Brushes.Black, 1);
                canv.DrawRectangle(Brushes.White, p, new Rect(0, 0, prev_in.X, DelphiFunctions.MulDiv((int)prev_in.Y, nDoView, 100)));
            }

        }
    }
}

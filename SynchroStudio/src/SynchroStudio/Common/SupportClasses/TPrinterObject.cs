// The page layout of a printed window (the map, the time-space diagram): the print settings (mPrintInfo), the
// page of PrintHelper.Printer in device-independent pixels (1/96 inch), the header band that PrintPageDecoration
// fills with the settings' header lines, and below it the image rectangle in which the window's picture is
// printed, in screen pixels and in printer pixels.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{
    public class TPrinterObject
    {
        internal const double ScreenDpi = 96.0;
        // margin around the page's printed area, in device-independent pixels (a quarter inch)
        internal const double PageMargin = ScreenDpi / 4;

        public TPrintInfo mPrintInfo = new TPrintInfo();
        // the page in device-independent pixels
        public Point PageDIPSize;
        // where the window's picture goes (device-independent pixels from the page's corner)
        public Rect mImagePrintRect;
        // the printer's unprintable edge (none known: the page is drawn from its corner)
        public Point mPrinterPhysicalOffset;
        // the picture's size in screen pixels and in printer pixels
        public Point mImagePrintScreenSize;
        public Point mImagePrintPixelSize;
        public Point mScreenPixelsPerLogInch = new Point(ScreenDpi, ScreenDpi);
        public Point mPrinterPixelsPerLogInch = new Point(ScreenDpi, ScreenDpi);
        // the resolution the picture is drawn for (the printer's, or the screen's for a preview)
        public Point mMappedPixelsPerLogInch = new Point(ScreenDpi, ScreenDpi);

        /// <summary>
        /// Two header rows at 1.25 line spacing, plus half a margin. A 10 pt font gives 10 * 96 /
        /// 72 = 13.33 DIP per line, 16.67 per row, 33.33 for both rows, plus 12 = 45.33 DIP.
        /// </summary>
        private double HeaderHeight => (mPrintInfo.FontSize * ScreenDpi / 72.0 * 1.25) * 2 + PageMargin / 2;

        // The layout of the printer's page: header band on top, the picture below it.
        public void SetPrintLayout(object owner)
        {
            TPrinter printer = PrintHelper.Printer;
            PageDIPSize = new Point(printer.PageWidth, printer.PageHeight);
            mPrinterPixelsPerLogInch = new Point(printer.PrinterPageResolution.X.Value, printer.PrinterPageResolution.Y.Value);
            // The picture is drawn for the printer's resolution until something else sets
            // mMappedPixelsPerLogInch; Reset goes back to this value.
            mMappedPixelsPerLogInch = mPrinterPixelsPerLogInch;
            mPrinterPhysicalOffset = new Point(0, 0);
            double top = PageMargin + HeaderHeight;
            // Math.Max(1, ...) keeps the Rect from getting a negative size (the Rect constructor
            // throws on one) when the margins or header are larger than the page. A Letter page of
            // 816 x 1056 DIP with a 45.33 DIP header gives a 768 x 974.67 picture at (24, 69.33).
            mImagePrintRect = new Rect(PageMargin, top, Math.Max(1, PageDIPSize.X - 2 * PageMargin), Math.Max(1, PageDIPSize.Y - top - PageMargin));
            mImagePrintScreenSize = new Point(mImagePrintRect.Width, mImagePrintRect.Height);
            // DIP times printer dpi / 96. At 600 dpi, 768 DIP becomes 4800 printer pixels.
            mImagePrintPixelSize = new Point(mImagePrintRect.Width * mPrinterPixelsPerLogInch.X / ScreenDpi,
                mImagePrintRect.Height * mPrinterPixelsPerLogInch.Y / ScreenDpi);
        }

        // The next page draws for the printer again.
        public void Reset()
        {
            mMappedPixelsPerLogInch = mPrinterPixelsPerLogInch;
        }

        // The settings' header lines (left, centre and right of two rows), the %...% fields filled, and the frame
        // around the picture; scale is printer pixels per device-independent pixel (the caller's drawing is in DIP).
        public void PrintPageDecoration(DrawingContext canvas, string title, string description, double scale)
        {
            if (canvas == null) return;
            var typeface = new Typeface(new FontFamily(mPrintInfo.FontName), mPrintInfo.FontStyle, mPrintInfo.FontWeight, FontStretches.Normal);
            double size = mPrintInfo.FontSize * ScreenDpi / 72.0;
            double lineHeight = size * 1.25;
            double width = PageDIPSize.X - 2 * PageMargin;
            for (int i = 0; i < mPrintInfo.Header.Length; i++)
            {
                string text = FillHeader(mPrintInfo.Header[i], title, description);
                // An empty slot draws nothing, and the other slots keep their own columns.
                if (string.IsNullOrEmpty(text)) continue;
                var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, size, Brushes.Black, 1.0);
                // Four slots per row, with row i / 4. HeaderHeight reserves two rows, so only
                // entries 0 to 7 fall inside the header band.
                int column = i % 4;
                // Slot 0 sits at the left margin and slot 3 ends at the right margin. Slots 1 and
                // 2 start at one and two thirds of the space the text leaves free.
                double x = PageMargin + (width - formatted.Width) * column / 3;
                canvas.DrawText(formatted, new Point(x, PageMargin + (i / 4) * lineHeight));
            }
            // The frame is one printer pixel wide when scale > 1. Math.Max keeps a zero or
            // negative scale from dividing by zero or thinning the line.
            canvas.DrawRectangle(null, new Pen(Brushes.Black, 1.0 / Math.Max(scale, 1.0)), mImagePrintRect);
        }

        internal static string FillHeader(string header, string title, string description)
        {
            // A null or empty header line gives an empty string, which the caller skips.
            if (string.IsNullOrEmpty(header)) return string.Empty;
            // Replace is ordinal and case-sensitive, so only the lower-case field names are
            // filled. Fields with no source become empty, and Trim drops the spaces left around
            // them.
            return header.Replace("%title%", title ?? string.Empty)
                         .Replace("%view%", description ?? string.Empty)
                         .Replace("%date%", DateTime.Now.ToShortDateString())
                         .Replace("%filename%", string.Empty)
                         .Replace("%scenario_name%", string.Empty)
                         .Replace("%description%", string.Empty)
                         .Replace("%alternative%", string.Empty)
                         .Replace("%analyst%", string.Empty)
                         .Trim();
        }
    }
}

// The map window's printing on the program's drawing surface (used by the map window's print job): the page's header
// lines and picture frame drawn with Direct2D as TPrinterObject lays them out, and the finished page sent to a
// printer queue with the print ticket the print settings chose.
using System;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Xps;
using SharpDX.DirectWrite;
using SharpDX.Mathematics.Interop;

namespace SynchroStudio.Common.SupportClasses
{
    public partial class Direct2DImage
    {
        // The settings' header lines (left, centre and right of two rows) and the frame around the picture, in
        // device-independent pixels of the page; scale is printer pixels per device-independent pixel.
        public void PrintPageDecorationD2D(string title, string description, double scale, TPrinterObject printer)
        {
            TPrintInfo info = printer.mPrintInfo;
            // Points become device-independent pixels: with ScreenDpi 96, a 10 pt font is 13.3. A
            // size of zero or less falls back to 12.
            float size = (float)(info.FontSize * TPrinterObject.ScreenDpi / 72.0);
            if (size <= 0)
            {
                size = 12f;
            }
            TextFormat format = GetFont(new FontParameters(string.IsNullOrEmpty(info.FontName) ? "Arial" : info.FontName,
                info.FontStyle == System.Windows.FontStyles.Italic, info.FontWeight.ToOpenTypeWeight(), size));
            float lineHeight = size * 1.25f;
            float margin = (float)TPrinterObject.PageMargin;
            float width = (float)printer.PageDIPSize.X - 2 * margin;
            SharpDX.Direct2D1.Brush black = GetBrush(Colors.Black);
            for (int i = 0; i < info.Header.Length; i++)
            {
                string text = TPrinterObject.FillHeader(info.Header[i], title, description);
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                // The layout box is unbounded, so the line never wraps and Metrics.Width is the
                // text's natural width.
                using (var layout = new TextLayout(DirectWriteFactory, text, format, float.PositiveInfinity, float.PositiveInfinity))
                {
                    float textWidth = layout.Metrics.Width;
                    // Header i goes in column i % 4 of row i / 4. Example: page width 700 and text
                    // width 100 give x offsets 0, 200, 400 and 600. Column 0 is flush left and
                    // column 3 flush right.
                    int column = i % 4;
                    float x = margin + (width - textWidth) * column / 3f;
                    D2dContext.DrawTextLayout(new RawVector2(x, margin + (i / 4) * lineHeight), layout, black);
                }
            }
            Rect r = printer.mImagePrintRect;
            // The frame is about one printer pixel wide: at scale 6 it is 0.167 DIP. A scale below
            // 1 draws it 1 DIP wide.
            D2dContext.DrawRectangle(new RawRectangleF((float)r.Left, (float)r.Top, (float)r.Right, (float)r.Bottom), black,
                (float)(1.0 / Math.Max(scale, 1.0)));
        }

        // The page drawn (CanvasImage, after FinishDraw) as one print job on the named queue (the default queue when the
        // name is none of the machine's), with the print ticket's settings; a page of width x height
        // device-independent pixels.
        public void Print(string queueName, string jobName, byte[] printTicketXml, float width, float height)
        {
            using (var server = new LocalPrintServer())
            {
                // Local and connected queues are matched by full name, ignoring case. When none
                // matches, the default queue is used.
                PrintQueue queue = server.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections })
                    .FirstOrDefault(q => string.Equals(q.FullName, queueName, StringComparison.OrdinalIgnoreCase))
                    ?? LocalPrintServer.GetDefaultPrintQueue();
                // A null or empty ticket means the queue's default ticket.
                PrintTicket ticket = printTicketXml != null && printTicketXml.Length > 0
                    ? new PrintTicket(new MemoryStream(printTicketXml)) : queue.DefaultPrintTicket;
                queue.CurrentJobSettings.Description = jobName;
                var page = new DrawingVisual();
                using (DrawingContext dc = page.RenderOpen())
                {
                    // CanvasImage is stretched to width x height, so the page shows only what the
                    // last FinishDraw copied.
                    dc.DrawImage(CanvasImage, new Rect(0, 0, width, height));
                }
                XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(queue);
                writer.Write(page, ticket);
            }
        }
    }
}

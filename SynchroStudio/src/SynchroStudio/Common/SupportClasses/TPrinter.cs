using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// The printer that PrintHelper keeps (as the Delphi TPrinter its callers were converted from): a print
    /// queue with its ticket, a document of pages drawn on Canvas between BeginDoc and EndDoc (NewPage starts
    /// the next page), sent to the queue by EndDoc.
    /// </summary>
    public class TPrinter
    {
        private const double ScreenDpi = 96.0;

        private readonly List<DrawingVisual> pages = new List<DrawingVisual>();
        private DrawingVisual currentPage;

        public TPrinter(PrintQueue printerQueue, PrintTicket printerTicket)
        {
            PrinterQueue = printerQueue;
            // The ticket falls back from the given one to the queue's user ticket, then its
            // default ticket, then an empty ticket.
            PrinterTicket = printerTicket ?? printerQueue?.UserPrintTicket ?? printerQueue?.DefaultPrintTicket ?? new PrintTicket();
        }

        public PrintQueue PrinterQueue { get; }
        public PrintTicket PrinterTicket { get; }

        /// <summary>The document's name in the print queue.</summary>
        public string Title { get; set; } = string.Empty;

        public string PrintErrorMessage { get; private set; } = string.Empty;
        public string PrintErrorCaption { get; private set; } = "Print Error";

        /// <summary>The printer's resolution in dots per inch (the screen's when the ticket has none).</summary>
        public PageResolution PrinterPageResolution
        {
            get
            {
                PageResolution resolution = PrinterTicket.PageResolution;
                // If the ticket gives no X or Y resolution, 96 dpi is used for both.
                return resolution?.X != null && resolution.Y != null ? resolution : new PageResolution((int)ScreenDpi, (int)ScreenDpi);
            }
        }

        public PageOrientation PrinterPageOrientation => PrinterTicket.PageOrientation ?? PageOrientation.Portrait;

        /// <summary>Printer dots per screen pixel.</summary>
        public double PageZoom => PrinterPageResolution.X.Value / ScreenDpi;

        /// <summary>Page width and height in screen pixels (1/96 inch), as the paper lies (landscape swaps them).</summary>
        public double PageWidth => PrinterPageOrientation == PageOrientation.Landscape ? MediaHeight : MediaWidth;
        public double PageHeight => PrinterPageOrientation == PageOrientation.Landscape ? MediaWidth : MediaHeight;

        /// <summary>
        /// Without a media size the page is taken as 8.5 x 11 inches, which is 816 x 1056 pixels.
        /// </summary>
        private double MediaWidth => PrinterTicket.PageMediaSize?.Width ?? 8.5 * ScreenDpi;
        private double MediaHeight => PrinterTicket.PageMediaSize?.Height ?? 11 * ScreenDpi;

        /// <summary>What the current page is drawn with, between BeginDoc and EndDoc.</summary>
        public DrawingContext Canvas { get; private set; }

        /// <summary>True when there is a printer to print on; else the error message and caption say why.</summary>
        public bool ValidatePrinter()
        {
            if (PrinterQueue == null)
            {
                PrintErrorMessage = "No printer is set up. Please set up a printer.";
                return false;
            }
            // Refresh updates the status flags before they are checked.
            PrinterQueue.Refresh();
            if (PrinterQueue.IsOffline || PrinterQueue.IsInError || PrinterQueue.IsNotAvailable)
            {
                PrintErrorMessage = "The printer \"" + PrinterQueue.FullName + "\" is not available.";
                return false;
            }
            PrintErrorMessage = string.Empty;
            return true;
        }

        public void BeginDoc()
        {
            pages.Clear();
            StartPage();
        }

        public void NewPage()
        {
            // Closing fixes the finished page's drawing before the next page opens.
            Canvas?.Close();
            StartPage();
        }

        /// <summary>Sends the pages drawn since BeginDoc to the printer.</summary>
        public void EndDoc()
        {
            Canvas?.Close();
            Canvas = null;
            // All pages go to the queue as one batch job. The list is then cleared for the next
            // BeginDoc.
            XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(PrinterQueue);
            VisualsToXpsDocument batch = (VisualsToXpsDocument)writer.CreateVisualsCollator(PrinterTicket, PrinterTicket);
            batch.BeginBatchWrite();
            foreach (DrawingVisual page in pages)
                batch.Write(page, PrinterTicket);
            batch.EndBatchWrite();
            pages.Clear();
        }

        private void StartPage()
        {
            currentPage = new DrawingVisual();
            pages.Add(currentPage);
            // Canvas stays valid until the next NewPage or EndDoc.
            Canvas = currentPage.RenderOpen();
        }
    }
}

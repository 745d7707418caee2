namespace SynchroStudio.Common.SupportClasses
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Provides simple interface to handle printing.
    /// </summary>
    public static class PrintHelper
    {
        #region Class Constants
        /// <summary>
        /// Name of the PDF printer.
        /// </summary>
        public static readonly string PDFPrinterName;
        #endregion Class Constants

        #region Instance Variables
        /// <summary>
        /// Pointer to current windows spooler on the local host.
        /// </summary>
        private static LocalPrintServer _printServer;
        #endregion Instance Variables

        /// <summary>
        /// Runs once, on first use of PrintHelper, and may show a message box at that point. An
        /// exception from the fallback lookup escapes as TypeInitializationException.
        /// </summary>
        static PrintHelper()
        {
            // Matched with Contains in the fallback below, but exactly in TrySetPDFPrinter.
            PDFPrinterName = "Microsoft Print to PDF";
            // Set up full collection of page sizes for printers
            PageSizes = new Dictionary<PageMediaSizeName, PageMediaSize>
            {
                //Metric (paper sizes are measured in millimetres):
                { PageMediaSizeName.ISOA0, new PageMediaSize(3177.6, 4492.8) }, //A0 (841 x 1189 mm)
                { PageMediaSizeName.ISOA1, new PageMediaSize(2246.4, 3177.6) }, //A1 (594 x 841 mm)
                { PageMediaSizeName.ISOA2, new PageMediaSize(1584, 2246.4) }, //A2 (420 x 594 mm)
                { PageMediaSizeName.ISOA3, new PageMediaSize(1123.2, 1584) }, //A3 (297 x 420 mm)
                { PageMediaSizeName.ISOA4, new PageMediaSize(796.8, 1123.2) }, //A4 (210 x 297 mm, 8.27 x 11.69 inches)
                { PageMediaSizeName.ISOA5, new PageMediaSize(556.8, 796.8) }, //A5 (148 x 210 mm)
                { PageMediaSizeName.ISOA6, new PageMediaSize(393.6, 556.8) }, //A6 (105 x 148 mm)
                { PageMediaSizeName.ISOB0, new PageMediaSize(3782.4, 5347.2) }, //B0 (1000 x 1414 mm)
                { PageMediaSizeName.ISOB1, new PageMediaSize(2668.8, 3782.4) }, //B1 (707 x 1000 mm)
                { PageMediaSizeName.ISOB2, new PageMediaSize(1891.2, 2668.8) }, //B2 (500 x 707 mm)
                { PageMediaSizeName.ISOB3, new PageMediaSize(1334.4, 1891.2) }, //B3 (353 x 500 mm)
                { PageMediaSizeName.ISOB4, new PageMediaSize(940.8, 1334.4) }, //B4 (250 x 353 mm)
                { PageMediaSizeName.ISOC0, new PageMediaSize(3465.6, 4905.6) }, //C0 (917 x 1297 mm)
                { PageMediaSizeName.ISOC1, new PageMediaSize(2448, 3465.6) }, //C1 (648 x 917 mm)
                { PageMediaSizeName.ISOC2, new PageMediaSize(1728, 2448) }, //C2 (458 x 648 mm)
                { PageMediaSizeName.ISOC3, new PageMediaSize(1228.8, 1728) }, //C3 (324 x 458 mm)
                { PageMediaSizeName.ISOC4, new PageMediaSize(864, 1228.8) }, //C4 (229 x 324 mm)
                { PageMediaSizeName.ISOC5, new PageMediaSize(614.4, 864) }, //C5 (162 x 229 mm)
                { PageMediaSizeName.ISOC6, new PageMediaSize(432, 614.4) }, //C6 (114 x 162 mm)

                //Windows North American paper sizes, measured in integers, not decimal numbers (or inches)

                { PageMediaSizeName.NorthAmericaLetter, new PageMediaSize(816, 1056) }, //Letter (8.5 x 11 inches, 215.9 x 279.4 mm)
                { PageMediaSizeName.NorthAmericaLegal, new PageMediaSize(816, 1344) }, //Legal (8.5 x 14 inches, 215.9 x 355.6 mm)
                { PageMediaSizeName.NorthAmericaTabloid, new PageMediaSize(1056, 1632) } //Tabloid (11 x 17 inches, 279.4 x 431.8 mm)
            };

            // This must be created before the fallback below, which queries it through
            // GetPrintersList.
            _printServer = new LocalPrintServer();

            PrintQueue printerQueue;

            try
            {
                printerQueue = GetDefaultPrinter();
            }
            catch(System.Exception ex)
            {
                App.log.Error("PrintHelper() : Failed trying to get the default printer. Exception : " + ex.Message);
                // This is done as a workaround for servers when using GarsatoLive
                // without a printer installed.
                printerQueue = GetPrintersList().ToList().Where(p => p.FullName.Contains(PDFPrinterName)).FirstOrDefault();

                // printerQueue stays null here, and the default printer is still built from it.
                if(printerQueue == null)
                {
                    App.log.Error("PrintHelper() : " + PDFPrinterName + " not found. ");
                    MessageBox.Show("Please setup a printer.",
                        "Print Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Create default printer.
            Printer = new TPrinter(printerQueue, null);
        }

        /// <summary>
        /// Set up the user's options for printing.
        /// </summary>
        /// <param name="frameWnd"> Indicate the Frame Window (likely the Main Window).</param>
        /// <returns> bool if use wants to print.</returns>
        public static bool PrintSetup(Window frameWnd)
        {
            PrintDialog printDiag = new PrintDialog();
            // Seeding the dialog means a cancelled dialog rebuilds Printer from the same queue and
            // ticket.
            printDiag.PrintQueue = Printer.PrinterQueue;
            printDiag.PrintTicket = Printer.PrinterTicket;
            bool printSetup = printDiag.ShowDialog().GetValueOrDefault();
            // Printer is replaced even when the dialog returns false.
            Printer = new TPrinter(printDiag.PrintQueue, printDiag.PrintTicket);
            return printSetup;
        }

        /// <summary>
        /// Return a list of active spoolers on the current host.
        /// </summary>
        public static IEnumerable<PrintQueue> GetPrintersList()
        {
            // Queries the spooler again on every call.
            return _printServer.GetPrintQueues().AsEnumerable<PrintQueue>();
        }

        /// <summary>
        /// Retrieve the default PrintQueue of the local host.
        /// </summary>
        public static PrintQueue GetDefaultPrinter()
        {
            return LocalPrintServer.GetDefaultPrintQueue();
        }

        public static bool TrySetPDFPrinter()
        {
            // An exact FullName match, unlike the Contains match in the constructor.
            var pdfPrinter = _printServer.GetPrintQueues().FirstOrDefault(x => x.FullName.Equals(PDFPrinterName));
            if(pdfPrinter == null)
            {
                MessageBox.Show("\"" + PDFPrinterName + "\" printer not found.",
                        "Print Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Uses the PDF queue's own default ticket, dropping any ticket chosen earlier.
            Printer = new TPrinter(pdfPrinter, pdfPrinter.DefaultPrintTicket);
            return true;
        }

        #region Properties

        #region DPI
        public const int DRAFT_DPI = 300;
        public const int NORMAL_DPI = 600;
        public const int HIGH_DPI = 1200;
        #endregion DPI

        #region PageSizes
        /// <summary>
        /// New collection of page sizes for use with printing.
        /// </summary>
        public static readonly IReadOnlyDictionary<PageMediaSizeName, PageMediaSize> PageSizes;
        #endregion PageSizes

        #region Printer
        /// <summary>
        /// Currently selected printer.
        /// </summary>
        public static TPrinter Printer { get; set; }
        #endregion Printer

        #endregion Properties

    } // End Class

}

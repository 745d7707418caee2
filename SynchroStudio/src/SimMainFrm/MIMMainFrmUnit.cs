/*
 * Gathers shared main-frame state and Win32 helpers. Read-only label tables supply the titles,
 * units and bucket range texts for the results measures. The 2D tables are indexed by unit system
 * first, with row 0 in metric units (kph, km/l) and row 1 in imperial (mph, mpg). Static
 * properties hold the frame window, the video recorder, an info row and the file and scenario
 * names taken from the command line. The helpers reparent a window, find another process's window
 * by title prefix, copy a file while ignoring failures, and empty and remove a folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using DevExpress.XtraPrinting;
using System.Windows;
using System.Windows.Media.TextFormatting;
using Point = linecalc6.PointInfo;
using AdditionalClasses;
using static AdditionalClasses.DelphiFunctions;
using static AdditionalClasses.External;
using SimStatusUnit;
using static SimStatusFrmUnit.SimStatusFrmUnit;
using SimNetDataUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using Microsoft.Office.Interop.Excel;
using SimPedestrianClasses;
using SimSupportingFormsUnit;
using static SimSimWindowDetailFrm.SimWindowDetailFrmUnit;
using static SimVehInfoFrm.SimVehInfoFrmUnit;
using DevExpress.XtraMap;
using Syrolio.Misc.Encryption;
using Excel = Microsoft.Office.Interop.Excel;
using DevExpress.Xpf.NavBar;
using DevExpress.XtraEditors;
using DevExpress.XtraSpreadsheet.Model;
using DevExpress.XtraRichEdit.Model;
using DevExpress.Diagram.Core.Shapes;
using static SimMainFrm.SimMainFrmUnit;
using System.Windows.Interop;
using System.Net.Http;
using DevExpress.Data;
using DevExpress.XtraRichEdit.Export.Rtf;
using SimOptionMainFormUnit;
using static SimVideoRecorderFrm.SimVideoRecorderFrmUnit;
using static SimMainFrm.SimTessules;
using static pas2Cs.MyUnit;
using DevExpress.Data.Linq.Helpers;
using static SimIntersectionFrm.SimIntersectionFrmUnit;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrintingLinks;
using System.Windows.Shell;
using DevExpress.Xpf.Editors;
using static CreditPackagesFrm.CreditPackagesFrmUnit;
using DevExpress.XtraEditors.DXErrorProvider;
using InTime.RoadToll.UI;
using DevExpress.XtraGrid.Blending;
using static System.FormattableString;
using pas2Cs;

namespace SimMainFrm
{
    public class SimMainFrmUnit
    {
        /// <summary>
        /// Never assigned, so every field keeps its default value.
        /// </summary>
        public static readonly Point zeroPt;
        public static string sFileFromParameters { get; set; } = string.Empty;
        public static string sScenarioFromParameters { get; set; } = string.Empty;
        public static SimVehInfoFrm.TInfoBoxRow gl_Info { get; set; } = null;
        /// <summary>
        /// Eight titles, whose indices line up with the columns of mdUnits; for example,
        /// mdUnits[1,3] is "mph" for the "Speed" title.
        /// </summary>
        public static readonly string[] mdTitles = { "Delays / Vehicle", "Stopped Delay / Vehicle", "Stops / Vehicle", "Speed", "Fuel Efficiency", "Blocking Queues",
																"External Backlog", "Queue Lengths"};
        public static readonly string[,] mdUnits = { {"seconds","seconds","# Stops / Veh","kph","km/l","% of time blocked","Vehicles","Queue Type"},
	                                                  {"seconds","seconds","# Stops / Veh","mph","mpg","% of time blocked","Vehicles","Queue Type"}};
        /// <summary>
        /// The delay table has six buckets while the other range tables have seven.
        /// </summary>
        public static readonly string[] mdDelayRanges = { "<= 10", "10 to 20", "20 to 35", "35 to 55", "55 to 80", "> 80" };
        public static readonly string[] mdStopDelayRanges = { "<= 8", "8 to 15", "15 to 27", "27 to 42", "41 to 62", "> 62" };
        public static readonly string[] mdStopRanges = { "< 0.1", "0.1 to 0.2", "0.2 to 0.3", "0.3 to 0.5", "0.5 to 0.7", "0.7 to 1.0", ">= 1.0" };
        public static readonly string[,] mdSpeedRanges = { {">= 60","45 to 60","30 to 45","20 to 30","10 to 20","5 to 10","< 5" },
                                                          { ">= 40", "30 to 40", "20 to 30", "15 to 20", "10 to 15", "5 to 10", "< 5" } };
        public static readonly string[,] mdFuelRanges = { {">= 15","10 to 15","8 to 10","6 to 8","4 to 6","2 to 4","< 2"},
                                                         {">= 30","25 to 30","20 to 25","15 to 20","10 to 15","5 to 10","< 5"} };
        public static readonly string[] mdQueueRanges = { "< 1%", "1 to 5%", "5 to 10%", "10 to 20%", "20 to 30%", "30 to 50%", "> 50%" };
        public static readonly string[] mdBackLogRanges = { "0", "1 to 10", "11 to 20", "21 to 50", "51 to 100", "101 to 200", "> 200" };
        /// <summary>
        /// Seven slots with text only at indices 1, 3 and 5; the empty entries fill the rest.
        /// </summary>
        public static readonly string[] mdQueueLabels = { string.Empty, "Average", string.Empty, "95th Percentile", string.Empty, "Max Observed", string.Empty };
        public static TST7FrameWnd ST7FrameWnd { get; set; }
        public static SimVideoRecorderFrm.TSimRecorder VR { get; set; } = null;
        public static bool bInAllready { get; set; } = false;
        /// <summary>
        /// Passes both handles to External.SetParent and discards its return value.
        /// </summary>
        public static void SP(IntPtr WndChild, IntPtr WndNewParent)
        {
            AdditionalClasses.External.SetParent(WndChild, WndNewParent);
        }
        /// <summary>
        /// Returns the first window under the desktop that belongs to another process and whose
        /// title starts with rootName, or IntPtr.Zero if there is none.
        /// </summary>
        public static IntPtr FindWindowEx(string rootName)
        {
            IntPtr findWindowEx_result = IntPtr.Zero;
            IntPtr nextWindowPointer = IntPtr.Zero; // SynchroStudio process window pointer , parents
            var strN = new StringBuilder(256);
            int synchroProcessId = Process.GetCurrentProcess().Id;

            EnumChildWindows(External.GetDesktopWindow(), (IntPtr hwnd, IntPtr lParam) =>
            {
                External.GetWindowThreadProcessId(hwnd, out int pItemProcessId);
                if (pItemProcessId != synchroProcessId)
                {
                    External.GetWindowText(hwnd, strN, strN.Capacity - 1);
                    // IndexOf + 1 == 1 holds only when IndexOf is 0, so "Excel - Book1" matches
                    // "Excel" but "My Excel" does not; an empty rootName matches the first window
                    // checked.
                    if (strN.ToString().IndexOf(rootName) + 1 == 1)
                    {
                        findWindowEx_result = hwnd;
                        // Returning false stops the enumeration at the first match.
                        return false;
                    }
                }
                return true;
            }, IntPtr.Zero);

            return findWindowEx_result;
        }
        /// <summary>
        /// Does nothing if the source is missing, and swallows any exception from opening, creating
        /// or copying; FileMode.Create truncates an existing destination.
        /// </summary>
        public static void FileCopy(string aSrcFile, string aDestFile)
        {
            FileStream inStream, outStream;

            if (File.Exists(aSrcFile))
            {
                // File exists
                try
                {
                    inStream = new FileStream(aSrcFile, FileMode.Open, FileAccess.Read, FileShare.None);
                    try
                    {
                        outStream = new FileStream(aDestFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                        // The nested finally blocks close both streams even when the copy throws.
                        try
                        {
                            inStream.CopyTo(outStream);
                        }
                        finally
                        {
                            outStream.Dispose();
                        }
                    }
                    finally
                    {
                        inStream.Dispose();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// An empty DirName throws at the index check, because Length - 1 is -1.
        /// </summary>
        public static void CustomDeleteFolder(string DirName)
        {
            bool res = false;
            IntPtr hSr;
            WIN32_FIND_DATA SearchRec = new WIN32_FIND_DATA();
            if (DirName[DirName.Length - 1].ToString() != "\\") DirName += "\\";
            // If no entry is found, the handle is invalid and the loop below never runs.
            hSr = FindFirstFile(DirName + "*.*", out SearchRec);
            res = hSr != INVALID_HANDLE_VALUE;
            try
            {
                while (res)
                {
                    // Each entry is deleted as a file, so subfolders are not removed and the
                    // non-recursive Directory.Delete below throws if anything remains.
                    if (SearchRec.cFileName != "." && SearchRec.cFileName != "..")
                        AdditionalClasses.DelphiFunctions.DeleteFile(DirName + SearchRec.cFileName);
                    res = FindNextFile(hSr, out SearchRec);
                }
            }
            finally
            {
                FindClose(hSr);
            }
            Directory.Delete(DirName);
        }
    }
}

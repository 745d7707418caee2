/*
 * Runs a windowless WinForms message loop that hosts a metric logger and a notification handler,
 * logging startup to a text file under local application data. Each run deletes the previous log,
 * then records the version and a line before each object is created; an exception from startup or
 * from the loop is written to that log rather than escaping.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SynchroHelper
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Syrolio\\Synchro Studio 12\\Logs\\SynchroHelperLog.txt";
            if (File.Exists(strPath))
                File.Delete(strPath);

            try
            {
                WriteText(strPath, "Synchro Helper Version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                WriteText(strPath, "Starting Logger");
                MetricLogger.Logger objLogger = new MetricLogger.Logger();
                WriteText(strPath, "Starting Notification Handler");
                Synchro.ATMS.Notifications.SAIntegrationNotificationHandler objHelper = new Synchro.ATMS.Notifications.SAIntegrationNotificationHandler();
                // With no form given, this blocks until Application.Exit or ExitThread is called,
                // which keeps the process alive.
                System.Windows.Forms.Application.Run();
            }
            catch (Exception ee)
            {
                WriteText(strPath, String.Concat(ee));
            }
        }

        private static void WriteText(string path, string strText)
        {
            // Creating the folder on each write is harmless when it already exists and lets the
            // first run succeed.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!File.Exists(path))
            {
                // Create a file to write to.
                using (StreamWriter sw = File.CreateText(path))
                    sw.WriteLine(strText);
            }
            else
            {
                using (StreamWriter sw = File.AppendText(path))
                    sw.WriteLine(strText);
            }
        }
    }
}

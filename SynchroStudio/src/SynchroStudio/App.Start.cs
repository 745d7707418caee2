using System;
using System.IO;
using System.Windows;
using SynchroStudio.Automation;
using SynchroStudio.Automation.Handlers;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Models;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Views;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.AppValidation;

namespace SynchroStudio
{
    /// <summary>
    /// The start of the studio. Arguments: [file] [/SCENARIO:{guid}] opens Synchro's main window (SynMainFrm)
    /// on the file and scenario; SIMTRAFFIC /SCENARIO:{guid} "file" (what SynMainFrm.actionLoadSimTrafficExecute
    /// passes when it starts SimTraffic) opens SimTraffic's window (TST7FrameWnd) instead.
    /// /AUTOMATION:"actions.json" runs the file's actions (AutomationBroker) without a window.
    /// </summary>
    public partial class App
    {
        private const string SimTrafficArgument = "SIMTRAFFIC";
        private const string ScenarioArgument = "/SCENARIO:";
        private const string AutomationArgument = "/AUTOMATION:";

        /// <summary>
        /// Stays null unless an /AUTOMATION: argument is given.
        /// </summary>
        private static string automationFile;

        /// <summary>
        /// WPF windows need a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            App app = new App();
            // The resources are merged before any window is constructed, so the windows can find
            // them.
            app.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/SynchroStudio;component/Resources/AppResources.xaml", UriKind.Relative) });
            // This must run before any window is built and before the automation check, because it
            // fills automationFile and the static file/scenario fields.
            bool isSimTraffic = ReadArguments(args);

            SynchroDesktopSession.ProjectModel.ErrorLog = new AppValidationHandler(isSimTraffic ? "SimTraffic" : "Synchro")
            {
                ProjectSessionId = SynchroDesktopSession.SessionId.ToString()
            };
            // The session's services, which CoreProject/SynProject use to save, load and keep the recovery info.
            SynchroDesktopSession.ProjectModel.UserSettings = new RegistryUserSettings();
            SynchroDesktopSession.ProjectModel.SimSettingsManager = new IniSimSettingsManager();
            SynchroDesktopSession.ProjectModel.DefaultsProjectProvider = new DefaultsProjectProvider();
            // The map's background objects (bitmaps, DXF/shape files) are drawn through the WPF manager.
            SynchroDesktopSession.ProjectModel.BackObjectsManager = new SynchroStudio.Graphics.WPFBackObjectsManager();

            if (automationFile != null)
            {
                // The project that SynMainFrm creates as it loads (FormCreateBackground), for the actions to work on.
                SynchroDesktopSession.ProjectModel.CurrentProject = new SynchroStudioCore.Synchro.SynProject(SynchroDesktopSession.ProjectModel, true, false);
                // The broker (SynchroStudioCore) registers the handlers that need no WPF; ExportReports runs the report writer (SynchroStudio).
                var broker = new AutomationBroker();
                broker.AddActionHandler(new ExportReportsHandler());
                // The automation path returns before the splash, the main window and app.Run, so
                // the process ends once the actions finish.
                broker.Execute(File.ReadAllText(automationFile));
                return;
            }

            // The program's folder in the public documents (the installer's; the main window keeps its ribbon layout there).
            if (CommonFolders.SynchroCommonDocumentsFolder() != string.Empty)
                Directory.CreateDirectory(CommonFolders.SynchroCommonDocumentsFolder());

            // The main windows use the splash while they load (FormCreate), so it exists before them.
            SynSplashFrmUnit.frmSplash = new SynSplashFrm();
            Window mainWindow;
            if (isSimTraffic)
            {
                SynSplashFrmUnit.frmSplash.SetImage(SynSplashFrmUnit.frmSplash.imgSimTraffic);
                mainWindow = new TST7FrameWnd();
            }
            else
            {
                SynSplashFrmUnit.frmSplash.SetImage(SynSplashFrmUnit.frmSplash.imgSynchro);
                SynMainFrm synchroMain = new SynMainFrm();
                // FormCreateBackground reads SynMainFrmModel.frmSynchroMain: publish the window before it loads.
                SynMainFrmModel.frmSynchroMain = synchroMain;
                // Only Synchro's window routes unhandled dispatcher exceptions to its handler; the
                // SimTraffic path hooks nothing here.
                app.DispatcherUnhandledException += synchroMain.AppException;
                mainWindow = synchroMain;
            }
            SynSplashFrmUnit.frmSplash.Show();

            app.MainWindow = mainWindow;
            // Run blocks until the main window closes.
            app.Run(mainWindow);
        }

        /// <summary>Puts the file and scenario of the command line where the chosen main window reads them; true for SimTraffic.</summary>
        private static bool ReadArguments(string[] args)
        {
            bool isSimTraffic = false;
            string fileName = string.Empty;
            string scenario = string.Empty;
            // Later arguments overwrite earlier ones. Any argument that is not a recognised switch
            // is taken as the file name, so only the last one counts.
            foreach (string arg in args)
            {
                if (string.Equals(arg, SimTrafficArgument, StringComparison.OrdinalIgnoreCase))
                    isSimTraffic = true;
                else if (arg.StartsWith(ScenarioArgument, StringComparison.OrdinalIgnoreCase))
                    scenario = arg.Substring(ScenarioArgument.Length);
                else if (arg.StartsWith(AutomationArgument, StringComparison.OrdinalIgnoreCase))
                    automationFile = arg.Substring(AutomationArgument.Length).Trim('"');
                else
                    fileName = arg.Trim('"');
            }

            // Only the chosen window's fields are set. The other window's fields keep whatever
            // they held before.
            if (isSimTraffic)
            {
                SimMainHelper.sFileFromParameters = fileName;
                SimMainHelper.sScenarioFromParameters = scenario;
            }
            else
            {
                SynMainFrmModel.sFileFromParameters = fileName;
                SynMainFrmModel.sScenarioFromParameters = scenario;
            }
            return isSimTraffic;
        }
    }
}

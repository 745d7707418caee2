using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Common.AppValidation;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// The activity log window, shared by the windows that show or close it: one window lists the messages
    /// of the project session's error log.
    /// </summary>
    public static class ErrorWindowReference
    {
        /// <summary>
        /// The Closed handler clears this, so the next display builds a new window; WPF cannot show
        /// a closed window again.
        /// </summary>
        public static ErrorActivityLogWindow ErrorActivityLogWindow { get; set; }

        /// <summary>Shows the activity log (the window is created the first time), in front of the main window.</summary>
        public static void DisplayActivityLog()
        {
            if (ErrorActivityLogWindow == null)
            {
                ErrorActivityLogWindow = new ErrorActivityLogWindow(SynchroDesktopSession.ProjectModel.ErrorLog, SynchroDesktopSession.SessionId.ToString());
                // Without a running application, the window has no owner.
                ErrorActivityLogWindow.Owner = Application.Current?.MainWindow;
            }
            ErrorActivityLogWindow.Show();
            // Activate brings an already open window to the front.
            ErrorActivityLogWindow.Activate();
        }
    }

    /// <summary>The activity log: the error log's messages of one project session, by log type, kept up to date.</summary>
    public class ErrorActivityLogWindow : Window
    {
        private readonly IAppValidationHandler errorLog;
        private readonly string projectSessionId;
        private readonly ListBox messages = new ListBox();

        public ErrorActivityLogWindow(IAppValidationHandler errorLog, string projectSessionId)
        {
            this.errorLog = errorLog;
            this.projectSessionId = projectSessionId;
            Title = "Activity Log";
            Width = 640;
            Height = 400;
            Content = messages;
            Fill();
            // With no log, the window stays empty and subscribes to nothing.
            if (errorLog != null)
                errorLog.ErrorAdded += OnErrorAdded;
            // Unsubscribing on close stops the log from refilling a closed window. The shared
            // reference is cleared only while it still points at this window.
            Closed += (sender, e) =>
            {
                if (errorLog != null)
                    errorLog.ErrorAdded -= OnErrorAdded;
                if (ErrorWindowReference.ErrorActivityLogWindow == this)
                    ErrorWindowReference.ErrorActivityLogWindow = null;
            };
        }

        /// <summary>Closes the log window.</summary>
        public void CloseError()
        {
            Close();
        }

        private void OnErrorAdded(AppErrorModel error)
        {
            // Invoke runs Fill on the window's thread, whatever thread raised the event.
            Dispatcher.Invoke(Fill);
        }

        private void Fill()
        {
            // The whole list is rebuilt on every new message, each line as "type: message".
            messages.Items.Clear();
            if (errorLog == null)
                return;
            foreach (KeyValuePair<string, List<string>> logType in errorLog.GetErrorsPerProjectSession(projectSessionId))
                foreach (string message in logType.Value)
                    messages.Items.Add(logType.Key + ": " + message);
        }
    }
}

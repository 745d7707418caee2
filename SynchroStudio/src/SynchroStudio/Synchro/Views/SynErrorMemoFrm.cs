using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Common.AppValidation;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// The "Errors and Warnings" window of the coding error check and of the optimizers: InitErrorCheckWindow
    /// makes the window of a run, whose ErrorCheck the check or the optimizer fills; the window lists the
    /// messages by log type and comes up when the first one arrives. ErrorMemoWnd is the window of the last run.
    /// </summary>
    public class SynErrorMemoFrm : Window
    {
        public static SynErrorMemoFrm ErrorMemoWnd { get; private set; }

        public AppValidationHandler ErrorCheck { get; }

        private readonly ListBox messages = new ListBox();

        public SynErrorMemoFrm(string title, string topLabel, bool sortingEnabled)
        {
            ErrorCheck = new AppValidationHandler(title, topLabel, sortingEnabled);
            Title = title;
            Width = 600;
            Height = 360;
            var panel = new DockPanel();
            if (!string.IsNullOrEmpty(topLabel))
            {
                var label = new Label { Content = topLabel };
                DockPanel.SetDock(label, Dock.Top);
                panel.Children.Add(label);
            }
            panel.Children.Add(messages);
            Content = panel;
            // Closed detaches this handler again, so ErrorCheck no longer calls into a closed
            // window.
            ErrorCheck.ErrorAdded += OnErrorAdded;
            Closed += (sender, e) =>
            {
                ErrorCheck.ErrorAdded -= OnErrorAdded;
                // Clears the static only if this is still the current window, so an older window
                // closing later cannot drop the newer one.
                if (ErrorMemoWnd == this)
                    ErrorMemoWnd = null;
            };
        }

        /// <summary>The window of a new run (the one of the previous run is closed), kept by the main window.</summary>
        public static SynErrorMemoFrm InitErrorCheckWindow(Window owner, string title, string topLabel, bool sortingEnabled)
        {
            // The old window's Closed handler nulls ErrorMemoWnd first, and the assignment below
            // then sets the new one.
            ErrorMemoWnd?.Close();
            ErrorMemoWnd = new SynErrorMemoFrm(title, topLabel, sortingEnabled)
            {
                Owner = Application.Current?.MainWindow ?? owner,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            return ErrorMemoWnd;
        }

        private void OnErrorAdded(AppErrorModel error)
        {
            // Invoke runs the refill on the window's own thread whatever thread raises ErrorAdded,
            // and blocks that thread until the refill is done.
            Dispatcher.Invoke(() =>
            {
                Fill();
                if (!IsVisible)
                    Show();
            });
        }

        private void Fill()
        {
            // The whole list is rebuilt on every message, so each arrival costs as much as all
            // messages so far.
            messages.Items.Clear();
            foreach (KeyValuePair<string, List<string>> logType in ErrorCheck.GetErrors())
            {
                // Sorting applies within a log type only; the log types keep the order GetErrors
                // gives them.
                IEnumerable<string> lines = ErrorCheck.SortingEnabled ? logType.Value.OrderBy(m => m) : logType.Value;
                foreach (string message in lines)
                    messages.Items.Add(logType.Key + ": " + message);
            }
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Common.AppValidation;

namespace SynchroStudio.SimTraffic.Views
{
    /// <summary>
    /// SimTraffic's "Errors and Warnings" window (as Synchro's SynErrorMemoFrm): InitErrorCheckWindow makes the
    /// window of a check, whose ErrorCheck the SimTraffic error check fills; the window lists the messages by
    /// log type and comes up when the first one arrives.
    /// </summary>
    public class SimErrorMemoWnd : Window
    {
        /// <summary>
        /// Holds the only open window. A new check closes the previous one, and the Closed handler
        /// clears this property.
        /// </summary>
        public static SimErrorMemoWnd ErrorMemoWnd { get; private set; }

        public SimTrafficValidationProcessor ErrorCheck { get; }

        private readonly ListBox messages = new ListBox();

        public SimErrorMemoWnd(string title, string topLabel, bool sortingEnabled)
        {
            ErrorCheck = new SimTrafficValidationProcessor(title, topLabel, sortingEnabled);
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
            // The handler is removed on Closed, so a closed window never refills from the check it
            // belonged to.
            ErrorCheck.ErrorAdded += OnErrorAdded;
            Closed += (sender, e) =>
            {
                ErrorCheck.ErrorAdded -= OnErrorAdded;
                // Only clears the property if it still points at this window. A newer window stays
                // registered.
                if (ErrorMemoWnd == this)
                    ErrorMemoWnd = null;
            };
        }

        /// <summary>The window of a new check (the one of the previous check is closed).</summary>
        public static SimErrorMemoWnd InitErrorCheckWindow(Window owner, string title, string topLabel = "", bool sortingEnabled = true)
        {
            ErrorMemoWnd?.Close();
            ErrorMemoWnd = new SimErrorMemoWnd(title, topLabel, sortingEnabled)
            {
                Owner = owner,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            return ErrorMemoWnd;
        }

        private void OnErrorAdded(AppErrorModel error)
        {
            // The list is changed on the window's own thread, whatever thread raises ErrorAdded.
            Dispatcher.Invoke(() =>
            {
                Fill();
                if (!IsVisible)
                    Show();
            });
        }

        private void Fill()
        {
            // Every new message rebuilds the whole list.
            messages.Items.Clear();
            foreach (KeyValuePair<string, List<string>> logType in ErrorCheck.GetErrors())
            {
                // When sorting is on, messages are ordered within each log type. The log types
                // keep the order GetErrors returns.
                IEnumerable<string> lines = ErrorCheck.SortingEnabled ? logType.Value.OrderBy(m => m) : logType.Value;
                foreach (string message in lines)
                    messages.Items.Add(logType.Key + ": " + message);
            }
        }
    }
}

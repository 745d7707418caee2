// Written from its callers (declared nowhere in the first commit): the errors-and-warnings window of the long
// operations (volume files, cycle and offset optimization, the HCS export). InitErrorCheckWindow makes the window and
// its error log (ErrorCheck, the program's AppValidationHandler); the operation adds its messages to the log, from any
// thread, and the window shows itself with the first one. ErrorMemoWnd is the window made last.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SynchroStudioCore.Common.AppValidation;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynErrorMemoFrm : Window
    {
        private readonly List<string> _lines = new List<string>();

        public SynErrorMemoFrm(string title, string topLabel, bool sortingEnabled)
        {
            InitializeComponent();
            Title = title;
            TopLabel.Text = topLabel;
            TopLabel.Visibility = string.IsNullOrEmpty(topLabel) ? Visibility.Collapsed : Visibility.Visible;
            ErrorCheck = new AppValidationHandler(title, topLabel, sortingEnabled);
            ErrorCheck.ErrorAdded += ErrorAdded;
        }

        /// <summary>The error log the operation writes to.</summary>
        public AppValidationHandler ErrorCheck { get; }

        /// <summary>The errors-and-warnings window made last.</summary>
        public static SynErrorMemoFrm ErrorMemoWnd { get; private set; }

        public static SynErrorMemoFrm InitErrorCheckWindow(Window owner, string title, string topLabel, bool sortingEnabled)
        {
            ErrorMemoWnd = new SynErrorMemoFrm(title, topLabel, sortingEnabled);
            if (owner != null && owner.IsLoaded)
            {
                ErrorMemoWnd.Owner = owner;
            }

            return ErrorMemoWnd;
        }

        private void ErrorAdded(AppErrorModel error)
        {
            string line = error.NodeId > 0
                ? $"{error.ErrorLogtype} {error.ErrorId}: Node {error.NodeId}: {error.ErrorMessage}"
                : $"{error.ErrorLogtype} {error.ErrorId}: {error.ErrorMessage}";
            Dispatcher.BeginInvoke(new Action(() => AddLine(line)));
        }

        private void AddLine(string line)
        {
            _lines.Add(line);
            IEnumerable<string> shown = ErrorCheck.SortingEnabled ? _lines.OrderBy(l => l, StringComparer.CurrentCulture) : _lines;
            Memo.Text = string.Join(Environment.NewLine, shown);
            if (!IsVisible)
            {
                Show();
            }
        }

        private void CloseBtnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

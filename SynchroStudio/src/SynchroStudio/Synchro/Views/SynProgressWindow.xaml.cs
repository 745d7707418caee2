/*
 * Shows a modal progress window while a caller-supplied DoWork handler runs on a BackgroundWorker.
 * RunInDialog starts the worker and then blocks in ShowDialog. Progress reports that carry a
 * ProgressInfo are unpacked into updates of two gauges, four labels, the title and a running
 * minimum delay score. When the worker finishes, the completion handler logs any error and closes
 * the window, which ends RunInDialog. Cancel only requests cancellation, so the window stays open
 * until the work handler stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common;
using SynchroStudioCore.Common.ProgressInfo;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynProgressWindow.xaml
    /// </summary>
    public partial class SynProgressWindow : Window
    {
        /// <summary>
        /// Started from the UI thread in RunInDialog, so it raises ProgressChanged and
        /// RunWorkerCompleted on that thread, and the handlers can touch controls.
        /// </summary>
        private BackgroundWorker _worker;
        private MessageBoxResult _frmResult;

        /// <summary>
        /// Index order matters: PercentInfo index 0 is Gauge1 and 1 is Gauge2, and LabelInfo
        /// indexes 0 to 3 are Label1 to Label4.
        /// </summary>
        private List<ProgressBar> _progressBars;
        private List<Label> _labels;

        /// <summary>
        /// Starts at 0, so OptimizationsMinDelayScore reports of 0 or more cannot lower it until
        /// UpdateOverallBest sets a starting value.
        /// </summary>
        public int MinDelay { get; set; }

        public SynProgressWindow(DoWorkEventHandler workEvent)
        {
            InitializeComponent();
            _progressBars = new List<ProgressBar>() { Gauge1, Gauge2 };
            _labels = new List<Label>() { Label1, Label2, Label3, Label4 };
            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.ProgressChanged += WorkerProgressChanged;
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
            _worker.DoWork += workEvent;
        }

        /// <summary>
        /// The worker is started first because ShowDialog does not return until the completion
        /// handler closes the window.
        /// </summary>
        public void RunInDialog()
        {
            // this runs the do work asynchronously
            _worker.RunWorkerAsync();

            // ...but the dialog box can only run on the UI thread
            this.ShowDialog();
        }

        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _worker.Dispose();
            if (e.Error != null || e.Cancelled)
            {
                _frmResult = MessageBoxResult.Cancel;
            }
            // Errors thrown by the work handler are recorded in the project error log with their
            // message and stack trace rather than rethrown.
            if (e.Error != null)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Progress", e.Error.Message + Environment.NewLine + e.Error.StackTrace);
            }
            _frmResult = MessageBoxResult.OK;
            
            // Close the window when the worker completes
            Close();
        }

        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports whose user state is not a ProgressInfo are ignored. One report can carry
            // several arguments, which are applied in order, and unknown argument types are
            // skipped.
            if (e.UserState is ProgressInfo info)
            {
                foreach (var argument in info.Arguments)
                {
                    switch (argument)
                    {
                        case DelayInfo delayInfo:
                            UpdateDelay(delayInfo);
                            break;
                        case PercentInfo percentInfo:
                            UpdatePercent(percentInfo);
                            break;
                        case LabelInfo labelInfo:
                            UpdateLabel(labelInfo);
                            break;
                        case TitleInfo titleInfo:
                            UpdateTitle(titleInfo);
                            break;
                        case ProgressBarNumbersInfo progressBarNumbersInfo:
                            {
                                SetNumberOfProgressBarsShown(progressBarNumbersInfo.NumberOfProgressBars);
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
        }

        public void CancelClick(System.Object Sender, System.Windows.RoutedEventArgs e)
        {
            _frmResult = MessageBoxResult.Cancel;
            // Only sets CancellationPending; the work handler has to check it, and the window
            // closes only when the worker completes.
            _worker.CancelAsync();
        }

        public void FormShow(System.Object Sender, System.Windows.RoutedEventArgs e)
        {
            this.HideWindowButtons();
            _frmResult = MessageBoxResult.None;

            // Places the error log window beside this dialog, centred vertically on the owner and
            // ending where this window would begin if centred. With owner Left 0 and width 1000,
            // this window 400 wide and the log 300 wide, Left = 0 + 300 - 300 = 0.
            if (ErrorWindowReference.ErrorActivityLogWindow is ErrorActivityLogWindow errWindow && this.Owner != null)
            {
                errWindow.Top = Owner.Top + (Owner.ActualHeight - errWindow.ActualHeight) / 2.0;
                errWindow.Left = Owner.Left + (Owner.ActualWidth - this.Width) / 2.0 - errWindow.ActualWidth;
                errWindow.Activate();
            }
        }

        /// <summary>
        /// Each call shrinks the window by the button height again.
        /// </summary>
        public void HideCancelButton()
        {
            btnCancel.Visibility = System.Windows.Visibility.Hidden;
            this.Height -= btnCancel.Height;
        }

        /// <summary>
        /// Only 1 and 2 are acted on. The visibility checks keep repeated calls from changing the
        /// height twice, and any other count does nothing.
        /// </summary>
        public void SetNumberOfProgressBarsShown(int aNumberOfProgressBars)
        {
            if (aNumberOfProgressBars == 1)
            {
                if (Gauge2.Visibility == System.Windows.Visibility.Visible)
                {
                    this.Height -= Gauge2.Height;
                    Gauge2.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else if (aNumberOfProgressBars == 2)
            {
                if (Gauge2.Visibility == System.Windows.Visibility.Hidden)
                {
                    this.Height += Gauge2.Height;
                    Gauge2.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        private void UpdateDelay(DelayInfo info)
        {
            // UpdateOverallBest resets the minimum without touching Label3.
            // OptimizationsMinDelayScore only lowers it: with MinDelay at 120, a score of 95 sets
            // 95 and updates the label, while 130 is ignored.
            switch (info.Type)
            {
                case DelayInfoType.UpdateOverallBest:
                    MinDelay = info.Delay;
                    break;
                case DelayInfoType.OptimizationsMinDelayScore:
                    if (MinDelay > info.Delay)
                    {
                        MinDelay = info.Delay;
                        Label3.Content = "Network Minimum Delay Score = " + GrapHelpUnitUnit.dStr(MinDelay);
                    }
                    break;
            }
        }

        private void UpdatePercent(PercentInfo info)
        {
            // Out-of-range indexes are ignored rather than thrown.
            if (info.ProgressBarIndex >= 0 &&
                info.ProgressBarIndex < _progressBars.Count)
            {
                _progressBars[info.ProgressBarIndex].Value = info.Percent;
            }
        }

        private void UpdateLabel(LabelInfo info)
        {
            if (info.LabelIndex >= 0 &&
                info.LabelIndex < _labels.Count)
            {
                _labels[info.LabelIndex].Content = info.Text;
            }
        }

        private void UpdateTitle(TitleInfo info)
        {
            // With ReplaceTitleIfEmpty set, the title changes only while it is empty; otherwise it
            // is always replaced.
            if (info.ReplaceTitleIfEmpty is false ||
                this.Title == string.Empty)
            {
                this.Title = info.Title;
            }
        }
    }
}

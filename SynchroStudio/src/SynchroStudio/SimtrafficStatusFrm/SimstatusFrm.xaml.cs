/*
 * A modeless status window for a running simulation that shows the run's end time and, each time
 * UpdateWnd is polled, the scheduler's current time and vehicle counts. Show clears the
 * scheduler's count information before forcing the first refresh, so the display starts from
 * cleared counters. The Stop button and closing the window both stop the shared scheduler. A
 * separate button writes one error-log message for each flag set in the scheduler's sdReason.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ErrorLogFrm;
using GrapHelpUnit;
using NetManagerUnit;
using SimSchedulerUnit;

namespace SimstatusFrm
{
    /// <summary>
    /// Interaction logic for SimstatusFrm.xaml
    /// </summary>
    public partial class TfrmSimStatusWnd : System.Windows.Window
    {
        public TfrmSimStatusWnd()
        {
            InitializeComponent();
        }
        public void StopClick(System.Object Sender,
        RoutedEventArgs e)
        {
            SimSchedulerUnitUnit.gScheduler.StopScheduler();
        }
        public void FormClose(System.Object Sender, System.EventArgs e)
        {
            SimSchedulerUnitUnit.gScheduler.StopScheduler();
        }
        public void Button1Click(System.Object Sender, RoutedEventArgs e)
        {
            // Each flag is checked on its own, so one click can log several messages, in the order
            // these checks appear.
            if (SimSchedulerUnitUnit.gScheduler.sdReason.Contains(sSeedReasonsEnum.srNoFile)) ErrorLogFrmUnit.AddError("", "Recording Reason: HST file not found.");
            if (SimSchedulerUnitUnit.gScheduler.sdReason.Contains(sSeedReasonsEnum.srFileCheckSum)) ErrorLogFrmUnit.AddError("", ("Recording Reason: Synchro file changed after recording."));
            if (SimSchedulerUnitUnit.gScheduler.sdReason.Contains(sSeedReasonsEnum.srVersion)) ErrorLogFrmUnit.AddError("", ("Recording Reason: Recorded with different build number."));
            if (SimSchedulerUnitUnit.gScheduler.sdReason.Contains(sSeedReasonsEnum.srNoStats)) ErrorLogFrmUnit.AddError("", ("Recording Reason: No statistics in history, maybe recording is partial."));
            if (SimSchedulerUnitUnit.gScheduler.sdReason.Contains(sSeedReasonsEnum.srSeedDirty)) ErrorLogFrmUnit.AddError("", ("Recording Reason: Dirty Seeding in history, file maybe changed."));
            if (SimSchedulerUnitUnit.gScheduler.sdReason.Contains(sSeedReasonsEnum.sr3dSeedDirty)) ErrorLogFrmUnit.AddError("", ("Recording Reason: 3d history file is missing or old."));
            if (SimSchedulerUnitUnit.gScheduler.sdReason.Contains(sSeedReasonsEnum.srTimeData)) ErrorLogFrmUnit.AddError("", ("Recording Reason: simulation uses SynTimingFrm data file."));
            if (SimSchedulerUnitUnit.gScheduler.sdReason.Contains(sSeedReasonsEnum.srFileChanged)) ErrorLogFrmUnit.AddError("", ("Recording Reason: Synchro file changed for quick simulation."));
        }
        public void OnLoad(System.Object Sender, System.EventArgs e)
        {

        }
        public void Show(string cap, int endTime)
        {
            Panel1Caption.Content = cap;
            // Times are divided by 864000, the number of tenths of a second in a day, which gives
            // the day fraction FromOADate expects. For example, 36000 becomes 1/24 of a day and
            // shows as "1:00:00 A", since the "t" format prints only the first letter of the AM/PM
            // marker.
            EndTimeLbl.Content = DateTime.FromOADate(endTime / 864000d).ToString("h:mm:ss t");
            this.Show();
            SimSchedulerUnitUnit.gScheduler.ClearCountInfo();
            UpdateWnd(true);
        }
        public void UpdateWnd(bool bForce)
        {
            TCountInfo ci;
            ci = new TCountInfo();

            int iNetTime = 0;
            iNetTime = SimSchedulerUnitUnit.gScheduler.NetworkTime();

            // While IsCIActive is true, every call refreshes, whatever the caller passed as
            // bForce.
            if (SimSchedulerUnitUnit.gScheduler.IsCIActive())
            {
                bForce = true;
            }

            // Otherwise the labels refresh only when network time is a multiple of 100, so a poll
            // between those ticks changes nothing.
            if (((iNetTime % 100) == 0) || bForce)
            {
                SimSchedulerUnitUnit.gScheduler.GetCountInfo(ref ci);
                curTimeLbl.Content = (DateTime.FromOADate(ci.curTime / 864000d).ToString("h:mm:ss t"));
                ActiveLbl.Content = GrapHelpUnitUnit.dStr(ci.active);
                EnteredLbl.Content = GrapHelpUnitUnit.dStr(ci.entered);
                ExitedLbl.Content = GrapHelpUnitUnit.dStr(ci.exited);
                WaitingLbl.Content = GrapHelpUnitUnit.dStr(ci.mCountInfoWaiting);
                StoppedLbl.Content = GrapHelpUnitUnit.dStr(ci.stopped);
                // Per-minute counts are shown only on multiples of 600, which are also multiples
                // of 100. NewMinCountInfo is called after ci was read, so the labels show the
                // values from before that call.
                if ((iNetTime % (600)) == 0)
                {
                    EnteredMinLbl.Content = (GrapHelpUnitUnit.dStr(ci.enteredMin));
                    ExitedMinLbl.Content = (GrapHelpUnitUnit.dStr(ci.exitedMin));
                    SimSchedulerUnitUnit.gScheduler.NewMinCountInfo();
                }
            }
        }
    }

    public class SimstatusFrmUnit
    {
        /// <summary>
        /// A single shared window instance held in a static property.
        /// </summary>
        public static TfrmSimStatusWnd frmSimStatusWnd { get; set; }
    }
}

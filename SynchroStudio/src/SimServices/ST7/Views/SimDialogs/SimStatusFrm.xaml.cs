/*
 * Runs the simulation status window, which shows the run caption and end time and then refreshes
 * vehicle counters read from the global scheduler. A single shared instance lives in
 * SimstatusFrmUnit.frmSimStatusWnd. StatusFormOpen creates it and StatusFormClose closes and
 * clears it, both on the main frame's dispatcher, so callers off the UI thread can use them. Show
 * and UpdateWnd also run their work through Dispatcher.Invoke, which blocks the caller until the
 * UI thread finishes. The Stop button and FormClose both stop the scheduler.
 */
using System;
using System.Windows;
using NetManagerUnit;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Views;

public partial class TfrmSimStatusWnd : Window, ISimStatusView
{
    public TfrmSimStatusWnd()
    {
        InitializeComponent();
    }
    public void StopClick(object Sender, RoutedEventArgs e)
    {
        // Only the shared scheduler is stopped; this handler leaves the window open.
        SimSchedulerModel.gScheduler.StopScheduler();
    }

    public void StatusFormClose()
    {
        SimMainFrmUnit.ST7FrameWnd.Dispatcher.Invoke(() =>
        {
            // A null reference means no window is open, so repeated calls do nothing.
            if (SimstatusFrmUnit.frmSimStatusWnd != null)
            {
                SimstatusFrmUnit.frmSimStatusWnd.Close();
                SimstatusFrmUnit.frmSimStatusWnd = null;
            }
        });
    }

    public void StatusFormOpen()
    {
        SimMainFrmUnit.ST7FrameWnd.Dispatcher.Invoke(() =>
        {
            if (SimstatusFrmUnit.frmSimStatusWnd == null)
            {
                SimstatusFrmUnit.frmSimStatusWnd = new TfrmSimStatusWnd();
                // Only creates the window and sets its owner. The window stays hidden until
                // Show(cap, endTime) is called.
                SimstatusFrmUnit.frmSimStatusWnd.Owner = SimMainFrmUnit.ST7FrameWnd;
            }
        });
    }

    public void FormClose(object Sender, EventArgs e)
    {
        SimSchedulerModel.gScheduler.StopScheduler();
    }

    public void Button1Click(object Sender, RoutedEventArgs e)
    {
        // Each reason flag in sdReason is tested on its own. Several flags add several error-log
        // entries, and an empty set adds none.
        if (SimSchedulerModel.gScheduler.sdReason.Contains(sSeedReasonsEnum.srNoFile))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(String.Empty, "Recording Reason: HST file not found.");
        }
        if (SimSchedulerModel.gScheduler.sdReason.Contains(sSeedReasonsEnum.srFileCheckSum))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(String.Empty, "Recording Reason: Synchro file changed after recording.");
        }
        if (SimSchedulerModel.gScheduler.sdReason.Contains(sSeedReasonsEnum.srVersion))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(String.Empty, "Recording Reason: Recorded with different build number.");
        }
        if (SimSchedulerModel.gScheduler.sdReason.Contains(sSeedReasonsEnum.srNoStats))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(String.Empty, "Recording Reason: No statistics in history, maybe recording is partial.");
        }
        if (SimSchedulerModel.gScheduler.sdReason.Contains(sSeedReasonsEnum.srSeedDirty))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(String.Empty, "Recording Reason: Dirty Seeding in history, file maybe changed.");
        }
        if (SimSchedulerModel.gScheduler.sdReason.Contains(sSeedReasonsEnum.sr3dSeedDirty))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(String.Empty, "Recording Reason: 3d history file is missing or old.");
        }
        if (SimSchedulerModel.gScheduler.sdReason.Contains(sSeedReasonsEnum.srTimeData))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(String.Empty, "Recording Reason: simulation uses SynTimingFrm data file.");
        }
        if (SimSchedulerModel.gScheduler.sdReason.Contains(sSeedReasonsEnum.srFileChanged))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError(String.Empty, "Recording Reason: Synchro file changed for quick simulation.");
        }
    }

    public void OnLoad(object Sender, EventArgs e)
    {

    }

    public void Show(string cap, int endTime)
    {
        this.Dispatcher.Invoke(() =>
        {
            Panel1Caption.Content = cap;
            // Converts network time to an OLE Automation date by dividing by
            // NETWORK_TIME_TO_OA_TIME_DIVIDER. The "t" specifier prints only the first letter of
            // the AM/PM designator.
            EndTimeLbl.Content =
                (DateTime.FromOADate(
                    Convert.ToDouble(endTime) / TimeUtils.NETWORK_TIME_TO_OA_TIME_DIVIDER)).
                ToString("h:mm:ss t");

            Show();
            // Counters are cleared before the forced refresh, so the first display shows counts
            // taken after the reset.
            SimSchedulerModel.gScheduler.ClearCountInfo();
            UpdateWnd(true);
        });
    }

    public void UpdateWnd(bool bForce)
    {
        this.Dispatcher.Invoke(() =>
        {
            TCountInfo lCurCountInfo = new();
            int lNetworkTime = 0;

            lNetworkTime = SimSchedulerModel.gScheduler.NetworkTime();
            // While IsCIActive is true, every call refreshes the labels, not only calls at the
            // sampled times.
            if (SimSchedulerModel.gScheduler.IsCIActive())
                bForce = true;
            // Unless forced, the labels refresh only at network times that are multiples of 100.
            // At 1300 they update; at 1350 nothing changes.
            if (lNetworkTime % 100 == 0 || bForce)
            {
				SimSchedulerModel.gScheduler.GetCountInfo(ref lCurCountInfo);
					
                this.curTimeLbl.Content =
                    (DateTime.FromOADate(
                        Convert.ToDouble(lCurCountInfo.curTime) / TimeUtils.NETWORK_TIME_TO_OA_TIME_DIVIDER)).
                    ToString("h:mm:ss t");
                this.ActiveLbl.Content = GrapHelpUnitUnit.dStr(lCurCountInfo.active);
                this.EnteredLbl.Content = GrapHelpUnitUnit.dStr(lCurCountInfo.entered);
                this.ExitedLbl.Content = GrapHelpUnitUnit.dStr(lCurCountInfo.exited);
                this.WaitingLbl.Content = GrapHelpUnitUnit.dStr(lCurCountInfo.mCountInfoWaiting);
                this.StoppedLbl.Content = GrapHelpUnitUnit.dStr(lCurCountInfo.stopped);

                // Multiples of 600 are also multiples of 100, so at 1200 both label groups
                // refresh. NewMinCountInfo runs only after the Min values have been copied into
                // their labels. A forced refresh at 1250 skips this block.
                if (lNetworkTime % 600 == 0)
                {
                    this.EnteredMinLbl.Content = GrapHelpUnitUnit.dStr(lCurCountInfo.enteredMin);
                    this.ExitedMinLbl.Content = GrapHelpUnitUnit.dStr(lCurCountInfo.exitedMin);
                    SimSchedulerModel.gScheduler.NewMinCountInfo();
                }
            }
        });
    }
}

public class SimstatusFrmUnit
{
    /// <summary>
    /// Holds the single status window that StatusFormOpen creates and StatusFormClose clears; it is
    /// null when no window is open.
    /// </summary>
    public static TfrmSimStatusWnd frmSimStatusWnd { get; set; }
}

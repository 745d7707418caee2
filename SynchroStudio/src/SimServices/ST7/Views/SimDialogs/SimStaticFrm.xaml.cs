/*
 * Shows a modal dialog for choosing a map display type and a recording interval, and passes both
 * in and out through ref parameters. The interval combo holds "(All)" followed by only the
 * scheduler intervals flagged for recording. A combo position is therefore mapped back to an
 * interval index by counting flagged intervals. Show returns true only when the dialog closes with
 * a true DialogResult, which MOEListDblClick sets.
 */
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Views;

public partial class TStaticWnd : Window
{
    public TStaticWnd()
    {
        InitializeComponent();
    }
    public void MOEListDblClick(object Sender, RoutedEventArgs e)
    {
        this.DialogResult = true;
        this.Close();
    }

    public bool Show(ref eMapDisplay md, ref int iv)
    {
        bool result = false;
        int j = 0;
        int i = 0;

        // set static type
        MOEList.SelectedIndex = (int)md;

        // initialize interval combo
        if (md == eMapDisplay.mdNormal)
            iv = -1;
        
        // For mdNormal, iv has already been forced to -1, and this holds even if the user later
        // cancels. Index 0 is "(All)", which stands for iv = -1. An incoming iv that is not a
        // recording interval leaves nothing selected, and an OK then yields -1.
        this.IntervalCombo.Items.Clear();
        this.IntervalCombo.Items.Add("(All)");
        if (iv<0)
        	this.IntervalCombo.SelectedIndex = 0;

        // The bound is inclusive, so mIntervalsNumber + 1 scheduled intervals are scanned.
        for (i=0; i<=SimSchedulerModel.gScheduler.mIntervalsNumber; i++)
        {
            if (SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIsRecordIntvl)
            {
                this.IntervalCombo.Items.Add(GrapHelpUnitUnit.dStr(i)+"  "+SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIntvlComment);
                if (i == iv)
                    this.IntervalCombo.SelectedIndex = this.IntervalCombo.Items.Count-1;
            }
        }

        {
        	result = false;
            // Blocks until the window closes. On cancel, md and iv keep their incoming values,
            // apart from the mdNormal reset above.
            ShowDialog();

            if (this.DialogResult == true)
            {
                result = true;
                md = (eMapDisplay) MOEList.SelectedIndex;
                if (IntervalCombo.SelectedIndex <= 0)
                    iv = -1;
                else
                {
                    // Counts flagged intervals down to the chosen row. With recording flags on
                    // intervals 1 and 3, row 2 gives j = 1 at i = 1 and j = 0 at i = 3, so iv = 3.
                    // Any later flagged interval drives j negative and leaves iv unchanged.
                    j = IntervalCombo.SelectedIndex;
                    for (i=0; i<=SimSchedulerModel.gScheduler.mIntervalsNumber; i++)
                    {
                        if (SimSchedulerModel.gScheduler.mScheduledIntervals[i].mIsRecordIntvl)
                        {
                            j--;
                            if (j==0)
                                iv = i;
                        }
                    }
                }
            }
        }
        Close();
        return result;
    }
}

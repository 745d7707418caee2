/*
 * A modal dialog where the user picks a map display mode and a recording interval, both passed in
 * and out by reference. Show fills both controls from the current values and lists only the
 * scheduler's recording intervals after an "(All)" entry. When the dialog closes with a true
 * result, it turns the chosen list position back into a scheduler interval index. Double-clicking
 * the mode list confirms the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using StatsUnit;
using GrapHelpUnit;
using SimSchedulerUnit;

namespace SimStaticFrm
{
    /// <summary>
    /// Interaction logic for SimStaticFrm.xaml
    /// </summary>
    public partial class TStaticWnd : System.Windows.Window
    {
        public TStaticWnd()
        {
            InitializeComponent();
        }
        public void MOEListDblClick(System.Object Sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        public bool Show(ref eMapDisplay md, ref int iv)
        {
            bool Result = false;
            int k = 0;
            int m = 0;
            // The list position is cast straight to and from eMapDisplay, so the order of the
            // items in MOEList must match the enum's values.
            MOEList.SelectedIndex = (int)md;
            if (md == eMapDisplay.mNone) iv = -1;
            IntervalCombo.Items.Clear();
            IntervalCombo.Items.Add("(All)");
            if (iv < 0) IntervalCombo.SelectedIndex = 0;
            {
                int _for = SimSchedulerUnitUnit.gScheduler.mIntervalsNumber;
                // The bound is inclusive, so every index from 0 through mIntervalsNumber is
                // checked.
                for (m = 0; m <= _for; m++)
                {
                    if (SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[m].mIsRecordIntvl)
                    {
                        IntervalCombo.Items.Add(GrapHelpUnitUnit.dStr(m) + "  " + SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[m].mIntvlComment);
                        if (m == iv) IntervalCombo.SelectedIndex = IntervalCombo.Items.Count - 1;
                    }
                }
            }

            Result = false;

            this.ShowDialog();
            if (((System.Boolean)(DialogResult == true)))
            {
                Result = true;
                md = ((eMapDisplay)(MOEList.SelectedIndex));
                // Index -1 also lands here: after Clear, nothing is selected unless iv matched a
                // recording interval, so in that case the result is -1.
                if (IntervalCombo.SelectedIndex <= 0)
                    iv = -1;
                else
                {
                    // Walks the recording intervals again while counting down the combo position.
                    // For example, with recording intervals 1 and 3 the items are "(All)", 1, 3;
                    // choosing position 2 gives k=1 at m=1 and k=0 at m=3, so iv becomes 3.
                    k = IntervalCombo.SelectedIndex;
                    {
                        int _for_1 = SimSchedulerUnitUnit.gScheduler.mIntervalsNumber;
                        for (m = 0; m <= _for_1; m++)
                        {
                            if (SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[m].mIsRecordIntvl)
                            {
                                k--;
                                if (k == 0)
                                {
                                    iv = m;
                                    break;
                                }
                            }
                        }
                    }
                    
                }
            }

            base.Close();
            return Result;
        }
    }
}

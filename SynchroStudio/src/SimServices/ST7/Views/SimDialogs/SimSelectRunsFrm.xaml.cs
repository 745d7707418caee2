/*
 * Builds a checklist dialog of run numbers followed by a final "All" box, and reports OK through
 * DialogResult. Call AddRun for every run before AddAll, because both click handlers treat the
 * last list item as "All" and every earlier item as a run.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.SimTraffic.Views;
public partial class TfrmSelectRuns : Window
{
    /// <summary>
    /// Set while a handler changes check states in code, so that OnClickAll returns at once if it
    /// is entered during that work.
    /// </summary>
    internal bool bIsProcessingAll;

    public TfrmSelectRuns()
    {
        this.InitializeComponent();
    }

    public void AddRun(int aRun)
    {
        CheckBox lChk;
    
        lChk = new CheckBox();
        lChk.Content = System.Convert.ToString(aRun);
        lChk.Click += OnClickCheck;
        this.CheckListBox.Items.Add(lChk);
    }
    
    public void AddAll()
    {
        CheckBox lChk;
    
        lChk = new CheckBox();
        lChk.Content = "All";
        lChk.Click += OnClickAll;
        this.CheckListBox.Items.Add(lChk);
    }
    
    private void OnClickAll(object Sender, RoutedEventArgs e)
    {
        bool allChecked;
        int i;
    
        if (this.bIsProcessingAll)
        	return;
    
        this.bIsProcessingAll = true;
    
        // Are all checked
        allChecked = true;
        // Scans every item except the last one, which is the "All" box. With three runs, Count is
        // 4 and i runs from 0 to 2.
        for (i=0; i<=(this.CheckListBox.Items.Count-2); i++)
        {
            if(((CheckBox) this.CheckListBox.Items[i]).IsChecked == false)
                allChecked = false;
        }

        // Toggles the runs as a group: if every run was checked, all are cleared; otherwise all
        // are checked.
        for (i=0; i<=(this.CheckListBox.Items.Count-2); i++)
        {
            if(allChecked)
            {
                if(((CheckBox) this.CheckListBox.Items[i]).IsChecked == true)
                    ((CheckBox) this.CheckListBox.Items[i]).IsChecked = false;
            }
            else
            {
                if(((CheckBox) this.CheckListBox.Items[i]).IsChecked == false)
                    ((CheckBox) this.CheckListBox.Items[i]).IsChecked = true;
            }
        }
        this.bIsProcessingAll = false;
    }
    
    private void OnClickCheck(object Sender, RoutedEventArgs e)
    {
        // A manual click on a single run clears the "All" box, so "All" no longer claims that
        // every run is selected.
        this.bIsProcessingAll = true;
        ((CheckBox)this.CheckListBox.Items[this.CheckListBox.Items.Count-1]).IsChecked = false;
        this.bIsProcessingAll = false;
    }
    
    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
        this.DialogResult = true;
        this.Close();
    }
}

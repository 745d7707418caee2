/*
 * Lets the user pick an intersection or an arterial from a modal list, then zooms the main frame
 * to the chosen intersection. Show restores the radio mode from the registry, fills the list
 * through FillList and runs ShowDialog. On acceptance it writes the mode back, reads the selection
 * with SaveVals and zooms when the node id is positive. The fields carry the selected node id
 * across list refills and link the double-click and mouse-up handlers.
 */
using System;
using AdditionalClasses;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Views;

namespace SimIntersectionFrm
{
    /// <summary>
    /// Interaction logic for TfrmSimIntSel.xaml
    /// </summary>
    public partial class TfrmSimIntSel : Window
    {

        /// <summary>
        /// Tag (node id) of the selected node-list item; 0 means no intersection, so no zoom.
        /// </summary>
        internal int iCur = 0;
        /// <summary>
        /// True while Show sets the radio index, so SaveVals leaves iCur alone.
        /// </summary>
        internal bool bSetup = false;
        /// <summary>
        /// True when the list holds nodes (radio index below 3) rather than arterials, so item Tags
        /// hold node ids.
        /// </summary>
        internal bool intlistCur = false;
        internal bool mListDblClicked = false;
        public TfrmSimIntSel()
        {
            InitializeComponent();
        }

        public void Form_Deactivate(object Sender, EventArgs e)
        {
            Hide();
        }

        public void List1_DblClick(object Sender, RoutedEventArgs e)
        {
            mListDblClicked = true;
        }

        public void IntRadClick(object Sender, RoutedEventArgs e)
        {
            // Radio events can fire before the window loads, so they are ignored until then.
            if (this.IsLoaded)
            {
                // Saving first keeps the current selection in iCur, so the refilled list can
                // select the same node again.
                SaveVals();
                
                FillList();
            }
        }

        public void List1MouseUp(object Sender, System.Windows.Input.MouseEventArgs e )
        {
            // Double-click only sets the flag; the next mouse-up clears it and accepts the dialog,
            // which ends ShowDialog in Show.
            if (mListDblClicked)
            {
             mListDblClicked = false;
             DialogResult = true;
            }

        }

        public void edtSearchChange(object Sender, EventArgs e)
        {
          int i = 0;
          int j = 0;
          j = edtSearch.Text.Length;
         // Selects the first item whose text starts with the typed text and stops there.
         for (i = 0; i <= List1.Items.Count - 1; i++)
         {
          if (((string)((ListBoxItem)List1.Items[i]).Content).SafeSubstring(0,j) == edtSearch.Text)
            {
              List1.SelectedItem = List1.Items[i];
              return;
            }
         }
    
        }

        private void FillList()
        {
            SetOf<SIM_StatTypeEnumSetEnum> filter;
            int iNode = 0;
            edtSearch.Text = ""; // Clear out Search Text.

            List1.Items.SortDescriptions.Clear();

            bool intList;
            // Search is offered only for modes 1 and 2; the other modes get sorted lists instead.
            if (RadioGroup1.GetRadioSelectedIndex() == 1 || RadioGroup1.GetRadioSelectedIndex() == 2)
            {
                intList = false;
                lblSearch.Visibility = System.Windows.Visibility.Visible;
            } 
            else
            {
                intList = true;
                lblSearch.Visibility = System.Windows.Visibility.Hidden;
            }
            edtSearch.Visibility = lblSearch.Visibility;


            intlistCur = (RadioGroup1.GetRadioSelectedIndex() < 3);
            if (intlistCur)
            {
                // Mode 0 adds multi types to signalized and unsignalized; mode 1 adds node-number
                // types; mode 2 also adds bend and external types.
                filter = new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.UNSIG_STAT_TYPE, SIM_StatTypeEnumSetEnum.SIG_STAT_TYPE);

                if (RadioGroup1.GetRadioSelectedIndex() >= 1)
                    filter += new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.NODE_NUM_STAT_TYPE);
                else
                    filter += new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.MULTI_STAT_TYPE);

                if (RadioGroup1.GetRadioSelectedIndex() == 2)
                    filter += new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.BEND_STAT_TYPE, SIM_StatTypeEnumSetEnum.EXT_STAT_TYPE);

                SimMainFrmUnit.ST7FrameWnd.FrameSNet().FillNodeNamesList(List1, iCur, "%any%", filter, false);

                // Inserting "(none)" shifts every row down by one. If the fill selected row 3, row
                // 4 now holds that item. If nothing was selected (-1), row 0, "(none)", is
                // selected.
                iNode = List1.SelectedIndex;
                List1.SelectedIndex = -1;
                ListBoxItem LBItem = new ListBoxItem();
                // Tag 0 makes SaveVals store iCur = 0, so Show does not zoom.
                LBItem.Tag = 0;
                LBItem.Content = "(none)";
                List1.Items.Insert(0, LBItem);
                List1.SelectedIndex = iNode+1;

            }
            else
            {
                // Arterial items get no Tag; SaveVals skips them because intlistCur is false.
                TStrings ListStrings = new TStrings();
                List1.Items.Clear();
                SimMainFrmUnit.ST7FrameWnd.FrameSNet().ListArterials(ListStrings);
                foreach (Note item in ListStrings)
                {
                    List1.Items.Add( new  ListBoxItem{

                        Content = item.str,
                    });
                }
            }
            // Sorting applies to mode 0 and to the arterial list, not to modes 1 and 2.
            if (intList)
                List1.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content", System.ComponentModel.ListSortDirection.Ascending));
        }

        private void SaveVals()
        {
            if (bSetup) // Return if we are in the middle of setup, and save value are unchanged.
                return;

            if (intlistCur && (List1.SelectedIndex >= 0) ) iCur =  Convert.ToInt32(((ListBoxItem)List1.Items[List1.SelectedIndex]).Tag); // Only want to record if we 
                                                                                            // are on one of the lists where any selection is valid, 
                                                                                            // and selection has been made.
        }

         public void Show(Window frm)
         {

             RegistryKey Registry = null;
             mListDblClicked = false;

             bSetup = true;
             iCur = 0;

             // The radio mode is stored under "bynum2" and defaults to 0 when absent.
             Registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SimConstants.iniSect).CreateSubKey("ListInt60");
             RadioGroup1.SetRadioSelectedIndex((int)Registry.GetValue("bynum2", 0));
                  
             Registry = null;
             
             bSetup = false;

             FillList();
                               
             // Blocks until OK, a double-click or deactivation ends the dialog; only OK and
             // double-click set DialogResult to true.
             ShowDialog();

             if (DialogResult == true)
                {
                     Registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SimConstants.iniSect).CreateSubKey("ListInt60", true);
                     if (Registry == null)
                         Registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SimConstants.iniSect).CreateSubKey("ListInt60", true);
                    Registry.SetValue("bynum2", RadioGroup1.GetRadioSelectedIndex());
                    Registry = null;

                    // Reads the last selection from the list so the zoom can use it.
                    SaveVals();
                    if (iCur > 0)
                        SimMainFrmUnit.ST7FrameWnd.ZoomToInt(iCur);
                 }
         
                        
              Close();

          }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Hide();
        }

    }
}

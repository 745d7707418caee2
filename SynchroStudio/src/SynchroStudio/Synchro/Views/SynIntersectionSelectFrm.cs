/*
 * Modal picker for choosing either a node in the active network or an arterial by name, optionally
 * limited to one zone. Show loads the last list mode from the registry and sets the zone and mode
 * controls while bSetup holds back SaveVals. It then fills the list and opens the window modally;
 * on acceptance it stores the mode and passes the choice to the main form or the map. Each filter
 * change first saves the current selection into iCur, nmeCUr and zneCur, then rebuilds the list so
 * the selection survives. A double-click followed by mouse-up, or OK, accepts the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Synchro;
using SynchroStudioCore.Common.SupportClasses;
using Microsoft.Win32;
using SynchroStudioCore.Models.V12.Core;
using SynNetworkSUnit;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynIntersectionSelectFrm.xaml
    /// </summary>
    public partial class SynIntersectionSelectFrm : Window
    {
        /// <summary>
        /// Tag of the chosen node; 0 stands for the "(none)" entry.
        /// </summary>
        internal int iCur;
        /// <summary>
        /// Chosen arterial name, used when the list shows arterials.
        /// </summary>
        internal string nmeCUr = string.Empty;
        /// <summary>
        /// Zone filter text; "%any%" means the whole network.
        /// </summary>
        internal string zneCur = string.Empty;
        /// <summary>
        /// True while Show is preparing the controls, so SaveVals leaves the current values
        /// untouched during setup.
        /// </summary>
        internal bool bSetup;
        /// <summary>
        /// True when the list shows nodes (radio index 0 to 2) and false for arterials (index 3);
        /// it decides whether SaveVals reads Tag or Content.
        /// </summary>
        internal bool intlistCur;
        /// <summary>
        /// Set on double-click and consumed by the next mouse-up, which accepts the dialog.
        /// </summary>
        internal bool mListDblClicked;


        public SynIntersectionSelectFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Losing focus hides the window.
        /// </summary>
        public void Form_Deactivate(object Sender, EventArgs e)
        {
            Hide();
        }

        public void List1_DblClick(object Sender, RoutedEventArgs e)
        {
            mListDblClicked = true;
        }

        /// <summary>
        /// The IsLoaded checks here and in the handlers below stop the list being rebuilt before
        /// the window is loaded; SaveVals runs before FillList so the current pick is kept.
        /// </summary>
        public void numbChkClick(object Sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {
                SaveVals();
                FillList();
            }
        }

        public void IntRadClick(object Sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {
                SaveVals();
                FillList();
            }
        }

        public void ZoneListChange(object Sender, SelectionChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                SaveVals();
                FillList();
            }
        }

        public void ZoneListClick(object Sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {
                SaveVals();
                FillList();
            }
        }

        public void NetRadClick(object Sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {
                SaveVals();
                FillList();
            }
        }

        /// <summary>
        /// Only a mouse-up that follows a double-click accepts the dialog; clearing the flag keeps
        /// later single clicks from doing so.
        /// </summary>
        public void List1MouseUp(object Sender, System.Windows.Input.MouseEventArgs e)
        {
            if (mListDblClicked)
            {
                mListDblClicked = false;
                DialogResult = true;
            }
        }

        /// <summary>
        /// Selects the first item whose text starts with the typed text, so typing "Ma" picks the
        /// first entry beginning with "Ma"; the comparison is exact, so case must match.
        /// </summary>
        public void edtSearchChange(object Sender, EventArgs e)
        {
            int i = 0;
            int ln = 0;
            ln = edtSearch.Text.Length;
            for (i = 0; i <= (List1.Items.Count - 1); i++)
            {
                if (((string)((ListBoxItem)List1.Items[i]).Content).SafeSubstring(0, ln) == edtSearch.Text)
                {
                    List1.SelectedItem = List1.Items[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Closing the zone drop-down switches the filter to the chosen zone.
        /// </summary>
        public void ZoneListCloseUp(object Sender, EventArgs e)
        {
            ZoneRad.IsChecked = true;
        }

        /// <summary>
        /// Rebuilds List1 for the current radio index: 0 to 2 list nodes and 3 lists arterials.
        /// Indexes 1 and 2 keep the network's order and show the search box, while 0 and 3 sort by
        /// Content and hide it.
        /// </summary>
        private void FillList()
        {
            SetOf<SIM_StatTypeEnumSetEnum> q;
            int i = 0;
            edtSearch.Text = string.Empty;
            List1.Items.SortDescriptions.Clear();
            bool bSorted = false;
            if (RadioGroup1.GetRadioSelectedIndex() == 1 || RadioGroup1.GetRadioSelectedIndex() == 2)
            {
                bSorted = false;
                lblSearch.Visibility = Visibility.Visible;
            }
            else
            {
                bSorted = true;
                lblSearch.Visibility = Visibility.Hidden;
            }
            edtSearch.Visibility = lblSearch.Visibility;
            intlistCur = (RadioGroup1.GetRadioSelectedIndex() < 3);
            if (intlistCur)
            {
                ListBoxItem li = null;
                {
                    // Signalised and unsignalised nodes are always included; index 0 adds MULTI, 1
                    // adds NODE_NUM, and 2 adds NODE_NUM plus BEND and EXT.
                    var withTmp1 = new SetOf<SIM_StatTypeEnumSetEnum>();
                    withTmp1.Add(SIM_StatTypeEnumSetEnum.UNSIG_STAT_TYPE);
                    withTmp1.Add(SIM_StatTypeEnumSetEnum.SIG_STAT_TYPE);
                    q = withTmp1;
                    if (RadioGroup1.GetRadioSelectedIndex() >= 1)
                    {
                        q += new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.NODE_NUM_STAT_TYPE);
                    }
                    else
                    {
                        q += new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.MULTI_STAT_TYPE);
                    }
                    if (RadioGroup1.GetRadioSelectedIndex() == 2)
                    {
                        q += new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.BEND_STAT_TYPE, SIM_StatTypeEnumSetEnum.EXT_STAT_TYPE);
                    }
                    SynchroDesktopSession.ProjectModel.CurrentProject.ActiveNetwork.FillNodeNamesList(List1, iCur, zneCur, q, false);
                    // The "(none)" entry with Tag 0 is inserted at the top, so the selection made
                    // by FillNodeNamesList moves down one: index 4 becomes 5, and no selection
                    // (-1) becomes 0, the "(none)" entry.
                    i = List1.SelectedIndex;
                    List1.SelectedIndex = -1;
                    li = new ListBoxItem();
                    li.Tag = 0;
                    li.Content = "(none)";
                    List1.Items.Insert(0, li);
                    List1.SelectedIndex = i + 1;
                }
            }
            else
            {
                // In arterial mode the names come from the network as notes and are added in the
                // order listed before any sorting.
                TStrings sl = new TStrings();
                List1.Items.Clear();
                SynchroDesktopSession.ProjectModel.CurrentProject.ActiveNetwork.ListArterials(sl);
                foreach (Note n in sl)
                {
                    List1.Items.Add(new ListBoxItem() { Content = n.str });
                }
                if (nmeCUr != string.Empty)
                {
                    List1.SelectedIndex = List1.Items.IndexOf(nmeCUr);
                }
            }
            if (bSorted)
            {
                List1.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content", System.ComponentModel.ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Copies the visible choice back into the fields unless bSetup is set. The network radio
        /// overrides the zone text with "%any%", and a missing selection leaves the previous iCur
        /// or nmeCUr unchanged.
        /// </summary>
        private void SaveVals()
        {
            if (bSetup)
            {
                return;
            }
            zneCur = ZoneList.Text;
            if (NetRad.IsChecked == true)
            {
                zneCur = "%any%";
            }
            if (intlistCur)
            {
                if (List1.SelectedIndex >= 0)
                {
                    iCur = Convert.ToInt32(((ListBoxItem)List1.Items[List1.SelectedIndex]).Tag);
                }
            }
            else
            {
                if (List1.SelectedIndex >= 0)
                {
                    nmeCUr = Convert.ToString(((ListBoxItem)List1.Items[List1.SelectedIndex]).Content);
                }
            }
        }

        public void Show(Window frm, int i, string nme, string zne)
        {
            RegistryKey INIF = null;
            mListDblClicked = false;
            bSetup = true;
            iCur = i;
            nmeCUr = nme;
            zneCur = zne;
            // When GetCurrentD returns nonzero, the starting node is cleared to 0.
            if (SynMainFrmModel.frmSynchroMain.GetCurrentD() != 0)
            {
                iCur = 0;
            }
            // The last list mode is stored under the ListInt60 key of the application's registry
            // section; 0 is used if none was saved.
            INIF = Registry.CurrentUser.CreateSubKey(SynNetworkSUnitUnit.INISect).CreateSubKey("ListInt60");
            RadioGroup1.SetRadioSelectedIndex((int)INIF.GetValue("select", 0));
            ZoneList.Items.SortDescriptions.Clear();
            SynchroDesktopSession.ProjectModel.CurrentProject.ActiveNetwork.ListZones(ZoneList);
            ZoneList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", System.ComponentModel.ListSortDirection.Ascending));
            // An empty zone is treated as "%any%", which selects the network radio and clears the
            // zone text; any other zone selects the zone radio.
            if (zneCur == string.Empty)
            {
                zneCur = "%any%";
            }
            ZoneList.Text = zneCur;
            if (zneCur != "%any%")
            {
                ZoneRad.IsChecked = true;
            }
            else
            {
                ZoneList.Text = string.Empty;
                NetRad.IsChecked = true;
            }
            // A starting arterial name forces arterial mode, overriding the saved choice.
            if (nme != string.Empty)
                RadioGroup1.SetRadioSelectedIndex(3);
            INIF = null;
            // bSetup is cleared before FillList so that later changes are saved normally.
            bSetup = false;

            FillList();

            List1.Focus();
            this.ShowDialog();
            // On acceptance the mode is saved for next time, and SaveVals captures the final pick.
            if (DialogResult == true)
            {
                INIF = Registry.CurrentUser.CreateSubKey(SynNetworkSUnitUnit.INISect).CreateSubKey("ListInt60", true);
                if (INIF == null)
                {
                    INIF = Registry.CurrentUser.CreateSubKey(SynNetworkSUnitUnit.INISect).CreateSubKey("ListInt60", true);
                }
                INIF.SetValue("select", RadioGroup1.GetRadioSelectedIndex());
                INIF = null;

                SaveVals();
                // Node mode opens the property form for iCur and zooms the map to it unless it is
                // 0, the "(none)" entry; arterial mode jumps to the named arterial in the zone
                // when a name was chosen.
                if (intlistCur)
                {
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(), iCur, 0, true, TFormView.fvUseCurrent);
                    if (iCur > 0)
                    {
                        SynMapFrmModel.gMapWnd.ZoomToInt(iCur);
                    }
                }
                else
                {
                    if (nmeCUr != string.Empty)
                    {
                        SynMainFrmModel.frmSynchroMain.DoGotoArt(nmeCUr, zneCur);
                    }
                }
            }
            Close();
        }

        /// <summary>
        /// Setting DialogResult ends the modal ShowDialog call in Show with an accepted result.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Hide();
        }
    }
}

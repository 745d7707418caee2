/*
 * Gives a small map-side panel with a search box and a live-map toggle, working against the
 * project held by the main form. Search text comes in from the Enter key or the button, is
 * trimmed, and is passed to whatever handler is in OnSearch. The toggle switches the active
 * network's background map type inside an undoable transaction. It restores a remembered non-live
 * type that UpdateLiveMapToggleState records in the main form each time the UI refreshes.
 */
using AdditionalClasses;
using GrapHelpUnit;
using SynchroStudio.Synchro;
using DevExpress.Xpf.Editors.Settings;
using Synchro;
using SynChildFormUnit;
using SynchroStudio.Common.Enums;
using SynchroUnit;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static SynchroUnit.CommonConstants;
using static SynMainFrm.SynMainFrmUnit;

namespace SynMapQuickAccessFrm
{
    /// <summary>
    /// Interaction logic for SynMapQuickAccessFrmUnit.xaml
    /// </summary>
    public partial class TMapQuickAccessFrm : TChildForm
    {
        internal bool FIsMapAnchored = false;
        internal string FSearchStr = string.Empty;
        internal bool FIsSearchEnabled = false;
        internal bool FIsKeyCaptured = false;
        /// <summary>
        /// Null means searches are dropped: Search checks for a handler before calling it.
        /// </summary>
        internal TSearchEvent FOnSearch = null;

        public TMapQuickAccessFrm()
        {
            InitializeComponent();
        }

        #region Event Handlers
        public void BtnEditSearchPropertiesButtonClick(object aSender, System.Windows.RoutedEventArgs e)
        {
            // Blank or whitespace-only input never reaches OnSearch, because the text is trimmed
            // and checked for empty first.
            string strSearch = string.Empty;
            strSearch = this.BtnEditSearch.Text.Trim();
            if (strSearch != string.Empty)
            {
                Search(strSearch);
            }
        }

        /// <summary>
        /// Strips the caption and border so the panel shows as a bare toolbar, and makes sure the
        /// search box is usable.
        /// </summary>
        public void FormCreate(object Sender, System.Windows.RoutedEventArgs e)
        {
            Caption = string.Empty;
            ShowCaption = false;
            BorderThickness = new Thickness(0);
            BtnEditSearch.IsEnabled = true;
            BtnEditSearch.Visibility = System.Windows.Visibility.Visible;
        }

        public void BtnCloseClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            // Asks the main form to open the map child window (cwMap) in place of this
            // quick-access panel.
            frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvUseCurrent);
        }

        private void Search(string aSearchStr)
        {
            if (OnSearch != null)
            {
                OnSearch(aSearchStr);
            }
        }

        protected override void Loaded()
        {
        }

        #endregion

        #region Clear search field
        public void ClearSearchStr()
        {
            this.BtnEditSearch.Text = string.Empty;
        }
        #endregion

        #region Properties
        public TSearchEvent OnSearch
        {
            get { return FOnSearch; }
            set { FOnSearch = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Registers this panel as the current child form type. It then refreshes the toggle and
        /// clears any old search text through UpdateUI, and moves focus to the search box so typing
        /// can start at once.
        /// </summary>
        protected override void FormPrepare()
        {
            frmSynchroMain.DoSetCurFormType(eChildWindow.cwMapAccess);
            frmSynchroMain.FChildFormIsFullScreen = false;
            UpdateUI();
            BtnEditSearch.Focus();
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, TSProject project)
        {
            // Resets the full-screen flag before the base class handles the node, approach and
            // project change.
            frmSynchroMain.FChildFormIsFullScreen = false;
            return base.SetNodeApproachProject(node_id, approach_id, project);
        }
        #endregion

        public override void UpdateUI()
        {
            // The toggle is enabled only when the main form reports valid support; the other UI
            // steps still run when it is disabled.
            BtnToggleLiveMap.IsEnabled = frmSynchroMain.IsSupportValid;
            UpdateLiveMapToggleState();
            ClearSearchStr();
        }

        // Trigger search on enter key press
        private void BtnEditSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // KeyEventArgs derives from RoutedEventArgs, so the key event can reuse the button
                // handler directly.
                BtnEditSearchPropertiesButtonClick(sender, e);
            }
        }

        // live map toggle
        private void BtnToggleLiveMapClick(object sender, System.Windows.RoutedEventArgs e)
        {

            // Both branches change the map type in the same order: start a transaction, snapshot
            // the network for undo, set the type, flag NET_CHANGED_MAP_SETTINGS, then end the
            // transaction.
            if(frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType == eBackgroundMapType.bmtLive)
            {
                frmSynchroMain.LoadedProject.ActiveNetwork.BeginTrans(true);
                frmSynchroMain.LoadedProject.SaveForUndo(frmSynchroMain.LoadedProject.ActiveNetwork);
                // Turning the live map off restores the type saved by UpdateLiveMapToggleState.
                // For example, if the map was type X when the UI last refreshed, then on, then off
                // again, it returns to X. If it was already live at that refresh, it returns to
                // bmtNone.
                frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType = frmSynchroMain.FBackgroundLiveMapOffType;
                frmSynchroMain.LoadedProject.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS });
                frmSynchroMain.LoadedProject.ActiveNetwork.EndTrans();

                ImageToggleLiveMap.Source = this.Resources["MapDisabledImage"] as ImageSource;
                BtnToggleLiveMap.ToolTip = "Click to toggle Bing map on";
            }
            else
            {
                frmSynchroMain.LoadedProject.ActiveNetwork.BeginTrans(true);
                frmSynchroMain.LoadedProject.SaveForUndo(frmSynchroMain.LoadedProject.ActiveNetwork);
                frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType = eBackgroundMapType.bmtLive;
                frmSynchroMain.LoadedProject.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS });
                frmSynchroMain.LoadedProject.ActiveNetwork.EndTrans();

                ImageToggleLiveMap.Source = this.Resources["MapImage"] as ImageSource;
                BtnToggleLiveMap.ToolTip = "Click to toggle Bing map off";
            }
        }

        /// <summary>
        /// Syncs the icon and tooltip with the current map type. It also records which type to fall
        /// back to when live mode is switched off.
        /// </summary>
        private void UpdateLiveMapToggleState()
        {
            if(frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType == eBackgroundMapType.bmtLive)
            {
                ImageToggleLiveMap.Source = this.Resources["MapImage"] as System.Windows.Media.ImageSource;
                BtnToggleLiveMap.ToolTip = "Click to toggle Bing map off";
                // If the map is already live there is no earlier non-live type to return to, so
                // bmtNone is used.
                frmSynchroMain.FBackgroundLiveMapOffType = eBackgroundMapType.bmtNone;
            }
            else
            {
                ImageToggleLiveMap.Source = this.Resources["MapDisabledImage"] as System.Windows.Media.ImageSource;
                BtnToggleLiveMap.ToolTip = "Click to toggle Bing map on";
                frmSynchroMain.FBackgroundLiveMapOffType = frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType;
            }

        }
    }





}

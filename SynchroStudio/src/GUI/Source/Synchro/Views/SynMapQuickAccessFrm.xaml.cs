/*
 * Drives a compact map toolbar with a search box and a background-map toggle. Typed text reaches
 * whichever TSearchEvent handler is assigned to OnSearch. The toggle flips the active network's
 * BackgroundMapType between bmtNone and a stored type in
 * SynMainFrmModel.frmSynchroMain.FBackgroundLiveMapOffType. UpdateUI, run from FormPrepare, must
 * set that stored type before the first toggle click, because a click on an unmapped network
 * restores that field.
 */
using SynchroStudio.Common.UI.Controls;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynMapQuickAccessFrm.xaml
    /// </summary>
    public partial class SynMapQuickAccessFrm : SynParentChildForm
    {
        internal bool FIsMapAnchored = false;
        internal bool FIsSearchEnabled = false;
        internal bool FIsKeyCaptured = false;
        /// <summary>
        /// Backing store for OnSearch; while null, searches are ignored.
        /// </summary>
        internal TSearchEvent FOnSearch = null;
        internal string FSearchStr = string.Empty;

        public SynMapQuickAccessFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Trims the box text so whitespace-only input counts as empty and starts no search; for
        /// example, "  A12 " is sent as "A12".
        /// </summary>
        public void BtnEditSearchPropertiesButtonClick(object aSender, RoutedEventArgs e)
        {
            string localSearchStr = string.Empty;
            localSearchStr = this.BtnEditSearch.Text.Trim();
            if (localSearchStr != string.Empty)
                Search(localSearchStr);
        }
        
        /// <summary>
        /// Hides the caption and border and makes sure the search box is enabled and visible.
        /// </summary>
        public void FormCreate(Object Sender, RoutedEventArgs e)
        {
            this.Caption = string.Empty;
            this.ShowCaption = false;
            this.BorderThickness = new Thickness(0);
            this.BtnEditSearch.IsEnabled = true;
            this.BtnEditSearch.Visibility = Visibility.Visible;
        }
    
        /// <summary>
        /// Closing hands control back to the main form's map view rather than closing this form
        /// directly.
        /// </summary>
        public void BtnCloseClick(Object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Raises OnSearch only when a handler is assigned, so a null handler makes searching a
        /// no-op.
        /// </summary>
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

        public void ClearSearchStr()
        {
            BtnEditSearch.Text = string.Empty;
        }


        public TSearchEvent OnSearch
        {
            get { return FOnSearch; }
            set { FOnSearch = value; }
        }

        /// <summary>
        /// Marks the map as the current child form and turns off full screen before refreshing the
        /// UI. Focus goes to the search box so typing can start at once.
        /// </summary>
        protected override void FormPrepare()
        {
            SynMainFrmModel.frmSynchroMain.DoSetCurFormType(eChildWindow.cwMap);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            UpdateUI();
            this.BtnEditSearch.Focus();
        }
        /// <summary>
        /// Clears the main form's full-screen flag before passing the node, approach and project on
        /// to the base form.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
        {
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            return base.SetNodeApproachProject(node_id, approach_id, project);
        }

        /// <summary>
        /// The live-map toggle is enabled only while the main form reports valid support.
        /// </summary>
        public override void UpdateUI()
        {
            BtnToggleLiveMap.IsEnabled = SynMainFrmModel.frmSynchroMain.IsSupportValid;

            UpdateLiveMapToggleState();
            ClearSearchStr();
        }

        /// <summary>
        /// Return runs the same path as the search button, so both share the trim and empty check.
        /// </summary>
        private void BtnEditSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                BtnEditSearchPropertiesButtonClick(sender, e);
            }
        }

        /// <summary>
        /// Each branch brackets the change in BeginTrans and EndTrans. SaveForUndo runs before
        /// BackgroundMapType is assigned, so the undo snapshot holds the old map type.
        /// NET_CHANGED_MAP_SETTINGS marks the change for the network's change set.
        /// </summary>
        private void BtnToggleLiveMapClick(object sender, RoutedEventArgs e)
        {
            SetOf<NetworkChangeEnumsSetEnum> set;
            // With no background map, the type saved in FBackgroundLiveMapOffType is restored;
            // otherwise the map is set to bmtNone.
            if (SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType == eBackgroundMapType.bmtNone)
            {
                SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.BeginTrans(true);
                SynMainFrmModel.frmSynchroMain.LoadedProject.SaveForUndo(SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork);
                SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType = SynMainFrmModel.frmSynchroMain.FBackgroundLiveMapOffType;
                set = new SetOf<NetworkChangeEnumsSetEnum>();
                set.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS);
                SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.AddToNetworkCurChanges(set);
                SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>());
                ImageToggleLiveMap.Source = this.Resources["MapDisabledImage"] as ImageSource;
                BtnToggleLiveMap.ToolTip = "Click to toggle Bing map on";
            }
            else
            {
                SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.BeginTrans(true);
                SynMainFrmModel.frmSynchroMain.LoadedProject.SaveForUndo(SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork);
                SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType = eBackgroundMapType.bmtNone;
                set = new SetOf<NetworkChangeEnumsSetEnum>();
                set.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS);
                SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.AddToNetworkCurChanges(set);
                SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>());
                ImageToggleLiveMap.Source = this.Resources["MapImage"] as ImageSource;
                BtnToggleLiveMap.ToolTip = "Click to toggle Bing map off";
            }
        }

        /// <summary>
        /// Records which map type a later toggle should restore. If the network has no map, bmtLive
        /// is stored; otherwise its current type is stored. For example, if the type is bmtLive,
        /// one click sets bmtNone and a second click restores bmtLive.
        /// </summary>
        private void UpdateLiveMapToggleState()
        {
            if (SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType == eBackgroundMapType.bmtNone)
            {
                ImageToggleLiveMap.Source = this.Resources["MapImage"] as ImageSource;
                BtnToggleLiveMap.ToolTip = "Click to toggle Bing map off";
                SynMainFrmModel.frmSynchroMain.FBackgroundLiveMapOffType = eBackgroundMapType.bmtLive;
                return;
            }
            else
            {
                ImageToggleLiveMap.Source = this.Resources["MapDisabledImage"] as ImageSource;
                BtnToggleLiveMap.ToolTip = "Click to toggle Bing map on";
                SynMainFrmModel.frmSynchroMain.FBackgroundLiveMapOffType = SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork.project.BackgroundMapType;
            }
        }
    }
}

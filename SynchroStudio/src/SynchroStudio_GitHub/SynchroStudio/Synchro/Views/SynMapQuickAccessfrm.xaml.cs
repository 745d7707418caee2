/*
 * Shows a borderless child form with a search box and a button that turns the Bing background map
 * on or off. Search text is trimmed and, if not empty, is sent to the handler set in OnSearch,
 * either on the button click or on Return. The toggle switches the active network's
 * BackgroundMapType between bmBingDefault and the main form's FBackgroundLiveMapOffType. It wraps
 * each switch in a transaction with an undo snapshot. UpdateLiveMapToggleState sets that stored
 * off type, and FormPrepare runs it through UpdateUI, so the toggle relies on the form having been
 * prepared first.
 */
namespace SynchroStudio.Synchro.Views
{
    public partial class TMapQuickAccessFrm : TChildForm
    {
        internal bool FIsMapAnchored;
        internal bool FIsSearchEnabled;
        internal bool FIsKeyCaptured;
        internal string FSearchStr = string.Empty;
        /// <summary>
        /// Backing field for OnSearch; null means searches are dropped without effect.
        /// </summary>
        internal TSearchEvent FOnSearch;

        public TMapQuickAccessFrm() { InitializeComponent(); }

        /// <summary>
        /// Trims before testing, so text made only of spaces is ignored, while "  Main St " is sent
        /// on as "Main St".
        /// </summary>
        public void BtnEditSearchPropertiesButtonClick(object aSender, System.Windows.RoutedEventArgs e)
        {
            string l_SearchStr;

            l_SearchStr = string.Empty;
            l_SearchStr = this.BtnEditSearch.Text.Trim();

            if (l_SearchStr != string.Empty)
            {
                this.Search(l_SearchStr);
            }
        }

        /// <summary>
        /// Hides the caption and border, and makes sure the search box is usable before the form is
        /// shown.
        /// </summary>
        public void FormCreate(object Sender, System.Windows.RoutedEventArgs e)
        {
            this.Caption = string.Empty;
            this.ShowCaption = false;
            this.BorderThickness = new System.Windows.Thickness(0);
            this.BtnEditSearch.IsEnabled = true;
            this.BtnEditSearch.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Does not close this form itself; it asks the main form to open the map property form
        /// (cwOpenMap) in normal view.
        /// </summary>
        public void BtnCloseClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.cwOpenMap, -1, 0, true, SynchroStudioCore.Common.SupportClasses.TFormView.vNormal);
        }

        /// <summary>
        /// Does nothing when no OnSearch handler is assigned.
        /// </summary>
        private void Search(string aSearchStr)
        {
            if (this.OnSearch != null)
            {
                this.OnSearch(aSearchStr);
            }
        }

        protected override void Loaded()
        {
        }

        public void ClearSearchStr()
        {
            this.BtnEditSearch.Text = string.Empty;
        }


        public TSearchEvent OnSearch
        {
            get { return this.FOnSearch; }
            set { this.FOnSearch = value; }
        }

        /// <summary>
        /// Registers this form as the main form's current child type and clears its full-screen
        /// flag. It then refreshes the controls and focuses the search box so typing goes straight
        /// into it.
        /// </summary>
        protected override void FormPrepare()
        {
            SynMainFrmModel.frmSynchroMain.DoSetCurFormType(SynchroStudioCore.Common.SupportClasses.eChildWindow.cwMapQuickAccess);
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            this.UpdateUI();
            this.BtnEditSearch.Focus();
        }

        /// <summary>
        /// Clears the main form's full-screen flag before the base class applies the node, approach
        /// and project.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.TSProject project)
        {
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            return base.SetNodeApproachProject(node_id, approach_id, project);
        }

        /// <summary>
        /// The toggle is enabled only while the main form reports IsSupportValid. Each refresh also
        /// empties the search box.
        /// </summary>
        public override void UpdateUI()
        {
            this.BtnToggleLiveMap.IsEnabled = SynMainFrmModel.frmSynchroMain.IsSupportValid;
            this.UpdateLiveMapToggleState();
            this.ClearSearchStr();
        }

        /// <summary>
        /// Return reuses the button-click path, so both routes apply the same trim and empty check.
        /// Other keys get no special handling here.
        /// </summary>
        private void BtnEditSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.BtnEditSearchPropertiesButtonClick(sender, e);
            }
        }

        /// <summary>
        /// Reads the current map type to decide the direction. Bing is switched to the stored off
        /// type, and any other type is switched to bmBingDefault.
        /// </summary>
        private void BtnToggleLiveMapClick(object sender, System.Windows.RoutedEventArgs e)
        {
            SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.NetworkChangeEnumsSetEnum> l_TempSetOf;

            if (((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).project.BackgroundMapType == SynchroStudioCore.Common.SupportClasses.eBackgroundMapType.bmBingDefault)
            {
                ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).BeginTrans();
                // The snapshot is taken after BeginTrans and before the map type changes, so undo
                // brings back the type that was there before the click.
                SynMainFrmModel.frmSynchroMain.LoadedProject.SaveForUndo((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork);

                ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).project.BackgroundMapType = SynMainFrmModel.frmSynchroMain.FBackgroundLiveMapOffType;

                // Marks only the background map as changed in the network's current changes before
                // EndTrans closes the transaction.
                l_TempSetOf = new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.NetworkChangeEnumsSetEnum>();
                l_TempSetOf.Add(SynchroStudioCore.Common.SupportClasses.NetworkChangeEnumsSetEnum.ncBackgroundMap);
                ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).AddToNetworkCurChanges(l_TempSetOf);
                ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).EndTrans();

                // Icon and tooltip are set here directly. FBackgroundLiveMapOffType is left as it
                // was, so later toggles keep using the same off type.
                this.ImageToggleLiveMap.Source = this.Resources["MapDisabledImage"] as System.Windows.Media.ImageSource;
                this.BtnToggleLiveMap.ToolTip = "Click to toggle Bing map on";
            }
            else
            {
                ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).BeginTrans();
                SynMainFrmModel.frmSynchroMain.LoadedProject.SaveForUndo((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork);
                ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).project.BackgroundMapType = SynchroStudioCore.Common.SupportClasses.eBackgroundMapType.bmBingDefault;

                l_TempSetOf = new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.NetworkChangeEnumsSetEnum>();
                l_TempSetOf.Add(SynchroStudioCore.Common.SupportClasses.NetworkChangeEnumsSetEnum.ncBackgroundMap);
                ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).AddToNetworkCurChanges(l_TempSetOf);
                ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).EndTrans();

                this.ImageToggleLiveMap.Source = this.Resources["MapImage"] as System.Windows.Media.ImageSource;
                this.BtnToggleLiveMap.ToolTip = "Click to toggle Bing map off";
            }
        }

        /// <summary>
        /// Syncs the icon and tooltip with the active network's map type and records which type
        /// toggling off should return to.
        /// </summary>
        private void UpdateLiveMapToggleState()
        {
            if (((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).project.BackgroundMapType == SynchroStudioCore.Common.SupportClasses.eBackgroundMapType.bmBingDefault)
            {
                this.ImageToggleLiveMap.Source = this.Resources["MapImage"] as System.Windows.Media.ImageSource;
                this.BtnToggleLiveMap.ToolTip = "Click to toggle Bing map off";

                // When Bing is already showing there is no earlier non-Bing type, so toggling off
                // falls back to bmNone.
                SynMainFrmModel.frmSynchroMain.FBackgroundLiveMapOffType = SynchroStudioCore.Common.SupportClasses.eBackgroundMapType.bmNone;
            }
            else
            {
                this.ImageToggleLiveMap.Source = this.Resources["MapDisabledImage"] as System.Windows.Media.ImageSource;
                this.BtnToggleLiveMap.ToolTip = "Click to toggle Bing map on";

                // Keeps the current non-Bing type. For example, if it is X, toggling on sets Bing
                // and toggling off sets X again.
                SynMainFrmModel.frmSynchroMain.FBackgroundLiveMapOffType = ((SynchroStudioCore.Models.V12.Core.TCNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).project.BackgroundMapType;

            }
        }
    }
}

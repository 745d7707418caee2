/*
 * Shows the scenario header records from a ScenarioManagerViewModel as DevExpress cards and lets
 * the user activate, save as, delete, duplicate and copy data between scenarios, and edit names
 * and dates with validation. FormCreate builds the view model and registers NotifyEvent as its
 * update callback. UpdateUI, also reached from FormPrepare, commits any pending edit, reloads the
 * list and runs SetupView to set card expansion, focus and the count label. Each card button takes
 * its CardData from the sender's Tag, resolves the row through TryGetDataRowFromCard, checks
 * IsCustomButtonVisible and then calls the view model or main frame. Copying takes two steps:
 * CopyScenarioDataBtn_MouseDown fills and opens the overlay, and BtnCopyClick runs the copy.
 */
using DevExpress.Xpf.Grid;
using log4net;
using Garsato.TripGenerationData.Implementation;
using CalvoVio.Common;
using CalvoVioCore.Common.Constants;
using CalvoVio.Common.Helpers;
using CalvoVio.Common.SupportClasses;
using CalvoVio.Common.UI.Controls;
using CalvoVio.Garsato.ViewModels;
using CalvoVio.Garsato.Views.ATMS;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Keys = System.Windows.Forms.Keys;
using System.ComponentModel;
using CalvoVioCore.Common.SupportClasses;
using CalvoVioCore.Garsato.Interfaces;
using CalvoVioCore.Models.V12.Core;

namespace CalvoVio.Garsato.Views.Scenario
{
    public partial class SynScenarioManagerMainFrm : SynChildBaseFrm , INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Window hosting this control, captured in ScenarioManagerLoaded; kept so its Closed
        /// subscription to FormDestroy can be removed before re-hooking and on destroy.
        /// </summary>
        private Window _parent;
        internal bool fWidthInitialized;
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created in CreateViewModel. Handlers other than IsMoreThanOneScenario and FreeViewModel
        /// use it without a null check, so FormCreate must have run before them.
        /// </summary>
        public CalvoVio.Garsato.ViewModels.ScenarioManagerViewModel FViewModel { get; set; }

        /// <summary>
        /// Returns false until the view model exists; CreateViewModel relays the view model's
        /// change notification for this property so bindings on the control refresh too.
        /// </summary>
        public bool IsMoreThanOneScenario
        {
            get
            {
                if (FViewModel == null)
                {
                    return false;
                }
                else
                {
                    return FViewModel.IsMoreThanOneScenario;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Characters rejected by IsScenarioValidFileName in addition to control characters; these
        /// are the characters Windows forbids in file names.
        /// </summary>
        private readonly HashSet<char> _invalidScenarioNameChars = new HashSet<char>() { '<', '>', ':', '"', '/', '\\', '|', '?', '*' };

        /// <summary>
        /// Identifies the card buttons whose availability IsCustomButtonVisible decides.
        /// </summary>
        private enum TCustomButton
        {
            cbActivate,
            cbSaveAs,
            cbDelete,
            cbCopy,
            cbDuplicate
        }

        /// <summary>
        /// GetUpperBound(0) of the five enum values is 4, so this array holds four Rects, indexed 0
        /// to 3.
        /// </summary>
        internal System.Windows.Rect[] FCustomButtonRightAlignedRects = new System.Windows.Rect[Enum.GetValues(typeof(TCustomButton)).GetUpperBound(0)];
        public SynScenarioManagerMainFrm()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Creates a copy of the clicked card's scenario: after the demo-licence check and row
        /// lookup, it only proceeds when the card is expanded, then builds a new header and hands
        /// it to NewScenarioFrom together with the source scenario Id.
        /// </summary>
        public void BtnDuplicateClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForDemoMessage()) return;

            NetworkScenarioHeaderModel ScenarioInfo = new NetworkScenarioHeaderModel();

            CardData vCardData = (CardData)(((FrameworkElement)Sender).Tag);
            if (!TryGetDataRowFromCard(vCardData, out var gvRecord))
            {
                return;
            }

            if (!IsCustomButtonVisible(TCustomButton.cbDuplicate, vCardData)) return;

            string scenarioName = gvRecord.ScenarioName;
            _log.Info("Duplicate Scenario: " + scenarioName);

            // The new name comes from the view model's sequence based on the source name, so it
            // does not clash with the source.
            ScenarioInfo.ScenarioName = FViewModel.GetNextScenarioNameSequence(gvRecord.ScenarioName);

            ScenarioInfo.FileDesc = gvRecord.FileDesc;
            // The duplicate gets the current time as its data date, while description,
            // alternative, timing and analyst are taken from the source.
            ScenarioInfo.DataDate = DateTime.Now;
            ScenarioInfo.Altern = gvRecord.Altern;
            ScenarioInfo.DataTiming = gvRecord.DataTiming;
            ScenarioInfo.Analyst = gvRecord.Analyst;

            // The source card is expanded afterwards so the user stays on the scenario that was
            // duplicated.
            FViewModel.NewScenarioFrom(gvRecord.ScenarioId, ScenarioInfo);

            ((CardView)vCardData.View).ExpandCard(vCardData.RowHandle.Value);
        }

        /// <summary>
        /// Only a scenario header becoming current refreshes the active-scenario label; a null or
        /// other new item is ignored.
        /// </summary>
        public void CxgScenariosDBCardViewFocusedRecordChanged(object Sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem is NetworkScenarioHeaderModel)
            {
                UpdateControls();
            }
        }

        /// <summary>
        /// Second step of copying: reads the source, destinations and data choices that
        /// CopyScenarioDataBtn_MouseDown and the user left in the overlay.
        /// </summary>
        public void BtnCopyClick(object Sender, System.EventArgs e)
        {
            Guid SourceId = copyOverlay.SourceScenarioId;

            // Create the scenario Id list to copy data to
            List<Guid> DestScenarioIds = new List<Guid>();

            foreach (var item in copyOverlay.SelectedScenariosList)
            {
                // The item's ScenarioId holds a row handle, not a Guid
                // (CopyScenarioDataBtn_MouseDown stores the handle there), so the real Guid is
                // read back from the grid row.
                int rowHandle = item.ScenarioId;
                DestScenarioIds.Add((cxgScenarios.GetRow(rowHandle) as NetworkScenarioHeaderModel).ScenarioId);
            }

            // Destinations are checked before data options, so with neither chosen the user sees
            // only this warning.
            if (DestScenarioIds.Count == 0)
            {
                MessageBox.Show("Please select scenario(s) to copy data to.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Create bit based option
            CopyScenarioDataOption Option = CopyScenarioDataOption.None;
            // Options are combined as bit flags; for example ticking timings and geometry gives
            // Timings | Geometry.
            if (copyOverlay.CopyTimings) Option |= CopyScenarioDataOption.Timings;
            if (copyOverlay.CopyVolumes) Option |= CopyScenarioDataOption.Volumes;
            if (copyOverlay.CopyNetworkSettings) Option |= CopyScenarioDataOption.Network;
            if (copyOverlay.CopyGeometry) Option |= CopyScenarioDataOption.Geometry;

            // Readable list for the log only; ticking timings and volumes gives "Timings Volumes "
            // and TrimEnd removes the trailing space.
            string Selections = String.Empty;
            if (copyOverlay.CopyTimings) Selections += "Timings ";
            if (copyOverlay.CopyVolumes) Selections += "Volumes ";
            if (copyOverlay.CopyNetworkSettings) Selections += "Network Settings ";
            if (copyOverlay.CopyGeometry) Selections += "Geometry";
            Selections = Selections.TrimEnd();

            // Logged before the None check, so an empty selection is logged as an empty string.
            _log.Info("Copy Scenario Selections: " + Selections);
            if (Option == CopyScenarioDataOption.None)
            {
                MessageBox.Show("Please select data to copy.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            FViewModel.CopyScenarioData(SourceId, DestScenarioIds, Option);

            // Reset flags.
            copyOverlay.CopyTimings = false;
            copyOverlay.CopyVolumes = false;
            copyOverlay.CopyNetworkSettings = false;
            // Closing the popup raises CopyOverlayPopup_Closed, which clears the copy button's
            // selected state.
            copyOverlayPopup.IsOpen = false;

            // Expand the card that we just copied the scenario data from
            int rowHandleSource = cxgScenariosDBCardView.Grid.FindRowByValue(cxgScenariosDBCardViewScenarioID, SourceId);
            // FindRowByValue returns InvalidRowHandle when the source is no longer in the grid;
            // the expand is then skipped.
            if (rowHandleSource != DataControlBase.InvalidRowHandle)
            {
                cxgScenariosDBCardView.ExpandCard(rowHandleSource);
            }

            MessageBox.Show("Data copied successfully.", "Confirmation", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Validates a scenario name edit, reached from CxgScenariosDBCardViewValidateCell. An
        /// already invalid result is kept, and null or whitespace-only names are rejected. Names of
        /// all other visible rows are then compared. The file-name check is reported before a
        /// duplicate, so a name that both repeats another and has a bad character shows the
        /// character error.
        /// </summary>
        public void CxgScenariosDBCardViewNamePropertiesEditValueChanged(string newValue, GridCellValidationEventArgs e)
        {
            if (!e.IsValid)
            {
                return;
            }

            if (newValue == null || newValue.Trim() == string.Empty)
            {
                e.IsValid = false;
                e.ErrorContent = "Scenario name can't be empty.";
                return;
            }

            bool IsDuplicateScenarioName = false;
            string ScenarioName;

            // Visible indexes 0 to VisibleRowCount-1 are used directly as row handles for GetRow.
            for (var rowHandle = 0; rowHandle <= cxgScenarios.VisibleRowCount - 1; rowHandle++)
            {
                var row = cxgScenarios.GetRow(rowHandle) as NetworkScenarioHeaderModel;
                var currentRow = cxgScenarios.GetFocusedRow();
                // Reference comparison with the focused row skips the row being edited, so keeping
                // its own name is not a duplicate. The match below is exact and case-sensitive:
                // "Base" and "base" are both allowed.
                if (row != currentRow)
                {
                    var row2 = cxgScenarios.GetRow(rowHandle) as NetworkScenarioHeaderModel;
                    ScenarioName = row2.ScenarioName;
                    if (ScenarioName == newValue)
                    {
                        IsDuplicateScenarioName = true;
                        break;
                    }
                }
            }

            if (!IsScenarioValidFileName(newValue, out string errorMessage))
            {
                e.IsValid = false;
                e.ErrorContent = errorMessage;
                return;
            }

            if (IsDuplicateScenarioName)
            {
                e.IsValid = false;
                e.ErrorContent = "The scenario name '" + newValue + "' has already been taken.";
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Accepts any text DateTime.TryParse can read in the current culture and otherwise marks
        /// the cell invalid; a result already invalid on entry is left as it is.
        /// </summary>
        public void CxgScenariosDBCardViewDatePropertiesEditValueChanged(string newValue, GridCellValidationEventArgs e)
        {
            if (!e.IsValid)
            {
                return;
            }
            bool dateParseResult = DateTime.TryParse(newValue, out _);
            if (dateParseResult)
            {
                e.IsValid = true;
            }
            else
            {
                if (e.IsValid)
                {
                    e.IsValid = false;
                    e.ErrorContent = "Please enter a valid date.";
                }
            }
        }

        /// <summary>
        /// Always clears Error, so this hook never reports a date problem; date checking is done in
        /// CxgScenariosDBCardViewDatePropertiesEditValueChanged.
        /// </summary>
        public void CxgScenariosDBCardViewDatePropertiesValidate(ref bool Error)
        {
            Error = false;
        }

        /// <summary>
        /// Builds the view model and clears fWidthInitialized.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            CreateViewModel();

            fWidthInitialized = false;
        }

        /// <summary>
        /// Removes the Closed subscription before disposing, so this handler is not kept attached
        /// to the parent window.
        /// </summary>
        public void FormDestroy(object Sender, EventArgs e)
        {
            if (_parent != null)
            {
                _parent.Closed -= FormDestroy;
            }

            FreeViewModel();
        }

        public void FormShow()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Returns the main frame to the map view and clears its scenario-activated flag.
        /// </summary>
        public void BtnCloseClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmGarsatoMain.OpenMapView();
            SynMainFrmModel.frmGarsatoMain.isScenarioActivated = false;
        }

        /// <summary>
        /// A checked toggle means collapse all; unchecked expands all.
        /// </summary>
        public void BtnCollapseExpandAllClick(object Sender, RoutedEventArgs e)
        {
            if (btnExpandCollapseAll.IsChecked == true)
            {
                cxgScenariosDBCardView.CollapseAllCards();
            }
            else
            {
                cxgScenariosDBCardView.ExpandAllCards();
            }
        }
        #endregion
        
        #region Implementation
        /// <summary>
        /// The update callback is registered before Init, so it is in place if Init calls back.
        /// dsScenarios becomes the grid source, and SetupView and CopyScenarioDataBtn_MouseDown
        /// cast that source to CollectionView.
        /// </summary>
        private void CreateViewModel()
        {
            this.FViewModel = new ScenarioManagerViewModel();
            this.FViewModel.SetUpdateViewCallback(this.NotifyEvent);
            this.FViewModel.Init();
            cxgScenarios.ItemsSource = FViewModel.dsScenarios;

            // Relays the view model's IsMoreThanOneScenario change as this control's own
            // PropertyChanged so XAML bindings on it update.
            FViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(FViewModel.IsMoreThanOneScenario))
                {
                    NotifyPropertyChanged(nameof(IsMoreThanOneScenario));
                }
            };
        }

        private void FreeViewModel()
        {
            FViewModel?.Dispose();
        }

        /// <summary>
        /// Availability rules for card buttons: activate and delete need an expanded card whose
        /// scenario is not the active one; save as, copy and duplicate need only an expanded card;
        /// any other value gives false. Handlers check this again, so a click on a collapsed card
        /// does nothing.
        /// </summary>
        private bool IsCustomButtonVisible(TCustomButton aCustomButton, CardData aViewInfo)
        {
            switch (aCustomButton)
            {
                case TCustomButton.cbActivate:
                    return !IsActive((NetworkScenarioHeaderModel)aViewInfo.Row) && aViewInfo.IsExpanded;
                case TCustomButton.cbSaveAs:
                case TCustomButton.cbCopy:
                case TCustomButton.cbDuplicate:
                    return aViewInfo.IsExpanded;
                case TCustomButton.cbDelete:
                    return !IsActive((NetworkScenarioHeaderModel)aViewInfo.Row) && aViewInfo.IsExpanded;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Converts the row's Id through VarToGuid and compares it with the view model's active
        /// scenario Id.
        /// </summary>
        private bool IsActive(NetworkScenarioHeaderModel aGridRecord)
        {
            return CommonConversions.VarToGuid(aGridRecord.ScenarioId) == FViewModel.ActiveScenarioID;
        }

        /// <summary>
        /// Lays out cards after a reload: with more than five scenarios all cards collapse and the
        /// toggle is checked (six scenarios collapse, five stay expanded). The first active
        /// scenario's card is then expanded and focused, and the count label is set.
        /// </summary>
        private void SetupView()
        {
            var itemsSource = cxgScenarios.ItemsSource as System.Windows.Data.CollectionView;
            if (itemsSource.Count > 5)
            {
                this.cxgScenariosDBCardView.CollapseAllCards();
                btnExpandCollapseAll.IsChecked = true;
            }
            else
            {
                this.cxgScenariosDBCardView.ExpandAllCards();
                btnExpandCollapseAll.IsChecked = false;
            }
            // Loop through to expand any active scenario cards
            for (int i = 0; i <= itemsSource.Count - 1; i++)
            {
                // The loop index doubles as the row handle; the loop stops at the first active
                // scenario.
                if (IsActive(cxgScenarios.GetRow(i) as NetworkScenarioHeaderModel))
                {
                    cxgScenariosDBCardView.ExpandCard(i);
                    cxgScenariosDBCardView.MoveFocusedRow(i);
                    break;
                }
            }

            lblScenarioCount.Content = Convert.ToString(itemsSource.Count);

            UpdateControls();
        }

        /// <summary>
        /// An empty property name tells WPF bindings that every property of the view model changed,
        /// so all bound values are read again.
        /// </summary>
        private void UpdateControls()
        {
            lblActiveScenario.Text = FViewModel.ActiveScenarioName;
            FViewModel.NotifyPropertyChanged("");
        }

        /// <summary>
        /// Registered as the view model's update callback; it asks the main frame to refresh its
        /// UI.
        /// </summary>
        public void NotifyEvent()
        {
            SynMainFrmModel.frmGarsatoMain.UpdateUI();
        }

        //*************************************************************
        // Description: UpdateUI populated whenever there are changes in main UI.
        //***************************************************************
        public override void UpdateUI()
        {
            base.UpdateUI();
            // A pending cell edit is committed before the list is reloaded, so the edited value is
            // kept.
            if (this.cxgScenariosDBCardView.IsEditing)
            {
                this.cxgScenariosDBCardView.CommitEditing();
            }

            FViewModel.UpdateScenariosList();
            SetupView();
        }

        /// <summary>
        /// Adds a full refresh of the scenario list and card layout to the base preparation.
        /// </summary>
        protected override void FormPrepare()
        {
            base.FormPrepare();
            UpdateUI();
        }

        public override eChildWindow PropFormType()
        {
            return eChildWindow.ScenarioManager;
        }

        /// <summary>
        /// Returns true for an empty grid; stops at the first collapsed card. Visible indexes are
        /// used as row handles.
        /// </summary>
        public bool IsAllCardsExpanded()
        {
            bool isAllCardsExpanded = true;

            for (var rowIndex = 0; rowIndex <= cxgScenarios.VisibleRowCount - 1; rowIndex++)
            {
                if (!this.cxgScenariosDBCardView.IsCardExpanded(rowIndex))
                {
                    isAllCardsExpanded = false;
                    break;
                }
            }

            return isAllCardsExpanded;
        }

        /// <summary>
        /// Returns true for an empty grid; stops at the first expanded card.
        /// </summary>
        public bool IsAllCardsCollapsed()
        {
            bool isAllCardsCollapsed = true;

            for (var rowIndex = 0; rowIndex <= cxgScenarios.VisibleRowCount - 1; rowIndex++)
            {
                if (this.cxgScenariosDBCardView.IsCardExpanded(rowIndex))
                {
                    isAllCardsCollapsed = false;
                    break;
                }
            }

            return isAllCardsCollapsed;
        }

        #endregion

        #region Event handlers

        private void ExpandCollapseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Get the CardData so we can use this as an anchor.
            CardData vCardData = (CardData)((FrameworkElement)sender).Tag;
            // Without card data in the Tag the click does nothing.
            if (vCardData == null) return;

            // Collapse or Expand the Anchor.
            if (vCardData.IsExpanded)
            {
                ((CardView)vCardData.View).CollapseCard(vCardData.RowHandle.Value);
            }
            else
            {
                ((CardView)vCardData.View).ExpandCard(vCardData.RowHandle.Value);
            }
        }

        /// <summary>
        /// Makes the clicked card's scenario the active one by setting the view model's
        /// ActiveScenarioID, then sets the main frame's scenario-activated flag. Ignored for the
        /// already active scenario or a collapsed card.
        /// </summary>
        private void ActiveScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            CardData vCardData = (CardData)((FrameworkElement)sender).Tag;
            if (!TryGetDataRowFromCard(vCardData, out var gvRecord))
            {
                return;
            }

            if (IsCustomButtonVisible(TCustomButton.cbActivate, vCardData))
            {
                Guid filterValue = gvRecord.ScenarioId;
                string currentScenarioName = gvRecord.ScenarioName;

                _log.Info("Activate Scenario: " + currentScenarioName);
                FViewModel.ActiveScenarioID = filterValue;

                SynMainFrmModel.frmGarsatoMain.isScenarioActivated = true;
            }
        }

        /// <summary>
        /// Saves the card's scenario under a new name through the main view, only when that view
        /// implements ISynMainView. After the main UI refresh the card is expanded again, because
        /// SetupView collapses every card once more than five are listed.
        /// </summary>
        private void SaveScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            CardData vCardData = (CardData)((FrameworkElement)sender).Tag;
            if (!TryGetDataRowFromCard(vCardData, out var gvRecord))
            {
                return;
            }

            if (IsCustomButtonVisible(TCustomButton.cbSaveAs, vCardData))
            {
                if (CommonInterfacesInit.MainView is ISynMainView mainView)
                {
                    Guid filterValue = gvRecord.ScenarioId;
                    string currentScenarioName = gvRecord.ScenarioName;

                    _log.Info("Save Scenario: " + currentScenarioName);
                    mainView.SaveAs(this, filterValue, true, currentScenarioName);

                    SynMainFrmModel.frmGarsatoMain.UpdateUI();

                    ((CardView)vCardData.View).ExpandCard(vCardData.RowHandle.Value);
                }
            }
        }

        /// <summary>
        /// Deletes the card's scenario after user confirmation; not offered for the active scenario
        /// or a collapsed card. The main UI is refreshed only when the user confirms.
        /// </summary>
        private void DeleteScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            CardData vCardData = (CardData)((FrameworkElement)sender).Tag;
            if (!TryGetDataRowFromCard(vCardData, out var gvRecord))
            {
                return;
            }

            if (IsCustomButtonVisible(TCustomButton.cbDelete, vCardData))
            {
                Guid filterValue = gvRecord.ScenarioId;
                string currentScenarioName = gvRecord.ScenarioName;

                if (CommonConfirmationUnit.ShowConfirmation(this.GetParentForm(), "Are you sure you want to delete " + currentScenarioName + "?"))
                {

                    _log.Info("Delete Scenario " + currentScenarioName);
                    FViewModel.DeleteScenario(filterValue);

                    SynMainFrmModel.frmGarsatoMain.UpdateUI();
                }
            }
        }


        /// <summary>
        /// Suppresses the grid's own exception message for an invalid row; the user sees the
        /// ErrorContent set during cell validation instead.
        /// </summary>
        private void CxgScenariosDBCardView_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            e.ExceptionMode = ExceptionMode.Ignore;
        }

        /// <summary>
        /// Accepts a name when no character is below space (codes 0 to 31, such as tab) and none is
        /// in _invalidScenarioNameChars; the first offending character decides the message. An
        /// empty string passes, but the name validator rejects empty names before calling this.
        /// </summary>
        bool IsScenarioValidFileName(string scenarioName, out string errorMessage)
        {
            errorMessage = string.Empty;

            for (int i = 0; i < scenarioName.Length; i++)
            {
                char c = scenarioName[i];
                if (c < ' ')
                {
                    errorMessage = "The scenario name must contain only printable characters.";
                    return false;
                }

                if (_invalidScenarioNameChars.Contains(c))
                {
                    errorMessage = "The scenario name contains one of the following invalid characters: < > : \" / \\ | ? *";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// First step of copying: resolves the card's scenario as the source and, when the sender
        /// is an ExtendedButton, fills the overlay and opens it anchored on that button, which is
        /// marked selected.
        /// </summary>
        private void CopyScenarioDataBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForDemoMessage()) return;

            CardData vCardData = (CardData)((FrameworkElement)sender).Tag;

            if (!TryGetDataRowFromCard(vCardData, out var gvRecord))
            {
                return;
            }
            Guid sourceScenarioId = gvRecord.ScenarioId;

            if (!IsCustomButtonVisible(TCustomButton.cbCopy, vCardData)) return;

            if (sender is ExtendedButton copyButton)
            {
                string sourceScenarioName = gvRecord.ScenarioName;

                _log.Info("Copy Scenario: " + sourceScenarioName);

                // Fill in the scenario list
                if ((cxgScenarios.ItemsSource as System.Windows.Data.CollectionView).Count > 1)
                {
                    var scenarioList = new List<ScenarioItem>();

                    for (var rowHandle = 0; rowHandle <= (cxgScenarios.ItemsSource as System.Windows.Data.CollectionView).Count - 1; rowHandle++)
                    {
                        // The source is left out of the destinations by comparing Ids converted
                        // through VarToGuid.
                        var nScenarioId = CommonConversions.VarToGuid((cxgScenarios.GetRow(rowHandle) as NetworkScenarioHeaderModel).ScenarioId);

                        if (nScenarioId != sourceScenarioId)
                        {
                            // The row handle is stored as the item's Id; BtnCopyClick maps it back
                            // to the scenario Guid.
                            var item = new ScenarioItem(rowHandle, (cxgScenarios.GetRow(rowHandle) as NetworkScenarioHeaderModel).ScenarioName);
                            scenarioList.Add(item);
                        }
                    }

                    copyOverlay.AvailableScenariosList = scenarioList;
                }

                copyOverlay.SourceScenarioId = sourceScenarioId;

                // Display overlay
                copyButton.IsSelected = true;
                copyOverlayPopup.PlacementTarget = copyButton;
                copyOverlayPopup.IsOpen = true;
            }
        }

        private void CopyOverlay_CancelScenarioCopy(object sender, EventArgs e)
        {
            this.copyOverlayPopup.IsOpen = false;
        }

        /// <summary>
        /// Runs however the popup closes, after a copy or a cancel, and clears the selected state
        /// of the button it was anchored on.
        /// </summary>
        private void CopyOverlayPopup_Closed(object sender, EventArgs e)
        {
            if (this.copyOverlayPopup.PlacementTarget is ExtendedButton copyButton)
            {
                copyButton.IsSelected = false;
            }
        }

        /// <summary>
        /// Loaded can occur more than once, so the old window's subscription is removed first and
        /// only the current window's Closed calls FormDestroy. Window.GetWindow gives null when the
        /// control is not inside a window.
        /// </summary>
        private void ScenarioManagerLoaded(object sender, RoutedEventArgs e)
        {
            if (_parent != null)
            {
                _parent.Closed -= FormDestroy;
            }

            _parent = Window.GetWindow(this);

            if (_parent != null)
            {
                _parent.Closed += FormDestroy;
            }
        }

        /// <summary>
        /// Routes cell validation by column; columns other than ScenarioName and DataDate are not
        /// checked.
        /// </summary>
        private void CxgScenariosDBCardViewValidateCell(object sender, GridCellValidationEventArgs e)
        {
            if (e.Cell.Property == "ScenarioName")
            {
                CxgScenariosDBCardViewNamePropertiesEditValueChanged(e.Value?.ToString(), e);
            }
            else if (e.Cell.Property == "DataDate")
            {
                CxgScenariosDBCardViewDatePropertiesEditValueChanged(e.Value?.ToString(), e);
            }
        }

        /// <summary>
        /// Fails for missing card data or a row no longer in dsScenarios, such as a card left over
        /// from a previous list; handlers then do nothing.
        /// </summary>
        bool TryGetDataRowFromCard(CardData cardData, out NetworkScenarioHeaderModel row)
        {
            row = null;
            if (cardData == null) return false;

            var dataRow = (NetworkScenarioHeaderModel)cardData.Row;
            if (!FViewModel.dsScenarios.Contains(dataRow)) return false;

            row = dataRow;
            return true;
        }

        /// <summary>
        /// Any card expanding unchecks the toggle. On a collapse, visible indexes are scanned until
        /// GetRowHandleByVisibleIndex returns int.MinValue, past the end, or an expanded card is
        /// found. With three cards and the second expanded, index 1 sets allCollapsed false and the
        /// toggle ends unchecked; with all collapsed, index 3 ends the scan and the toggle is
        /// checked.
        /// </summary>
        private void CxgScenariosDBCardViewCardExpandedChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue == true)
            {
                this.btnExpandCollapseAll.IsChecked = false;
                return;
            }

            int rowHandle = 0;
            bool allCollapsed = true;

            do
            {
                var rowValue = cxgScenarios.GetRowHandleByVisibleIndex(rowHandle);
                if (cxgScenarios.GetRowHandleByVisibleIndex(rowHandle) == int.MinValue)
                {
                    break;
                }
                if (this.cxgScenariosDBCardView.IsCardExpanded(rowValue))
                {
                    allCollapsed = false;
                }

                rowHandle += 1;
            } while (allCollapsed);

            this.btnExpandCollapseAll.IsChecked = allCollapsed;
        }

        /// <summary>
        /// Each changed cell saves the row through modelScenarioManager.UpdateScenarioInfo; only a
        /// name change also refreshes the main UI through NotifyEvent.
        /// </summary>
        private void CxgScenariosDBCardViewCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Row != null)
            {
                this.FViewModel.modelScenarioManager.UpdateScenarioInfo((e.Row as NetworkScenarioHeaderModel));

                var cell = e.Cell;
                if (cell.Property == "ScenarioName")
                {
                    this.NotifyEvent();
                }
            }
        }

        #endregion
    }
}

/*
 * Runs the scenario manager panel: a DevExpress card grid lists scenarios from the view model's
 * dsScenarios, and buttons on each card activate, save as, delete, duplicate or copy data between
 * scenarios. Creating the form builds TviewModelScenarioManager and binds its list to the grid.
 * UpdateUI then commits any open edit, refreshes the list and reruns SetupView, which sets the
 * expand state, focuses the active scenario and updates the labels. The activate, save, delete,
 * duplicate and copy handlers first resolve the card's ScenarioModel through TryGetDataRowFromCard
 * and recheck IsCustomButtonVisible before calling the view model or main window. Cell edits pass
 * ValidateCell before CellValueChanged pushes them to the model, and the parent window's Closed
 * event disposes the view model.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using log4net;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Presentation.PresentationUtilities;
// using SynchroStudio.Common.UI.Utilities;
// using SynchroStudio.Common.YesNoMessageWindow;
// using SynchroStudio.Synchro.Forms;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.Views.ATMS;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Views.Scenario
{
    public partial class TviewScenarioManagerForm : SynChildBaseFrm
    {

        /// <summary>
        /// The logger is named after the declaring type, so entries from the card actions below are
        /// grouped under this form.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// The window hosting this control is remembered so its Closed subscription to FormDestroy
        /// can be removed when the control is reloaded or destroyed.
        /// </summary>
        private Window _parent;

        internal bool fWidthInitialized;

        /// <summary>
        /// IsScenarioValidFileName rejects scenario names containing these characters. Its error
        /// message lists the same characters, so the set and the message must change together.
        /// </summary>
        private HashSet<char> _invalidScenarioNameChars = new HashSet<char>() { '<', '>', ':', '"', '/', '\\', '|', '?', '*' };

        public TviewScenarioManagerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Demo licensing is checked first, then the card must map to a row still in dsScenarios
        /// and be expanded. The new metadata takes the next name in the source name's sequence from
        /// the view model, copies description, alternative, timing plan and analyst, and takes the
        /// current time. NewScenarioFrom receives the source id and this metadata, and the source
        /// card is expanded again afterwards.
        /// </summary>
        public void btnDuplicateClick(object Sender, RoutedEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForDemoMessage())
            {
                return;
            }
            ScenarioMetadataModel dupScenarioDataRow = new ScenarioMetadataModel();
            CardData cardData = (CardData)(Sender as FrameworkElement).Tag;

            if (!TryGetDataRowFromCard(cardData, out ScenarioModel row))
            {
                return;
            }

            if (!IsCustomButtonVisible(TCustomButton.cbDuplicate, cardData))
            {
                return;
            }

            string scenarioName = row.ScenarioMetadata.Name.ToString();
            _log.Info("Duplicate Scenario: " + scenarioName);

            dupScenarioDataRow.Name = FViewModel.GetNextScenarioNameSequence(row.ScenarioMetadata.Name);
            dupScenarioDataRow.Description = row.ScenarioMetadata.Description;
            dupScenarioDataRow.DataDateTime = DateTime.Now;
            dupScenarioDataRow.Alternative = row.ScenarioMetadata.Alternative;
            dupScenarioDataRow.TimingPlan = row.ScenarioMetadata.TimingPlan;
            dupScenarioDataRow.Analyst = row.ScenarioMetadata.Analyst;

            FViewModel.NewScenarioFrom(row.ScenarioId, dupScenarioDataRow);
            ((CardView)cardData.View).ExpandCard(cardData.RowHandle.Value);
        }

        /// <summary>
        /// Refreshes the active-scenario label and view model bindings only when focus lands on a
        /// scenario record, ignoring other items such as null.
        /// </summary>
        public void cxgScenariosDBCardViewFocusedRecordChanged(object Sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem is ScenarioModel)
            {
                UpdateControls();
            }
        }

        /// <summary>
        /// Handles the copy overlay's confirm action, after CopyScenarioDataBtn_MouseDown has
        /// filled the overlay with the source id and candidate targets.
        /// </summary>
        public void btnCopyClick(object Sender, EventArgs e)
        {
            int focusRow = 0;
            Guid sourceScenarioID = Guid.Empty;

            sourceScenarioID = copyOverlay.SourceScenarioId;
            List<Guid> targetScenrioID = new List<Guid>();

            // Each ScenarioItem's ScenarioId holds the grid row index it was built from in
            // CopyScenarioDataBtn_MouseDown, so it is resolved back to that row's Guid here.
            foreach (var item in copyOverlay.SelectedScenariosList)
            {
                focusRow = item.ScenarioId;
                targetScenrioID.Add(((cxgScenarios.GetRow(focusRow)) as ScenarioModel).ScenarioId);
            }

            if (targetScenrioID.Count == 0)
            {
                MessageBox.Show("Please select scenario(s) to copy data to.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Options are combined as flags. For example, ticking Timings and Geometry yields
            // Timings | Geometry, and the log line below then reads "Copy Scenario Selections:
            // Timings Geometry".
            CopyScenarioDataOption copyOptions = CopyScenarioDataOption.None;

            if (copyOverlay.CopyTimings)
            {
                copyOptions |= CopyScenarioDataOption.Timings;
            }

            if (copyOverlay.CopyVolumes)
            {
                copyOptions |= CopyScenarioDataOption.Volumes;
            }

            if (copyOverlay.CopyNetworkSettings)
            {
                copyOptions |= CopyScenarioDataOption.NetSettings;
            }

            if (copyOverlay.CopyGeometry)
            {
                copyOptions |= CopyScenarioDataOption.Geometry;
            }

            string logMsg = string.Empty;

            if (copyOverlay.CopyTimings)
            {
                logMsg = logMsg + "Timings ";
            }

            if (copyOverlay.CopyVolumes)
            {
                logMsg = logMsg + "Volumes ";
            }

            if (copyOverlay.CopyNetworkSettings)
            {
                logMsg = logMsg + "Network Settings ";
            }

            if (copyOverlay.CopyGeometry)
            {
                logMsg = logMsg + "Geometry";
            }
            // Removes the trailing space left when the last ticked option is not Geometry.
            logMsg = logMsg.TrimEnd();
            _log.Info("Copy Scenario Selections: " + logMsg);

            // This check comes after logging, so an empty selection is still logged before the
            // warning stops the copy.
            if (copyOptions == CopyScenarioDataOption.None)
            {
                MessageBox.Show("Please select data to copy.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            FViewModel.CopyScenarioData(sourceScenarioID, targetScenrioID, copyOptions);
            // Clears the ticked options and closes the popup, whose Closed handler unselects the
            // card button.
            copyOverlay.CopyTimings = false;
            copyOverlay.CopyVolumes = false;
            copyOverlay.CopyNetworkSettings = false;
            copyOverlayPopup.IsOpen = false;

            // FindRowByValue returns Int32.MinValue when the source scenario is not in the grid,
            // and in that case no card is expanded.
            int copyScenarioHandle = cxgScenariosDBCardView.Grid.FindRowByValue(cxgScenariosDBCardViewScenarioID, sourceScenarioID);

            if (copyScenarioHandle != Int32.MinValue)
            {
                cxgScenariosDBCardView.ExpandCard(copyScenarioHandle);
            }

            MessageBox.Show("Data copied successfully.", "Confirmation", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Empty or whitespace-only names are rejected. The name is then compared with every
        /// visible row except the focused one being edited, so keeping a card's own name is
        /// allowed. The file-name check runs before the duplicate check, so a name that is both
        /// taken and holds an invalid character reports the character problem.
        /// </summary>
        public void cxgScenariosDBCardViewNamePropertiesEditValueChanged(string newValue, GridCellValidationEventArgs e)
        {
            // Another validation has already failed this edit, so its error is kept.
            if (!e.IsValid) { return; }

            if (newValue == null || newValue.Trim() == string.Empty)
            {
                e.IsValid = false;
                e.ErrorContent = $"Scenario name can't be empty.";
                return;
            }

            bool found = false;
            for (int counter = 0; counter <= cxgScenarios.VisibleRowCount - 1; counter++)
            {
                if (cxgScenarios.GetRow(counter) != cxgScenarios.GetFocusedRow() &&
                    (cxgScenarios.GetRow(counter) as ScenarioModel).ScenarioMetadata.Name == newValue)
                {
                    found = true;
                    break;
                }
            }

            string errorMessage;
            if (!IsScenarioValidFileName(newValue, out errorMessage))
            {
                MessageBox.Show(errorMessage, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.IsValid = false;
                e.ErrorContent = errorMessage;
                return;
            }

            if (found)
            {
                errorMessage = "The scenario name '" + newValue + "' has already been taken.";
                MessageBox.Show(errorMessage, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.IsValid = false;
                e.ErrorContent = errorMessage;
                return;
            }

            e.IsValid = true;
        }

        public void cxgScenariosDBCardViewDatePropertiesEditValueChanged(string newValue, GridCellValidationEventArgs e)
        {
            if (!e.IsValid) { return; }

            // Only whether the text parses is checked, with DateTime.TryParse under the current
            // culture. For example, the text "abc" fails and sets the error shown in the cell.
            var dDataDate = new DateTime();
            if (DateTime.TryParse(newValue, out dDataDate))
            {
                e.IsValid = true;
            }
            else
            {
                e.IsValid = false;
                e.ErrorContent = $"Please enter a valid date.";
            }

        }

        /// <summary>
        /// Clears the error flag in every case. Date errors are reported through
        /// cxgScenariosDBCardViewDatePropertiesEditValueChanged instead.
        /// </summary>
        public void cxgScenariosDBCardViewDatePropertiesValidate(object Sender, ref object DisplayValue, ref string ErrorText, ref bool Error)
        {
            Error = false;
        }

        /// <summary>
        /// Builds the view model and binds the grid, both of which UpdateUI relies on through
        /// FViewModel.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            CreateViewModel();
            fWidthInitialized = false;
        }

        /// <summary>
        /// ScenarioManagerLoaded wires this handler to the parent window's Closed event. It
        /// unsubscribes itself first so it does not stay attached, then disposes the view model.
        /// </summary>
        public void FormDestroy(object Sender, EventArgs e)
        {
            if (_parent != null)
            {
                _parent.Closed -= FormDestroy;
            }

            FreeViewModel();
        }

        public void FormShow(object Sender)
        {
            HorizontalAlignment = HorizontalAlignment.Left;
        }


        /// <summary>
        /// Returns the main window to the map child view and clears its scenario-activated flag,
        /// which ActiveScenarioBtn_MouseDown sets.
        /// </summary>
        public void btnCloseClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0);
            SynMainFrmModel.frmSynchroMain.isScenarioActivated = false;
        }

        /// <summary>
        /// The toggle's checked state means "all collapsed": when checked it collapses every card,
        /// otherwise it expands them. SetupView and CardExpandedChanged give the toggle the same
        /// meaning.
        /// </summary>
        public void btnCollapseExpandAllClick(object Sender, RoutedEventArgs e)
        {
            if (btnExpandCollapseAll.IsChecked.GetValueOrDefault())
            {
                cxgScenariosDBCardView.CollapseAllCards();
            }
            else
            {
                cxgScenariosDBCardView.ExpandAllCards();
            }
        }

        public TviewModelScenarioManager FViewModel { get; set; }

        /// <summary>
        /// The update callback is registered before Init, so any notification raised from Init
        /// already reaches NotifyEvent. The grid is bound to dsScenarios, the same list
        /// TryGetDataRowFromCard checks against.
        /// </summary>
        private void CreateViewModel()
        {
            FViewModel = new TviewModelScenarioManager();
            FViewModel.SetUpdateViewCallback(NotifyEvent);
            FViewModel.Init();
            cxgScenarios.ItemsSource = FViewModel.dsScenarios;
        }

        private void FreeViewModel()
        {
            if (FViewModel != null)
            {
                FViewModel.Dispose();
            }
        }

        /// <summary>
        /// Activate and Delete apply only to an expanded card that is not the active scenario. Save
        /// As, Copy and Duplicate apply to any expanded card, and any other value returns false.
        /// The click handlers call this as a guard before acting.
        /// </summary>
        private bool IsCustomButtonVisible(TCustomButton aCustomButton, CardData aViewInfo)
        {
            switch (aCustomButton)
            {
                case TCustomButton.cbActivate:
                    return (!IsActive((ScenarioModel)aViewInfo.Row) && aViewInfo.IsExpanded);
                case TCustomButton.cbSaveAs:
                    return aViewInfo.IsExpanded;
                case TCustomButton.cbDelete:
                    return (!IsActive((ScenarioModel)aViewInfo.Row) && aViewInfo.IsExpanded);
                case TCustomButton.cbCopy:
                    return aViewInfo.IsExpanded;
                case TCustomButton.cbDuplicate:
                    return aViewInfo.IsExpanded;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Compares the record's id, converted through VarToGuid, with the view model's active
        /// scenario id.
        /// </summary>
        private bool IsActive(ScenarioModel aGridRecord)
        {
            return CommonConversions.CommonConversionsUnit.VarToGuid(aGridRecord.ScenarioId) == FViewModel.ActiveScenarioID;
        }

        /// <summary>
        /// With more than five scenarios all cards start collapsed; for example, six scenarios give
        /// collapsed cards and a checked toggle. With five or fewer they start expanded. The active
        /// scenario's card is then expanded and focused even when the others are collapsed, and the
        /// count label shows the list size.
        /// </summary>
        private void SetupView()
        {
            if ((cxgScenarios.ItemsSource as CollectionView).Count > 5)
            {
                cxgScenariosDBCardView.CollapseAllCards();
                btnExpandCollapseAll.IsChecked = true;
            }
            else
            {
                cxgScenariosDBCardView.ExpandAllCards();
                btnExpandCollapseAll.IsChecked = false;
            }

            for (int i = 0; i <= (cxgScenarios.ItemsSource as CollectionView).Count - 1; i++)
            {
                if (IsActive(cxgScenarios.GetRow(i) as ScenarioModel))
                {
                    cxgScenariosDBCardView.ExpandCard(i);
                    cxgScenariosDBCardView.MoveFocusedRow(i);
                    break;
                }
            }

            lblScenarioCount.Content = Convert.ToString((cxgScenarios.ItemsSource as CollectionView).Count);

            UpdateControls();
        }

        /// <summary>
        /// Passes an empty property name, which under INotifyPropertyChanged conventions signals
        /// that all properties changed.
        /// </summary>
        private void UpdateControls()
        {
            lblActiveScenario.Text = FViewModel.ActiveScenarioName;

            FViewModel.NotifyPropertyChanged("");
        }

        /// <summary>
        /// This callback is handed to the view model. It routes updates through the main window's
        /// UpdateUI rather than refreshing this form directly.
        /// </summary>
        public void NotifyEvent()
        {
            SynMainFrmModel.frmSynchroMain.UpdateUI();
        }

        /// <summary>
        /// Commits an open cell edit before UpdateScenariosList refreshes the rows. SetupView then
        /// reapplies expansion, focus and labels.
        /// </summary>
        public override void UpdateUI()
        {
            base.UpdateUI();

            if (cxgScenariosDBCardView.IsEditing)
            {
                cxgScenariosDBCardView.CommitEditing();
            }

            FViewModel.UpdateScenariosList();
            SetupView();
        }

        /// <summary>
        /// Runs UpdateUI before registering this form's type with the main window.
        /// </summary>
        protected override void FormPrepare()
        {
            UpdateUI();
            SynMainFrmModel.frmSynchroMain?.DoSetCurFormType(PropFormType()); // the main window keeps it shown
        }

        public override eChildWindow PropFormType()
        {
            return eChildWindow.cwScenarioManager;
        }

        /// <summary>
        /// Returns true for an empty grid, and stops at the first collapsed card among the visible
        /// rows.
        /// </summary>
        public bool IsAllCardsExpanded()
        {
            bool isAllCardsExpanded = true;
            for (int i = 0; i <= cxgScenarios.VisibleRowCount - 1; i++)
            {
                if (!cxgScenariosDBCardView.IsCardExpanded(i))
                {
                    isAllCardsExpanded = false;
                    break;
                }
            }
            return isAllCardsExpanded;
        }

        /// <summary>
        /// Mirror of IsAllCardsExpanded. It also returns true for an empty grid, so both can be
        /// true at once.
        /// </summary>
        public bool IsAllCardsCollapsed()
        {
            bool isAllCardsCollapsed = true;
            for (int i = 0; i <= cxgScenarios.VisibleRowCount - 1; i++)
            {
                if (cxgScenariosDBCardView.IsCardExpanded(i))
                {
                    isAllCardsCollapsed = false;
                    break;
                }
            }
            return isAllCardsCollapsed;
        }

        /// <summary>
        /// A button without CardData in its Tag does nothing.
        /// </summary>
        private void ExpandCollapseBtn_Click(object sender, RoutedEventArgs e)
        {
            CardData cardData = (CardData)(sender as FrameworkElement).Tag;

            if (cardData == null)
            {
                return;
            }

            if (cardData.IsExpanded)
            {
                ((CardView)cardData.View).CollapseCard(cardData.RowHandle.Value);
            }
            else
            {
                ((CardView)cardData.View).ExpandCard(cardData.RowHandle.Value);
            }
        }

        /// <summary>
        /// Setting ActiveScenarioID on the view model makes this scenario active. The card must be
        /// expanded and not already active.
        /// </summary>
        private void ActiveScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            CardData cardData = (CardData)(sender as FrameworkElement).Tag;

            if (!TryGetDataRowFromCard(cardData, out ScenarioModel row))
            {
                return;
            }

            if (IsCustomButtonVisible(TCustomButton.cbActivate, cardData))
            {
                Guid scenarioID = row.ScenarioId;
                string scenarioName = row.ScenarioMetadata.Name;
                _log.Info("Activate Scenario: " + scenarioName);
                FViewModel.ActiveScenarioID = scenarioID;
                SynMainFrmModel.frmSynchroMain.isScenarioActivated = true;
            }
        }

        /// <summary>
        /// Save As goes to the main view only when it implements ISynMainView, passing this form,
        /// the scenario id and its name. The main UI is then refreshed and the card expanded again.
        /// </summary>
        private void SaveScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            CardData cardData = (CardData)(sender as FrameworkElement).Tag;

            if (!TryGetDataRowFromCard(cardData, out ScenarioModel row))
            {
                return;
            }

            if (IsCustomButtonVisible(TCustomButton.cbSaveAs, cardData))
            {
                if (CommonInterfacesInit.MainView != null &&
                    CommonInterfacesInit.MainView is ISynMainView)
                {
                    Guid scenarioID = row.ScenarioId;
                    string scenarioName = row.ScenarioMetadata.Name;
                    _log.Info("Save Scenario: " + scenarioName);
                    ((ISynMainView)CommonInterfacesInit.MainView).SaveAs(this, scenarioID, true, scenarioName);
                    SynMainFrmModel.frmSynchroMain.UpdateUI();
                    ((CardView)cardData.View).ExpandCard(cardData.RowHandle.Value);
                }
            }
        }

        /// <summary>
        /// Deletion needs an expanded, non-active card and a yes from the confirmation dialog owned
        /// by the parent form.
        /// </summary>
        private void DeleteScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            CardData cardData = (CardData)(sender as FrameworkElement).Tag;

            if (!TryGetDataRowFromCard(cardData, out ScenarioModel row))
            {
                return;
            }

            if (IsCustomButtonVisible(TCustomButton.cbDelete, cardData))
            {
                Guid scenarioID = row.ScenarioId;
                string scenarioName = row.ScenarioMetadata.Name;

                if (CommonConfirmationUnit.ShowConfirmation(this.GetParentForm(), "Are you sure you want to delete " + scenarioName + "?"))
                {
                    _log.Info("Delete Scenario " + scenarioName);
                    FViewModel.DeleteScenario(scenarioID);
                    SynMainFrmModel.frmSynchroMain.UpdateUI();
                }
            }
        }

        /// <summary>
        /// These are the card actions checked by IsCustomButtonVisible, with values running from 0
        /// to 4.
        /// </summary>
        private enum TCustomButton
        {
            cbActivate = 0,
            cbSaveAs,
            cbDelete,
            cbCopy,
            cbDuplicate
        }


        internal Rect[] FCustomButtonRightAlignedRects = new Rect[Enum.GetValues(typeof(TCustomButton)).GetUpperBound(0)];

        /// <summary>
        /// Tells the grid to ignore invalid-row exceptions; the validation handlers supply the
        /// messages instead.
        /// </summary>
        private void cxgScenariosDBCardView_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            e.ExceptionMode = ExceptionMode.Ignore;
        }

        /// <summary>
        /// Rejects control characters below code 32 and any character in _invalidScenarioNameChars,
        /// returning at the first bad one. For example, "Peak/AM" fails on '/'. An empty name
        /// passes here because the caller checks emptiness.
        /// </summary>
        private bool IsScenarioValidFileName(string scenarioName, out string errorMessage)
        {
            errorMessage = string.Empty;

            foreach (char c in scenarioName)
            {
                if (c < (char)32)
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
        /// Opens the copy overlay for the card's scenario. When there is more than one scenario,
        /// the target list is rebuilt from every other scenario, each carrying its row index as the
        /// ScenarioItem id.
        /// </summary>
        private void CopyScenarioDataBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForDemoMessage())
            {
                return;
            }

            CardData cardData = (CardData)(sender as FrameworkElement).Tag;

            if (!TryGetDataRowFromCard(cardData, out ScenarioModel row))
            {
                return;
            }

            Guid fromScenarioID = row.ScenarioId;
            if (!IsCustomButtonVisible(TCustomButton.cbCopy, cardData))
            {
                return;
            }

            // The sender must be an ExtendedButton, because it becomes the popup's placement
            // target and stays marked as selected until the popup closes.
            if (sender is ExtendedButton btn)
            {
                string scenarioName = row.ScenarioMetadata.Name;
                _log.Info("Copy Scenario: " + scenarioName);

                if ((cxgScenarios.ItemsSource as CollectionView).Count > 1)
                {
                    var scenarioList = new List<ScenarioItem>();
                    for (int counter = 0; counter <= (cxgScenarios.ItemsSource as CollectionView).Count - 1; counter++)
                    {
                        if (CommonConversions.CommonConversionsUnit.VarToGuid((cxgScenarios.GetRow(counter) as ScenarioModel).ScenarioId) != fromScenarioID)
                        {
                            var eachScenario = new ScenarioItem(counter, (cxgScenarios.GetRow(counter) as ScenarioModel).ScenarioMetadata.Name);
                            scenarioList.Add(eachScenario);
                        }
                    }
                    copyOverlay.AvailableScenariosList = scenarioList;
                }
                copyOverlay.SourceScenarioId = fromScenarioID;
                btn.Selected = true;
                copyOverlayPopup.PlacementTarget = btn;
                copyOverlayPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Closes the popup without copying; copyOverlayPopup_Closed then clears the button
        /// selection.
        /// </summary>
        private void copyOverlay_CancelScenarioCopy(object sender, EventArgs e)
        {
            copyOverlayPopup.IsOpen = false;
        }

        private void copyOverlayPopup_Closed(object sender, EventArgs e)
        {
            if (copyOverlayPopup.PlacementTarget is ExtendedButton btn)
            {
                btn.Selected = false;
            }
        }

        /// <summary>
        /// Loaded can fire again when the control is rehosted. The old window's Closed handler is
        /// therefore removed before the control subscribes to the current window.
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
        /// Routes validation by bound property path, and cells for other properties are not
        /// checked. A null value reaches the name check as null and is rejected as empty, and in
        /// the date check it fails to parse.
        /// </summary>
        private void cxgScenariosDBCardViewValidateCell(object sender, GridCellValidationEventArgs e)
        {
            if (e.Cell.Property == "ScenarioMetadata.Name")
            {
                cxgScenariosDBCardViewNamePropertiesEditValueChanged(e.Value?.ToString(), e);
            }
            else if (e.Cell.Property == "ScenarioMetadata.DataDateTime")
            {
                cxgScenariosDBCardViewDatePropertiesEditValueChanged(e.Value?.ToString(), e);
            }
        }

        /// <summary>
        /// Fails for a missing card or for a row no longer in dsScenarios, so clicks on stale
        /// cards, for example after a delete, do nothing.
        /// </summary>
        private bool TryGetDataRowFromCard(CardData cardData, out ScenarioModel row)
        {
            row = null;

            if (cardData == null)
                return false;

            var dataRow = (ScenarioModel)cardData.Row;

            if (!FViewModel.dsScenarios.Contains(dataRow))
                return false;

            row = dataRow;

            return true;
        }

        /// <summary>
        /// Expanding any card unchecks the toggle at once. On a collapse, visible indices are
        /// scanned from 0 until GetRowHandleByVisibleIndex returns Int32.MinValue or an expanded
        /// card is found. The toggle is checked only when no card is expanded.
        /// </summary>
        private void cxgScenariosDBCardViewCardExpandedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue == true)
            {
                btnExpandCollapseAll.IsChecked = false;
                return;
            }

            int i = 0;
            bool bAllCardsCollapsed = true;
            do
            {
                int rowHandle = cxgScenarios.GetRowHandleByVisibleIndex(i);
                if (cxgScenarios.GetRowHandleByVisibleIndex(i) == Int32.MinValue)
                {
                    break;
                }
                if (cxgScenariosDBCardView.IsCardExpanded(rowHandle))
                {
                    bAllCardsCollapsed = false;
                }
                i += 1;
            } while (bAllCardsCollapsed == true);

            btnExpandCollapseAll.IsChecked = bAllCardsCollapsed;
        }

        /// <summary>
        /// Pushes each committed cell change of a scenario row to the model.
        /// </summary>
        private void CxgScenariosDBCardViewCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Row != null)
            {
                FViewModel.modelScenarioManager.UpdateScenarioInfo(e.Row as ScenarioModel);
            }
        }
    }

    /// <summary>
    /// Holds a single form instance, created when the class is first used.
    /// </summary>
    public class viewScenarioManagerUnit
    {
        public static TviewScenarioManagerForm viewScenarioManagerForm { get; set; } = new TviewScenarioManagerForm();
    }
}

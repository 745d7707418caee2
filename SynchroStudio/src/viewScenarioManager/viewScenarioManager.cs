/*
 * Shows the project's scenarios as cards in a DevExpress grid bound to the view model's
 * dsScenarios, and turns card buttons and the copy overlay into view model calls that duplicate,
 * activate, save as, delete or copy data between scenarios. FormCreate must run first, because
 * CreateViewModel builds FViewModel, which nearly every other member uses. When the view model
 * signals a change, NotifyEvent asks the main form to refresh; UpdateUI reloads the tables and
 * then SetupView sets which cards are expanded, focuses the active scenario and calls
 * UpdateControls. FFocusedRecord is shared state: the focus-changed handler sets it, and the copy,
 * duplicate and overlay-list code depend on it. Edited cards are checked by two validators chained
 * through one ref flag, so the first failure stops the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;

using viewSynchroChildBase;
using viewModelScenarioManager;
using viewModelMap;
using viewModelBase;
using SynMainFrm;
using SynMainViewInterface;
using SynMainViewUnit;
using SynChildFormUnit;
using SynMainModelInterface;
using CommonControls;
using CommonConstants;
using CommonForms;
using CommonConversions;
using CommonAppOptions;
using CommonProjectDbConstants;
using viewMainHelpForm;
using CommonConfirmation;
using MetricLogging;
using SynchroStudio.BusinessLogic.PrintReport;
using modelScenarioManager;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.views;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using static CommonConversions.CommonConversionsUnit;

namespace viewScenarioManager
{
    /// <summary>
    /// Interaction logic for viewScenarioManager.xaml
    /// </summary>
    public partial class TviewScenarioManagerForm : viewSynchroChildBase.TviewSynchroChildBaseForm
    {
        /// <summary>
        /// Card buttons whose visibility IsCustomButtonVisible decides; the activate, save-as and
        /// delete handlers use that test as a guard.
        /// </summary>
        private enum TCustomButton { cbActivate, cbSaveAs, cbDelete };

        /// <summary>
        /// Stays null until a DataRowView card gets focus, and the copy and duplicate handlers
        /// return early while it is null.
        /// </summary>
        internal DataRowView FFocusedRecord;
        internal bool fWidthInitialized = false;

        /// <summary>
        /// These are the characters that Windows does not allow in file names;
        /// IsScenarioValidFileName rejects any name that contains one.
        /// </summary>
        HashSet<char> _invalidScenarioNameChars = new HashSet<char>() { '<', '>', ':', '"', '/', '\\', '|', '?', '*' };

        internal Rect[] FCustomButtonRightAlignedRects = new Rect[Enum.GetValues(typeof(TCustomButton)).GetUpperBound(0)];

        public TviewScenarioManagerForm() : base()
        {
            InitializeComponent();
        }

        /**
        * Summary
        *   Duplicate button click event handler... creates a new scenario with
        *   all data of the 'duplicated' scenario.
        *   
        *   Parameters:
        *     Sender - Event sender.
        *     e - Routed event arguments.
        */
        public void btnDuplicateClick(Object Sender, RoutedEventArgs e)
        {
            MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.metUser, "DuplicateScenario", "Clicked", "None");
            string vScenarioName = "";
            string vScenarioDescription = "";
            DateTime vScenarioTS;
            string vScenarioAlt = "";
            string vScenarioTiming = "";
            string vScenarioAnalyst = "";
            Object vSender;
            CardData vRowInfo;
            TScenarioMeta vNewScenarioMeta;

            // Each card button's Tag holds the CardData of the card it sits on, so the handler
            // reads the row from there rather than from the focused record.
            vSender = (Sender as FrameworkElement).Tag;
            vRowInfo = vSender as CardData;

            if (FFocusedRecord == null)
            {
                return;
            }

            // The new name is not the source name itself but whatever GetNextScenarioNameSequence
            // returns for it.
            vScenarioName = ((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewName.FieldName].ToString();
            vNewScenarioMeta.Name = FViewModel.GetNextScenarioNameSequence(vScenarioName);
            vScenarioDescription = ((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewDescription.FieldName].ToString();
            vNewScenarioMeta.Description = vScenarioDescription;
            // The copy is stamped with the current time instead of the source scenario's date.
            vScenarioTS = DateTime.Now;
            vNewScenarioMeta.DataDateTime = vScenarioTS;
            vScenarioAlt = ((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewAlt.FieldName].ToString();
            vNewScenarioMeta.Alternative = vScenarioAlt;
            vScenarioTiming = ((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewTiming.FieldName].ToString();
            vNewScenarioMeta.TimingPlan = vScenarioTiming;
            vScenarioAnalyst = ((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewAnalyst.FieldName].ToString();
            vNewScenarioMeta.Analyst = vScenarioAnalyst;

            // The source scenario is found by its ID column, and the metadata assembled above
            // describes the new scenario.
            FViewModel.NewScenarioFrom(VarToGuid(((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewScenarioID.FieldName]), vNewScenarioMeta);
        }

        public void cxgScenariosDBCardViewMouseMove(object Sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        public void cxgScenariosDBCardViewMouseDown(object Sender, MouseButtonEventArgs e)
        {
             
        }

        public void cxgScenariosDBCardViewFocusedRecordChanged(Object Sender, CurrentItemChangedEventArgs e)
        {
            // Items that are not DataRowView leave the previous focus and controls as they were.
            if (e.NewItem is DataRowView)
            {
                FFocusedRecord = e.NewItem as DataRowView;
                UpdateControls();
            }
        }

        public void btnCopyClick(Object Sender, EventArgs e)
        {
            int row_ix;
            //from scenario ID
            Guid vFromScID = Guid.Empty;
            // target scenarios
            List<Guid> vToScList;
            //to options
            TCopyScenarioDataOption vOption = (TCopyScenarioDataOption)0;
            string metricInfo = string.Empty;

            if (FFocusedRecord == null)
            {
                return;
            }
            
            vFromScID = VarToGuid(FFocusedRecord[cxgScenariosDBCardViewScenarioID.FieldName]);
            row_ix = 0;

            vToScList = new List<Guid>();
            // ScenarioId is the grid row index that UpdateControls gave each ScenarioItem, so it
            // maps straight back to a row. For example, with three rows and row 1 focused, the
            // overlay lists rows 0 and 2, and picking both adds the IDs of rows 0 and 2.
            foreach (ScenarioItem aScenario in copyOverlay.SelectedScenariosList)
            {
                row_ix = aScenario.ScenarioId;
                vToScList.Add(VarToGuid((cxgScenarios.GetRow(row_ix) as DataRowView)[cxgScenariosDBCardViewScenarioID.FieldName]));
            }

            if (vToScList.Count == 0)
            {
                MessageBox.Show("Please select scenario(s) to copy data to.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Each ticked box ORs in one flag; ticking timings and volumes gives sdoTimings |
            // sdoVolumes.
            if (copyOverlay.CopyTimings)
            {
                vOption |= TCopyScenarioDataOption.sdoTimings;
            }
            if (copyOverlay.CopyVolumes)
            {
                vOption |= TCopyScenarioDataOption.sdoVolumes;
            }
            if (copyOverlay.CopyNetworkSettings)
            {
                vOption |= TCopyScenarioDataOption.sdoNetSettings;
            }
            if (copyOverlay.CopyGeometry)
            {
                vOption |= TCopyScenarioDataOption.sdoGeometry;
            }

            // Builds a text like "Timings:Yes Volumes:No NetSettings:No" for the metric log.
            metricInfo = "Timings:";
            if (copyOverlay.CopyTimings)
                metricInfo += "Yes";
            else
                metricInfo += "No";
            metricInfo += " Volumes:";
            if (copyOverlay.CopyVolumes)
                metricInfo += "Yes";
            else
                metricInfo += "No";
            metricInfo += " NetSettings:";
            if (copyOverlay.CopyNetworkSettings)
                metricInfo += "Yes";
            else
                metricInfo += "No";
            // Logging happens before the empty-selection check, so an attempt with nothing ticked
            // is still recorded.
            MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.metUser, "CopyScenario", metricInfo, "None");

            // A value of zero means no data checkbox was ticked.
            if (vOption == (TCopyScenarioDataOption)0)
            {
                MessageBox.Show("Please select data to copy.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            FViewModel.CopyScenarioData(vFromScID, vToScList, vOption);

            // Clears the ticked boxes and closes the popup only after a successful copy, so a
            // warning above leaves the user's choices in place.
            copyOverlay.CopyTimings = false;
            copyOverlay.CopyVolumes = false;
            copyOverlay.CopyNetworkSettings = false;
            copyOverlayPopup.IsOpen = false;

            MessageBox.Show("Data copied successfully.", "Confirmation", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /**
        * Summary
        *  Validates an edited scenario card: the scenario name and the scenario
        *  date must both be valid for the row to be accepted.
        * Parameters
        *  Sender - Event sender.
        *  e  - GridRowValidationEventArgs type object.
        */
        public void cxgScenariosDBCardViewEditValueChanged(Object Sender, DevExpress.Xpf.Grid.GridRowValidationEventArgs e)
        {
            // Both validators share one flag through ref, so the date check is skipped once the
            // name has failed. e.IsValid receives the combined result.
            DataRowView aDataRowView = e.Value as DataRowView;

            bool valid = true;
            cxgScenariosDBCardViewNamePropertiesEditValueChanged(aDataRowView["ScenarioName"].ToString(), ref valid);
            cxgScenariosDBCardViewDatePropertiesEditValueChanged(aDataRowView["ScenarioDate"].ToString(), ref valid);
            e.IsValid = valid;
        }

        public void cxgScenariosDBCardViewNamePropertiesEditValueChanged(string newValue, ref bool isValid)
        {
            // An earlier failure is never overwritten by a later check.
            if (!isValid)
                return;

            string vNewValue = string.Empty;
            int row_ix = 0;
            bool vIsDup;

            if (newValue != null)
            {
                vNewValue = newValue;
                // A blank or whitespace-only name is rejected without a message.
                if (vNewValue.Trim() == string.Empty)
                {
                    //Don't enable updating of scenario list
                    isValid = false;
                    return;
                }

                // check for unique name
                vIsDup = false;
                // Compares against every visible row except the focused one, which is skipped by
                // reference. The match is exact and case-sensitive, so "Base" and "base" count as
                // different names.
                for (row_ix = 0; row_ix <= cxgScenarios.VisibleRowCount - 1; row_ix++)
                {
                    if (!object.ReferenceEquals(cxgScenarios.GetRow(row_ix), cxgScenarios.GetFocusedRow()))
                    {
                        if ((cxgScenarios.GetRow(row_ix) as DataRowView)[cxgScenariosDBCardViewName.FieldName].ToString() == vNewValue)
                        {
                            vIsDup = true;
                            break;
                        }
                    }
                }

                // The file-name check runs before the duplicate message, so a name with a bad
                // character shows only the character warning.
                if (!IsScenarioValidFileName(vNewValue))
                {
                    isValid = false;
                    return;
                }

                if (vIsDup)
                {
                    MessageBox.Show("The scenario name '" + vNewValue + "' has already been taken.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    isValid = false;
                    return;
                }

                isValid = true;
            }
            else
                isValid = false;
        }

        public void cxgScenariosDBCardViewDatePropertiesEditValueChanged(string newValue, ref bool isValid)
        {
            if (!isValid)
                return;

            DateTime vNewValue;

            // DateTime.TryParse uses the current culture, and null or empty text fails.
            if (DateTime.TryParse(newValue, out vNewValue))
                isValid = true;
            else
                isValid = false;
        }

        public void cxgScenariosDBCardViewDatePropertiesValidate(Object Sender, ref Object DisplayValue, ref string ErrorText, ref bool Error)
        {
            // Always clears the error, so this handler never rejects a date.
            Error = false;
        }

        public viewModelScenarioManager.TviewModelScenarioManager FViewModel
        {
            get;
            set;
        }

        private void CreateViewModel()
        {
            FViewModel = new viewModelScenarioManager.TviewModelScenarioManager();

            // The view model reports changes through NotifyEvent.
            FViewModel.SetUpdateViewCallback(new viewModelBase.TUpdateView(NotifyEvent));

            FViewModel.Init();

            // The grid binds only after Init, so it first sees the data set that Init prepared.
            cxgScenarios.ItemsSource = FViewModel.dsScenarios;
        }

        private void FreeViewModel()
        {
            // Does nothing if FormCreate never ran.
            if (FViewModel != null)
                FViewModel.Dispose();
        }

        /**
        * Summary
        *  Observes the Form Create event, creates the ViewModel,
        *  and initializes Widths to false.
        * Parameters
        *  Sender - Event sender.
        *  e  - EventArgs type object.
        */
        public void FormCreate(Object Sender, EventArgs e)
        {
            CreateViewModel();
            fWidthInitialized = false;
        }

        /**
        * Summary
        *  Frees the ViewModel.
        * Parameters
        *  Sender - Event sender.
        *  e  - RoutedEventArgs type object.
        */
        public void FormDestroy(Object Sender, RoutedEventArgs e)
        {
            FreeViewModel();
        }

        /**
        * Summary
        *  Form show event handler for the scenario manager form, aligns the form to the left.
        * Parameters
        *  Sender - ignored event sender.
        */
        public void FormShow(Object Sender)
        {
            HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        }

        public void btnExpandAllClick(Object Sender, RoutedEventArgs e)
        {
            cxgScenariosDBCardView.ExpandAllCards();
        }

        public void btnCloseClick(Object Sender, RoutedEventArgs e)
        {
            // Closing opens the map child form in the current view.
            SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwMap, -1, 0, true, CommonConstants.TFormView.fvUseCurrent);
        }

        public void btnCollpaseAllClick(Object Sender, RoutedEventArgs e)
        {
            cxgScenariosDBCardView.CollapseAllCards();
        }

        private bool IsCustomButtonVisible(TCustomButton aCustomButton, CardData aViewInfo)
        {
            // Activate and delete are hidden on the active scenario and on collapsed cards. Save
            // as needs only an expanded card.
            Boolean vResult = false;

            switch (aCustomButton)
            {
                case TCustomButton.cbActivate:
                    vResult = !IsActive(((DataRowView)aViewInfo.Row).Row) && aViewInfo.IsExpanded;
                    break;
                case TCustomButton.cbSaveAs:
                    vResult = aViewInfo.IsExpanded;
                    break;
                case TCustomButton.cbDelete:
                    vResult = !IsActive(((DataRowView)aViewInfo.Row).Row) && aViewInfo.IsExpanded;
                    break;
                default:
                    vResult = false;
                    break;
            }

            return vResult;
        }

        private bool IsActive(System.Data.DataRow aGridRecord)
        {
            // A scenario is active when its ID column converts to the same Guid as the view
            // model's ActiveScenarioID.
            return VarToGuid(aGridRecord[cxgScenariosDBCardViewScenarioID.FieldName]) == FViewModel.ActiveScenarioID;
        }

        private void SetupView()
        {
            int ix;

            // if we more than 5 scenarios, collapse all cards... otherwise leave expanded
            if ((cxgScenarios.ItemsSource as IListSource).GetList().Count > 5)
                cxgScenariosDBCardView.CollapseAllCards();
            else
                cxgScenariosDBCardView.ExpandAllCards();

            // Stops at the first active row, so only one card is expanded and focused by this
            // step.
            for (ix = 0; ix <= (cxgScenarios.ItemsSource as IListSource).GetList().Count - 1; ix++)
            {
                if (IsActive(((DataRowView)cxgScenarios.GetRow(ix)).Row))
                {
                    cxgScenariosDBCardView.ExpandCard(ix);
                    cxgScenariosDBCardView.MoveFocusedRow(ix);
                    break;
                }
            }

            // Shows the number of rows in the bound list, not the visible row count.
            lblScenarioCount.Content = Convert.ToString((cxgScenarios.ItemsSource as IListSource).GetList().Count);

            UpdateControls();
        }

        private void UpdateControls()
        {
            string vFocusedRecordName = "";
            int ix;

            // Active scenario name
            lblActiveScenario.Text = FViewModel.ActiveScenarioName;

            if (FFocusedRecord == null)
                return;

            // Direct cast: the name column is expected to hold a string.
            vFocusedRecordName = (string)FFocusedRecord[cxgScenariosDBCardViewName.FieldName];

            // Copy overlay settings
            if ((cxgScenarios.ItemsSource as IListSource).GetList().Count > 1)
            {
                var vScenarioItems = new List<ScenarioItem>();
                for (ix = 0; ix <= (cxgScenarios.ItemsSource as IListSource).GetList().Count - 1; ix++)
                {
                    // The focused card is left out by reference, so a scenario cannot be its own
                    // copy target.
                    if (!object.ReferenceEquals(cxgScenarios.GetRow(ix), (object)FFocusedRecord))
                    {
                        ScenarioItem aScenarioItem = new ScenarioItem(ix, (cxgScenarios.GetRow(ix) as DataRowView)[cxgScenariosDBCardViewName.FieldName].ToString());
                        vScenarioItems.Add(aScenarioItem);
                    }
                }
                
                copyOverlay.AvailableScenariosList = vScenarioItems;
            }

            FViewModel.NotifyPropertyChanged("");
        }

        public void NotifyEvent()
        {
            // Routes the view model's notification to the main form's UpdateUI.
            SynMainFrmUnit.frmSynchroMain.UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            // Tables are reloaded before SetupView, so card state and counts reflect fresh data.
            FViewModel.UpdateTables();

            SetupView();
        }

        protected override void FormPrepare()
        {
            // Preparing the form runs a full refresh.
            UpdateUI();
        }

        public override SynChildFormUnit.eChildWindow PropFormType()
        {
            return SynChildFormUnit.eChildWindow.cwScenarioManager;
        }

        public bool IsAllCardsExpanded()
        {
            // With zero visible rows the loop never runs and the result is true;
            // IsAllCardsCollapsed also returns true then.
            bool vIsAllCardsExpanded = false;

            int ix;

            vIsAllCardsExpanded = true;
            for (ix = 0; ix <= cxgScenarios.VisibleRowCount - 1; ix++)
            {
                if (!cxgScenariosDBCardView.IsCardExpanded(ix))
                {
                    vIsAllCardsExpanded = false;
                    break;
                }
            }

            return vIsAllCardsExpanded;
        }

        public bool IsAllCardsCollapsed()
        {
            // The variable name says expanded, but here it holds whether every card is collapsed.
            bool vIsAllCardsExpanded = false;

            int ix;

            vIsAllCardsExpanded = true;
            for (ix = 0; ix <= cxgScenarios.VisibleRowCount - 1; ix++)
            {
                if (cxgScenariosDBCardView.IsCardExpanded(ix))
                {
                    vIsAllCardsExpanded = false;
                    break;
                }
            }

            return vIsAllCardsExpanded;
        }

        private void ExpandCollapseBtn_Click(object sender, RoutedEventArgs e)
        {
            Object vSender;
            CardData vRowInfo;

            vSender = (sender as FrameworkElement).Tag;
            vRowInfo = vSender as CardData;

            // Toggles only the card that owns the button, found by its row handle.
            if (vRowInfo.IsExpanded)
                ((CardView)vRowInfo.View).CollapseCard(vRowInfo.RowHandle.Value);
            else
                ((CardView)vRowInfo.View).ExpandCard(vRowInfo.RowHandle.Value);
        }

        private void ActiveScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            Object vSender;
            CardData vRowInfo;
            Guid vScenarioID;

            vSender = (sender as FrameworkElement).Tag;
            vRowInfo = vSender as CardData;

            // The visibility test is checked again, so a click never activates the active scenario
            // or a collapsed card.
            if (IsCustomButtonVisible(TCustomButton.cbActivate, vRowInfo))
            {
                vScenarioID = VarToGuid(((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewScenarioID.FieldName]);
                // Setting the view model's ActiveScenarioID is the whole activation step here.
                FViewModel.ActiveScenarioID = vScenarioID;
            }
        }

        private void SaveScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            Object vSender;
            CardData vRowInfo;
            Guid vScenarioID;

            vSender = (sender as FrameworkElement).Tag;
            vRowInfo = vSender as CardData;

            if (IsCustomButtonVisible(TCustomButton.cbSaveAs, vRowInfo))
            {
                vScenarioID = VarToGuid(((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewScenarioID.FieldName]);
                // Save as runs only when the main view implements ISynMainView.
                if (CommonConstantsUnit.MainView != null && CommonConstantsUnit.MainView is ISynMainView)
                    (CommonConstantsUnit.MainView as ISynMainView).SaveAs(this, vScenarioID, true);
            }
        }

        private void DeleteScenarioBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            Object vSender;
            CardData vRowInfo;
            Guid vScenarioID;
            string vScenarioName;
            bool retVal;

            vSender = (sender as FrameworkElement).Tag;
            vRowInfo = vSender as CardData;

            if (IsCustomButtonVisible(TCustomButton.cbDelete, vRowInfo))
            {
                vScenarioID = VarToGuid(((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewScenarioID.FieldName]);
                vScenarioName = ((DataRowView)vRowInfo.Row).Row[cxgScenariosDBCardViewName.FieldName].ToString();

                // Deletion goes ahead only if the user confirms in the dialog shown over the
                // parent form.
                retVal = CommonConfirmation.CommonConfirmationUnit.ShowConfirmation(AdditionalClasses.VisualExtensions.GetParentForm(this), "Are you sure you want to delete " + vScenarioName + "?");
                if (retVal)
                {
                    FViewModel.DeleteScenario(vScenarioID);
                }
            }
        }

        private void cxgScenariosDBCardView_InvalidRowException(object sender, DevExpress.Xpf.Grid.InvalidRowExceptionEventArgs e)
        {
            // Sets the exception mode to Ignore for rows that fail validation, so the grid shows
            // no error of its own; the validators have already shown their own messages.
            e.ExceptionMode = DevExpress.Xpf.Grid.ExceptionMode.Ignore;
        }

        private bool IsScenarioValidFileName(string scenarioName)
        {
            foreach (char charToCheck in scenarioName)
            {
                // Any control character below 32, such as tab (9), is rejected.
                if (charToCheck < 32)
                {
                    MessageBox.Show("The scenario name must contain only printable characters.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }

                // Stops at the first bad character found, showing one message and returning false.
                if (_invalidScenarioNameChars.Contains(charToCheck))
                {
                    MessageBox.Show("The scenario name contains one of the following invalid characters: < > : \" / \\ | ? *", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }
            return true;
        }

        private void CopyScenarioDataBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            // Marks the button as selected and anchors the copy popup to it;
            // copyOverlayPopup_Closed clears the selection.
            ExtendedButton extendedButton = sender as ExtendedButton;
            if (extendedButton != null)
            {
                extendedButton.IsSelected = true;
                copyOverlayPopup.PlacementTarget = extendedButton;
                copyOverlayPopup.IsOpen = true;
            }
        }

        private void copyOverlay_CancelScenarioCopy(object sender, EventArgs e)
        {
            // Closing the popup also fires its Closed handler, which clears the button's selected
            // state.
            copyOverlayPopup.IsOpen = false;
        }

        private void copyOverlayPopup_Closed(object sender, EventArgs e)
        {
            // The button comes back from PlacementTarget, the place where
            // CopyScenarioDataBtn_MouseDown stored it.
            ExtendedButton copyScenarioDataBtn = copyOverlayPopup.PlacementTarget as ExtendedButton;
            if (copyScenarioDataBtn != null)
            {
                copyScenarioDataBtn.IsSelected = false;
            }
        }
    }
}

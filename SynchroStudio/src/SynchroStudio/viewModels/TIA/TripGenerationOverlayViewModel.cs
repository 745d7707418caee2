/*
 * Keeps the master list of land-use developments loaded from Database, a filtered copy of it and
 * an output model recalculated from that copy. The filtered copy follows three combo selections
 * (alternative, phase, time period), and each combo holds a "Select All" entry that turns off
 * filtering on that dimension. Commands open modal dialogs for adding, editing, statistics,
 * charts, customized rates and pass-by trips, and others add or delete phases and alternatives in
 * Database and in the tree view. Rate data comes from the trip generation service: a short token,
 * a print preview URI, then the downloaded HTML parsed by Database.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Services.Interfaces;
using SynchroStudio.Commands;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;
using Synchro.TripGenerationData.Models.Requests;
using SynchroStudio.viewModels.TIA.Content;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;
using SynchroStudio.views.TIA;
using AdditionalClasses;
using SynchroStudio.Common;
using SynchroStudio.Synchro;

#endregion

namespace SynchroStudio.viewModels.TIA
{
    public class TripGenerationOverlayViewModel : ViewModelBase, IDisposable
    {
        private const string WaitMessage = "Preparing Data";
        private readonly ITripGenService _tripGenService;
        private SynTIACustomizeRate _customizeDialog;
        private ObservableItemCollection<DevelopmentModel> _developmentsList;
        private SynTIAAddLandUseDialog _dialogView;
        private ObservableItemCollection<DevelopmentModel> _filteredList;
        private bool _isDevelopmentListCollectionChanged;
        private ObservableCollection<Phase> _phases = new ObservableCollection<Phase>();

        private OutputModel _outputViewModel;
        private SynTIAPlotDialog _plotDialog;
        private Alternative _selectedAlternative;

        private Phase _selectedPhase;
        /// <summary>
        /// Public field backing SelectedTimePeriod; assigning it directly skips both the change
        /// notification and the refiltering done by the setter.
        /// </summary>
        public TimePeriod _selectedTimePeriod;
        private SynTIADataStatisticsDialog _statisticsDialog;

        private ObservableCollection<TimePeriod> _timePeriods;

        /// <summary>
        /// Holds the access token only if the token manager had a usable one at construction;
        /// otherwise it stays null until the Token setter is used.
        /// </summary>
        private string _token;

        /// <summary>
        /// Leaves the commands, the lists and the tree view model null; only _phases is
        /// initialized.
        /// </summary>
        public TripGenerationOverlayViewModel()
        {
        }

        public TripGenerationOverlayViewModel(ITripGenService tripGenService)
        {
            // The token is copied only when it exists, is non-empty, and is valid and not about to
            // expire.
            if (TIAITETokenManager.Token != null && !string.IsNullOrEmpty(TIAITETokenManager.Token.AccessToken) && TIAITETokenManager.Token.IsValidAndNotExpiring)
            {
                _token = TIAITETokenManager.Token.AccessToken;
            }

            AddLandUseCommand = new RelayCommand(AddLandUse, CanAddLandUse);
            _tripGenService = tripGenService;
            DevelopmentsList = new ObservableItemCollection<DevelopmentModel>();
            FilteredList = new ObservableItemCollection<DevelopmentModel>();
            // Any property edit on a filtered item rebuilds VolumeGridList; Dispose removes this
            // handler.
            FilteredList.ItemPropertyChanged += FilteredList_ItemPropertyChanged;
            // The "Select All" phase sentinel is the first entry, and GetPhases keeps it when it
            // rebuilds the list.
            Phases = new ObservableCollection<Phase> { new Phase("Select All") };
            DisplayStatisticsCommand = new RelayCommand(DisplayStatistics);
            ChartCommand = new RelayCommand(Chart);
            CustomizeRateCommand = new RelayCommand(CustomizeRate);
            DeleteCommand = new RelayCommand(Delete);
            EditCommand = new RelayCommand(Edit);
            ShowPassByCommand = new RelayCommand(ShowPassBy);
            TreeViewMainViewModel = new TreeViewMainViewModel();
            DeletePhaseCommand = new RelayCommand(DeletePhase, CanDeletePhase);
            AddPhaseCommand = new RelayCommand(AddPhase);
            DeleteAlternativeCommand = new RelayCommand(DeleteAlternative, CanDeleteAlternative);
            TimePeriods = new ObservableCollection<TimePeriod>
            {
                new TimePeriod
                {
                    PeriodId = "SelectAll",
                    PeriodName = "Select All"
                }
            };
            TimePeriods.AddRange(Database.LandUseTimePeriods.Values);
            // The output model is built while DevelopmentsList is still empty;
            // SetDefaultComboSelections below refilters and recalculates it from FilteredList.
            VolumeGridList = new TripGenerationOutputViewModel(DevelopmentsList).OutputModel;
            DevelopmentsList.AddRange(Database.GetAllLandUses());
            // Each of the three setters refilters because LandFilter is false by default, so
            // filtering runs three times here. If no alternative is named "Select All",
            // SelectedAlternative is null and Phases keeps only its sentinel.
            SetDefaultComboSelections();
        }

        public TreeViewMainViewModel TreeViewMainViewModel { get; set; }

        public ObservableCollection<TimePeriod> TimePeriods
        {
            get { return _timePeriods; }
            set
            {
                _timePeriods = value;
                OnPropertyChanged(nameof(TimePeriods));
            }
        }

        public TimePeriod SelectedTimePeriod
        {
            get { return _selectedTimePeriod; }
            set
            {
                _selectedTimePeriod = value;
                OnPropertyChanged(nameof(SelectedTimePeriod));
                // While LandFilter is true, selection changes do not refilter, so the caller must
                // run FilterDataGrid afterwards or FilteredList stays stale.
                if (!LandFilter)
                {
                    FilterDataGrid();
                }
            }
        }

        public Alternative SelectedAlternative
        {
            get { return _selectedAlternative; }
            set
            {
                _selectedAlternative = value;
                OnPropertyChanged(nameof(SelectedAlternative));
                // Phases is refilled before filtering, but SelectedPhase is not reset, so its
                // PhaseId still applies as a filter even after the alternative changes.
                GetPhases();
                if (!LandFilter)
                {
                    FilterDataGrid();
                }
            }
        }

        public ObservableCollection<Phase> Phases
        {
            get { return _phases; }
            set
            {
                _phases = value;
                OnPropertyChanged(nameof(Phases));
            }
        }

        public Phase SelectedPhase
        {
            get { return _selectedPhase; }
            set
            {
                _selectedPhase = value;
                OnPropertyChanged(nameof(SelectedPhase));
                if (!LandFilter)
                {
                    FilterDataGrid();
                }
            }
        }

        public ICommand AddLandUseCommand { get; set; }
        public ICommand DisplayStatisticsCommand { get; set; }
        public ICommand ChartCommand { get; set; }
        public ICommand CustomizeRateCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand ShowPassByCommand { get; set; }
        public ICommand DeletePhaseCommand { get; set; }
        public ICommand AddPhaseCommand { get; set; }
        public ICommand DeleteAlternativeCommand { get; set; }

        public OutputModel VolumeGridList
        {
            get { return _outputViewModel; }
            set
            {
                _outputViewModel = value;
                OnPropertyChanged(nameof(VolumeGridList));
            }
        }

        public ObservableItemCollection<DevelopmentModel> DevelopmentsList
        {
            get { return _developmentsList; }
            set
            {
                _developmentsList = value;
                OnPropertyChanged(nameof(DevelopmentsList));
            }
        }

        public ObservableItemCollection<DevelopmentModel> FilteredList
        {
            get { return _filteredList; }
            set
            {
                _filteredList = value;
                OnPropertyChanged(nameof(FilteredList));
            }
        }

        public string Token
        {
            get { return _token; }
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
            }
        }

        public bool LandFilter { get; set; }

        /// <summary>
        /// Unsubscribes the item handler and clears the command references; open dialogs and the
        /// tree view model are left alone.
        /// </summary>
        public void Dispose()
        {
            if (FilteredList != null)
            {
                FilteredList.ItemPropertyChanged -= FilteredList_ItemPropertyChanged;
            }

            AddLandUseCommand = null;
            DisplayStatisticsCommand = null;
            ChartCommand = null;
            CustomizeRateCommand = null;
            DeleteCommand = null;
            EditCommand = null;
            ShowPassByCommand = null;
            DeletePhaseCommand = null;
            AddPhaseCommand = null;
            DeleteAlternativeCommand = null;
        }

        private void SetDefaultComboSelections()
        {
            SelectedAlternative = TreeViewMainViewModel.Alternatives.FirstOrDefault(x => x.AlternativeName == "Select All");
            SelectedPhase = Phases.FirstOrDefault(x => x.PhaseName == "Select All");
            SelectedTimePeriod = TimePeriods.FirstOrDefault(x => x.PeriodName == "Select All");
        }

        /// <summary>
        /// Removes every entry except the sentinel, then appends the phases of the selected
        /// alternative in their stored order; a null alternative leaves only "Select All".
        /// </summary>
        private void GetPhases()
        {
            var phasesToRemove = Phases.Where(x => x.PhaseName != "Select All").ToList();
            Phases.RemoveAll(phasesToRemove);

            if (SelectedAlternative != null)
            {
                foreach (var phase in SelectedAlternative.Phases)
                {
                    Phases.Add(phase);
                }
            }
        }

        /// <summary>
        /// Returns true once any alternative has a phase, e.g. alternatives with 0 and 2 phases
        /// give true, and none or all empty give false.
        /// </summary>
        public bool CanAddLandUse()
        {
            if (TreeViewMainViewModel.AlternativeViewModels != null && TreeViewMainViewModel.AlternativeViewModels.Count > 0)
            {
                foreach (var vm in TreeViewMainViewModel.AlternativeViewModels)
                {
                    if (vm.Alternative.Phases.Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a new output model rather than recalculating the current one, so the
        /// VolumeGridList setter raises a notification for bindings.
        /// </summary>
        private void FilteredList_ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            VolumeGridList = new TripGenerationOutputViewModel(FilteredList).OutputModel;
        }

        /// <summary>
        /// The parameter is optional, and only a PhaseViewModel whose parent is an
        /// AlternativeViewModel preselects that alternative and phase in the dialog.
        /// </summary>
        public void AddLandUse(object parameter)
        {
            var vm = new AddLandUseViewModel(this, Token);
            _dialogView = new SynTIAAddLandUseDialog
            {
                DataContext = vm,
                Owner = Application.Current.GetActiveWindow()
            };

            var phaseModel = parameter as PhaseViewModel;
            if (phaseModel != null)
            {
                phaseModel.IsActionsVisible = false;
                var alternativeModel = phaseModel.Parent as AlternativeViewModel;
                if (alternativeModel != null)
                {
                    vm.SelectedAlternative = alternativeModel.Alternative;
                    vm.SelectedPhase = phaseModel.Phase;
                }
            }

            // Subscribes before ShowDialog because ShowDialog blocks until the dialog view model
            // raises CloseDialogEvent.
            vm.CloseDialogEvent += DialogViewModel_CloseDialogEvent;
            _dialogView.ShowDialog();
        }

        private void DialogViewModel_CloseDialogEvent(object sender, EventArgs e)
        {
            // Activates the owner window before closing so that focus returns to it.
            _dialogView.Owner?.Activate();
            _dialogView.Close();
        }

        /// <summary>
        /// Fetches the rate model (custom or downloaded) and stores it on the development before
        /// the dialog opens with that development as its DataContext.
        /// </summary>
        public async void DisplayStatistics(object parameter)
        {
            var dataStatisticsViewModel = new DataStatisticsViewModel();
            var model = parameter as DevelopmentModel;

            model.RateModel = await GetRateModel(model);

            _statisticsDialog = new SynTIADataStatisticsDialog
            {
                Owner = Application.Current.GetActiveWindow(),
                DataContext = model
            };
            dataStatisticsViewModel.CloseDialogEvent += DataStatistics_CloseDialogEvent;
            _statisticsDialog.ShowDialog();
        }

        /// <summary>
        /// A custom development returns its CustomRateModel with no service call. Otherwise the
        /// method builds a request, gets a print preview URI, downloads the HTML behind a wait
        /// dialog and parses it with Database.ReadHtmlSourceFromLandUseChart.
        /// </summary>
        private async Task<RateModel> GetRateModel(DevelopmentModel model)
        {
            if (model.IsCustom)
            {
                return model.CustomRateModel;
            }

            var rq = await GetTripRequestForGivenData(model);
            var uri = _tripGenService.GetPrintPreviewUri(_token, rq);

            var html = await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog, string>(new BrowserRequest().BrowserRequestAsync(uri.ToString()), WaitMessage);
            var rateModel = Database.ReadHtmlSourceFromLandUseChart(html);

            return rateModel;
        }

        /// <summary>
        /// First exchanges the long-lived _token for a short token behind a wait dialog. It then
        /// copies the ids of the development's edition, variable, land use, period, setting,
        /// subcategory and trip type; each of these objects must be non-null.
        /// </summary>
        private async Task<TripRequest> GetTripRequestForGivenData(DevelopmentModel model)
        {
            var shortTokenModel = await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog, ShortTokenModel>(_tripGenService.GetShortToken(_token), WaitMessage);

            return new TripRequest
            {
                edition_id = model.Edition.EditionId,
                iv_id = model.IndependentVariable.IvId,
                landuse_id = model.LandUse.LandUseId,
                period_id = model.Period.PeriodId,
                setting_id = model.Location.SettingId,
                size = model.Size,
                subcategory_id = model.SubCategory.SubcategoryId,
                type_id = model.TripType.TypeId,
                token = shortTokenModel.Token
            };
        }

        private void DataStatistics_CloseDialogEvent(object sender, EventArgs e)
        {
            _statisticsDialog.Close();
        }

        /// <summary>
        /// Builds the same request and URI as GetRateModel, but passes the URI itself to the plot
        /// dialog instead of downloading it; a non-development parameter does nothing.
        /// </summary>
        public async void Chart(object parameter)
        {
            var plotViewModel = new PlotViewModel();
            var data = parameter as DevelopmentModel;
            if (data != null)
            {
                var rq = await GetTripRequestForGivenData(data);
                var uri = _tripGenService.GetPrintPreviewUri(_token, rq);
                _plotDialog = new SynTIAPlotDialog(uri)
                {
                    Owner = Application.Current.GetActiveWindow()
                };
                plotViewModel.CloseDialogEvent += Plot_CloseDialogEvent;
                _plotDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Creates the dialog before awaiting the rate download, then wraps the development, with
        /// its fresh RateModel, in a CustomizedRateViewModel as the DataContext.
        /// </summary>
        public async void CustomizeRate(object parameter)
        {
            var data = parameter as DevelopmentModel;
            if (data != null)
            {
                _customizeDialog = new SynTIACustomizeRate
                {
                    Owner = Application.Current.GetActiveWindow()
                };

                data.RateModel = await GetRateModel(data);
                var customizedRateViewModel = new CustomizedRateViewModel(data);
                customizedRateViewModel.CloseDialogEvent += CustomizeRate_CloseDialogEvent;
                _customizeDialog.DataContext = customizedRateViewModel;
                _customizeDialog.ShowDialog();
            }
        }

        private void CustomizeRate_CloseDialogEvent(object sender, EventArgs e)
        {
            _customizeDialog.Close();
        }

        private void Plot_CloseDialogEvent(object sender, EventArgs e)
        {
            _plotDialog.Close();
        }

        /// <summary>
        /// Removes the development from both lists and from Database, then recalculates the
        /// existing output model from the filtered list.
        /// </summary>
        public void Delete(object parameter)
        {
            var model = parameter as DevelopmentModel;
            if (model != null)
            {
                DevelopmentsList.Remove(model);
                FilteredList.Remove(model);
                Database.DeleteLandUse(model);
                VolumeGridList.ReCalculateForIteData(FilteredList);
            }
        }

        public void Edit(object parameter)
        {
            var model = parameter as DevelopmentModel;
            if (model != null)
            {
                // The edit dialog gets the existing development, so changes are made to that same
                // object.
                var vm = new AddLandUseViewModel(this, model, Token);
                _dialogView = new SynTIAAddLandUseDialog
                {
                    Owner = Application.Current.GetActiveWindow(),
                    DataContext = vm
                };

                vm.CloseDialogEvent += DialogViewModel_CloseDialogEvent;
                _dialogView.ShowDialog();
            }

            // Runs after the dialog has closed, because ShowDialog blocks, and runs even when the
            // parameter is not a development.
            VolumeGridList.ReCalculateForIteData(FilteredList);
        }

        public void ShowPassBy(object parameter)
        {
            var model = parameter as DevelopmentModel;
            if (model != null)
            {
                var vm = new PassByDialogViewModel(model);

                var dialog = new SynTIAPassByTripsDialog
                {
                    DataContext = vm,
                    Owner = Application.Current.GetActiveWindow()
                };

                dialog.ShowDialog();
                // After the pass-by dialog closes, the development recalculates its own ITE data.
                model.ReCalculateForIteData();
            }
        }

        /// <summary>
        /// Requires a parent node with more than one child, so the only phase of an alternative
        /// cannot be deleted.
        /// </summary>
        public bool CanDeletePhase(object parameter)
        {
            var phase = parameter as PhaseViewModel;
            if (phase != null && phase.Parent != null && phase.Parent.Children.Count > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the phase's land uses from both lists, deletes the phase in Database, then
        /// refreshes the phase combo and the tree view summary.
        /// </summary>
        private void DeletePhase(object parameter)
        {
            if (parameter != null)
            {
                var phaseViewItem = parameter as PhaseViewModel;
                if (phaseViewItem != null)
                {
                    phaseViewItem.IsActionsVisible = false;
                    foreach (var ld in phaseViewItem.Phase.LandUses)
                    {
                        if (ld != null)
                        {
                            DevelopmentsList.Remove(ld);
                            FilteredList.Remove(ld);
                        }
                    }

                    Database.DeletePhase(phaseViewItem.Phase);
                }

                GetPhases();
                TreeViewMainViewModel.AssignSummary();
            }
        }

        /// <summary>
        /// Names the new phase from the number after "Phase" in the last name in
        /// alternative.Phases. Last "Phase3" gives "Phase4". The empty check uses
        /// Database.GetPhases, while the number comes from alternative.Phases. A null lastPhase
        /// makes Convert.ToInt32(null) return 0, giving "Phase1". A suffix that is not an integer
        /// makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private void AddPhase(object parameter)
        {
            var alternativeItem = parameter as AlternativeViewModel;
            if (alternativeItem != null)
            {
                alternativeItem.IsActionsVisible = false;
                var alternative = alternativeItem.Alternative;
                string phaseName;
                var existingPhases = Database.GetPhases(alternative);

                if (existingPhases.Count == 0)
                {
                    // String concatenation gives "Phase1".
                    phaseName = "Phase" + 1;
                }
                else
                {
                    var lastPhase = alternative.Phases.LastOrDefault();
                    var lastPhaseNumber = Convert.ToInt32(lastPhase?.PhaseName.Replace("Phase", ""));
                    phaseName = "Phase" + (lastPhaseNumber + 1);
                }

                var newPhase = new Phase(phaseName);

                Database.AddPhase(alternative, newPhase);

                GetPhases();
                TreeViewMainViewModel.AssignSummary();
            }
        }

        /// <summary>
        /// Allows deletion only while at least two alternatives remain, so the last one cannot be
        /// deleted.
        /// </summary>
        public bool CanDeleteAlternative()
        {
            if (TreeViewMainViewModel.AlternativeViewModels.Count > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes all land uses under every phase from both lists before removing the alternative
        /// from the tree view collections and Database.
        /// </summary>
        private void DeleteAlternative(object parameter)
        {
            var alternativeViewItem = parameter as AlternativeViewModel;
            if (alternativeViewItem != null)
            {
                alternativeViewItem.IsActionsVisible = false;
                var alternative = alternativeViewItem.Alternative;
                foreach (var phase in alternative.Phases)
                {
                    foreach (var ld in phase.LandUses)
                    {
                        if (ld != null)
                        {
                            DevelopmentsList.Remove(ld);
                            FilteredList.Remove(ld);
                        }
                    }
                }

                TreeViewMainViewModel.AlternativeViewModels.Remove(alternativeViewItem);
                TreeViewMainViewModel.Alternatives.Remove(alternative);
                Database.DeleteAlternative(alternative);
            }
        }

        /// <summary>
        /// Starts from a copy of the master list and applies each non-sentinel selection in turn by
        /// id, so all active filters must match. Alternative A, phase P and period "Select All"
        /// keep the developments in A and P for any period. An empty master list leaves
        /// FilteredList empty.
        /// </summary>
        public void FilterDataGrid()
        {
            var list = _developmentsList.ToList();
            FilteredList.Clear();
            if (list != null && list.Count > 0)
            {
                if (SelectedAlternative != null && SelectedAlternative.AlternativeName != "Select All")
                {
                    list = list.Where(x => x.Alternative.AlternativeId == SelectedAlternative.AlternativeId).ToList();
                }

                if (SelectedPhase != null && SelectedPhase.PhaseName != "Select All")
                {
                    list = list.Where(x => x.Phase.PhaseId == SelectedPhase.PhaseId).ToList();
                }

                if (SelectedTimePeriod != null && SelectedTimePeriod.PeriodName != "Select All")
                {
                    list = list.Where(x => x.Period.PeriodId == SelectedTimePeriod.PeriodId).ToList();
                }

                if (list != null && list.Count() > 0)
                {
                    FilteredList.AddRange(list);
                }
            }

            // Recalculates in place even when nothing matched; the null check covers calls made
            // before VolumeGridList is assigned.
            VolumeGridList?.ReCalculateForIteData(FilteredList);
        }

        /// <summary>
        /// Rebuilds only when the count differs from the Database periods plus the sentinel, e.g. 4
        /// periods expect 5 entries; a change that keeps the count the same leaves the list as it
        /// is.
        /// </summary>
        public void RefreshTimePeriods()
        {
            if (TimePeriods.Count() != Database.LandUseTimePeriods.Count() + 1)
            {
                var timePeriodsToRemove = TimePeriods.Where(x => x.PeriodName != "Select All").ToList();

                TimePeriods.RemoveAll(timePeriodsToRemove);

                TimePeriods.AddRange(Database.LandUseTimePeriods.Values);
            }
        } 
    }
}

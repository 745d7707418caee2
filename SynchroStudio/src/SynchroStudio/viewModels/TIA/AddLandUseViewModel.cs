/*
 * Drives the dialog that adds a land-use development to the trip generation overlay, or edits one
 * already there. Selections cascade: choosing an edition loads its groups from the trip generation
 * web service, a group loads its land uses, and a land use loads its studies. The studies'
 * distinct subcategories, settings, periods, trip types and independent variables then fill the
 * filter lists, and each load shows a wait dialog. A code search walks the same chain in one pass,
 * while the _isSearchedByUserCode flag stops the group and land-use setters from starting their
 * own loads. Add requests trip figures for the current selection, stores the resulting
 * DevelopmentModel in the overlay's DevelopmentsList and in the local Database, refreshes the
 * overlay grid, then raises CloseDialogEvent and disposes itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AdditionalClasses;
using Synchro.TripGenerationData.Helpers;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Services;
using Synchro.TripGenerationData.Services.Interfaces;
using SynchroStudio.Commands;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;
using Synchro.TripGenerationData.Models.Requests;
using SynchroStudio.Properties;
using SynchroStudio.Synchro;
using SynchroStudio.viewModels.TIA.Content;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;
using SynchroStudio.views.TIA;

namespace SynchroStudio.viewModels.TIA;

public class AddLandUseViewModel : ViewModelBase, IDisposable
{
    #region Variables

    /// <summary>
    /// Text of the wait dialog while editions, groups, land uses and land-use details load;
    /// TripsWaitMessage is shown only while AddExecute fetches trip figures.
    /// </summary>
    private const string LandUseWaitMessage = "Preparing Data";
    private const string TripsWaitMessage = "Calculating Data";
    /// <summary>
    /// Overlay that owns DevelopmentsList, its time periods and its grid filter; set by the two
    /// overlay constructors and read when saving and in Dispose.
    /// </summary>
    private readonly TripGenerationOverlayViewModel _tripGenerationOverlayViewModel;
    private readonly ITripGenService _tripGenService;
    /// <summary>
    /// Land use of the row being edited; only GetLandDescription reads it, to keep that row's Count
    /// when the record is saved again.
    /// </summary>
    private readonly LandUse editedLandDetails;
    private ObservableCollection<Alternative> _alternatives;
    private string _dataRange;
    private string _description;
    private ObservableCollection<Edition> _editions;
    private ObservableCollection<IndependentVariable> _independentVariables;
    private bool _isEditedRecord;
    /// <summary>
    /// True while SearchByLandUserCode runs. During that time the group and land-use setters skip
    /// their own loading and ResetValues keeps the search code, because the search fills those
    /// lists itself.
    /// </summary>
    private bool _isSearchedByUserCode;
    private ObservableCollection<LandUses> _landUses;
    private ObservableCollection<Group> _landUserGroups = new ObservableCollection<Group>();
    private ObservableCollection<Study> _landUseSubCategories;
    private ObservableCollection<LocationSettings> _locationSettings;
    private ObservableCollection<Method> _methods;
    private ObservableCollection<Phase> _phases;
    private bool _rateFieldEnable;
    private string _searchByUserCode;
    private Alternative _selectedAlternative;
    private Edition _selectedEdition;
    private IndependentVariable _selectedIndependentVariable;
    private LandUses _selectedLandUse;
    private Group _selectedLandUserGroup;
    private Study _selectedLandUseSubCategory;
    private LocationSettings _selectedLocationSetting;
    private Method _selectedMethod;
    private Phase _selectedPhase;
    private TimePeriod _selectedTimePeriod;
    private TripType _selectedTripType;

    private string _size;
    private ObservableCollection<TimePeriod> _timePeriod;
    private ObservableCollection<TripType> _tripTypes;
    private string _title;

    /// <summary>
    /// Raw study rows of the current land use; AssignValues derives the filter lists from them, and
    /// GetDataRange searches them for the one study matching all five selected ids.
    /// </summary>
    private List<Study> Studies = new List<Study>();

    #endregion Variables

    #region Constructors

    /// <summary>
    /// Shared setup for both dialog modes; the overlay constructors chain here first, so the
    /// service, the empty filter lists and the commands exist before anything loads.
    /// </summary>
    public AddLandUseViewModel(string token)
    {
        // The cached access token is preferred over the passed token only when it is non-empty and
        // reported valid and not about to expire.
        if (!string.IsNullOrEmpty(TIAITETokenManager.Token.AccessToken) &&
            TIAITETokenManager.Token.IsValidAndNotExpiring)
            TokenId = TIAITETokenManager.Token.AccessToken;
        else
            TokenId = token;
        IHttpClientHelper httpClientHelper = new HttpClientHelper();
        _tripGenService = new TripGenService(httpClientHelper);

        LandUses = new ObservableCollection<LandUses>();
        // These five filter lists are created once here and afterwards only cleared by ResetValues
        // and refilled by AssignValues, so bound views keep the same instances.
        LandUseSubCategories = new ObservableCollection<Study>();
        TimePeriods = new ObservableCollection<TimePeriod>();
        TripTypes = new ObservableCollection<TripType>();
        IndependentVariables = new ObservableCollection<IndependentVariable>();
        LocationSettings = new ObservableCollection<LocationSettings>();
        SearchByLandCode = new RelayCommand(SearchByUserCodeExecute, CanSearchByLandCodeExecute);
        Cancel = new RelayCommand(CancelExecute);
        // Add's can-execute predicate, CanLandAddExecute, also sets RateFieldEnable, which the
        // filter setters check before recomputing the data range.
        Add = new RelayCommand(AddExecute, CanLandAddExecute);
        // Size is kept as text and sent unchanged in the trip request.
        Size = "0";
        GetAlternatives();
        // No alternative is selected yet, so GetPhases leaves Phases unset here; the Add
        // constructor fills it later by assigning SelectedAlternative.
        GetPhases();
        GetMethods();
    }

    /// <summary>
    ///     Use this constructor to manage Land Use Edit.
    /// </summary>
    public AddLandUseViewModel(TripGenerationOverlayViewModel tripGenerationOverlayViewModel,
        DevelopmentModel dataGridOverlayModel, string token) : this(token)
    {
        // Set first so the later search and save steps take their edit branches: the search
        // restores the stored selections, and AddExecute replaces the row instead of appending
        // one.
        IsEditedRecord = true;
        Title = "Edit Land Use";
        // The row's LandId becomes this dialog's Guid. AddExecute uses it to find the row to
        // replace, and GetLandDescription reuses it for the saved land use.
        Guid = dataGridOverlayModel.LandUse.LandId;
        editedLandDetails = dataGridOverlayModel.LandUse;
        _tripGenerationOverlayViewModel = tripGenerationOverlayViewModel;
        // Started without awaiting, so the constructor returns while editions, groups and the
        // stored land use load in the background.
        GetEditionsAndSearch(dataGridOverlayModel);
    }

    /// <summary>
    ///     Use this constructor to manage Land Use Add.
    /// </summary>
    public AddLandUseViewModel(TripGenerationOverlayViewModel tripGenerationOverlayViewModel, string token) : this(token)
    {
        Title = "Add Land Use";
        _tripGenerationOverlayViewModel = tripGenerationOverlayViewModel;
        // A fresh id for the new land use, carried into its LandUse by GetLandDescription.
        Guid = System.Guid.NewGuid();
        // Not awaited; once editions arrive it selects the lowest EditionId, and that setter then
        // loads the groups.
        GetOnlyEditions();
        // Order matters: the SelectedAlternative setter loads Phases, which is still null until
        // then, so the next line can pick the first phase.
        SelectedAlternative = Alternatives.FirstOrDefault();
        SelectedPhase = Phases.FirstOrDefault();
    }

    #endregion Constructors

    #region Properties

    public ObservableCollection<Edition> Editions
    {
        get { return _editions; }
        set
        {
            _editions = value;
            OnPropertyChanged(nameof(Editions));
        }
    }

    /// <summary>
    /// Every assignment through this setter reloads the groups and clears land uses and filters.
    /// GetEditionsAndSearch writes the backing field instead, so an edit keeps its land use.
    /// </summary>
    public Edition SelectedEdition
    {
        get { return _selectedEdition; }
        set
        {
            _selectedEdition = value;
            OnPropertyChanged(nameof(SelectedEdition));
            GetGroups();
        }
    }

    public string SearchByUserCode
    {
        get => _searchByUserCode;
        set
        {
            _searchByUserCode = value;
            OnPropertyChanged(nameof(SearchByUserCode));
        }
    }

    public ObservableCollection<Group> LandUserGroups
    {
        get => _landUserGroups;
        set
        {
            _landUserGroups = value;
            OnPropertyChanged(nameof(LandUserGroups));
        }
    }

    public Group SelectedLandUserGroup
    {
        get => _selectedLandUserGroup;
        set
        {
            _selectedLandUserGroup = value;
            OnPropertyChanged(nameof(SelectedLandUserGroup));
            // During a code search the search loads the land uses itself, so the group-change load
            // is skipped.
            if (!_isSearchedByUserCode) OnSelectedLandGroupChange();
        }
    }

    public ObservableCollection<LandUses> LandUses
    {
        get => _landUses;
        set
        {
            _landUses = value;
            OnPropertyChanged(nameof(LandUses));
        }
    }

    public LandUses SelectedLandUse
    {
        get => _selectedLandUse;
        set
        {
            _selectedLandUse = value;
            OnPropertyChanged(nameof(SelectedLandUse));
            // Outside a search, picking a land use fetches its studies and fills the filter lists
            // with default selections.
            if (!_isSearchedByUserCode) OnSelectedLandUseChange();
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public ObservableCollection<Study> LandUseSubCategories
    {
        get => _landUseSubCategories;
        set
        {
            _landUseSubCategories = value;
            OnPropertyChanged(nameof(LandUseSubCategories));
        }
    }

    public Study SelectedLandUseSubCategory
    {
        get => _selectedLandUseSubCategory;
        set
        {
            _selectedLandUseSubCategory = value;
            OnPropertyChanged(nameof(SelectedLandUseSubCategory));
            // Each of the five filter setters recomputes DataRange only when RateFieldEnable is on
            // and a subcategory is chosen; GetDataRange then checks the whole set of selections
            // again.
            if (RateFieldEnable && SelectedLandUseSubCategory != null) GetDataRange();
        }
    }

    public ObservableCollection<LocationSettings> LocationSettings
    {
        get => _locationSettings;
        set
        {
            _locationSettings = value;
            OnPropertyChanged(nameof(LocationSettings));
        }
    }

    public LocationSettings SelectedLocationSetting
    {
        get => _selectedLocationSetting;
        set
        {
            _selectedLocationSetting = value;
            OnPropertyChanged(nameof(SelectedLocationSetting));
            if (RateFieldEnable && SelectedLandUseSubCategory != null) GetDataRange();
        }
    }

    public ObservableCollection<TimePeriod> TimePeriods
    {
        get { return _timePeriod; }
        set
        {
            _timePeriod = value;
            OnPropertyChanged(nameof(TimePeriods));
        }
    }

    public TimePeriod SelectedTimePeriod
    {
        get => _selectedTimePeriod;
        set
        {
            _selectedTimePeriod = value;
            OnPropertyChanged(nameof(SelectedTimePeriod));
            if (RateFieldEnable && SelectedLandUseSubCategory != null) GetDataRange();
        }
    }

    public ObservableCollection<TripType> TripTypes
    {
        get => _tripTypes;
        set
        {
            _tripTypes = value;
            OnPropertyChanged(nameof(TripTypes));
        }
    }

    public TripType SelectedTripType
    {
        get => _selectedTripType;
        set
        {
            _selectedTripType = value;
            OnPropertyChanged(nameof(SelectedTripType));
            if (RateFieldEnable && SelectedLandUseSubCategory != null) GetDataRange();
        }
    }

    public ObservableCollection<IndependentVariable> IndependentVariables
    {
        get { return _independentVariables; }
        set
        {
            _independentVariables = value;
            OnPropertyChanged(nameof(IndependentVariables));
        }
    }

    public IndependentVariable SelectedIndependentVariable
    {
        get => _selectedIndependentVariable;
        set
        {
            _selectedIndependentVariable = value;
            OnPropertyChanged(nameof(SelectedIndependentVariable));
            if (RateFieldEnable && SelectedLandUseSubCategory != null) GetDataRange();
        }
    }

    public ObservableCollection<Method> Methods
    {
        get => _methods;
        set
        {
            _methods = value;
            OnPropertyChanged(nameof(Methods));
        }
    }

    public string Size
    {
        get => _size;
        set
        {
            _size = value;
            OnPropertyChanged(nameof(Size));
        }
    }

    /// <summary>
    /// Holds the last result of CanLandAddExecute, so it is true only once every value
    /// IsAllValuesAssigned checks has been set.
    /// </summary>
    public bool RateFieldEnable
    {
        get => _rateFieldEnable;
        set
        {
            _rateFieldEnable = value;
            OnPropertyChanged(nameof(RateFieldEnable));
        }
    }

    /// <summary>
    /// Shown text such as "Data Range: 10 - 200", or empty when no study matches or the lists have
    /// been reset.
    /// </summary>
    public string DataRange
    {
        get => _dataRange;
        set
        {
            _dataRange = value;
            OnPropertyChanged(nameof(DataRange));
        }
    }

    public Method SelectedMethod
    {
        get => _selectedMethod;
        set
        {
            _selectedMethod = value;
            OnPropertyChanged(nameof(SelectedMethod));
        }
    }

    public string Title
    {
        get => _title;
        set
        {
            _title = value;
            OnPropertyChanged(nameof(Title));
        }
    }

    /// <summary>
    ///     Command to Get Land User Details.
    /// </summary>
    public ICommand SearchByLandCode { get; set; }

    /// <summary>
    ///     Command to Add the Land Use.
    /// </summary>
    public ICommand Add { get; set; }

    /// <summary>
    ///     Command to Cancel Operation.
    /// </summary>
    public ICommand Cancel { get; set; }

    private string TokenId { get; }
    /// <summary>
    /// Number of studies of the chosen land use, copied into the saved DevelopmentModel.
    /// </summary>
    public int StudiesCount { get; set; }
    private Guid Guid { get; }

    public bool IsEditedRecord
    {
        get => _isEditedRecord;
        set
        {
            _isEditedRecord = value;
            OnPropertyChanged(nameof(IsEditedRecord));
        }
    }

    public ObservableCollection<Alternative> Alternatives
    {
        get => _alternatives;
        set
        {
            _alternatives = value;
            OnPropertyChanged(nameof(Alternatives));
        }
    }

    public Alternative SelectedAlternative
    {
        get => _selectedAlternative;
        set
        {
            _selectedAlternative = value;
            OnPropertyChanged(nameof(SelectedAlternative));
            // Changing the alternative reloads Phases from the local Database but leaves
            // SelectedPhase alone, so callers assign the phase afterwards, as the Add constructor
            // and the edit restore do.
            GetPhases();
        }
    }

    public ObservableCollection<Phase> Phases
    {
        get => _phases;
        set
        {
            _phases = value;
            OnPropertyChanged(nameof(Phases));
        }
    }

    public Phase SelectedPhase
    {
        get => _selectedPhase;
        set
        {
            _selectedPhase = value;
            OnPropertyChanged(nameof(SelectedPhase));
        }
    }

    #endregion Properties

    #region Destructors

    /// <summary>
    /// Called by CloseDialog after CloseDialogEvent is raised; it drops the commands and clears the
    /// overlay's LandFilter.
    /// </summary>
    public void Dispose()
    {
        Add = null;
        SearchByLandCode = null;
        Cancel = null;
        _tripGenerationOverlayViewModel.LandFilter = false;
    }

    #endregion Destructors

    #region Events

    /// <summary>
    /// Raised by CloseDialog on both save and cancel, before Dispose runs.
    /// </summary>
    public event EventHandler CloseDialogEvent;

    #endregion Events

    #region Private Methods

    /// <summary>
    /// Edit start-up. The edition is written to the backing field so the setter's GetGroups does
    /// not run, since it would clear land uses and filters. The groups for that edition are loaded
    /// here instead, so the search can match the stored group.
    /// </summary>
    private async void GetEditionsAndSearch(DevelopmentModel dataGridOverlayModel)
    {
        await GetEditions();
        _selectedEdition = Editions.FirstOrDefault(x => x.EditionId == dataGridOverlayModel.Edition.EditionId);
        OnPropertyChanged(nameof(SelectedEdition));
        LandUserGroups =
            await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog, AsyncObservableCollection<Group>>(
                _tripGenService.GetGroupData(TokenId, SelectedEdition.EditionId), LandUseWaitMessage);
        // The search restores the stored group, land use and filter selections of the row being
        // edited.
        await SearchByLandUserCode(dataGridOverlayModel);
    }

    private async Task GetEditions()
    {
        Editions =
            await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog, AsyncObservableCollection<Edition>>(
                _tripGenService.GetEditionData(TokenId), LandUseWaitMessage);
    }

    /// <summary>
    /// Add start-up: selects the edition with the lowest EditionId, or null when the service
    /// returns none.
    /// </summary>
    private async void GetOnlyEditions()
    {
        await GetEditions();
        SelectedEdition = Editions.OrderBy(x => x.EditionId).FirstOrDefault();
    }

    private void GetAlternatives()
    {
        Alternatives = Database.GetAlternatives();
    }

    /// <summary>
    /// Does nothing while no alternative is selected, leaving the previous Phases list in place.
    /// </summary>
    private void GetPhases()
    {
        if (SelectedAlternative != null)
            Phases = Database.GetPhases(SelectedAlternative);
    }

    /// <summary>
    /// The first method becomes the default; AssignSearchBySelectedValues resets it to the first
    /// entry again after each land-use load.
    /// </summary>
    private void GetMethods()
    {
        Methods = Database.GetMethods();
        SelectedMethod = Methods.FirstOrDefault();
    }

    /// <summary>
    /// Runs on every edition change. Groups are nulled first so bound lists clear while the new
    /// ones load. Land uses are then dropped and the filter lists emptied, because they belonged to
    /// the previous edition.
    /// </summary>
    private async void GetGroups()
    {
        LandUserGroups = null;
        LandUserGroups =
            await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog, AsyncObservableCollection<Group>>(
                _tripGenService.GetGroupData(TokenId, SelectedEdition.EditionId), LandUseWaitMessage);
        LandUses = null;
        ResetValues();
    }

    /// <summary>
    ///     Executed when Selected Land Use Group changed.
    /// </summary>
    private async void OnSelectedLandGroupChange()
    {
        // Loads the land uses of the new group and empties the filters; a null group, as when the
        // list is cleared, leaves everything as it is.
        if (SelectedLandUserGroup != null)
        {
            await GetLandUse();
            ResetValues();
        }
    }

    /// <summary>
    /// Reads the currently selected group, so callers set SelectedLandUserGroup before awaiting
    /// this.
    /// </summary>
    private async Task GetLandUse()
    {
        LandUses = await Application.Current
            .WaitForAsyncOperation<SynTIAWaitDialog, AsyncObservableCollection<LandUses>>(
                _tripGenService.GetLandUseData(TokenId, _selectedEdition.EditionId, SelectedLandUserGroup.GroupId),
                LandUseWaitMessage);
    }

    /// <summary>
    ///     Executed when Selected Land Use changed.
    /// </summary>
    private void OnSelectedLandUseChange()
    {
        if (SelectedLandUse != null) AssignLandUseSubCategory();
    }

    /// <summary>
    ///     Get Land Use Subcategories by calling _getLandUseDetail API.
    /// </summary>
    private async void AssignLandUseSubCategory()
    {
        // Fetches the studies of the picked land use, then clears the old filter values whatever
        // the reply is. A null reply leaves the lists empty; otherwise they are refilled, each
        // filter gets its first entry, and the data range is computed.
        Landuse landUseDetails = await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog, Landuse>(
            _tripGenService.GetLandUseDetailData(TokenId, _selectedEdition.EditionId, _selectedLandUse.LandUseId),
            LandUseWaitMessage);
        ResetValues();
        if (landUseDetails != null)
        {
            StudiesCount = landUseDetails.Studies.Count();
            Studies = landUseDetails.Studies.ToList();
            AssignValues(Studies);
            // ResetValues cleared the search box just above, so it is refilled with the picked
            // land use's code.
            SearchByUserCode = SelectedLandUse.LandUseId;
            AssignSearchBySelectedValues();
            GetDataRange();
        }
    }

    private void CloseDialog()
    {
        // Dispose runs right after the event and leaves the commands null, so the instance is not
        // meant for reuse.
        CloseDialogEvent?.Invoke(this, EventArgs.Empty);
        Dispose();
    }

    #endregion Private Methods

    #region Command Handler

    /// <summary>
    ///     Determine Land User Add Button State.
    /// </summary>
    private bool CanLandAddExecute()
    {
        // Besides giving the Add button state, this keeps RateFieldEnable in step, so the filter
        // setters recompute DataRange only once the selections are complete.
        if (IsAllValuesAssigned())
        {
            RateFieldEnable = true;
            return true;
        }

        RateFieldEnable = false;
        return false;
    }

    /// <summary>
    ///     Get Land Description and Values, Assign to TripGenerationOverlayViewModel DevelopmentList and Details on DataGrid.
    /// </summary>
    public async void AddExecute()
    {
        DevelopmentModel tripGenerationOverlayModel = new DevelopmentModel
        {
            Edition = SelectedEdition, Alternative = SelectedAlternative, Phase = SelectedPhase,
            IndependentVariable = SelectedIndependentVariable, Period = SelectedTimePeriod,
            SubCategory = SelectedLandUseSubCategory, TripType = SelectedTripType, Location = SelectedLocationSetting,
            Size = Size, Method = SelectedMethod
        };
        // ToList stores a separate list in the model, so a later ResetValues on this dialog's
        // TimePeriods does not empty it.
        tripGenerationOverlayModel.TimePeriods = TimePeriods.ToList();
        Trip trip = await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog, Trip>(GetTripDetails(),
            TripsWaitMessage);
        // When the chosen method has no figures at all, a message has already been shown and the
        // dialog stays open with nothing saved.
        if (!CheckTripDataIsAvailable(trip)) return;

        // Rate takes the Average figures and any other method the Fitted ones, stored in the
        // Average fields either way; distributions, FittedType and AverageRate are copied
        // unchanged.
        tripGenerationOverlayModel.Trip = new Trip
        {
            EntryDistribution = trip.EntryDistribution, ExitDistribution = trip.ExitDistribution,
            AverageTrips = SelectedMethod == Method.Rate ? trip.AverageTrips : trip.FittedTrips,
            AverageEntryTrips =
                SelectedMethod == Method.Rate ? trip.AverageEntryTrips : trip.FittedEntryTrips,
            AverageExitTrips =
                SelectedMethod == Method.Rate ? trip.AverageExitTrips : trip.FittedExitTrips,
            FittedType = trip.FittedType, AverageRate = trip.AverageRate
        };
        tripGenerationOverlayModel.StudiesCount = StudiesCount;
        tripGenerationOverlayModel.LandUse = GetLandDescription(SelectedLandUse);
        {
            if (!IsEditedRecord)
            {
                _tripGenerationOverlayViewModel.DevelopmentsList.Add(tripGenerationOverlayModel);
            }
            else
            {
                // The row being edited is found by the dialog's Guid and removed from the
                // Database. The new model takes its place at the same index, so the grid order
                // stays the same.
                var editDevelopmentModel = _tripGenerationOverlayViewModel.DevelopmentsList
                    .Where(x => x.LandUse.LandId == Guid).Select(x => x).FirstOrDefault();
                Database.DeleteLandUse(editDevelopmentModel);
                int developmentModelIndex = _tripGenerationOverlayViewModel.DevelopmentsList.IndexOf(editDevelopmentModel);
                _tripGenerationOverlayViewModel.DevelopmentsList.RemoveAt(developmentModelIndex);
                _tripGenerationOverlayViewModel.DevelopmentsList.Insert(developmentModelIndex, tripGenerationOverlayModel);
                // Pass-by settings of the old row are carried into its replacement.
                editDevelopmentModel?.CopyPassBy(tripGenerationOverlayModel);
            }

            // Order: the model is stored under its phase in the Database, then the grid is
            // refiltered, and only then is the volume grid built from the refreshed FilteredList.
            AssignDescriptionToPhase(tripGenerationOverlayModel);
            LandDataGridRefresh();
            tripGenerationOverlayModel.VolumeGridList =
                new TripGenerationOutputViewModel(_tripGenerationOverlayViewModel.FilteredList).OutputModel;
        }
        // Reached only after a successful save.
        CloseDialog();
    }

    /// <summary>
    ///     Cancel Land Use creation.
    /// </summary>
    public void CancelExecute()
    {
        CloseDialog();
    }

    private void AssignDescriptionToPhase(DevelopmentModel model)
    {
        // Finds the tree's alternative and then its phase by the selected ids and stores the model
        // under that phase in the local Database; if either is missing, nothing is stored.
        AlternativeViewModel alternativeViewModel =
            _tripGenerationOverlayViewModel.TreeViewMainViewModel.AlternativeViewModels.FirstOrDefault(x =>
                x.Alternative.AlternativeId == SelectedAlternative.AlternativeId);
        if (alternativeViewModel != null)
        {
            Phase phase =
                alternativeViewModel.Alternative.Phases.FirstOrDefault(x => x.PhaseId == SelectedPhase.PhaseId);
            if (phase != null)
            {
                var landUseCount = Database.GetLandUses(phase).Count;
                Database.AddLandUse(phase, model);
            }
        }
    }

    /// <summary>
    ///     Determine search button state.
    /// </summary>
    public bool CanSearchByLandCodeExecute()
    {
        // Any code containing non-whitespace text enables the search.
        if (!string.IsNullOrWhiteSpace(SearchByUserCode)) return true;
        return false;
    }

    /// <summary>
    ///     Search Land Use By Code and Assign values to apply groups on ui.
    /// </summary>
    public async Task SearchByLandUserCode(DevelopmentModel dataGridOverlayModel = null)
    {
        // The flag keeps the group and land-use setters below from starting their own loads. The
        // steps then run in a fixed order: detail fetch, group match, filter reset, land-use list
        // load, filter fill, land-use pick. An unknown code, or one whose group is not in
        // LandUserGroups, changes nothing.
        _isSearchedByUserCode = true;
        // When editing, the code comes from the stored row instead of the search box.
        if (IsEditedRecord) SearchByUserCode = dataGridOverlayModel?.LandUse.LandUseId;
        Landuse landUserCodeData = await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog, Landuse>(
            _tripGenService.GetLandUseDetailData(TokenId, SelectedEdition.EditionId, SearchByUserCode),
            LandUseWaitMessage);
        if (landUserCodeData != null)
        {
            var group = LandUserGroups.Where(x => x.GroupId == landUserCodeData.GroupId).Select(x => x)
                .FirstOrDefault();
            if (group != null)
            {
                SelectedLandUserGroup = group;
                ResetValues();
                // Awaited so LandUses is filled before the land use is matched by code below.
                await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog>(GetLandUse(), LandUseWaitMessage);
                StudiesCount = landUserCodeData.Studies.Count();
                Studies = landUserCodeData.Studies.ToList();
                AssignValues(Studies);
                SelectedLandUse = LandUses.FirstOrDefault(x => x.LandUseId == SearchByUserCode);
                // A new search picks the first entry of each filter. An edit restores each stored
                // selection by matching ids in the freshly filled lists, which gives null where no
                // entry matches.
                if (!IsEditedRecord)
                {
                    AssignSearchBySelectedValues();
                }
                else if (dataGridOverlayModel != null)
                {
                    // The alternative is set before the phase because its setter reloads Phases.
                    SelectedAlternative = dataGridOverlayModel.Alternative;
                    SelectedPhase = dataGridOverlayModel.Phase;
                    Description = dataGridOverlayModel.LandUse.Description;
                    SelectedLandUseSubCategory = LandUseSubCategories.FirstOrDefault(x =>
                        x.SubcategoryId == dataGridOverlayModel.SubCategory.SubcategoryId);
                    SelectedTimePeriod = TimePeriods.FirstOrDefault(x =>
                        x.PeriodId == dataGridOverlayModel.Period.PeriodId);
                    SelectedTripType = TripTypes.FirstOrDefault(x =>
                        x.TypeId == dataGridOverlayModel.TripType.TypeId);
                    SelectedIndependentVariable = IndependentVariables.FirstOrDefault(x =>
                        x.IvId == dataGridOverlayModel.IndependentVariable.IvId);
                    SelectedLocationSetting = LocationSettings.FirstOrDefault(x =>
                        x.SettingId == dataGridOverlayModel.Location.SettingId);
                    Size = dataGridOverlayModel.Size;
                    SelectedMethod = dataGridOverlayModel.Method;
                }

                // Computed once here, after every selection is in place.
                GetDataRange();
            }
        }

        // Cleared so that later user picks of a group or land use load data again.
        _isSearchedByUserCode = false;
    }

    public void SearchByUserCodeExecute()
    {
        // Starts the search without awaiting it, so the command returns at once.
        SearchByLandUserCode();
    }

    /// <summary>
    ///     Assign studies to respective collections.
    /// </summary>
    /// <param name="studies"></param>
    private void AssignValues(List<Study> studies)
    {
        // Each list keeps one entry per distinct name, taken from the first study with that name.
        // For example, studies with periods AM, AM and PM give two time periods, with the ids of
        // the first AM study and the PM study. Subcategories keep the Study itself; the others
        // copy only id and name. Entries are appended, so callers run ResetValues first.
        List<Study> subCategories = studies.GroupBy(x => x.SubcategoryName).Select(y => y.First()).ToList();
        LandUseSubCategories.AddRange(subCategories);

        List<LocationSettings> locationSettings = studies.GroupBy(x => x.SettingName)
            .Select(y => new LocationSettings { SettingId = y.First().SettingId, SettingName = y.First().SettingName })
            .ToList();
        LocationSettings.AddRange(locationSettings);

        List<TimePeriod> periods = studies.GroupBy(x => x.PeriodName)
            .Select(y => new TimePeriod { PeriodId = y.First().PeriodId, PeriodName = y.First().PeriodName }).ToList();
        TimePeriods.AddRange(periods);

        List<TripType> tripTypes = studies.GroupBy(x => x.TypeName)
            .Select(y => new TripType { TypeId = y.First().TypeId, TypeName = y.First().TypeName }).ToList();
        TripTypes.AddRange(tripTypes);

        List<IndependentVariable> independentVariables = studies.GroupBy(x => x.IvName).Select(y =>
            new IndependentVariable { IvId = y.First().IvId, IvName = y.First().IvName }).ToList();
        IndependentVariables.AddRange(independentVariables);
    }

    /// <summary>
    ///     Asssigns Defalt first values to ui if land use search by  name.
    /// </summary>
    private void AssignSearchBySelectedValues()
    {
        // Defaults each filter to its first entry, or null when a list is empty; each setter may
        // recompute the data range along the way.
        SelectedLandUseSubCategory = LandUseSubCategories.FirstOrDefault();
        SelectedTimePeriod = TimePeriods.FirstOrDefault();
        SelectedTripType = TripTypes.FirstOrDefault();
        SelectedIndependentVariable = IndependentVariables.FirstOrDefault();
        SelectedLocationSetting = LocationSettings.FirstOrDefault();
        SelectedMethod = Methods.FirstOrDefault();
    }

    /// <summary>
    ///     Reset all added Values.
    /// </summary>
    private void ResetValues()
    {
        // Empties Studies and the five filter lists and clears DataRange; during a code search the
        // search box is kept so the code being searched is not lost.
        Studies.Clear();
        if (LandUseSubCategories.Count > 0) LandUseSubCategories.Clear();
        if (TimePeriods.Count > 0) TimePeriods.Clear();
        if (TripTypes.Count > 0) TripTypes.Clear();
        if (IndependentVariables.Count > 0) IndependentVariables.Clear();
        if (LocationSettings.Count > 0) LocationSettings.Clear();
        if (!_isSearchedByUserCode) SearchByUserCode = string.Empty;
        DataRange = string.Empty;
    }

    /// <summary>
    ///     Get Trip details using _getTrip API.
    /// </summary>
    private async Task<Trip> GetTripDetails()
    {
        // Built from the ids of the current selections plus the Size text; the service call then
        // runs on the thread pool while the caller shows the wait dialog.
        TripRequest request = new TripRequest
        {
            edition_id = SelectedEdition.EditionId,
            landuse_id = SelectedLandUse.LandUseId,
            setting_id = _selectedLocationSetting.SettingId,
            iv_id = SelectedIndependentVariable.IvId,
            period_id = SelectedTimePeriod.PeriodId,
            subcategory_id = SelectedLandUseSubCategory.SubcategoryId,
            type_id = SelectedTripType.TypeId,
            size = Size
        };
        return await Task.Run(() => _tripGenService.GetTripData(TokenId, request));
    }

    /// <summary>
    ///     Check all filters are selected or not.
    /// </summary>
    public bool IsAllValuesAssigned()
    {
        // Covers group, land use, subcategory, period, independent variable, setting, phase and
        // alternative; trip type, method and edition are not part of this check.
        if (SelectedLandUserGroup != null && SelectedLandUse != null && SelectedLandUseSubCategory != null &&
            SelectedTimePeriod != null && SelectedIndependentVariable != null && SelectedLocationSetting != null &&
            SelectedPhase != null && SelectedAlternative != null)
            return true;

        return false;
    }

    /// <summary>
    ///     Get Data Range lower and Upper limit of size.
    /// </summary>
    public void GetDataRange()
    {
        // When complete, looks for the first study whose subcategory, independent variable,
        // period, setting and trip type ids all match. A low of 10 and a high of 200 give "Data
        // Range: 10 - 200", and no match gives empty; when incomplete, the previous text stays.
        if (IsAllValuesAssigned())
        {
            var study = Studies.FirstOrDefault(x =>
                x.SubcategoryId == SelectedLandUseSubCategory.SubcategoryId &&
                x.IvId == SelectedIndependentVariable.IvId &&
                x.PeriodId == SelectedTimePeriod.PeriodId && x.SettingId == SelectedLocationSetting.SettingId &&
                x.TypeId == SelectedTripType.TypeId);
            DataRange = study != null ? $"Data Range: {study.DatarangeLow} - {study.DatarangeHigh}" : string.Empty;
        }
    }

    private LandUse GetLandDescription(LandUses landUse)
    {
        LandUse landUseDescription = null;
        string[] landNameWithoutEmpty = landUse.LandUseName.Split(' ');
        string landId = landUse.LandUseId;
        string landUseName = landUse.LandUseName;
        // The label prefix is the typed Description or, when that is empty, the first
        // space-separated word of the land-use name, so "Shopping Center" gives "Shopping".
        string suffixLandName = string.IsNullOrEmpty(Description) ? landNameWithoutEmpty[0] : Description;
        if (IsEditedRecord)
        {
            // An edit keeps the row's Guid and number, so only the prefix can change.
            landUseDescription = new LandUse(Guid, landId, landUseName, editedLandDetails.Count, suffixLandName);
        }
        else
        {
            // Numbers already used by rows of the same land use, without duplicates.
            List<int> landCount = _tripGenerationOverlayViewModel.DevelopmentsList.Where(x => x.LandUse.LandUseId == landId).Select(x => x.LandUse.Count).Distinct().ToList();
            if (!landCount.Any())
            {
                // The first row of this land use gets number 1, for example "Shopping 1".
                landUseDescription = new LandUse(Guid, landId, landUseName, 1, suffixLandName + " 1");

            }
            else
            {
                landCount.Sort();
                int minLandNumber = landCount.Min();
                int maxLandNumber = landCount.Max();
                // Numbers 1 to n without a gap mean the next number is n + 1, so {1, 2, 3} gives
                // 4.
                if (minLandNumber == 1 && maxLandNumber == landCount.Count())
                {
                    landUseDescription = new LandUse(Guid, landId, landUseName, maxLandNumber + 1, $"{suffixLandName} {maxLandNumber + 1}");
                }
                else
                {
                    // Otherwise the lowest missing number is reused: {1, 3} gives 2 at i = 1, and
                    // {2, 3} gives 1 at i = 0.
                    for (int i = 0; i < maxLandNumber - 1; i++)
                    {
                        if (landCount[i] != i + 1)
                        {
                            landUseDescription = new LandUse(Guid, landId, landUseName, i + 1,
                                $"{suffixLandName} {i + 1}");
                            break;
                        }
                    }
                }
            }
        }

        return landUseDescription;
    }

    private void LandDataGridRefresh()
    {
        // LandFilter stays true while the overlay's phase, alternative and period are changed, and
        // is cleared before the single explicit FilterDataGrid call.
        _tripGenerationOverlayViewModel.LandFilter = true;
        // This land use's periods are saved and the overlay's period list refreshed before the
        // selected period is looked up in it by PeriodId.
        Database.AddTimePeriod(TimePeriods.ToList());
        _tripGenerationOverlayViewModel.RefreshTimePeriods();
        _tripGenerationOverlayViewModel.SelectedPhase = SelectedPhase;
        _tripGenerationOverlayViewModel.SelectedAlternative = SelectedAlternative;
        _tripGenerationOverlayViewModel.SelectedTimePeriod =
            _tripGenerationOverlayViewModel.TimePeriods.FirstOrDefault(x => x.PeriodId == SelectedTimePeriod.PeriodId);
        _tripGenerationOverlayViewModel.LandFilter = false;
        _tripGenerationOverlayViewModel.FilterDataGrid();
    }

    private bool CheckTripDataIsAvailable(Trip trip)
    {
        bool result = true;
        string message = string.Empty;
        // Reports no data only when all four figures of the chosen method read "Not Available".
        // One available figure is enough to pass, and a method other than Equation or Rate always
        // passes.
        if (SelectedMethod == Method.Equation)
        {
            if (trip.FittedEntryTrips == "Not Available" &&
                trip.FittedExitTrips == "Not Available" &&
                trip.FittedTrips == "Not Available" &&
                trip.FittedType == "Not Available")
            {
                message = Messages.RateEquationNotAvialable;
                result = false;
            }
        }
        else if (SelectedMethod == Method.Rate)
        {
            if (trip.AverageEntryTrips == "Not Available" &&
                trip.AverageExitTrips == "Not Available" &&
                trip.AverageTrips == "Not Available" &&
                trip.AverageRate == "Not Available")
            {
                message = Messages.RateMethodNotAvialable;
                result = false;
            }
        }

        if (!result)
            System.Windows.MessageBox.Show(message, "Info");
        return result;
    }

    #endregion Command Handler
}

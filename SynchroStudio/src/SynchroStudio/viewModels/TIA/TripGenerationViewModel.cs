/*
 * Drives the trip generation dialog for a single TDevelopment. It combines a LoginViewModel, an
 * overlay view model for the online ITE data, and an OutputModel of trip figures. On construction
 * it selects the development in the database and reuses a still-valid token from
 * TIAITETokenManager; otherwise it waits for the login to report a token and passes it to the
 * overlay. The ITE panel follows the login state. Ok recalculates the overlay's volume grid and
 * copies it into the output. Import feeds the output figures through the TripGen form for a chosen
 * .tgf file. Close and Apply are only passed on to the owner as events.
 */
using AdditionalClasses;
using SynchroStudioCore.Common.SupportClasses;
using Microsoft.Data.Sqlite;
using Microsoft.Win32;
using Newtonsoft.Json;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Services;
using Synchro.TripGenerationData.Services.Interfaces;
using SynchroStudio.Commands;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Properties;
using SynchroStudio.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;
using SynchroStudio.views.TIA;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;
using TfrmTripGen = SynchroStudio.Synchro.Views.TIA.SynTripGenFrm;

namespace SynchroStudio.viewModels.TIA
{
    public class TripGenerationViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// A single dialog instance is reused for every import; its folder and file name are reset
        /// before each use.
        /// </summary>
        private readonly OpenFileDialog _openDialogTg = new OpenFileDialog
        {
            DefaultExt = "*.tgf", // Only have TripGen files
            Filter = "TripGen Files|*.tgf|All Files|*.*",
            ShowReadOnly = false,
            CheckFileExists = true
        };
        private string _authToken;
        TDevelopment _development;
        private bool _isIteDataSaved;
        private bool _isItePanelVisible;
        private OutputModel _outputViewModel;
        #endregion

        /// <summary>
        /// The TDevelopment passed in is kept and changed in place by the import command.
        /// </summary>
        public TripGenerationViewModel(TDevelopment development, TripGenerationOutputViewModel outputViewModel)
        {
            _development = development;
            // Makes this development the current one in the database before any other setup.
            Content.Database.SetCurrentDevelopmentId(
               _development.ID);
            ITripGenService tripGenService = new TripGenService(new HttpClientHelper());
            LoginViewModel = new LoginViewModel(tripGenService);
            // A cached token is reused only if it has a non-empty access token and its ExpiresAt
            // is later than the current UTC time. Only then is ValidToken set, which
            // CheckTokenValid later reads.
            if (TIAITETokenManager.Token != null && !string.IsNullOrEmpty(TIAITETokenManager.Token.AccessToken) && TIAITETokenManager.Token.ExpiresAt > DateTime.UtcNow)
            {
                LoginViewModel.IsLoggedIn = true;
                LoginViewModel.ValidToken = TIAITETokenManager.Token;
            }
            else
            {
                // The token handler is attached only when no valid token is cached.
                LoginViewModel.AuthenticationTokenReceived += SetAuthenticatedToken;
            }

            OverLayModel = new TripGenerationOverlayViewModel(tripGenService);
            CancelCommand = new RelayCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
            OkCommand = new RelayCommand(ExecuteOkCommand);
            BackCommand = new RelayCommand(ExecuteBackCommand, CanExecuteBackCommand);
            ImportCommand = new RelayCommand(ExecuteImportCommand);
            CloseCommand = new RelayCommand(ExecuteCloseCommand);
            IteRedirectCommand = new RelayCommand(ExecuteIteRedirectCommand);
            // Subscribed after IsLoggedIn may already have been set above, so that first change
            // does not reach IsItePanelVisible, and the panel starts hidden.
            LoginViewModel.PropertyChanged += LoginViewModelPropertyChanged;
            ApplyCommand = new RelayCommand(ExecuteApplyCommand);

            // The output figures shown and edited here come from the OutputModel held by the
            // passed output view model.
            OutputViewModel = outputViewModel.OutputModel;
        }

        public ICommand ApplyCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand OkCommand { get; }
        public ICommand BackCommand { get; }

        public ICommand ImportCommand { get; }

        public ICommand CloseCommand { get; }
        public ICommand IteRedirectCommand { get; }
        public string DevelopmentName => _development.Name + ":";
        /// <summary>
        /// Compares the global licensing mode with the demo mode.
        /// </summary>
        public bool IsDemoLicense => LicensingUnit.gAppMode == eAppMode.amDemo;

        public bool IsItePanelVisible
        {
            get => _isItePanelVisible;
            set
            {
                _isItePanelVisible = value;
                OnPropertyChanged(nameof(IsItePanelVisible));
            }
        }

        public bool IsIteDataSaved
        {
            get => _isIteDataSaved;
            set
            {
                _isIteDataSaved = value;
                OnPropertyChanged(nameof(IsIteDataSaved));
            }
        }

        public OutputModel OutputViewModel
        {
            get => _outputViewModel;
            set
            {
                _outputViewModel = value;
                OnPropertyChanged(nameof(OutputViewModel));
            }
        }


        #region ViewModels

        public LoginViewModel LoginViewModel { get; }

        public TripGenerationOverlayViewModel OverLayModel { get; set; }

        #endregion

        #region Events

        public event EventHandler OnCloseExecute;

        public event EventHandler OnApplyExecute;


        /// <summary>
        /// Keeps the ITE panel visibility equal to the login state; other property changes are
        /// ignored.
        /// </summary>
        private void LoginViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is nameof(LoginViewModel.IsLoggedIn))
            {
                IsItePanelVisible = LoginViewModel.IsLoggedIn;
            }
        }

        /// <summary>
        /// The token kept in TIAITETokenManager wins when it is non-empty and
        /// IsValidAndNotExpiring; otherwise the token from the event is used. After a fresh login
        /// the manager still holds its earlier value here, so the event's token is normally the one
        /// chosen.
        /// </summary>
        private void SetAuthenticatedToken(object sender, string token)
        {
            if (TIAITETokenManager.Token != null && !string.IsNullOrEmpty(TIAITETokenManager.Token.AccessToken) && TIAITETokenManager.Token.IsValidAndNotExpiring)
            {
                _authToken = TIAITETokenManager.Token.AccessToken;
            }
            else
            {
                _authToken = token;
            }
            // A blank result leaves the overlay's token unchanged.
            if (!string.IsNullOrWhiteSpace(_authToken))
            {

                OverLayModel.Token = _authToken;

            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Expects the command parameter to be a TripGenerationViewModel. The saved flag and the
        /// closed panel are set even when the parameter is missing or of another type.
        /// </summary>
        private void ExecuteOkCommand(object model)
        {
            var viewModel = model as TripGenerationViewModel;

            IsIteDataSaved = true;
            IsItePanelVisible = false;
            // The grid of the parameter's overlay is recalculated from this instance's
            // developments list, and the result is then copied into OutputViewModel.
            viewModel?.OverLayModel.VolumeGridList.ReCalculateForIteData(OverLayModel.DevelopmentsList);

            if (viewModel == null)
            {
                return;
            }

            viewModel.OverLayModel.VolumeGridList.CopyTo(OutputViewModel);
        }

        private bool CanExecuteCancelCommand() => true;

        /// <summary>
        /// Re-checks the token before closing, so IsLoggedIn becomes false if the token has expired
        /// in the meantime.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            LoginViewModel.CheckTokenValid();
            // Close the panel
            IsItePanelVisible = false;
        }

        private bool CanExecuteBackCommand() => true;

        private void ExecuteBackCommand()
        {
            // Only refreshes the login state; as a side effect the panel visibility follows
            // IsLoggedIn.
            LoginViewModel.CheckTokenValid();

        }

        private void ExecuteImportCommand()
        {


            // Looks up the stored TripGen file name for the development within the current TIA,
            // reading only the first matching row. On an exception it reports a critical error and
            // returns an empty string.
            string GetImportedFileName(long id)
            {
                var tgFileName = string.Empty;
                try
                {
                    // Clearing the parameters first lets the shared query be reused without
                    // keeping values from an earlier call.
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetTGFileName.Parameters.Clear();
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetTGFileName.Parameters.AddWithValue("@TIA_ID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetTGFileName.Parameters.AddWithValue("@DevID", id);
                    SqliteDataReader reader = SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetTGFileName.ExecuteReader();
                    if (reader.Read())
                    {
                        tgFileName = Convert.ToString(reader["TGFileName"]);
                    }

                    reader.Close();
                }
                catch (Exception e)
                {
                    SynchroDesktopSession.ProjectModel.PrepareAndRaiseException(e.Message,
                        "TfrmTIA.btnImportTGClick.GetImportedFileName", TExceptionLevel.elCritical, "Main");
                }
                return tgFileName;

            }

            // A true result from the licensing check cancels the import before any database or
            // file access.
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            // Trailing line breaks and spaces are removed, so a stored value such as
            // "C:\a\b.tgf\r\n" becomes a usable path.
            _development.TGFileName =
                GetImportedFileName(_development.ID).TrimEnd('\r', '\n').Trim();

            // When a previous file is known, the dialog opens in its folder with it preselected;
            // otherwise both are cleared so no earlier choice carries over.
            if (_development.TGFileName.IsGreaterThan(string.Empty))
            {
                _openDialogTg.InitialDirectory = Path.GetDirectoryName(_development.TGFileName) + "\\";
                _openDialogTg.FileName = _development.TGFileName;
            }
            else
            {
                _openDialogTg.InitialDirectory = string.Empty;
                _openDialogTg.FileName = string.Empty;
            }

            if (_openDialogTg.ShowDialog(Application.Current.GetActiveWindow()) == true)
            {
                // The form is seeded with the current trip, pass-by and adjusted figures so that
                // it starts from the existing values.
                TfrmTripGen tg = new TfrmTripGen
                {
                    TGFilename = _openDialogTg.FileName,
                    CurDev = _development,
                    TripsIn = OutputViewModel.TripsIn,
                    TripsOut = OutputViewModel.TripsOut,
                    TripsTot = OutputViewModel.TripsTotal,
                    PbIn = OutputViewModel.PassByIn,
                    PbOut = OutputViewModel.PassByOut,
                    PbTot = OutputViewModel.PassByTotal,
                    TotIn = OutputViewModel.AdjustIn,
                    TotOut = OutputViewModel.AdjustOut,
                    TotTot = OutputViewModel.AdjustTotal
                };
                tg.ShowDialog();
                // The figures are copied back after the modal form closes, whatever way it was
                // closed.
                OutputViewModel.TripsIn = tg.TripsIn;
                OutputViewModel.TripsOut = tg.TripsOut;
                OutputViewModel.TripsTotal = tg.TripsTot;
                OutputViewModel.PassByIn = tg.PbIn;
                OutputViewModel.PassByOut = tg.PbOut;
                OutputViewModel.PassByTotal = tg.PbTot;
                OutputViewModel.AdjustIn = tg.TotIn;
                OutputViewModel.AdjustOut = tg.TotOut;
                OutputViewModel.AdjustTotal = tg.TotTot;

            }


        }

        /// <summary>
        /// Closing is left to the owner, which subscribes to OnCloseExecute.
        /// </summary>
        private void ExecuteCloseCommand() => OnCloseExecute?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Opens the ITE trip generation web page through the operating system's default handler.
        /// </summary>
        private void ExecuteIteRedirectCommand() => Process.Start(new ProcessStartInfo("https://itetripgen.org/"));

        /// <summary>
        /// The command parameter is ignored; the owner handles OnApplyExecute.
        /// </summary>
        private void ExecuteApplyCommand(object obj) => OnApplyExecute?.Invoke(this, EventArgs.Empty);

        #endregion
    }
}

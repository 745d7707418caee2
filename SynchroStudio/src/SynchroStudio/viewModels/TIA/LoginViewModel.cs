/*
 * Backs a login panel for the trip generation service: the two commands bind to Username and
 * Password, and login sends them through ITripGenService while a wait dialog is shown. A
 * successful reply sets ValidToken and IsLoggedIn, raises AuthenticationTokenReceived and stores
 * the token in the shared TIAITETokenManager. A failure sets ErrorMessage and IsLastLoginFailed
 * and clears the shared token. Every property setter raises PropertyChanged, so owners such as
 * TripGenerationViewModel can follow IsLoggedIn. CheckTokenValid re-derives IsLoggedIn from
 * ValidToken's expiry.
 */
using AdditionalClasses;
using SynchroStudio.Commands;
using SynchroStudio.views.TIA;
using System;
using System.Windows;

using SynchroStudio.Properties;
using System.Windows.Input;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Models.Requests;
using Microsoft.Data.Sqlite;
using Synchro.TripGenerationData.Services.Interfaces;
using SynchroStudio.Synchro;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.viewModels.TIA
{
    public class LoginViewModel : ViewModelBase
    {
        #region Constructor

        private readonly ITripGenService _tripGenService;

        /// <summary>
        /// The command objects are built here with their can-execute checks, so the view can enable
        /// or disable the buttons from the start.
        /// </summary>
        public LoginViewModel(ITripGenService tripGenService)
        {
            _tripGenService = tripGenService;
            LoginCommand = new RelayCommand(ExecuteLoginCommand, CanExecuteLoginCommand);
            LogOutCommand = new RelayCommand(ExecuteLogOutCommand, CanExecuteLogOutCommand);
            // The field is static, so every new instance starts with the name from the latest
            // login attempt in the running process.
            Username = _lastUserName;

        }

        #endregion

        #region Fields
        private static readonly string LoginWaitMessage = Messages.LoginWait;
        /// <summary>
        /// Written on every login attempt, successful or not.
        /// </summary>
        private static string _lastUserName = string.Empty;

        private string _errorMessage;
        private bool _isLastLoginFailed;
        private bool _isLoggedIn;
        private string _password;
        private string _token;
        private string _username;
        private Token _validToken;
        #endregion

        #region Properties

        /// <summary>
        ///     To keep track of the login status
        /// </summary>
        public bool IsLoggedIn
        {
            get => _isLoggedIn;
            set
            {
                _isLoggedIn = value;
                OnPropertyChanged(nameof(IsLoggedIn));
            }
        }
        /// <summary>
        ///     Whether the last login attempt failed
        /// </summary>
        public bool IsLastLoginFailed
        {
            get => _isLastLoginFailed;
            set
            {
                _isLastLoginFailed = value;
                OnPropertyChanged(nameof(IsLastLoginFailed));
            }
        }

        /// <summary>
        ///     User's Auth token
        /// </summary>
        public string Token
        {
            get => _token;
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
            }
        }

        /// <summary>
        ///     Username
        /// </summary>
        public string Username
        {
            get => _username;
            set
            {
                _username = value;
                OnPropertyChanged(nameof(Username));
            }
        }

        /// <summary>
        ///     Password
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        ///     Holds error message from login process
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        ///     Holds the token received from the login process
        /// </summary>
        public Token ValidToken
        {
            get => _validToken;
            set
            {
                _validToken = value;
                OnPropertyChanged(nameof(ValidToken));
            }
        }
        #endregion
        #region Commands
        public ICommand LoginCommand { get; }

        public ICommand LogOutCommand { get; }


        #endregion

        #region EventHandlers

        /// <summary>
        /// Carries the access token string; it is raised only after a successful login and before
        /// the token is written to TIAITETokenManager.
        /// </summary>
        public event EventHandler<string> AuthenticationTokenReceived;
        #endregion

        #region Events

        private void OnAuthenticationTokenReceived(string token)
        {
            AuthenticationTokenReceived?.Invoke(this, token);
        }

        #endregion
        #region Methods
        /// <summary>
        /// Reads ValidToken's members directly, so ValidToken must already be set. It stays logged
        /// in only if the access token is non-empty and ExpiresAt, compared in UTC, is still in the
        /// future.
        /// </summary>
        public void CheckTokenValid()
        {
            if (!string.IsNullOrEmpty(ValidToken.AccessToken) && ValidToken.ExpiresAt > DateTime.UtcNow)
            {
                IsLoggedIn = true;
            }
            else
            {
                IsLoggedIn = false;
            }
        }
        #endregion

        #region Command Methods


        private bool CanExecuteLogOutCommand() => true;

        /// <summary>
        /// Clears both the local login flag and the shared token, so later checks of
        /// TIAITETokenManager.Token see no token.
        /// </summary>
        private void ExecuteLogOutCommand()
        {
            IsLoggedIn = false;
            TIAITETokenManager.ResetToken();
        }

        /// <summary>
        /// Validating Username and Password fields for length 
        /// </summary>
        /// <returns></returns>
        public bool CanExecuteLoginCommand()
        {
            // Both fields need at least three characters; for example "ab" with password "secret"
            // is rejected because the username is only 2 long. A whitespace-only username is
            // rejected too, but a password may be spaces.
            return !string.IsNullOrWhiteSpace(Username) && Username.Length >= 3 && Password != null && Password.Length >= 3;
        }

       
        /// <summary>
        /// Using Username and Password get access token from API and store it for later use
        /// </summary>
        public async void ExecuteLoginCommand()
        {
            // Stored before the request, so the name is kept even if the login fails.
            _lastUserName = Username;
            TokenRequest request = new TokenRequest()
            {
                passWord = Password,
                userName = Username
            };

            // Awaits GetToken while the wait dialog shows LoginWaitMessage; the dialog returns the
            // service's TokenModel.
            var result = await Application.Current.WaitForAsyncOperation<SynTIAWaitDialog,TokenModel>(_tripGenService.GetToken(request), LoginWaitMessage);

            // A token is accepted only when result.Login exists and its AccessToken is not blank;
            // anything else counts as a failed login.
            if (result.Login != null && !string.IsNullOrWhiteSpace(result.Login.AccessToken))
            {
                ValidToken = result.Login;
                IsLoggedIn = true;
                IsLastLoginFailed = false;
                // Subscribers are notified before TIAITETokenManager.Token is updated, so while
                // handling the event the manager still holds its earlier value.
                OnAuthenticationTokenReceived(ValidToken.AccessToken);
                TIAITETokenManager.Token = result.Login;
            }
            else
            {
                ErrorMessage = Messages.LoginError;
                IsLoggedIn = false;
                IsLastLoginFailed = true;
                // A failed attempt also discards any token saved by an earlier login.
                TIAITETokenManager.ResetToken();
            }
        }
        #endregion
    }
}

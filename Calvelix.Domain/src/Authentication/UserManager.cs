/*
 * Keeps the signed-in user in memory and runs login, logout and refresh through the authentication
 * manager, reacting to auth events from the aggregator. A successful login or user fetch stores
 * the user in _user and publishes UserLoggedIn, and logout clears it and publishes UserLoggedOut.
 * Experiments are prepared with the user's ExternalId before the user is stored, except at app
 * start, where preparation is started separately first. When _user is null, GetCurrentUser and
 * GetUserId fall back to the user saved in settings storage.
 */
using System;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Settings;
using Calvelix.ServiceContracts.Authentication.Events;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Authentication
{
    public class UserManager : IUserManager,
        IHandle<AuthTokenRenewalFailed>,
        IHandle<UserLoggedIn>,
        IHandle<AuthTokensSynchronized>,
        IHandle<UserDataRefreshed>
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IUserAuthenticationManager _userAuthenticationManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISettingsStorage _settingsStorage;
        private readonly IExperimentManager _experimentManager;
        private readonly IAnalyticsController _analyticsController;

        /// <summary>
        /// Set before the credential login is attempted, so it holds the username even when that
        /// login fails.
        /// </summary>
        private string _lastAttemptedUsername;
        /// <summary>
        /// Cached current user; IsUserLoggedIn reports only whether this is non-null.
        /// </summary>
        private User _user;

        public UserManager(IUserAuthenticationManager userAuthenticationManager,
            IAnalyticsController analyticsController,
            IEventAggregator eventAggregator,
            ISettingsStorage settingsStorage,
            IExperimentManager experimentManager)
        {
            _userAuthenticationManager = userAuthenticationManager;
            _eventAggregator = eventAggregator;
            _settingsStorage = settingsStorage;
            _experimentManager = experimentManager;
            _analyticsController = analyticsController;
        }

        /// <summary>
        /// A failed token renewal ends the session: the analytics event is fired without awaiting,
        /// then Logout clears the user and publishes UserLoggedOut.
        /// </summary>
        public async Task HandleAsync(AuthTokenRenewalFailed message, CancellationToken cancellationToken)
        {
            _analyticsController.TriggerEvent(AnalyticCategories.Logout, LogoutEvents.Actions.TokenRefreshFail).Forget();
            await Logout();
        }

        public async Task HandleAsync(AuthTokensSynchronized message, CancellationToken cancellationToken)
        {
            _logger.Info("Refreshing user details after token synchronization");
            await GetUserDetails(false);
        }

        /// <summary>
        /// Replaces the cached user directly, without publishing UserLoggedIn.
        /// </summary>
        public Task HandleAsync(UserDataRefreshed message, CancellationToken cancellationToken)
        {
            _user = message.User;
            return Task.CompletedTask;
        }

        public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            _analyticsController.TriggerNonInteractiveEvent("UserLoggedIn").Forget();
            return Task.CompletedTask;
        }

        /// <summary>
        /// At app start, experiment preparation begins with the ExternalId, or null when no user
        /// came back, and the user is then only stored and announced. Otherwise experiments are
        /// prepared for the user before it is stored. An empty result stores and publishes nothing
        /// and is returned as is.
        /// </summary>
        public async Task<Option<User>> GetUserDetails(bool isAppStart)
        {
            var user = await _userAuthenticationManager.GetUserDetails();

            if (isAppStart)
            {
                _experimentManager.StartPreparingExperiments(user.HasValue ? user.Value.ExternalId : null);
            }

            await user.WhenSome(isAppStart ? UpdateUser : PrepareExperimentsAndUpdateUser);
            return user;
        }

        public async Task<Result> Login(LoginCredentials credentials)
        {
            _lastAttemptedUsername = credentials.Username;

            var loginResult = await _userAuthenticationManager.Login(credentials);

            // Only on success is the user stored and UserLoggedIn published; the caller gets just
            // success or the errors, not the user.
            await loginResult.OnSuccess(PrepareExperimentsAndUpdateUser);

            return loginResult.ToResult();
        }

        public async Task<Result> Login(string authenticationHash)
        {
            var loginResult = await _userAuthenticationManager.Login(authenticationHash);

            await loginResult.OnSuccess(PrepareExperimentsAndUpdateUser);

            return loginResult.ToResult();
        }

        public async Task Logout()
        {
            // Cleared before the remote logout, so IsUserLoggedIn is already false while that call
            // runs or if it throws.
            _user = null;

            await _userAuthenticationManager.Logout();
            await PublishUserLoggedOut();
        }

        public async Task<string> GetUserId()
        {
            // Cached user first, then the stored user's Id, else null.
            return _user?.Id ?? (await _settingsStorage.GetUser()).Map(user => user.Id).GetValueOrDefault(null);
        }


        public async Task<bool> VerifyTwoFactorAuthentication(Tokens tokens, string code)
        {
            return await _userAuthenticationManager.VerifyTwoFactorAuthentication(tokens, code);
        }

        /// <summary>
        /// Overwrites the cache with the API result without publishing UserLoggedIn.
        /// </summary>
        public async Task<User> RefreshCurrentUser()
        {
            var user = await _userAuthenticationManager.FetchUserDataFromApi();
            _user = user;

            return user;
        }

        /// <summary>
        /// A stored user found here is also cached; with neither cache nor storage holding one,
        /// NoCurrentUser is thrown.
        /// </summary>
        public async Task<User> GetCurrentUser()
        {
            if (_user is not null)
            {
                return _user;
            }

            var user = await _settingsStorage.GetUser();

            if (user.HasValue)
            {
                _user = user.Value;

                return user.Value;
            }

            throw new DomainException(DomainExceptionTypes.NoCurrentUser);
        }

        public string GetLastAttemptedUsername()
        {
            return _lastAttemptedUsername;
        }

        public bool IsUserLoggedIn()
        {
            return _user is not null;
        }

        /// <summary>
        /// Preparation finishes before UpdateUser, so UserLoggedIn handlers run after experiments
        /// are ready.
        /// </summary>
        private async Task PrepareExperimentsAndUpdateUser(User user)
        {
            await _experimentManager.PrepareExperimentsAfterLogIn(user.ExternalId);

            await UpdateUser(user);
        }

        private async Task UpdateUser(User user)
        {
            _user = user;
            await PublishUserLoggedIn(user);
        }

        private async Task PublishUserLoggedIn(User user)
        {
            // Handlers run on the calling thread and are awaited before this returns.
            await _eventAggregator.PublishOnCurrentThreadAsync(new UserLoggedIn(user));
        }

        private async Task PublishUserLoggedOut()
        {
            await _eventAggregator.PublishOnCurrentThreadAsync(new UserLoggedOut());
        }
    }
}

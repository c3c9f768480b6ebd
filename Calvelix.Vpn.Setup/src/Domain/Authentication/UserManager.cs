/*
 * Tracks the signed-in user in memory and raises notifications when it changes. Logins by
 * credentials, by hash or by restoring the previous session go through the authentication manager.
 * Each successful one stores the user and then raises UserIsAuthenticated. GetCurrentUser falls
 * back to settings storage when nothing is held in memory. Logout raises UserLoggedOut, clears the
 * user and then tells the authentication manager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.Authentication
{
    public class UserManager : IUserManager
    {
        private readonly SettingsStorage settingsStorage;
        private readonly IUserAuthenticationManager userAuthenticationManager;

        /// <summary>
        /// Set by credential login before the outcome is known, so it keeps the username of failed
        /// attempts too; hash login leaves it untouched.
        /// </summary>
        private string lastAttemptedUsername;
        /// <summary>
        /// Null means nobody is logged in. Successful logins, RefreshCurrentUser and the storage
        /// fallback in GetCurrentUser set it; Logout clears it.
        /// </summary>
        private User currentUser;

        private EventHandler<UserEventArgs> userIsAuthenticatedEventRaiser;
        private EventHandler userLoggedOutEventRaiser;

        public UserManager(IUserAuthenticationManager userAuthenticationManager, SettingsStorage settingsStorage)
        {
            this.userAuthenticationManager = userAuthenticationManager;
            this.settingsStorage = settingsStorage;
        }

        /// <summary>
        /// Reads only the in-memory user and is null when none is loaded; unlike GetCurrentUser it
        /// never consults storage.
        /// </summary>
        public string UserId => currentUser?.Id;

        public event EventHandler<UserEventArgs> UserIsAuthenticated
        {
            add
            {
                var eventHandler = userIsAuthenticatedEventRaiser;
                EventHandler<UserEventArgs> sum;
                EventHandler<UserEventArgs> comparisonEventHandler;
                // Lock-free subscribe: build the combined delegate from a snapshot and swap it in
                // only if the field still holds that snapshot. Otherwise CompareExchange returns
                // the newer value and the loop retries, so concurrent subscribers are not lost.
                do
                {
                    comparisonEventHandler = eventHandler;
                    sum = (EventHandler<UserEventArgs>) Delegate.Combine(comparisonEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref userIsAuthenticatedEventRaiser, sum, comparisonEventHandler);
                } while (eventHandler != comparisonEventHandler);
            }
            remove
            {
                var eventHandler = userIsAuthenticatedEventRaiser;
                EventHandler<UserEventArgs> sum;
                EventHandler<UserEventArgs> comparisonEventHandler;
                // Same retry pattern for unsubscribing; removing a handler that is not subscribed
                // leaves the list unchanged.
                do
                {
                    comparisonEventHandler = eventHandler;
                    sum = (EventHandler<UserEventArgs>) Delegate.Remove(comparisonEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref userIsAuthenticatedEventRaiser, sum, comparisonEventHandler);
                } while (eventHandler != comparisonEventHandler);
            }
        }

        public event EventHandler UserLoggedOut
        {
            add
            {
                var eventHandler = userLoggedOutEventRaiser;
                EventHandler sum;
                EventHandler comparisonEventHandler;
                // Identical compare-exchange loop for the logout event's delegate field.
                do
                {
                    comparisonEventHandler = eventHandler;
                    sum = (EventHandler) Delegate.Combine(comparisonEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref userLoggedOutEventRaiser, sum, comparisonEventHandler);
                } while (eventHandler != comparisonEventHandler);
            }
            remove
            {
                var eventHandler = userLoggedOutEventRaiser;
                EventHandler sum;
                EventHandler comparisonEventHandler;
                do
                {
                    comparisonEventHandler = eventHandler;
                    sum = (EventHandler) Delegate.Remove(comparisonEventHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref userLoggedOutEventRaiser, sum, comparisonEventHandler);
                } while (eventHandler != comparisonEventHandler);
            }
        }

        /// <summary>
        /// A user saved in storage but not yet loaded by GetCurrentUser still reports false here.
        /// </summary>
        public bool IsUserLoggedIn()
        {
            return currentUser != null;
        }

        public async Task<Option<User>> LoginPreviousUser()
        {
            var eventArgs = await userAuthenticationManager.LoginPreviousUser();

            // With no previous session, the current user is left as it was and no event is raised.
            if (!eventArgs.HasValue)
                return Option<User>.None;

            currentUser = eventArgs.Value;

            // The user is assigned before handlers run, so a handler calling GetCurrentUser sees
            // the restored user.
            userIsAuthenticatedEventRaiser?.Invoke(this, new UserEventArgs(eventArgs.Value));

            return eventArgs;
        }

        public async Task<Result> Login(LoginCredentials credentials)
        {
            // Recorded before awaiting, so it is already set even if the login call throws.
            lastAttemptedUsername = credentials.Username;
            var authenticationResult = await userAuthenticationManager.Login(credentials);
            return HandleAuthenticationResult(authenticationResult);
        }

        public async Task<Result> Login(string authenticationHash)
        {
            var authenticationResult = await userAuthenticationManager.Login(authenticationHash);
            return HandleAuthenticationResult(authenticationResult);
        }

        public async Task Logout()
        {
            // Handlers run while the departing user is still set; the authentication manager's
            // logout happens only after the field is cleared.
            userLoggedOutEventRaiser?.Invoke(this, EventArgs.Empty);
            currentUser = null;
            await userAuthenticationManager.Logout();
        }

        public async Task<bool> VerifyTwoFactorAuthentication(string code)
        {
            return await userAuthenticationManager.VerifyTwoFactorAuthentication(code);
        }

        public async Task<User> RefreshCurrentUser()
        {
            // Replaces the current user with the API result without raising UserIsAuthenticated.
            return currentUser = await userAuthenticationManager.FetchUserDataFromApi();
        }

        public async Task<User> GetCurrentUser()
        {
            // Memory first, then storage; a stored user is cached so later calls skip storage.
            // When both are empty, NoCurrentUser is thrown, which UserInfoProvider catches.
            if (currentUser != null)
                return currentUser;

            var storedUser = await settingsStorage.GetUser();

            if (storedUser.HasValue)
                return currentUser = storedUser.Value;

            throw new DomainException(DomainExceptionTypes.NoCurrentUser);
        }

        public string GetLastAttemptedUsername()
        {
            return lastAttemptedUsername;
        }

        private Result HandleAuthenticationResult(Result<User> authenticationResult)
        {
            // A failed result is returned unchanged, with no state change and no event.
            if (!authenticationResult.Success)
                return authenticationResult;

            currentUser = authenticationResult.Value;
            userIsAuthenticatedEventRaiser?.Invoke(this, new UserEventArgs(authenticationResult.Value));

            return authenticationResult;
        }
    }
}

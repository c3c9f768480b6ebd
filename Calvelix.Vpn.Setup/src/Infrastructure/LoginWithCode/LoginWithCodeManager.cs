/*
 * Gets a login code from the authorization API and keeps it as an optional value that later calls
 * read. After a successful fetch it starts a timer with a 5-second interval that runs TryLogin,
 * which logs in through the user manager with the code's hash. The stopwatch is restarted just
 * before the request, so the remaining lifetime is counted from the moment the code was requested.
 * TryFetchLoginCode has to succeed before GetLoginCode can return a real code. Problems with a
 * missing code or with login are reported through LoginWithCodeExceptionOccurred rather than
 * thrown to the caller.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Errors;
using Calvelix.Domain.LoginWithCode;
using Calvelix.Utilities;
using ILoginWithCode = Calvelix.Domain.LoginWithCode.ILoginWithCode;

namespace Calvelix.Infrastructure.LoginWithCode
{
    public class LoginWithCodeManager : ILoginWithCode
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        private readonly IAuthorizationClient _authorizationClient;
        private readonly ITimer _authorizationTimer;
        private readonly IAnalyticsController _analyticsController;
        private readonly IUserManager _userManager;
        
        /// <summary>
        /// Empty until a fetch succeeds, and cleared again when a fetch fails with an API error.
        /// </summary>
        private Option<Domain.LoginWithCode.LoginCode> _loginCode;
        private EventHandler<DomainException> _loginWithCodeExceptionOccured;
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public event EventHandler<DomainException> LoginWithCodeExceptionOccurred
        {
            add => _loginWithCodeExceptionOccured += value;
            remove => _loginWithCodeExceptionOccured -= value;
        }
        
        public LoginWithCodeManager(IAuthorizationClient authorizationClient, 
                                    ITimer authorizationTimer, 
                                    IAnalyticsController analyticsController,
                                    IUserManager userManager)
        {
            _authorizationClient = authorizationClient;
            _userManager = userManager;
            _authorizationTimer = authorizationTimer;
            _analyticsController = analyticsController;
        }
        
        public async Task<bool> TryFetchLoginCode()
        {
            try
            {
                // The code request is cancelled if the API takes longer than 30 seconds.
                using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                
                _stopwatch.Restart();
                var loginCode = await _authorizationClient.PostLoginCode(cancellationTokenSource.Token);
                _loginCode = new Domain.LoginWithCode.LoginCode(loginCode.ExpiresAfter, loginCode.Code, loginCode.Hash);
                _authorizationTimer.Start(TimeSpan.FromSeconds(5), TryLogin, false);

                return true;
            }
            catch (Exception e) when (e.IsApiException())
            {
                // Stops polling from an earlier fetch and clears the code, so later reads raise
                // NoLoginCode instead of using an old hash.
                StopTimers();
                Logger.Error(e, $"{nameof(TryFetchLoginCode)} has error response");
                _loginCode = Option<Domain.LoginWithCode.LoginCode>.None;

                return false;
            }
        }

        public Domain.LoginWithCode.LoginCode GetLoginCode()
        {
            if (_loginCode.HasValue)
            {
                return _loginCode.Value;
            }
            
            // Callers always get a value: subscribers are told that no code exists, and a
            // placeholder with zero lifetime and "ERROR" text is returned.
            _loginWithCodeExceptionOccured?.Invoke(this, new DomainException(DomainExceptionTypes.NoLoginCode));
            return new Domain.LoginWithCode.LoginCode(0, "ERROR", "ERROR");
        }

        public void StopTimers()
        {
            _stopwatch.Stop();
            _authorizationTimer.Stop();
        }

        /// <summary>
        /// Seconds left, for example ExpiresAfter 600 with 45.5 s elapsed gives 554.5; a missing
        /// code gives 0 minus the elapsed time.
        /// </summary>
        public double GetCodeExpirationTime() => GetLoginCode().ExpiresAfter - _stopwatch.Elapsed.TotalSeconds;

        public async Task<bool> ValidateLoginCode(string code)
        {
            // Unlike the fetch, this call has no timeout.
            return await _authorizationClient.PostLoginCodeForValidation(code, CancellationToken.None);
        }

        public bool CheckIfCodeExpired() => GetCodeExpirationTime() > 0;

        private async Task TryLogin()
        {
            try
            {
                // If no code is stored, GetLoginCode raises the event and the placeholder hash is
                // sent.
                var response = await _userManager.Login(GetLoginCode().Hash);
                
                if (response.Success)
                {
                    // The analytics call is not awaited, so a failure there does not affect the
                    // login.
                    _analyticsController.TriggerEvent("autologin", "login", "success").Forget();
                }
            }
            catch (DomainException domainException)
            {
                _loginWithCodeExceptionOccured?.Invoke(this, domainException);
            }
        }
    }
}

/*
 * Gets a login code from the authorization service and then lets a timer run login attempts with
 * that code's hash. TryFetchLoginCode must run first: it restarts the stopwatch, stores the code
 * and starts the timer with TryToAuthorize. GetLoginCode, GetCodeExpirationTime and TryToAuthorize
 * all read the stored code, and the stopwatch measures seconds since the fetch began. A missing
 * code and the two-factor and too-many-requests login failures are reported through
 * LoginWithCodeExceptionOccurred instead of being thrown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Errors;
using Calvelix.Domain.LoginWithCode;
using Calvelix.Domain.Concurrency;
using Calvelix.Infrastructure.Features.Authentication.Errors;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Calvelix.Infrastructure.LoginWithCode;

public class LoginWithCodeManager : ILoginWithCode
{
    private static readonly ILogger
        _logger = LogManager.GetCurrentClassLogger();

    private readonly IAuthorizationClient _authorizationClient;
    private readonly Stopwatch _codeDurationStopwatch = new();
    private readonly ITimerObsolete _authorizationTimer;
    private readonly IAnalyticsController _analyticsController;
    private readonly IUserManager _userManager;
    private Option<LoginCode> _loginCode;

    public LoginWithCodeManager(IAuthorizationClient authorizationClient,
        ITimerObsolete authorizationTimer,
        IAnalyticsController analyticsController,
        IUserManager userManager)
    {
        _authorizationClient = authorizationClient;
        _userManager = userManager;
        _authorizationTimer = authorizationTimer;
        _analyticsController = analyticsController;
    }

    public event EventHandler<DomainException>? LoginWithCodeExceptionOccurred;

    public async Task<bool> TryFetchLoginCode()
    {
        // The request is cancelled after 30 seconds.
        using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));

        try
        {
            // The stopwatch restarts before the request, so the time the request takes also counts
            // against the code's lifetime.
            _codeDurationStopwatch.Restart();
            var loginCodeInfo = await _authorizationClient.PostLoginCode(cancellationTokenSource.Token);
            _loginCode = new LoginCode(loginCodeInfo.ExpiresAfter, loginCodeInfo.Code, loginCodeInfo.Hash);

            var timerInterval = TimeSpan.FromSeconds(5);

            // TryToAuthorize is given to the timer with a 5-second interval.
            _authorizationTimer.Start(timerInterval, TryToAuthorize, false);
            return true;
        }
        catch (Exception e) when (ExceptionHelper.IsApiException(e))
        {
            // This stops any timer left running from an earlier fetch and clears the code, so
            // GetLoginCode will raise the event.
            StopTimers();
            _logger.Error(e, "Failed to get login code info.");

            _loginCode = Option<LoginCode>.None;
            return false;
        }
    }

    public LoginCode GetLoginCode()
    {
        if (_loginCode.HasValue)
            return _loginCode.Value;

        LoginWithCodeExceptionOccurred?.Invoke(this, new DomainException(DomainExceptionTypes.LoginWithCodeException));
        // Callers get the event and also a fixed code whose ExpiresAfter is 0.
        return new LoginCode(0, "000000", "0");
    }

    public void StopTimers()
    {
        _codeDurationStopwatch.Stop();
        _authorizationTimer.Stop();
    }

    public double GetCodeExpirationTime()
    {
        // Seconds left, e.g. ExpiresAfter 600 with 45.5 s elapsed gives 554.5; the result goes
        // negative once the time has run out.
        return GetLoginCode().ExpiresAfter - _codeDurationStopwatch.Elapsed.TotalSeconds;
    }

    public async Task<bool> ValidateLoginCode(string code)
    {
        return await _authorizationClient.PostLoginCodeForValidation(code);
    }

    public bool CheckIfCodeExpired()
    {
        return GetCodeExpirationTime() > 0;
    }

    /// <summary>
    /// A failed login that is neither two-factor nor too many attempts raises no event. The errors
    /// are the ones UserAuthenticationManager maps the service's login answer to.
    /// </summary>
    private async Task TryToAuthorize()
    {
        try
        {
            // The login is sent with the code's Hash, not with the six-character Code.
            var result = await _userManager.Login(GetLoginCode().Hash);

            if (result.IsSuccess)
            {
                // The analytics call is not awaited, so a slow or failing event does not delay the
                // login.
                _analyticsController.TriggerEvent("Login", "LogInWithCode", "LoggedIn").Forget();
                return;
            }

            // Only the first error decides whether an event is raised.
            var error = result.Errors.FirstOrDefault();

            if (error is TwoFactorAuthRequiredError)
                throw new DomainException(DomainExceptionTypes.TwoFactorAuthenticationRequired);

            if (error is TooManyRequestsError)
                throw new DomainException(DomainExceptionTypes.ApiTooManyRequests);
        }
        catch (DomainException e)
        {
            // Only the DomainExceptions thrown above, or any that Login throws, are turned into
            // the event; other exception types leave the method.
            LoginWithCodeExceptionOccurred?.Invoke(this, e);
        }
    }
}

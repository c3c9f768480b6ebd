using System;
using System.Linq;
using Calvelix.Anonymous.Authentication.Events;
using Calvelix.Anonymous.Authentication.Options;
using Calvelix.Utilities.Timing;

namespace Calvelix.Anonymous.Authentication.Services;

/// <summary>
/// Counts failed logins and, once the count reaches a RetryCount of the options, blocks the login
/// for that entry's RetryInterval (the entry with the highest RetryCount reached applies). The
/// countdown reports the seconds left; when it ends the login is open again until the next
/// failure. DeactivateBruteForceProtection clears the count.
/// </summary>
public class LoginBruteForceProtectionService : ILoginBruteForceProtectionService
{
    private readonly BruteForceProtectionOptions _options;
    private readonly ICountdownTimer _countdownTimer;
    private int _failedLoginAttemptCount;

    public LoginBruteForceProtectionService(BruteForceProtectionOptions options, ICountdownTimer countdownTimer)
    {
        _options = options;
        _countdownTimer = countdownTimer;
        _countdownTimer.OnCountdownChange += (_, args) => SetStatus(true, args.SecondsLeft);
        _countdownTimer.OnCompleted += (_, _) => SetStatus(false, 0);
        Status = CreateStatus(false, 0);
    }

    public ProtectionStatus Status { get; private set; }

    public event EventHandler<ProtectionStatus> ProtectionStatusChange;

    public void ActivateBruteForceProtectionOnFailLogin()
    {
        _failedLoginAttemptCount++;
        var retryTimeInterval = _options.RetryTimeIntervals
            .Where(a => a.RetryCount <= _failedLoginAttemptCount)
            .OrderByDescending(a => a.RetryCount)
            .FirstOrDefault();
        if (retryTimeInterval is null)
        {
            SetStatus(false, 0);
            return;
        }

        var seconds = retryTimeInterval.RetryInterval.TotalSeconds;
        SetStatus(true, seconds);
        _countdownTimer.Start(seconds);
    }

    public void DeactivateBruteForceProtection()
    {
        _countdownTimer.Stop();
        _failedLoginAttemptCount = 0;
        SetStatus(false, 0);
    }

    private void SetStatus(bool isProtectionActivated, double secondsLeft)
    {
        Status = CreateStatus(isProtectionActivated, secondsLeft);
        ProtectionStatusChange?.Invoke(this, Status);
    }

    private ProtectionStatus CreateStatus(bool isProtectionActivated, double secondsLeft) => new()
    {
        IsProtectionActivated = isProtectionActivated,
        SecondsLeft = secondsLeft,
        FaildeLoginAttemptCount = _failedLoginAttemptCount
    };
}

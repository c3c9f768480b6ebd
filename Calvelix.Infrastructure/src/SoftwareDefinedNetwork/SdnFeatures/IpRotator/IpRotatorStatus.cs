/*
 * Tracks whether the IP rotator is usable and when the next rotation happens, and refreshes
 * external user data around rotations. CheckIpRotatorStatus queries the server and raises
 * availability. HandleNextRotationTime arms the refresh timer for the rotation moment. When that
 * timer fires, the retry timer re-checks status until the server reports a later rotation, and
 * then external user data is refreshed. The flag set by ListenIpRotatorChanged gates most of this
 * work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;
using Calvelix.Utilities.Functional;
using Calvelix.Domain.IpRotator;
using IpRotatorAvailabilityEventArgs = Calvelix.Domain.IpRotator.IpRotatorAvailabilityEventArgs;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;

public class IpRotatorStatus : IIpRotatorStatus, IHandle<ListenIpRotatorChanged>
{
    private readonly ITimerObsolete _rotatorInfoRefreshTimer;
    private readonly ITimerObsolete _rotatorInfoRefreshRetryTimer;
    private readonly IExternalUserDataNotifier _externalUserData;
    private readonly IIdacServiceClient _client;
    private readonly IExitLocationStateObserver _exitLocationStateObserver;
    private readonly SdnOptions _sdnOptions;
    
    /// <summary>
    /// While false, rotation timers are not armed and unavailability does not trigger a refresh.
    /// </summary>
    private bool _isIpRotatorEnabled;
    /// <summary>
    /// Starts true, so the first unavailable report is flagged as a change.
    /// </summary>
    private bool _isIpRotatorAvailable = true;
    /// <summary>
    /// Starts at DateTime.MinValue, so the first status reply normally counts as a changed rotation
    /// time.
    /// </summary>
    private DateTime _nextRotation;
    
    public event EventHandler<IpRotatorAvailabilityEventArgs> OnIpRotatorAvailabilityChanged;
    public event EventHandler<DateTime> OnNextLocationRotationChanged;
    
    public IpRotatorStatus(
        ITimerObsolete rotatorInfoRefreshTimer,
        ITimerObsolete rotatorInfoRefreshRetryTimer,
        IExternalUserDataNotifier externalUserData,
        IIdacServiceClient client,
        SdnOptions sdnOptions,
        IExitLocationStateObserver exitLocationStateObserver)
    {
        _rotatorInfoRefreshTimer = rotatorInfoRefreshTimer;
        _rotatorInfoRefreshRetryTimer = rotatorInfoRefreshRetryTimer;
        _externalUserData = externalUserData;
        _client = client;
        _sdnOptions = sdnOptions;
        _exitLocationStateObserver = exitLocationStateObserver;
        
        SubscribeToEvents();
    }
    
    public Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
    {
        _isIpRotatorEnabled = message.IsOn;
        
        return Task.CompletedTask;
    }

    /// <summary>
    /// The event is raised before the field is updated; callers compute hasAvailabilityChanged from
    /// the previous value.
    /// </summary>
    public void InvokeIpRotatorAvailabilityChanged(bool isAvailable, bool hasAvailabilityChanged)
    {
        OnIpRotatorAvailabilityChanged?.Invoke(this, new IpRotatorAvailabilityEventArgs(isAvailable, hasAvailabilityChanged));
        _isIpRotatorAvailable = isAvailable;
    }

    public void HandleNextRotationTime(SdnStatus statusReply)
    {
        if (!_isIpRotatorEnabled)
        {
            return;
        }

        var hasNextRotationTimeChanged = CheckIfNextRotationTimeChanged(statusReply.NextRotation);

        if (!hasNextRotationTimeChanged)
        {
            return;
        }

        // Example: a rotation 90 s ahead starts the timer for 90 s, while one already 30 s past
        // gives a negative interval that is clamped to 0.
        var intervalToNextRotation = _nextRotation.Subtract(DateTime.UtcNow).TotalSeconds;
        
        _rotatorInfoRefreshTimer.Start(TimeSpan.FromSeconds(intervalToNextRotation < 0 ? 0 : intervalToNextRotation), RefreshIpAfterRotation);
    }
    
    public async Task<Option<SdnStatus>> CheckIpRotatorStatus()
    {
        var statusReply = await _client.GetSdnStatus(CancellationToken.None);
        // The rotator counts as available only when a reply arrived and reports Enabled; a None
        // reply counts as unavailable.
        await HandleIpRotatorAvailability(statusReply.HasValue &&
                                          statusReply.Value.StatusReplyStatus == StatusReplyStatus.Enabled);

        return statusReply;
    }

    private bool CheckIfNextRotationTimeChanged(DateTime nextRotationDateTime)
    {
        if (_nextRotation == nextRotationDateTime)
        {
            return false;
        }
        
        _nextRotation = nextRotationDateTime;
        OnNextLocationRotationChanged?.Invoke(this, _nextRotation);
        
        return true;

    }

    private async Task HandleIpRotatorAvailability(bool isSuccess)
    {
        // Raised on every check; the second argument tells whether availability differs from the
        // last report.
        InvokeIpRotatorAvailabilityChanged(isSuccess, isSuccess != _isIpRotatorAvailable);
        
        if (isSuccess || !_isIpRotatorEnabled)
        {
            return;
        }

        await _externalUserData.CheckExternalUserDataWithRetries();
    }
    
    private Task RefreshIpAfterRotation()
    {
        // Stops the refresh timer; HandleNextRotationTime restarts it when a new rotation time
        // arrives.
        _rotatorInfoRefreshTimer.Stop();

        if (!_isIpRotatorEnabled)
        {
            return Task.CompletedTask;
        }
        
        // Re-checks then run on the retry timer after IpRefreshAfterRotationDelay, and
        // RefreshExternalDataIfIpRotated stops that timer once it reaches an outcome.
        _rotatorInfoRefreshRetryTimer.Start(_sdnOptions.IpRefreshAfterRotationDelay, RefreshExternalDataIfIpRotated, true);
        return Task.CompletedTask;
    }

    private async Task RefreshExternalDataIfIpRotated()
    {
        var status = await CheckIpRotatorStatus();

        // With no reply the retries stop; CheckIpRotatorStatus has already reported the rotator as
        // unavailable.
        if (!status.HasValue)
        {
            _rotatorInfoRefreshRetryTimer.Stop();
            return;
        }

        // May re-arm the refresh timer if the server now reports a new rotation time.
        HandleNextRotationTime(status.Value);

        var timeToNextRotation = GetIntervalFromNowToTimestamp(status.Value.NextRotation);

        // The expected rotation is more than a minute past. For example, -120 s means the server
        // still reports the old time, so the rotator is reported unavailable and polling stops.
        if (timeToNextRotation < -60)
        {
            await HandleIpRotatorAvailability(false);
            _rotatorInfoRefreshRetryTimer.Stop();

            return;
        }

        // Between -60 and 0 s the retry timer is left running so that status is checked again.
        if (timeToNextRotation <= 0)
        {
            return;
        }

        // A future rotation time means the rotation took place, so polling stops and external user
        // data is refreshed once.
        _rotatorInfoRefreshRetryTimer.Stop();
        await _externalUserData.CheckExternalUserDataWithRetries();
    }

    private void SubscribeToEvents()
    {
        _client.OnSdnFeatureChanged += async (sender, sdnUnit) =>
        {
            // Only a reroute to an empty unit name refreshes external user data; any named unit is
            // ignored.
            if (sdnUnit != string.Empty)
            {
                return;
            }

            await _externalUserData.CheckExternalUserDataWithRetries();
        };
        
        _exitLocationStateObserver.StateChanged += async (sender, eventArgs) =>
        {
            if (eventArgs.MultiHopState == MultiHopState.ConnectedToExit)
            {
                return;
            }

            await _externalUserData.CheckExternalUserDataWithRetries();
        };
    }
    
    /// <summary>
    /// Seconds from now to the timestamp, negative once it has passed, measured against
    /// DateTime.UtcNow.
    /// </summary>
    private static double GetIntervalFromNowToTimestamp(DateTime timestamp) =>timestamp.Subtract(DateTime.UtcNow).TotalSeconds;
}

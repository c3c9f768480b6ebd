using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using NLog;
using TelleRen.Core.Common;
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.Common.Models;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.Contracts.RealtimeProtection.Events;
using TelleRen.Core.Contracts.RealtimeProtection.Models;
using TelleRen.Core.Contracts.Subscription;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Core.EndPointProtection.Exceptions;
using Calvelix.Utilities.Timing;

namespace TelleRen.Core.RealtimeProtection;

/// <summary>
/// Keeps the real-time protection status: on, off, or paused for a while and then started again.
/// Status changes that the engine makes while one of these calls runs are reported by the call
/// itself, with the user's intent as reason.
/// </summary>
public class EppRealtimeProtectionScanner : IRealtimeProtectionScanner
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IRealtimeProtectionClient _client;
    private readonly ISubscriptionExpirationProvider _subscriptionExpirationProvider;
    private readonly ITimeProvider _timeProvider;
    private readonly ResumeTimer _resumeTimer = new ResumeTimer();
    /// <summary>
    /// Every engine call that changes protection runs through this, so that OnEngineStatusChanged
    /// can see one is in progress. The IsOn query in Synchronize does not.
    /// </summary>
    private readonly EngineCalls _engineCalls = new EngineCalls();

    public EppRealtimeProtectionScanner(
        IRealtimeProtectionClient client,
        IRealtimeProtectionNotifier notifier,
        ISubscriptionExpirationProvider subscriptionExpirationProvider,
        ITimeProvider timeProvider)
    {
        _client = client;
        _subscriptionExpirationProvider = subscriptionExpirationProvider;
        _timeProvider = timeProvider;

        notifier.StatusChanged += OnEngineStatusChanged;
        notifier.ThreatFound += OnThreatFound;
        notifier.BehaviorThreatFound += OnBehaviorThreatFound;
    }

    public event EventHandler<BehaviorThreatFound> BehaviorThreatFound;
    public event EventHandler<TimeSpan> Paused;
    public event EventHandler<TimeSpan> PauseExtended;
    public event EventHandler<RealtimeProtectionStartFailed> StartFailed;
    public event EventHandler<RealtimeProtectionStatusChanged> StatusChanged;
    public event EventHandler<ThreatFound> ThreatFound;

    public RealtimeProtectionStatus Status { get; private set; } = RealtimeProtectionStatus.Off;

    /// <summary>
    /// Refused while the subscription has expired; protection that was disabled permanently is
    /// enabled permanently again.
    /// </summary>
    public async Task<bool> Start()
    {
        // Expiry is checked before any engine call. A resume that fires on an expired subscription
        // therefore fails here, and Resume sets the status to Off.
        if (await _subscriptionExpirationProvider.IsExpired())
        {
            StartFailed?.Invoke(this, new RealtimeProtectionStartFailed(RealtimeProtectionStartFailureReason.ExpiredSubscription, null));
            return false;
        }

        try
        {
            await _engineCalls.Run(async () =>
            {
                // Only one of the two calls is made. A permanent disable is undone with
                // EnablePermanently, not Start.
                if (await _client.IsPermanentlyDisabled())
                {
                    await _client.EnablePermanently();
                }
                else
                {
                    await _client.Start();
                }
            });
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Could not start real-time protection");
            // Only EppConnectionException maps to EngineConnection. Any other failure, including
            // one from IsPermanentlyDisabled, is reported as EngineError.
            var reason = exception is EppConnectionException
                ? RealtimeProtectionStartFailureReason.EngineConnection
                : RealtimeProtectionStartFailureReason.EngineError;
            StartFailed?.Invoke(this, new RealtimeProtectionStartFailed(reason, exception));
            return false;
        }

        // The timer is cancelled only after a successful start, so a failed Start leaves a pending
        // resume in place.
        _resumeTimer.Cancel();
        SetStatus(RealtimeProtectionStatus.On, ProtectionStatusChangeReason.UserIntent);
        return true;
    }

    public async Task Stop()
    {
        // This runs before the engine call. If _client.Stop throws, the pending resume is already
        // gone while Status keeps its old value.
        _resumeTimer.Cancel();
        await _engineCalls.Run(() => _client.Stop());
        SetStatus(RealtimeProtectionStatus.Off, ProtectionStatusChangeReason.UserIntent);
    }

    public async Task DisablePermanently()
    {
        _resumeTimer.Cancel();
        await _engineCalls.Run(() => _client.DisablePermanently());
        SetStatus(RealtimeProtectionStatus.Off, ProtectionStatusChangeReason.UserIntent);
    }

    /// <summary>
    /// A pause while paused starts the time again and is reported as an extension.
    /// </summary>
    public async Task Pause(TimeSpan pauseTime)
    {
        // Read before SetStatus below overwrites Status.
        var wasPaused = Status == RealtimeProtectionStatus.Paused;
        await _engineCalls.Run(() => _client.Stop());
        // Scheduled only after Stop succeeds. If Stop throws, nothing is scheduled and Status
        // stays as it was.
        _resumeTimer.Schedule(pauseTime, Resume);
        // StatusChanged fires first, then Paused or PauseExtended, so their handlers already see
        // Paused.
        SetStatus(RealtimeProtectionStatus.Paused, ProtectionStatusChangeReason.UserIntent);

        if (wasPaused)
        {
            PauseExtended?.Invoke(this, pauseTime);
        }
        else
        {
            Paused?.Invoke(this, pauseTime);
        }
    }

    /// <summary>
    /// Reads the engine's state; a pause is kept until it ends.
    /// </summary>
    public async Task Synchronize()
    {
        // Pause stopped the engine, so reading IsOn here would turn Paused into Off.
        if (Status == RealtimeProtectionStatus.Paused)
        {
            return;
        }

        var isOn = await _client.IsOn();
        // StatusChanged is raised even when the status read matches the current one.
        SetStatus(isOn ? RealtimeProtectionStatus.On : RealtimeProtectionStatus.Off, ProtectionStatusChangeReason.Synchronization);
    }

    private async Task Resume()
    {
        // Start raises StartFailed itself. Off is set only if the status is still Paused, so a
        // Start or Stop made in the meantime is not overridden.
        if (!await Start() && Status == RealtimeProtectionStatus.Paused)
        {
            SetStatus(RealtimeProtectionStatus.Off, ProtectionStatusChangeReason.StatusChanged);
        }
    }

    private void SetStatus(RealtimeProtectionStatus status, ProtectionStatusChangeReason reason)
    {
        // There is no equality check here, so callers that want to skip unchanged values check
        // first, as OnEngineStatusChanged does.
        Status = status;
        StatusChanged?.Invoke(this, new RealtimeProtectionStatusChanged { Status = status, Reason = reason });
    }

    private void OnEngineStatusChanged(object sender, ProtectionStatus engineStatus)
    {
        // Pause stops the engine, so without the Paused check an inactive report would replace
        // Paused with Off.
        if (_engineCalls.AnyInProgress || Status == RealtimeProtectionStatus.Paused)
        {
            return;
        }

        // Any engine status other than Active counts as Off.
        var status = engineStatus == ProtectionStatus.Active ? RealtimeProtectionStatus.On : RealtimeProtectionStatus.Off;
        if (status != Status)
        {
            SetStatus(status, ProtectionStatusChangeReason.StatusChanged);
        }
    }

    private void OnThreatFound(object sender, RtpScanItem item)
    {
        // The found time is taken from the time provider when the event arrives, not from the
        // engine item.
        ThreatFound?.Invoke(this, new ThreatFound
        {
            FilePath = item.FilePath,
            ThreatName = item.MalwareName,
            ThreatType = ThreatTypeParser.Parse(item.MalwareName),
            FoundTimeUtc = _timeProvider.NowUtc(),
            FoundByRealtimeProtection = true,
            ScanId = null
        });
    }

    private void OnBehaviorThreatFound(object sender, BehaviorDetection detection)
    {
        BehaviorThreatFound?.Invoke(this, new BehaviorThreatFound { MalwareName = detection.MalwareName });
    }
}

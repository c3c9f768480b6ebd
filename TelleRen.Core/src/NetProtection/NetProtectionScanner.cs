using System;
using System.Linq;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using NLog;
using TelleRen.Core.Common;
using TelleRen.Core.Contracts.Common.Models;
using TelleRen.Core.Contracts.License;
using TelleRen.Core.Contracts.NetProtection;
using TelleRen.Core.Contracts.NetProtection.Events;
using TelleRen.Core.Contracts.NetProtection.Models;
using TelleRen.Core.Contracts.Subscription;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Core.EndPointProtection.Exceptions;

namespace TelleRen.Core.NetProtection;

/// <summary>
/// Keeps the web protection status and re-raises the engine's web detections. Web protection
/// starts only with a live subscription, a full licence and an approved root certificate; status
/// changes that the engine makes while one of these calls runs are reported by the call itself.
/// </summary>
public class NetProtectionScanner : INetProtectionScanner
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly INetProtectionClient _client;
    private readonly INetProtectionNotifier _notifier;
    private readonly ISubscriptionExpirationProvider _subscriptionExpirationProvider;
    private readonly ILicenseTypeProvider _licenseTypeProvider;
    private readonly IRootCertificateStatusProvider _rootCertificateStatusProvider;
    private readonly ResumeTimer _resumeTimer = new ResumeTimer();
    private readonly EngineCalls _engineCalls = new EngineCalls();
    private bool _isInitialized;

    public NetProtectionScanner(
        INetProtectionClient client,
        INetProtectionNotifier notifier,
        ISubscriptionExpirationProvider subscriptionExpirationProvider,
        ILicenseTypeProvider licenseTypeProvider,
        IRootCertificateStatusProvider rootCertificateStatusProvider)
    {
        _client = client;
        _notifier = notifier;
        _subscriptionExpirationProvider = subscriptionExpirationProvider;
        _licenseTypeProvider = licenseTypeProvider;
        _rootCertificateStatusProvider = rootCertificateStatusProvider;
    }

    public event EventHandler<DomainBlocked> DomainBlocked;
    public event EventHandler<FileBlocked> FileBlocked;
    public event EventHandler<InvalidCertificateDetected> InvalidCertificateDetected;
    public event EventHandler<TimeSpan> Paused;
    public event EventHandler<TimeSpan> PauseExtended;
    public event EventHandler<NetProtectionStartFailed> StartFailed;
    public event EventHandler<NetProtectionStatusChanged> StatusChanged;
    public event EventHandler<WebContentBlocked> WebContentBlocked;

    public NetProtectionStatus Status { get; private set; } = NetProtectionStatus.Off;

    /// <summary>
    /// Connects the engine's web protection events; until then the scanner counts as not
    /// initialized.
    /// </summary>
    public async Task StartNotifier()
    {
        // Calls after a successful one return at once, so handlers are not added twice.
        if (_isInitialized)
        {
            return;
        }

        // Handlers go on before Initialize, so events raised during initialization are seen; the
        // flag is set only once Initialize succeeds.
        _notifier.StatusChanged += OnEngineStatusChanged;
        _notifier.DomainBlacklisted += OnDomainBlacklisted;
        _notifier.FileDetected += OnFileDetected;
        _notifier.InvalidCertificateDetected += OnInvalidCertificateDetected;
        _notifier.WebContentCategoryMatch += OnWebContentCategoryMatch;
        await _client.Initialize();
        _isInitialized = true;
    }

    public Task<bool> IsInitialized()
    {
        return Task.FromResult(_isInitialized);
    }

    public async Task<bool> Start()
    {
        // Checks run in the order subscription, licence, certificate; only the first failing
        // reason is reported, with no exception.
        var refusal = await GetStartRefusal();
        if (refusal is not null)
        {
            StartFailed?.Invoke(this, new NetProtectionStartFailed(refusal.Value, null));
            return false;
        }

        try
        {
            await _engineCalls.Run(() => _client.Start());
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Could not start web protection");
            // Connection failures are told apart from engine errors; both are reported by event
            // and a false result, never thrown.
            var reason = exception is EppConnectionException
                ? NetProtectionStartFailureReason.EngineConnection
                : NetProtectionStartFailureReason.EngineError;
            StartFailed?.Invoke(this, new NetProtectionStartFailed(reason, exception));
            return false;
        }

        // A pending resume is cancelled only once the engine is on, so a failed start keeps the
        // pause timer.
        _resumeTimer.Cancel();
        SetStatus(NetProtectionStatus.On, ProtectionStatusChangeReason.UserIntent);
        return true;
    }

    public async Task Stop()
    {
        // Cancelled first, so a scheduled resume cannot turn protection back on after a stop.
        _resumeTimer.Cancel();
        await _engineCalls.Run(() => _client.Stop());
        SetStatus(NetProtectionStatus.Off, ProtectionStatusChangeReason.UserIntent);
    }

    /// <summary>
    /// A pause while paused starts the time again and is reported as an extension.
    /// </summary>
    public async Task Pause(TimeSpan pauseTime)
    {
        // Read before SetStatus, which would otherwise always make it Paused.
        var wasPaused = Status == NetProtectionStatus.Paused;
        // The engine is stopped first; if that throws, no resume is scheduled, the status is
        // unchanged, and the exception reaches the caller.
        await _engineCalls.Run(() => _client.Stop());
        _resumeTimer.Schedule(pauseTime, Resume);
        SetStatus(NetProtectionStatus.Paused, ProtectionStatusChangeReason.UserIntent);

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
        // The engine is stopped during a pause, so reading it would turn Paused into Off.
        if (Status == NetProtectionStatus.Paused)
        {
            return;
        }

        var isOn = await _client.IsOn();
        SetStatus(isOn ? NetProtectionStatus.On : NetProtectionStatus.Off, ProtectionStatusChangeReason.Synchronization);
    }

    private async Task<NetProtectionStartFailureReason?> GetStartRefusal()
    {
        if (await _subscriptionExpirationProvider.IsExpired())
        {
            return NetProtectionStartFailureReason.ExpiredSubscription;
        }

        if (await _licenseTypeProvider.GetCurrentLicenseType() != LicenseType.Full)
        {
            return NetProtectionStartFailureReason.FullLicenseRequired;
        }

        if (!await _rootCertificateStatusProvider.IsRootCertificateApproved())
        {
            return NetProtectionStartFailureReason.RootCertNotApproved;
        }

        return null;
    }

    private async Task Resume()
    {
        // If resuming fails and nothing changed the status meanwhile, drop to Off rather than stay
        // Paused after the pause has ended.
        if (!await Start() && Status == NetProtectionStatus.Paused)
        {
            SetStatus(NetProtectionStatus.Off, ProtectionStatusChangeReason.StatusChanged);
        }
    }

    private void SetStatus(NetProtectionStatus status, ProtectionStatusChangeReason reason)
    {
        Status = status;
        // Raised on every call, even when the status is unchanged.
        StatusChanged?.Invoke(this, new NetProtectionStatusChanged { Status = status, Reason = reason });
    }

    private void OnEngineStatusChanged(object sender, ProtectionStatus engineStatus)
    {
        // During a pause the engine is off on purpose, and that must not end the pause.
        if (_engineCalls.AnyInProgress || Status == NetProtectionStatus.Paused)
        {
            return;
        }

        // Any engine status other than Active counts as Off.
        var status = engineStatus == ProtectionStatus.Active ? NetProtectionStatus.On : NetProtectionStatus.Off;
        if (status != Status)
        {
            SetStatus(status, ProtectionStatusChangeReason.StatusChanged);
        }
    }

    private void OnDomainBlacklisted(object sender, InfoOnDomainBlacklisted e)
    {
        DomainBlocked?.Invoke(this, new DomainBlocked(e.Domain, e.ProcessId, e.ProcessPath));
    }

    private void OnFileDetected(object sender, InfoOnFileDetected e)
    {
        FileBlocked?.Invoke(this, new FileBlocked(e.Url, e.FileSize, e.DetectionName, e.ContentType, e.ProcessId, e.ProcessPath));
    }

    private void OnInvalidCertificateDetected(object sender, InfoOnInvalidCertificate e)
    {
        InvalidCertificateDetected?.Invoke(this, new InvalidCertificateDetected(e.CertificateDomain, e.CertificateThumbprint, e.ProcessId, e.ProcessPath));
    }

    /// <summary>
    /// A category number the contract does not know becomes Unknown.
    /// </summary>
    private void OnWebContentCategoryMatch(object sender, InfoOnWebContentCategoryMatch e)
    {
        // A null list gives an empty array, and order and duplicates are kept.
        var categories = (e.Categories ?? Array.Empty<int>())
            .Select(category => Enum.IsDefined(typeof(WebContentCategory), category) ? (WebContentCategory)category : WebContentCategory.Unknown)
            .ToArray();
        WebContentBlocked?.Invoke(this, new WebContentBlocked(e.Url, categories, e.ProcessId, e.ProcessPath));
    }
}

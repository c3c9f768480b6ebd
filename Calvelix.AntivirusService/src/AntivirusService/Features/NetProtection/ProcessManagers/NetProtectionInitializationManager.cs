using MediatR;
using NLog;
using TelleRen.Core.Contracts.NetProtection;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.NetProtection.Commands;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.AntivirusService.Features.Settings.Events;
using Calvelix.Messaging;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.NetProtection.ProcessManagers;

/// <summary>
/// Starts the scanner's notifier once the engine is connected and the user has approved the root
/// certificate, then announces whether web protection is initialized.
/// </summary>
public class NetProtectionInitializationManager :
    IHandle<AntivirusEngineConnected>,
    IHandle<AntivirusEngineDisconnected>,
    IHandle<RootCertificateApproved>,
    IHandle<RootCertificateRejected>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly ISender _requestSender;
    private readonly IEventAggregator _eventAggregator;
    private readonly IRootCertificateStatusProvider _rootCertificateStatusProvider;
    /// <summary>
    /// Serializes the connect, disconnect and approval handlers, so the engine flag and the start
    /// attempt never interleave.
    /// </summary>
    private readonly AsyncLock _lock = new();
    /// <summary>
    /// Starts false, so an approval that arrives before the engine connects starts nothing.
    /// </summary>
    private bool _isEngineConnected;

    public NetProtectionInitializationManager(
        ISender requestSender,
        IEventAggregator eventAggregator,
        IRootCertificateStatusProvider rootCertificateStatusProvider)
    {
        _requestSender = requestSender;
        _eventAggregator = eventAggregator;
        _rootCertificateStatusProvider = rootCertificateStatusProvider;

        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            _isEngineConnected = true;
            // Connecting also retries, which covers an approval that arrived while the engine was
            // down.
            await TryInitialize();
        }
    }

    public async Task HandleAsync(AntivirusEngineDisconnected message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            // Disconnecting only clears the flag; it stops nothing and publishes nothing.
            _isEngineConnected = false;
        }
    }

    public async Task HandleAsync(RootCertificateApproved message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            await TryInitialize();
        }
    }

    public async Task HandleAsync(RootCertificateRejected message, CancellationToken cancellationToken)
    {
        // Published without taking the lock or checking the engine, so a rejection is always
        // reported.
        await PublishFailed(InitializationFailureReason.RootCertificateRejected);
    }

    /// <summary>
    /// Must be called while holding the lock. Without an approved root certificate nothing is
    /// started; the approval event tries again.
    /// </summary>
    private async Task TryInitialize()
    {
        if (!_isEngineConnected || !await _rootCertificateStatusProvider.IsRootCertificateApproved())
        {
            return;
        }

        try
        {
            // Every reconnect or approval sends the start again; no earlier success is recorded.
            await _requestSender.Send(new StartNetProtectionNotifierCommand());
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Failed to initialize NET protection");
            // Any exception becomes StartFailed, and Completed is not published for that attempt.
            await PublishFailed(InitializationFailureReason.StartFailed);
            return;
        }

        await _eventAggregator.PublishAsync(new NetProtectionInitializationCompleted());
    }

    private Task PublishFailed(InitializationFailureReason reason) =>
        _eventAggregator.PublishAsync(new NetProtectionInitializationFailed { Reason = reason });
}

using MediatR;
using NLog;
using TelleRen.Persistence.Contracts.NetProtection;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.NetProtection.Commands;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Common.Commands.Results;

namespace Calvelix.AntivirusService.Features.NetProtection.ProcessManagers;

/// <summary>
/// Keeps web protection in line with subscription state, engine connection, initialization and the
/// saved start-up preference. Every handler takes the same lock, so flags change and are acted on
/// one event at a time.
/// </summary>
public class NetProtectionStartupManager :
    IHandle<AntivirusSubscriptionActivated>,
    IHandle<AntivirusSubscriptionDeactivated>,
    IHandle<AntivirusEngineDisconnected>,
    IHandle<NetProtectionInitializationCompleted>,
    IHandle<NetProtectionStartUpConfigurationChanged>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly INetProtectionSettingsRepository _settingsRepository;
    private readonly ISender _requestSender;
    private readonly AsyncLock _lock = new();
    private bool _isSubscriptionActivated;
    private bool _isInitialized;

    public NetProtectionStartupManager(
        INetProtectionSettingsRepository settingsRepository,
        ISender requestSender,
        IEventAggregator eventAggregator)
    {
        _settingsRepository = settingsRepository;
        _requestSender = requestSender;

        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(NetProtectionInitializationCompleted message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            _isInitialized = true;
            await UpdateNetProtectionStatus();
        }
    }

    public async Task HandleAsync(AntivirusEngineDisconnected message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            _isInitialized = false;
        }
    }

    public async Task HandleAsync(AntivirusSubscriptionActivated message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            _isSubscriptionActivated = true;
            await UpdateNetProtectionStatus();
        }
    }

    /// <summary>
    /// Protection goes off at once but the saved preference stays, so it comes back with the next
    /// activation.
    /// </summary>
    public async Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            _logger.Info($"Stopping NET protection because subscription has been {message.DeactivationReason}");
            _isSubscriptionActivated = false;
            if (_isInitialized)
            {
                await _requestSender.Send(new TurnOffNetProtectionUntilStartUpCommand(), cancellationToken);
            }
        }
    }

    public async Task HandleAsync(NetProtectionStartUpConfigurationChanged message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            await UpdateNetProtectionStatus();
        }
    }

    /// <summary>
    /// Must be called while holding the lock. With no saved preference nothing is started or
    /// stopped.
    /// </summary>
    private async Task UpdateNetProtectionStatus()
    {
        if (!_isInitialized || !_isSubscriptionActivated)
        {
            return;
        }

        var shouldStart = await _settingsRepository.GetShouldStartNetProtectionOnStartup();
        if (shouldStart is null)
        {
            return;
        }

        if (shouldStart.Value)
        {
            _logger.Trace("Turning on NET protection");
            await _requestSender.Send<CommandResult>(new TurnOnNetProtectionCommand());
        }
        else
        {
            _logger.Trace("Turning off NET protection");
            await _requestSender.Send(new TurnOffNetProtectionCommand());
        }
    }
}

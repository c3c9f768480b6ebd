/*
 * Decides whether realtime protection should run from two flags, engine connected and subscription
 * activated, together with the status stored in antivirus settings. Each handler takes the same
 * AsyncLock, so flag changes and the commands that follow from them never overlap. Engine
 * connection, subscription activation and startup configuration changes all re-run
 * UpdateRealtimeProtectionStatus. Engine disconnection only clears its flag and sends nothing.
 * Subscription deactivation sends the permanent turn-off command directly.
 */
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.Contracts.RealtimeProtection.Models;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Commands;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.Messaging;
using Calvelix.Utilities;
using MediatR;
using Calvelix.Utilities.Common.Commands.Results;
using RealtimeProtectionStatus = TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.ProcessManagers;

public class RealtimeProtectionStartupManager :
    IHandle<AntivirusSubscriptionActivated>,
    IHandle<AntivirusSubscriptionDeactivated>,
    IHandle<AntivirusEngineConnected>,
    IHandle<AntivirusEngineDisconnected>,
    IHandle<RealtimeStartUpConfigurationChanged>
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    private readonly ISender _requestSender;
    private readonly IRealtimeProtectionScanner _scanner;
    /// <summary>
    /// Guards both flags and every command sent from the handlers; UpdateRealtimeProtectionStatus
    /// expects its caller to hold the lock already.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private bool _isSubscriptionActivated;
    private bool _isEngineConnected;

    public RealtimeProtectionStartupManager(
        IAntivirusSettingsRepository antivirusSettingsRepository,
        ISender requestSender,
        IEventAggregator eventAggregator,
        IRealtimeProtectionScanner scanner)
    {
        _requestSender = requestSender;
        _scanner = scanner;
        _antivirusSettingsRepository = antivirusSettingsRepository;
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            _isEngineConnected = true;
            await UpdateRealtimeProtectionStatus();
        }
    }

    public async Task HandleAsync(AntivirusEngineDisconnected message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            // No command is sent on disconnect; the next AntivirusEngineConnected re-evaluates the
            // stored settings.
            _isEngineConnected = false;
        }
    }

    public async Task HandleAsync(AntivirusSubscriptionActivated message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            _isSubscriptionActivated = true;
            await UpdateRealtimeProtectionStatus();
        }
    }

    public async Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            _logger.Info($"Stopping realtime protection because subscription has been {message.DeactivationReason}");
            _isSubscriptionActivated = false;
            await TurnOffOnSubscriptionDeactivation(cancellationToken);
        }
    }

    public async Task HandleAsync(RealtimeStartUpConfigurationChanged message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            await UpdateRealtimeProtectionStatus();
        }
    }

    private async Task UpdateRealtimeProtectionStatus()
    {
        // Nothing changes while the engine is disconnected or the scanner is paused, so a stored
        // On or Off does not override an active pause.
        if (!_isEngineConnected || _scanner.Status == TelleRen.Core.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Paused)
        {
            return;
        }

        var antivirusSettings = await _antivirusSettingsRepository.GetAntivirusSettings();
        _logger.Trace($"Realtime protection status in database: {antivirusSettings.RealtimeProtectionStatus}");

        // A null stored status leaves the scanner as it is, and this check runs before the
        // subscription check, so even an inactive subscription sends nothing here.
        if (antivirusSettings.RealtimeProtectionStatus == null)
        {
            return;
        }

        // Example: the engine connects before the subscription is activated and the stored status
        // is On. This branch sends the permanent turn-off. The later
        // AntivirusSubscriptionActivated then re-runs this method and sends the turn-on command.
        if (!_isSubscriptionActivated)
        {
            // Passes CancellationToken.None because this method receives no token from its
            // callers.
            await TurnOffOnSubscriptionDeactivation(CancellationToken.None);
            return;
        }

        // Any stored value other than Off, including Snoozed, leads to the turn-on command. Its
        // CommandResult is not inspected.
        if (antivirusSettings.RealtimeProtectionStatus == RealtimeProtectionStatus.Off)
        {
            _logger.Trace("Turning off Realtime protection");
            await _requestSender.Send(new TurnOffRealtimeProtectionCommand());
        }
        else
        {
            _logger.Trace("Turning on Realtime protection");
            await _requestSender.Send<CommandResult>(new TurnOnRealtimeProtectionCommand());
        }
    }

    private async Task TurnOffOnSubscriptionDeactivation(CancellationToken cancellationToken)
    {
        await _requestSender.Send(new TurnOffRealtimeProtectionPermanentlyCommand(), cancellationToken);
    }
}

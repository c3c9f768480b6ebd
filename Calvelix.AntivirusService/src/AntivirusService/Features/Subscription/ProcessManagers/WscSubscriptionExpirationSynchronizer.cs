/*
 * Keeps the WSC subscription expiration date equal to the stored subscription date while the
 * antivirus engine is connected. An engine connection pushes the stored date. An activation event
 * pushes the date it carries, but only when the engine is currently connected; a skipped
 * activation is caught up by the next connection. Both paths write only when WSC holds a different
 * value.
 */
using NLog;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Core.Contracts.WindowsSecurity;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Subscription.ProcessManagers;

public class WscSubscriptionExpirationSynchronizer :
    IHandle<AntivirusSubscriptionActivated>,
    IHandle<AntivirusEngineConnected>
{
    private readonly IWscConfigurator _wscConfigurator;
    private readonly IAntivirusEngineConnector _antivirusEngineConnector;
    private readonly IAntivirusSubscriptionExpirationInfoProvider _expirationDateProvider;

    public WscSubscriptionExpirationSynchronizer(
        IWscConfigurator wscConfigurator,
        IEventAggregator eventAggregator,
        IAntivirusSubscriptionExpirationInfoProvider expirationDateProvider,
        IAntivirusEngineConnector antivirusEngineConnector)
    {
        _wscConfigurator = wscConfigurator;
        _expirationDateProvider = expirationDateProvider;
        _antivirusEngineConnector = antivirusEngineConnector;

        // The aggregator is used only to subscribe and is not kept.
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        var expirationDate = await _expirationDateProvider.GetExpirationDate();

        // Without a stored date, WSC is left unchanged.
        if (!expirationDate.HasValue)
        {
            return;
        }

        await SetSubscriptionExpirationDate(expirationDate.Value);
    }

    public async Task HandleAsync(
        AntivirusSubscriptionActivated message,
        CancellationToken cancellationToken)
    {
        if (!_antivirusEngineConnector.IsConnected())
        {
            return;
        }

        await SetSubscriptionExpirationDate(message.ExpirationDate);
    }

    private async Task SetSubscriptionExpirationDate(DateTime newDate)
    {
        var currentExpirationDate = await _wscConfigurator.GetSubscriptionExpirationDate();

        // Reads the value WSC currently holds first, so an unchanged date causes no write and no
        // log entry.
        if (currentExpirationDate == newDate)
        {
            return;
        }

        _logger.Info($"Setting WSC subcription date to {newDate}");
        await _wscConfigurator.SetSubscriptionExpirationDate(newDate);
    }

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
}

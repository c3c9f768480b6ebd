/*
 * Keeps the WSC subscription expiration date in step with subscription events. The instance
 * subscribes itself to the event aggregator in its constructor and handles three events.
 * Activation writes the new expiration date, and engine connection writes the date obtained from
 * the expiration provider. Deactivation writes the message's expiration date, but only when the
 * reason is account deletion. Activation and deactivation are skipped while the engine connector
 * reports no connection, whereas the connect handler re-applies the stored date.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Core.Contracts.WindowsSecurity;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Subscription.ProcessManagers;

public class SubscriptionExpirationWscUpdater :
    IHandle<AntivirusSubscriptionDeactivated>,
    IHandle<AntivirusSubscriptionActivated>,
    IHandle<AntivirusEngineConnected>
{
    private readonly IWscConfigurator _wscConfigurator;
    private readonly IAntivirusEngineConnector _antivirusEngineConnector;
    private readonly IAntivirusSubscriptionExpirationInfoProvider _expirationDateProvider;

    public SubscriptionExpirationWscUpdater(
        IWscConfigurator wscConfigurator,
        IEventAggregator eventAggregator,
        IAntivirusSubscriptionExpirationInfoProvider expirationDateProvider,
        IAntivirusEngineConnector antivirusEngineConnector)
    {
        _wscConfigurator = wscConfigurator;
        _expirationDateProvider = expirationDateProvider;
        _antivirusEngineConnector = antivirusEngineConnector;
        // Because the instance subscribes itself here, creating it is enough to register all three
        // handlers.
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusSubscriptionActivated message, CancellationToken cancellationToken)
    {
        if (!_antivirusEngineConnector.IsConnected()) return;

        await _wscConfigurator.SetSubscriptionExpirationDate(message.ExpirationDate);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        var expirationDate = await _expirationDateProvider.GetExpirationDate();
        // A null date means there is nothing to write, so WSC is left unchanged.
        if (expirationDate == null) return;

        await _wscConfigurator.SetSubscriptionExpirationDate(expirationDate.Value);
    }

    public async Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        if (message.DeactivationReason != SubscriptionDeactivationReason.AccountDeletion) return;

        if (!_antivirusEngineConnector.IsConnected()) return;

        _logger.Info("Removing WSC subcription date");
        await _wscConfigurator.SetSubscriptionExpirationDate(message.SubscriptionExpiration);
    }

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
}

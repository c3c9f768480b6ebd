/*
 * Applies engine settings in response to three events on the event aggregator. When the engine
 * connects, it runs the general engine configuration and then announces AntivirusEngineConfigured.
 * When net protection finishes initializing, it applies only the net-protection settings. When the
 * language changes, it rebuilds the blocking pages. The handlers share no state, and the instance
 * starts receiving all three events as soon as its constructor subscribes it.
 */
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Configuration;
using TelleRen.Core.Contracts.NetProtection;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Localization.Events;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.EngineConnection.Managers;

public class AntivirusEngineConfigurationManager
    : IHandle<AntivirusEngineConnected>,
        IHandle<NetProtectionInitializationCompleted>,
        IHandle<LanguageUpdated>
{
    private readonly INetProtectionBlockingPagesConfigurator _netProtectionBlockingPagesConfigurator;
    private readonly IEngineConfigurator _engineConfigurator;
    private readonly IEventAggregator _eventAggregator;

    public AntivirusEngineConfigurationManager(
        IEventAggregator eventAggregator,
        IEngineConfigurator engineConfigurator,
        INetProtectionBlockingPagesConfigurator netProtectionBlockingPagesConfigurator)
    {
        _engineConfigurator = engineConfigurator;
        _netProtectionBlockingPagesConfigurator = netProtectionBlockingPagesConfigurator;
        _eventAggregator = eventAggregator;
        // Subscribing here registers the instance with the aggregator, which then delivers each of
        // the three handled event types to it.
        _eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        await _engineConfigurator.Configure();
        // The announcement is awaited only after Configure finishes, so subscribers never see it
        // for a half-configured engine, and if Configure throws, nothing is published.
        // CancellationToken.None keeps the incoming token from cancelling the publish.
        await _eventAggregator.PublishAsync(new AntivirusEngineConfigured(), CancellationToken.None);
    }

    public async Task HandleAsync(LanguageUpdated message, CancellationToken cancellationToken)
    {
        // Runs on every LanguageUpdated. The message content and the token are not used.
        await _netProtectionBlockingPagesConfigurator.ConfigureBlockingPages();
    }

    public async Task HandleAsync(NetProtectionInitializationCompleted message, CancellationToken cancellationToken)
    {
        await _engineConfigurator.ConfigureNetProtection();
    }
}

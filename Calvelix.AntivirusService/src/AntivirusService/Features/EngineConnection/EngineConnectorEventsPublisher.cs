/*
 * Turns the engine connector's Connected, Disconnected and ConnectionFailed events into messaging
 * events, published through the base class's PublishAndForget. The handlers are attached once, in
 * the constructor.
 */
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Messaging;
using TelleRen.Core.Contracts.EngineConnection;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.EngineConnection;

public class EngineConnectorEventsPublisher : AntivirusEventsPublisherBase
{
    public EngineConnectorEventsPublisher(IEventAggregator eventAggregator, IAntivirusEngineConnector antivirusEngineConnector) : base(eventAggregator)
    {
        SubscribeToEvents(antivirusEngineConnector);
    }

    private void SubscribeToEvents(IAntivirusEngineConnector connector)
    {
        // The handlers capture this publisher and are never detached, so the connector keeps it
        // alive.
        connector.Connected += (_, _) => PublishAndForget(new AntivirusEngineConnected());
        connector.Disconnected += (_, _) => PublishAndForget(new AntivirusEngineDisconnected());
        connector.ConnectionFailed += (_, _) => PublishAndForget(new AntivirusEngineConnectionFailed());
    }
}

/*
 * Forwards internal events to hub clients. On construction it builds a mapper table and subscribes
 * itself to the event aggregator. For each event it asks the external message rule whether the
 * event may go out, finds a mapper keyed by the event's exact runtime type, and sends the mapped
 * object with its type metadata to all clients as an OnMessagePublished call. Events the rule
 * refuses, or that have no mapper, are dropped without logging.
 */
using NLog;
using Calvelix.AntivirusService.Connection.Rules;
using Calvelix.AntivirusService.Contracts.Messaging.Events;
using Calvelix.AntivirusService.Messaging;
using Calvelix.Messaging;
using Calvelix.Utilities.Logging;

namespace Calvelix.AntivirusService.Connection.Hubs.Dispatchers;

public class MessageBridgeDispatcher : IHandle<IEvent>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger().WithRepeatedFilter();
    private readonly IHubClientDispatcher _dispatcher;
    private readonly IReadOnlyDictionary<Type, IEventMapper> _eventMappers;
    private readonly IExternalMessageRule _externalMessageRule;

    public MessageBridgeDispatcher(
        IEventAggregator eventAggregator,
        IEventMappersProvider eventMappers,
        IHubClientDispatcher dispatcher,
        IExternalMessageRule externalMessageRule)
    {
        _dispatcher = dispatcher;
        _externalMessageRule = externalMessageRule;
        var eventMappersCollection = eventMappers.GetMappers();
        // ToDictionary throws if two mappers share a MapFrom type, so each source event type can
        // have only one mapper.
        _eventMappers = eventMappersCollection.ToDictionary(m => m.MapFrom, m => m);
        // Subscribing comes last, so the mapper table and rule are already set when events start
        // arriving.
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(IEvent message, CancellationToken cancellationToken)
    {
        var shouldSend = await _externalMessageRule.ShouldSend(message);
        if (!shouldSend)
        {
            return;
        }

        var externalEvent = MapToExternalEvent(message);
        if (externalEvent is null)
        {
            return;
        }

        _logger.Info($"Sending message via bridge hub: {externalEvent.GetType()}");
        await _dispatcher.Send(
            "OnMessagePublished",
            GetEventMetadata(externalEvent),
            externalEvent);
    }

    private object? MapToExternalEvent(IEvent @event)
    {
        // The lookup uses the exact runtime type, so a subclass of a mapped event is not matched
        // unless it has its own mapper.
        if (!_eventMappers.TryGetValue(@event.GetType(), out var mapper))
        {
            return null;
        }

        return mapper.Map(@event);
    }

    private static MessageMetadata GetEventMetadata(object @event)
    {
        // The metadata describes the mapped external object, not the internal event it came from.
        var type = @event.GetType();
        return new MessageMetadata
        {
            AssemblyQualifiedName = type.AssemblyQualifiedName,
            MessageName = type.Name,
        };
    }
}

/*
 * Forwards events from the event aggregator to SignalR clients. As an IEvent handler, the hub
 * receives each published event and converts it if a mapper is registered for its type. It
 * broadcasts the result to all clients, together with metadata that names the message type. Events
 * with no mapper are dropped silently.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;
using NLog;
using Calvelix.Messaging;
using Calvelix.ServiceContracts.VpnMessageBridge;
using Calvelix.ServiceContracts.VpnMessageBridge.Events;
using Calvelix.Service.Messaging;
using Calvelix.Infrastructure.Communication.SignalR;
using Calvelix.Utilities;

namespace Calvelix.Service.Hubs
{
    [HubName("VpnMessageBridgeHub")]
    public class VpnMessageBridgeHub : VpnBaseHub<IVpnMessageBridgeHubClient>, IVpnMessageBridgeHubServer, IHandle<IEvent>
    {
        private readonly IReadOnlyDictionary<Type, IVpnEventMapper> eventMappersByType;
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public VpnMessageBridgeHub(IEventAggregator eventAggregator, IConnectionTracker connectionTracker, IVpnEventMappersProvider eventMappers) : base(eventAggregator, connectionTracker)
        {
            var mappers = eventMappers.GetMappers();
            eventMappersByType = mappers.ToDictionary(mapper => new KeyValuePair<Type, IVpnEventMapper>(mapper.MapFrom, mapper));
        }

        public Task HandleAsync(IEvent message, CancellationToken cancellationToken)
        {
            object mappedMessage = MapEvent(message);

            // A null result, whether no mapper was found or the mapper itself returned null, ends
            // handling without logging or sending.
            if (mappedMessage == null)
            {
                return Task.CompletedTask;
            }

            logger.Info($"Sending a message with type: {mappedMessage.GetType()}");
            
            SafeNotifyClients(() => Clients.All.OnMessagePublished(CreateMetadata(mappedMessage), mappedMessage));

            return Task.CompletedTask;
        }

        private object MapEvent(IEvent @event)
        {
            // The lookup uses the exact runtime type, so an event whose type only derives from a
            // mapped type finds no mapper and yields null.
            if (!eventMappersByType.TryGetValue(@event.GetType(), out var mapper))
            {
                return null;
            }

            return mapper.Map(@event);
        }

        private static VpnMessageMetadata CreateMetadata(object message)
        {
            var type = message.GetType();
            // The metadata gives the payload's type down to its assembly, because the payload
            // itself is passed only as an object.
            return new VpnMessageMetadata()
            {
                AssemblyQualifiedName = type.AssemblyQualifiedName,
            };
        }
    }
}

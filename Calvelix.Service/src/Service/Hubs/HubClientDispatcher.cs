/*
 * Relays internal events to every connected SignalR client. On construction it indexes the
 * supplied mappers by the event type each accepts and subscribes itself to the event aggregator.
 * Each handled event whose exact runtime type has a mapper is converted and sent as
 * "OnMessagePublished" together with type metadata. Unmapped events are dropped silently.
 */
using Microsoft.AspNetCore.SignalR;
using NLog;
using Calvelix.Service.Messaging;
using Calvelix.ServiceContracts.VpnMessageBridge.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Messaging;
using Calvelix.Utilities.Logging;

namespace Calvelix.Service.Hubs
{
	public class HubClientDispatcher : IHandle<IEvent>
	{
		private static readonly ILogger _logger = LogManager.GetCurrentClassLogger().WithRepeatedFilter();

		private readonly IHubContext<MainHub> _hubContext;
		private readonly IReadOnlyDictionary<Type, IVpnEventMapper> _eventMappers;

		public HubClientDispatcher(IEventAggregator eventAggregator, IVpnEventMappersProvider eventMappers, IHubContext<MainHub> hubContext)
		{
			_hubContext = hubContext;
			// ToDictionary throws if two mappers share the same MapFrom, so construction fails
			// rather than picking one of them.
			_eventMappers = eventMappers.GetMappers().ToDictionary(a => a.MapFrom, a => a);

			eventAggregator.Subscribe(this);
		}

		public async Task HandleAsync(IEvent message, CancellationToken cancellationToken)
		{
			var externalEvent = MapToExternalEvent(message);

			if (externalEvent == null)
			{
				return;
			}

			_logger.Info($"Sending message via bridge hub: {externalEvent.GetType()}");

			await _hubContext.Clients.All.SendAsync("OnMessagePublished", GetEventMetadata(externalEvent), externalEvent);
		}

		private object? MapToExternalEvent(IEvent @event)
		{
			// The lookup uses the exact runtime type, so an event whose type merely derives from a
			// mapped type gets no mapper.
			return _eventMappers.TryGetValue(@event.GetType(), out var mapper) ? mapper.Map(@event) : null;
		}

		private static VpnMessageMetadata GetEventMetadata(object externalEvent)
		{
			var eventType = externalEvent.GetType();

			// The assembly-qualified name identifies the payload's CLR type exactly, while
			// MessageName carries just the short type name.
			return new VpnMessageMetadata
			{
				AssemblyQualifiedName = eventType.AssemblyQualifiedName!,
				MessageName = eventType.Name,
			};
		}
	}
}

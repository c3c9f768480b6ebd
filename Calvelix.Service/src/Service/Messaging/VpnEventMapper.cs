/*
 * Base for event mappers. MapFrom reports TEvent, and Map casts its argument to TEvent before
 * delegating to MapInternal, so any other type throws InvalidCastException.
 */
using System;
using Calvelix.Messaging;

namespace Calvelix.Service.Messaging
{
	public abstract class VpnEventMapper<TEvent, TExternalEvent> : IVpnEventMapper
		where TEvent : IEvent
	{
		public Type MapFrom => typeof(TEvent);

		public object Map(object @event)
		{
			return MapInternal((TEvent)@event);
		}

		protected abstract TExternalEvent MapInternal(TEvent @event);
	}

}

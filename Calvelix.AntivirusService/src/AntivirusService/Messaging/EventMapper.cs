/*
 * Typed base for mappers: Map casts the incoming object to TEvent and throws on any other type,
 * and MapFrom reports which event type it accepts.
 */
using Calvelix.Messaging;

using System;

namespace Calvelix.AntivirusService.Messaging;

public abstract class EventMapper<TEvent, TExternalEvent> : IEventMapper where TEvent : IEvent
{
    protected abstract TExternalEvent MapInternal(TEvent @event);

    public object Map(object @event)
    {
        return MapInternal((TEvent)@event);
    }

    public Type MapFrom => typeof(TEvent);
}

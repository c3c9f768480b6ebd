/*
 * Hands out an observable of aggregator messages of type T by resolving
 * EventAggregatorObservable<T> from the Autofac lifetime scope.
 */
using System;
using Autofac;

namespace Calvelix.Messaging.Reactive;

public class EventsObserver : IEventsObserver
{
    private readonly ILifetimeScope _lifetimeScope;

    public EventsObserver(ILifetimeScope lifetimeScope)
    {
        _lifetimeScope = lifetimeScope;
    }

    public IObservable<T> Observe<T>() where T : class
    {
        return _lifetimeScope.Resolve<EventAggregatorObservable<T>>();
    }
}

/*
 * Connects a Caliburn.Micro event aggregator to an Rx observer. Creating an instance subscribes it
 * to messages of type T, and each handled message goes straight to the observer's OnNext.
 * Disposing the instance unsubscribes it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace Calvelix.Infrastructure.Messaging.Reactive;

public class EventAggregatorObservable<T>: IHandle<T>, IDisposable where T: class
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IObserver<T> _observer;

    public EventAggregatorObservable(IEventAggregator eventAggregator, IObserver<T> observer)
    {
        _eventAggregator = eventAggregator;
        _observer = observer;

        // The subscription is made on the publishing thread, so OnNext runs on whatever thread
        // publishes the message.
        _eventAggregator.SubscribeOnPublishedThread(this);
    }

    public void Dispose()
    {
        _eventAggregator.Unsubscribe(this);
    }

    public Task HandleAsync(T message, CancellationToken cancellationToken)
    {
        _observer.OnNext(message);

        return Task.CompletedTask;
    }
}

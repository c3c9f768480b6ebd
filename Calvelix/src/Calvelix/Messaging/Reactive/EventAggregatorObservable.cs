/*
 * Turns event-aggregator messages of type T into a Reactive subject. Construction subscribes it to
 * the aggregator on the publishing thread, and each handled message is pushed to every current
 * observer. Dispose unsubscribes before disposing the subject.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace Calvelix.Messaging.Reactive;

public class EventAggregatorObservable<T> : Caliburn.Micro.IHandle<T>, IObservable<T>, IDisposable where T : class
{
    private readonly Caliburn.Micro.IEventAggregator _eventAggregator;
    private readonly Subject<T> _subject;

    public EventAggregatorObservable(Caliburn.Micro.IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;

        _subject = new Subject<T>();
        _eventAggregator.SubscribeOnPublishedThread(this);
    }

    public IDisposable Subscribe(IObserver<T> observer)
    {
        return _subject.Subscribe(observer);
    }

    public Task HandleAsync(T message, CancellationToken cancellationToken)
    {
        // Observers that subscribe later do not receive earlier messages.
        _subject.OnNext(message);

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _eventAggregator.Unsubscribe(this);

        _subject.Dispose();
    }
}

namespace Calvelix.Messaging.Reactive;

/// <summary>
/// Observable wrapper around <see cref="IEventAggregator" />
/// </summary>
/// <typeparam name="T">Message type</typeparam>
public class EventAggregatorObservable<T> : IHandle<T>, IDisposable
    where T : class, IEvent
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IObserver<T> _observer;

    /// <summary>
    /// Initializes a new instance of the <see cref="EventAggregatorObservable{T}"/> class.
    /// </summary>
    public EventAggregatorObservable(
        IEventAggregator eventAggregator,
        IObserver<T> observer)
    {
        _eventAggregator = eventAggregator;
        _observer = observer;

        // Registered with the default weak reference, so delivery stops once this instance is
        // collected.
        _eventAggregator.Subscribe(this);
    }

    public void Dispose(){
        // Disposing the Rx subscription ends delivery to this observer.
        _eventAggregator.Unsubscribe(this);
    }

    public Task HandleAsync(T message, CancellationToken cancellationToken)
    {
        // Called synchronously. An exception from OnNext reaches the aggregator, which reports it
        // as a handler failure.
        _observer.OnNext(message);
        return Task.CompletedTask;
    }
}

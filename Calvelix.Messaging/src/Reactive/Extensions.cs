/*
 * Rx helpers that expose aggregator messages as observables and run async work over a stream in
 * arrival order.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;

namespace Calvelix.Messaging.Reactive;

/// <summary>
/// Reactive extensions.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Wraps event aggregator into observable.
    /// </summary>
    public static IObservable<T> Observe<T>(this IEventAggregator eventAggregator)
        where T : class, IEvent
    {
        // Each Rx subscription creates its own EventAggregatorObservable, which subscribes itself
        // and unsubscribes when the subscription is disposed. Synchronize serializes OnNext calls
        // from concurrent PublishAsync calls.
        return Observable.Create<T>(o => new EventAggregatorObservable<T>(eventAggregator, o))
            .Synchronize();
    }

    public static IObservable<TTo> SelectAsync<TFrom, TTo>(
        this IObservable<TFrom> observable,
        Func<TFrom, Task<TTo>> action)
    {
        // FromAsync defers the call until Concat subscribes to it. Concat waits for each task to
        // finish before starting the next, so actions run one at a time and results keep the input
        // order.
        return observable
            .Select(i => Observable.FromAsync(() => action(i)))
            .Concat();
    }

    public static IDisposable SubscribeSafeAsync<T>(
        this IObservable<T> observable,
        Func<T, Task> action)
    {
        // The default error callback discards the exception.
        return observable.SubscribeSafeAsync(action, _ => { });
    }
    
    public static IDisposable SubscribeSafeAsync<T>(
        this IObservable<T> observable,
        Func<T, Task> action,
        Action<Exception> onError)
    {
        // Catching inside the task keeps a failing action from ending the stream. The item is
        // passed to onError and the next one still runs.
        return observable
            .Select(i => Observable.FromAsync(async () =>
            {
                try
                {
                    await action(i);
                }
                catch (Exception ex)
                {
                    onError(ex);
                }
            }))
            .Concat()
            .Subscribe();
    }

    public static IObservable<IList<T>> BufferWithInactivity<T>(
        this IObservable<T> observable,
        TimeSpan dueTime)
    {
        // A buffer is emitted once the source has been quiet for dueTime. For example, items at 0,
        // 100 and 200 ms with a dueTime of 500 ms form one list, emitted at about 700 ms.
        return observable.Buffer(() => observable.Throttle(dueTime));
    }
    
    public static IObservable<Tuple<TSource, TSource>> PairWithPrevious<TSource>(this IObservable<TSource> source)        
    {   
        // The seed is a pair of defaults, so for ints the input 1, 2, 3 yields (0,1), (1,2),
        // (2,3).
        return source.Scan(
            Tuple.Create(default(TSource), default(TSource)),
            (acc, current) => Tuple.Create(acc.Item2, current));   
    }
}

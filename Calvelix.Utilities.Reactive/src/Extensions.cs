/*
 * Adds Rx operators that run async work per item strictly one at a time in source order, route
 * handler exceptions to a callback instead of the subscription, and group items into lists closed
 * by a quiet period.
 */
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Calvelix.Utilities.Reactive;

public static class Extensions
{
    public static IObservable<TTo> SelectAsync<TFrom, TTo>(
        this IObservable<TFrom> observable,
        Func<TFrom, Task<TTo>> action)
    {
        // Concat subscribes to each deferred FromAsync only after the previous one completes, so
        // action calls never overlap and results keep source order.
        return Observable
            .Select(observable, i => Observable.FromAsync(() => action(i)))
            .Concat();
    }
    
    public static IDisposable SubscribeSafe<T>(
        this IObservable<T> observable,
        Action<T> action)
    {
        return observable.SubscribeSafe(action, ex => { });
    }
    
    public static IDisposable SubscribeSafe<T>(
        this IObservable<T> observable,
        Action<T> action,
        Action<Exception> onError)
    {
        // Catching here keeps a throwing handler from tearing down the subscription.
        return observable.Subscribe(v =>
        {
            try
            {
                action(v);
            }
            catch (Exception ex)
            {
                onError(ex);
            }
        });
    }

    public static IDisposable SubscribeSafeAsync<T>(
        this IObservable<T> observable,
        Func<T, Task> action)
    {
        return observable.SubscribeSafeAsync(
            action,
            ex => { });
    }
    
    public static IDisposable SubscribeSafeAsync<T>(
        this IObservable<T> observable,
        Func<T, Task> action,
        Action<Exception> onError)
    {
        // The catch lets each inner observable complete normally, so one failing item doesn't stop
        // later ones.
        return observable
            .Select(i =>
                Observable.FromAsync(async () =>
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
        this IObservable<T> observable, TimeSpan dueTime)
    {
        // Throttle of the same source fires after dueTime of silence, which closes the buffer;
        // items at 0, 1 and 2 s with dueTime 3 s emit as one list at 5 s.
        return Observable.Buffer(observable, () => Observable.Throttle(observable, dueTime));
    }

    public static IObservable<IList<T>> BufferWithThrottle<T>(
        this IObservable<T> observable,
        IScheduler scheduler,
        TimeSpan inactivityGap)
    {
        return Observable.Create<IList<T>>(o => new ThrottleBuffer<T>(observable, o, scheduler, inactivityGap));
    }
}

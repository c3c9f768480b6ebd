/*
 * Extension methods that expose event aggregator messages as an observable and consume observables
 * with async handlers. Observe builds one EventAggregatorObservable per Rx subscription, so each
 * subscriber gets its own aggregator subscription, which ends when that subscription is disposed.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace Calvelix.Infrastructure.Messaging.Reactive;

public static class ReactiveExtensions
{
    public static IObservable<T> Observe<T>(this IEventAggregator eventAggregator) where T : class
    {
        return Observable.Create<T>(o => new EventAggregatorObservable<T>(eventAggregator, o));
    }
    
    public static IDisposable SubscribeAsync<T>(this IObservable<T> observable, Func<T, Task> action)
    {
        // The default onError discards exceptions, so a failing handler does not stop later items.
        return observable.SubscribeAsync(action, _ => { });
    }
    
    public static IDisposable SubscribeAsync<T>(this IObservable<T> observable, Func<T, Task> action, Action<Exception> onError)
    {
        // Each item becomes a deferred async call, and Concat starts the next call only after the
        // previous one completes. Handlers therefore run one at a time in arrival order, and an
        // exception reaches onError instead of ending the stream.
        var item = observable
            .Select(i => Observable.FromAsync(async () =>
            {
                try
                {
                    await action(i);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }))
            .Concat()
            .Subscribe();

        return item;
    }
}

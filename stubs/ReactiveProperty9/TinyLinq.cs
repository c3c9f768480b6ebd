// Stands in for ReactiveProperty 9's Reactive.Bindings.TinyLinq operators, which the served
// ReactiveProperty 8.2.0 lacks; they run on System.Reactive's operators, which 8.2.0 brings along.
using System.Reactive.Linq;

namespace Reactive.Bindings.TinyLinq;

public static class TinyLinqExtensions
{
    public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) =>
        Observable.Select(source, selector);

    public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
        Observable.Where(source, predicate);
}
